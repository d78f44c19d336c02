/*
 * Declares the "Sin" numeric function, whose single parameter, "Numeric Expression", accepts a
 * numeric expression; the class defines no evaluation logic of its own.
 */
using System;

using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;


namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionTypeB]
    public sealed class SinFunction : NumericFunctionBase
    {
        public SinFunction()
        {
            Parameter parameter;

            // Double
            //
            parameter = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
            this.Parameters.Add(parameter);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the parameter exists before the unique ID is
        /// stored.
        /// </summary>
        public SinFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

        #region Properties

        public override string Name
        {
            get { return "Sin"; }
        }

        #endregion
    }
}

/*
 * Declares the "SDiff" numeric function with two dimension-expression parameters, "Start Member"
 * and "End Member". The class holds only these parameters and its name, with no shortcut expansion
 * of its own.
 */
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class SecondDiffFunction : NumericFunctionBase
    {
        public SecondDiffFunction()
        {
            Parameter parameter;

            // Start Member
            //
            parameter = new Parameter(this, "Start Member", ParameterValueTypes.DimensionExpression, false);
            this.Parameters.Add(parameter);

            // End Member
            //
            parameter = new Parameter(this, "End Member", ParameterValueTypes.DimensionExpression, false);
            this.Parameters.Add(parameter);

        }

        /// <summary>
        /// Chains to the parameterless constructor so both parameters are registered before the
        /// unique ID is stored.
        /// </summary>
        public SecondDiffFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }
        
        #region Properties

        public override string Name
        {
            get { return "SDiff"; }
        }

        #endregion
    }
}

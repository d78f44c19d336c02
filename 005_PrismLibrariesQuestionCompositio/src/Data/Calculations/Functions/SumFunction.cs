/*
 * Declares the "Sum" numeric function, which the rolling and to-date shortcuts build as their
 * output. "Of" takes a slicer or a level expression, and the shortcuts fill it through
 * AssignWrappers with a Set wrapping a RangeSlicer.
 */
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionTypeA]
    public sealed class SumFunction : NumericFunctionBase
    {
        public SumFunction()
        {
            Parameter parameter;

            parameter = new Parameter(this, "Of", ParameterValueTypes.Slicer | ParameterValueTypes.LevelExpression, false);
            this.Parameters.Add(parameter);

            // The shortcuts copy their MeasuredValue context into this NumericExpression
            // parameter.
            parameter = new Parameter(this, "Function Context", ParameterValueTypes.NumericExpression, false);
            this.Parameters.Add(parameter);
        }

        public SumFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

        #region Properties

        public override string Name
        {
            get { return "Sum"; }
        }

        #endregion
    }
}

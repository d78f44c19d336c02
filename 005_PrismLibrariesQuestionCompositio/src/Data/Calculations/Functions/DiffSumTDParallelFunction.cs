/*
 * Declares a VariableC-tagged calculation with three ordered slots: a time level, a number-valued
 * time period count and a measured value. Compared with DiffParallel, the level slot takes only a
 * plain level and no level expression, and the count gets no extra constructor arguments. The last
 * slot takes a measured value where DiffParallel takes a numeric expression.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Management;

    [NumericFunctionType(NumericFunctionTypes.VariableC)]
    public sealed class DiffSumTDParallelFunction : NumericFunctionBase
    {
        #region Constructors

        public DiffSumTDParallelFunction()
        {
            Parameter parameter1 = new Parameter(this, "Time Level",
                ParameterValueTypes.Level);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "Time Period Count", ParameterValueTypes.Number);
            Parameters.Add(parameter2);

            Parameter parameter3 = new Parameter(this, "Measured Value",
                ParameterValueTypes.MeasuredValue);
            Parameters.Add(parameter3);
        }

        /// <summary>
        /// Builds the three slots through this() before uniqueID is stored.
        /// </summary>
        public DiffSumTDParallelFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID; 
        }

        #endregion

        #region IMetadataElement Members

        public override string Name
        {
            get { return null; }
        }
        #endregion
    }
}

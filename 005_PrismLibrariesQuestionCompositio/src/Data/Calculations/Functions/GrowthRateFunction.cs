/*
 * Builds at query time the ratio measure / previous, where previous is the same measure one member
 * back from the current member at the time dimension's LastLevel. GetActualFunction resolves the
 * deepest time dimension from the query, returns the constant 0 when there is none, and otherwise
 * divides one MeasuredValue copy of the measure by a second copy narrowed with
 * Relative(Current(...), -1).
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Provides the ratio between the value of an expression in the current time period 
    /// and the value of that expression in the previous time period.
    /// In prism syntax: (Revenue / Relative(Current(Year), -1, Revenue))
    /// </summary>
    public class GrowthRateFunction : NumericFunctionBase, IRuntimeEvaluationFunction
    {
        public GrowthRateFunction()
            : base()
        {
            Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
            Parameters.Add(measure);
        }

        public GrowthRateFunction( string uniqueID )
            : this()
        {
            this.uniqueID = uniqueID;
        }

        #region IFunction Members

        public override string Name { get { return ( "GrowthRate" ); } }

        #endregion

        #region IRuntimeEvaluationFunction Members

        public IAssignable GetActualFunction( Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember )
        {
            IMemberExpression measure = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;
            ITimeDimension timeDimension = ResolveDeepestTimeDimension(targetQuery);

            if (timeDimension == null)
                return (new StaticNumber(0));

			MeasuredValue currentYearValue = MeasuredValue.CreateFromMember(measure);
			currentYearValue.ValueIfNull = 0;

			MeasuredValue lastYearValue = MeasuredValue.CreateFromMember(measure);
			lastYearValue.ValueIfNull = 0;

			// Member Count -1 steps one member back from the CurrentFunction built on
			// timeDimension.LastLevel, whichever level that is.
			RelativeFunction relativeMember = new RelativeFunction();
			relativeMember.Parameters["Member Expression"].Assign(new CurrentFunction(timeDimension.LastLevel));
			relativeMember.Parameters["Member Count"].Assign(new StaticNumber(-1));
			// This appended member is the only difference between the two MeasuredValue copies.
			lastYearValue.Parameters[1].Value.Append(relativeMember);

			DivideOperator calculateRatio = new DivideOperator();
			calculateRatio.Parameters[0].Assign(currentYearValue);
			calculateRatio.Parameters[1].Assign(lastYearValue);
			// Unlike GrowthFunction there is no subtraction: 120 now and 100 previous give 120 /
			// 100 = 1.2, not 0.2.
			calculateRatio.WithinParenthesis = true;

			return (calculateRatio);
        }

        #endregion
    }
}

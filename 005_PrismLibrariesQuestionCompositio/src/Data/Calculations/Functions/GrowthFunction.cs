/*
 * Builds at query time the growth ratio (measure - previous) / previous, where previous is the
 * measure one member back at the last level of the query's time dimension. GetActualFunction reads
 * the "Measure" parameter, creates two MeasuredValue copies of it, narrows the second with a
 * Relative(Current(...), -1) member, and nests a MinusOperator inside a DivideOperator.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Provides the ratio between the measure's change from the previous period and its value in the previous period.
    /// In prism syntax: ((Revenue - Relative(Current(Year), -1, Revenue)) / Relative(Current(Year), -1, Revenue))
    /// </summary>
	public class GrowthFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public GrowthFunction()
			: base()
		{
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure); 
		}

		public GrowthFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

        public override string Name { get { return ("Growth"); } }

		#endregion

        #region IRuntimeEvaluationFunction Members

        public IAssignable GetActualFunction( Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember )
        {
            IMemberExpression measure = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;
            ITimeDimension timeDimension = ResolveDeepestTimeDimension(targetQuery);

            // Without a time dimension there is no previous member to step back to, so the
            // constant 0 is returned.
            if (timeDimension == null)
                return (new StaticNumber(0));

            MeasuredValue currentYearValue = MeasuredValue.CreateFromMember(measure);
			currentYearValue.ValueIfNull = 0;

			MeasuredValue lastYearValue = MeasuredValue.CreateFromMember(measure);
			lastYearValue.ValueIfNull = 0;

			RelativeFunction relativeMember    = new RelativeFunction();
			// The step of -1 is taken from the current member at timeDimension.LastLevel, not at a
			// fixed year level.
			relativeMember.Parameters["Member Expression"].Assign(new CurrentFunction(timeDimension.LastLevel));
            relativeMember.Parameters["Member Count"].Assign(new StaticNumber(-1));
			// Appending the relative member to the second parameter is what makes lastYearValue
			// differ from currentYearValue.
			lastYearValue.Parameters[1].Value.Append(relativeMember);

			MinusOperator calculateDifference = new MinusOperator();
			calculateDifference.Parameters[0].Assign(currentYearValue);
			calculateDifference.Parameters[1].Assign(lastYearValue);
			// The parentheses keep the whole difference as the dividend. Example: 120 now and 100
			// previous give (120 - 100) / 100 = 0.2.
			calculateDifference.WithinParenthesis = true;

			DivideOperator calculateRatio = new DivideOperator();
			calculateRatio.Parameters[0].Assign(calculateDifference);
			calculateRatio.Parameters[1].Assign(lastYearValue);
			calculateRatio.WithinParenthesis = true;

            return (calculateRatio);
        }

        #endregion
    }
}

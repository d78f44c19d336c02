/*
 * At query time yields the week-over-week growth ratio as a DivideOperator over a MinusOperator.
 * GetActualFunction takes the measure from the "Measure" parameter, builds the current operand as
 * a MeasuredValue, asks PastWeekFunction for the past-week operand with the same query and axis,
 * and uses that operand both as the subtrahend and as the divisor.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides the ratio between a measure and its value in the same week in the desired time frame.
    /// In prism syntax: (([Revenue] - PastWeek([Revenue])) / (PastWeek([Revenue])))
	/// </summary>
    public class GrowthPastWeekFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public GrowthPastWeekFunction()
			: base()
		{
			// The string "Measure" here must match the indexer lookup in GetActualFunction.
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure);
		}

		public GrowthPastWeekFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

		public override string Name { get { return "GrowthPastWeek"; } }

		#endregion

		#region IRuntimeEvaluationFunction Members

		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression measure = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;

			MeasuredValue measureValue = MeasuredValue.CreateFromMember(measure); // Revenue 
			measureValue.ValueIfNull = 0;

			PastWeekFunction pastWeekFunction = new PastWeekFunction();
			pastWeekFunction.Parameters["Measure"].Assign(measure); //Revenue

			MinusOperator minusFunction = new MinusOperator();
			minusFunction.Parameters[0].Assign(measureValue); //Revenue
			minusFunction.Parameters[1].Assign(pastWeekFunction.GetActualFunction(targetQuery, targetAxis, null, null)); //PastWeek([Revenue]) 
			// Grouping the difference makes it the whole dividend of the division built below.
			minusFunction.WithinParenthesis = true;

			DivideOperator finalFunction = new DivideOperator();
			finalFunction.Parameters[0].Assign(minusFunction);
            // Example: 20 this week and 25 in the past week give (20 - 25) / 25 = -0.2.
            finalFunction.Parameters[1].Assign(minusFunction.Parameters[1].Value.AsIAssignable); // PastWeek([Revenue]) 
			finalFunction.WithinParenthesis = true;

			return finalFunction;
		}

		#endregion
	}
}

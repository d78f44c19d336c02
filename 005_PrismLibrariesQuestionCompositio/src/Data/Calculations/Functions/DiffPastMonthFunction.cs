/*
 * Replaces itself at query time with an expression that subtracts a measure's past-month value
 * from its current value. GetActualFunction reads the "Measure" parameter added by the
 * constructor, lets PastMonthFunction build the past-month side, and joins the two sides with a
 * MinusOperator.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides the difference between a measure and its value in the same month in the desired time frame.
    /// In prism syntax: ([Revenue] - PastMonth([Revenue]))
	/// </summary>
    public class DiffPastMonthFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public DiffPastMonthFunction()
			: base()
		{
			// This name must match the lookup in GetActualFunction, and a value must be assigned
			// to it before that method runs.
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure);
		}

		public DiffPastMonthFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

		public override string Name { get { return "DiffPastMonth"; } }

		#endregion

		#region IRuntimeEvaluationFunction Members

		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression measure = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;

			MeasuredValue measureValue = MeasuredValue.CreateFromMember(measure); // Revenue 
			measureValue.ValueIfNull = 0;

			PastMonthFunction pastMonthFunction = new PastMonthFunction();
			pastMonthFunction.Parameters["Measure"].Assign(measure);

			MinusOperator finalFunction = new MinusOperator();
			finalFunction.Parameters[0].Assign(measureValue); //Revenue
			// The past-month side is expanded now with the same query and axis, and dimension and
			// explicitMember are not passed on. Example: 120 now and 100 a month back give 120 -
			// 100 = 20.
			finalFunction.Parameters[1].Assign(pastMonthFunction.GetActualFunction(targetQuery, targetAxis, null, null)); //PastMonth([Revenue]) 
			finalFunction.WithinParenthesis = true;
			return finalFunction;
		}

		#endregion
	}
}

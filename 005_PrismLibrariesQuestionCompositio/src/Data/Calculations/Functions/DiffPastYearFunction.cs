/*
 * Produces at query time the difference between a measure and its past-year value, returned as a
 * MinusOperator expression instead of this function. The measure comes from the "Measure"
 * parameter created by the constructor, and PastYearFunction is asked to expand the past-year side
 * with the same query and axis.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides the difference between a measure and its value in the same year in the desired time frame.
    /// In prism syntax: ([Revenue] - PastYear([Revenue]))
	/// </summary>
    public class DiffPastYearFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public DiffPastYearFunction()
			: base()
		{
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure);
		}

		/// <summary>
		/// Goes through this() first so the Measure parameter exists whichever constructor is used.
		/// </summary>
		public DiffPastYearFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

		public override string Name { get { return "DiffPastYear"; } }

		#endregion

		#region IRuntimeEvaluationFunction Members

		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression measure = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;

			MeasuredValue measureValue = MeasuredValue.CreateFromMember(measure); // Revenue 
			measureValue.ValueIfNull = 0;

			PastYearFunction pastYearFunction = new PastYearFunction();
			pastYearFunction.Parameters["Measure"].Assign(measure);

			MinusOperator finalFunction = new MinusOperator();
			finalFunction.Parameters[0].Assign(measureValue); //Revenue
			// Example: 1,000 this year and 900 in the past year give 100; a drop gives a negative
			// result.
			finalFunction.Parameters[1].Assign(pastYearFunction.GetActualFunction(targetQuery, targetAxis, null, null)); //PastYear([Revenue]) 
			finalFunction.WithinParenthesis = true;
			return finalFunction;
		}

		#endregion
	}
}

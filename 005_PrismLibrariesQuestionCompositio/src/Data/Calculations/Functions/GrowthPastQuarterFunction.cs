/*
 * Replaces itself when the query is built with (measure - PastQuarter(measure)) /
 * PastQuarter(measure), the growth against the past quarter. The "Measure" parameter added by the
 * constructor feeds both a MeasuredValue and a PastQuarterFunction; the PastQuarterFunction
 * expansion is made once, used as the subtrahend, and then fetched back as the divisor.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides the ratio between a measure and its value in the same quarter in the desired time frame.
    /// In prism syntax: (([Revenue] - PastQuarter([Revenue])) / (PastQuarter([Revenue])))
	/// </summary>
    public class GrowthPastQuarterFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public GrowthPastQuarterFunction()
			: base()
		{
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure);
            
		}

		public GrowthPastQuarterFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

		public override string Name { get { return "GrowthPastQuarter"; } }

		#endregion

		#region IRuntimeEvaluationFunction Members

		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			// A value must be assigned to Measure before this runs; a value that is not an
			// IMemberExpression makes the cast throw.
			IMemberExpression measure = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;

			MeasuredValue revenueValue = MeasuredValue.CreateFromMember(measure); // Revenue 
			revenueValue.ValueIfNull = 0;

			PastQuarterFunction pastQuarterFunction = new PastQuarterFunction();
			pastQuarterFunction.Parameters["Measure"].Assign(measure); //Revenue

			MinusOperator minusFunction = new MinusOperator();
			minusFunction.Parameters[0].Assign(revenueValue); //Revenue
			minusFunction.Parameters[1].Assign(pastQuarterFunction.GetActualFunction(targetQuery, targetAxis, null, null)); //PastQuarter([Revenue]) 
            // Marked for parentheses so the whole difference, not just the past-quarter term, is
            // divided.
            minusFunction.WithinParenthesis = true;

			DivideOperator finalFunction = new DivideOperator();
			finalFunction.Parameters[0].Assign(minusFunction);
            // Example: 90 this quarter and 60 in the past quarter give (90 - 60) / 60 = 0.5.
            finalFunction.Parameters[1].Assign(minusFunction.Parameters[1].Value.AsIAssignable); // PastQuarter([Revenue])
			finalFunction.WithinParenthesis = true;

			return finalFunction;
		}

		#endregion
	}
}

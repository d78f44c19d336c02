/*
 * Expands at query time into an average of a measure over a range of time members, from the month
 * ancestor of the current member up to the current member itself. GetActualFunction resolves the
 * deepest time dimension, builds an AncestorFunction and a RangeSlicer on it, and hands the range
 * and a MeasuredValue of the measure to an AvgFunction. A query without a time dimension, or one
 * whose time dimension has no month level, gets the constant 0.
 */
using System;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides the average of a measure within the current month.
    /// In prism syntax: Avg(Range(Ancestor(Current(Date), [Month]), Current(Date)), Revenue)
	/// </summary>
    public class MTDAvgFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		public MTDAvgFunction()
			: base()
		{
			Parameter measure = new Parameter(this, "Measure", ParameterValueTypes.Measure, false); //Create Measure Parameter
			Parameters.Add(measure);
		}

		public MTDAvgFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		#region IFunction Members

		public override string Name { get { return "MTDAvg"; } }

		#endregion

		#region IRuntimeEvaluationFunction Members

		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression measure = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;
			ITimeDimension timeDimension = ResolveDeepestTimeDimension(targetQuery);

			if (timeDimension == null || timeDimension.MonthLevel == null)
				return (new StaticNumber(0));

			AncestorFunction ancestor = new AncestorFunction();
			// Current is taken at timeDimension.LastLevel and Ancestor lifts it to MonthLevel,
			// giving the start member of the range.
			ancestor.Parameters["Member Expression"].Assign(new CurrentFunction(timeDimension.LastLevel));
			ancestor.Parameters["Level Expression"].Assign(timeDimension.MonthLevel);

		   RangeSlicer rangeFunction = new RangeSlicer();                           //Range(From Member, To Member)
		   rangeFunction.Parameters["Start Member"].Assign(ancestor);			    //Range(Ancestor, 
		   rangeFunction.Parameters["End Member"].Assign(new CurrentFunction(timeDimension.LastLevel));             //Range(Ancestor, Current)
		 
		   AvgFunction finalFunction = new AvgFunction();                           //Avg(Range(Ancestor, Current), Measure)
		   finalFunction.Parameters["Of"].Assign(rangeFunction);
		   // ValueIfNull is not set on this MeasuredValue, unlike in the diff and growth
		   // functions.
		   finalFunction.Parameters["Function Context"].Assign(MeasuredValue.CreateFromMember(measure));

		   return finalFunction;                                                    
		}

		#endregion
	}
}

using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// YTD function.  
	/// It works like AVG, but calculates YTD based on the Year level set in the hierarchy's configuration.
	/// </summary>
	public class YTDAvgFunction : NumericFunctionBase, IRuntimeEvaluationFunction
	{
		/// <summary>
		/// Creates a YTD Function
		/// </summary>
		public YTDAvgFunction()
			: base()
		{
			// The only parameter; GetActualFunction casts its value to IMemberExpression, so it
			// must hold a member expression.
			Parameter measureParameter = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(measureParameter);
		}

		/// <summary>
		/// Creates a YTD function
		/// </summary>
		/// <param name="uniqueID">Unique id to assign</param>
		public YTDAvgFunction(string uniqueID)
			: this()
		{
			this.uniqueID = uniqueID;
		}

		/// <summary>
		/// Function's name
		/// </summary>
		public override string Name
		{
			get
			{
				return "YTDAvg";
			}
		}

		/// <summary>
		/// Gets the "actual" function that should be used based on the current sql query context
		/// </summary>
		/// <param name="targetQuery">Target query</param>
		/// <param name="targetAxis">Target axis</param>
		/// <param name="dimension">Target dimension</param>
		/// <param name="explicitMember">Explicit member (normally does not exist for aggregation functions)</param>
		/// <returns>The IAssignable "actual" function to use for select clause generation</returns>
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			// Throws InvalidCastException if the assigned value is not an IMemberExpression.
			IMemberExpression measureExpr = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;
			Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension timeDimension = this.ResolveDeepestTimeDimension(targetQuery);
			if (timeDimension == null || timeDimension.YearLevel == null)
			{
				// If there is no year level, the YTD would be zero
				return new StaticNumber(0);
			}

			// Finds the year that contains the current member at the lowest time level, e.g. the
			// current month's year.
			AncestorFunction ancestorFunction = new AncestorFunction();
			ancestorFunction.Parameters["Member Expression"].Assign(new CurrentFunction(((IDimension)timeDimension).LastLevel));
			ancestorFunction.Parameters["Level Expression"].Assign(timeDimension.YearLevel);

			// Range runs from the year ancestor up to the current member, so for a current month
			// of May it covers the year's start through May.
			RangeSlicer rangeSlicer = new RangeSlicer();
			rangeSlicer.Parameters["Start Member"].Assign(ancestorFunction);
			rangeSlicer.Parameters["End Member"].Assign(new CurrentFunction(((IDimension)timeDimension).LastLevel));

			// Averages the measure over every member in that range; the variable name says sum but
			// this is an average.
			AvgFunction sumFunction = new AvgFunction();
			sumFunction.Parameters["Of"].Assign(rangeSlicer);
			sumFunction.Parameters["Function Context"].Assign(MeasuredValue.CreateFromMember(measureExpr));

			return sumFunction;
		}
	}
}

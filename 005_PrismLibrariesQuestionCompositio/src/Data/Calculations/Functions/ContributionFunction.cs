/*
 * Computes a measure's share of a total as a division that is built at run time for a query axis.
 * GetActualFunction takes the slicers on the target axis, falls back to the query scope when the
 * axis has none, and returns the constant 0 when both are empty. The last slicer defines what is
 * summed. A single all member or all function in that slicer is first replaced by the descendants
 * at the last level of its dimension. The result is the measure divided by the sum of the measure
 * over that slicer, with nulls on both sides counted as 0.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class ContributionFunction : NumericFunctionBase, IRuntimeEvaluationFunction, IFunction, IParameterized, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement
	{

		public ContributionFunction() : base()
		{
			// The one parameter is the measure whose share is computed; GetActualFunction reads it
			// by this name.
			Parameter param = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(param);
		}
		public ContributionFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		public override string Name
		{
			get
			{
				return "Contribution";
			}
		}

        /// <summary>
        /// Only the query and the axis are used here; the dimension and explicit member arguments
        /// are not read.
        /// </summary>
        public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, 
            IAssignable explicitMember)
		{
			IMemberExpression measure = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;
			SlicerCollection slicers = null;

			if(targetAxis == Axis.Rows)
				slicers = targetQuery.Rows.GetSlicers();
			else
				slicers = targetQuery.Columns.GetSlicers();

			// An empty axis falls back to the query scope, which is then tested for emptiness as
			// well.
			if(slicers.Count == 0)
				slicers = targetQuery.Scope; //scope

			if(slicers.Count == 0)
				return (new StaticNumber(0));

			// Only the last slicer is used, so on an axis with nested slicers the share is taken
			// against the innermost grouping.
			ISlicer slicer = slicers[slicers.Count - 1];

			// The replacement applies only when the member slicer holds exactly one expression;
			// member slicers with several expressions stay as they are.
			if(slicer is MemberSlicer && slicer.Parameters[0].Value.Count == 1)
			{
				//Replace the all member or all function with a descendant slicer.
				IMemberExpression singleParameterExpression = (IMemberExpression) 
					slicer.Parameters[0].Value[0];

				if ((singleParameterExpression is AllMember) ||
				    (singleParameterExpression is AllFunction))
				{
					// Summing over an all member would give a total that does not split by member,
					// so the slicer is switched to every member at the dimension's last level.
					slicer = DescendantsSlicer.Create(singleParameterExpression.ParentDimension.LastLevel);
				}
			}
			
			// For example, with slicer members whose measure values are 30, 50 and 40, a cell with
			// 30 gives 30 / 120 = 0.25.
			DivideOperator div = new DivideOperator();
			//Measure
			MeasuredValue measurePart1 = MeasuredValue.CreateFromMember(measure);
			// A missing measure value counts as 0 in the numerator instead of being null.
			measurePart1.ValueIfNull = 0;
			div.Parameters[0].Assign(measurePart1);
			//Sum of Measure part
			SumFunction sum = new SumFunction();
			sum.Parameters["Of"].Assign( slicer );
			// A separate MeasuredValue is created for the sum's context instead of reusing the
			// numerator object.
			sum.Parameters["Function Context"].Assign(MeasuredValue.CreateFromMember(measure));
            sum.ValueIfNull = 0;
            
			div.Parameters[1].Assign(sum);
			// Parenthesised so that the division keeps its grouping inside a larger expression.
			div.WithinParenthesis = true;

			return div;
		}
	}
}

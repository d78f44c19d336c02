using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Provides a measured value of the aggregated total for the month to date
    /// </summary>
	public class MTDSumFunction : NumericFunctionBase, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors

        /// <summary>
        /// Constructs a default MTD instance
        /// </summary>
		public MTDSumFunction()
			: base()
		{
			// The "Measure" parameter is read by name in GetActualFunction, so the name here and
			// the lookup there must match exactly.
			Parameter parameter;
			parameter = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(parameter);
		}

        public MTDSumFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#endregion

		#region Properties

		public override string Name
		{
			get 
			{
                return "MTDSum";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the month to date
		/// value
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression member;
			// This cast assumes the measure has been assigned; an unassigned parameter is not
			// guarded against here.
			member = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;

			// for MTD we need the first day of the month
			ITimeDimension timeDimension;
			// If the query has no time dimension, or that dimension has no month level, the result
			// is a constant zero rather than an error.
			timeDimension = ResolveDeepestTimeDimension(targetQuery);
			
			if ( (timeDimension == null) || (timeDimension.MonthLevel == null) )
			{
				return new StaticNumber(0);
			}

			// Find the member of the month level
			AncestorFunction monthOrdinal;
			monthOrdinal = new AncestorFunction();
			// The ancestor of the current leaf member at month level is the month containing it,
			// and that month is the start of the range.
			monthOrdinal.Parameters["Member Expression"].Assign( new IAssignable[] {new CurrentFunction(timeDimension.LastLevel) } );
			monthOrdinal.Parameters["Level Expression"].Assign( new IAssignable[] { timeDimension.MonthLevel });

			RangeSlicer month;
			month = new RangeSlicer();
			month.Parameters["Start Member"].Assign(new IAssignable[] {monthOrdinal});
			// The range runs from that month up to the current leaf member, so the sum covers only
			// the part of the month reached so far.
			month.Parameters["End Member"].Assign(new IAssignable[] {new CurrentFunction(timeDimension.LastLevel)});

			SumFunction monthValue;
			monthValue = new SumFunction();
			monthValue.Parameters["Of"].Assign( new IAssignable[] { month });
			// The measure is wrapped as a measured value so the sum is taken of the measure over
			// each member of the range.
			monthValue.Parameters["Function Context"].Assign( new IAssignable[] { MeasuredValue.CreateFromMember(member)});

			return monthValue;
		}
		#endregion
	}
}

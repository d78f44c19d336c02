using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Provides a measured value of the aggregated total for the quarter to date
    /// </summary>
	public class QTDSumFunction: NumericFunctionBase, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors
        /// <summary>
        /// Creates default instance of QTD function
        /// </summary>
		public QTDSumFunction()
			: base()
		{
			Parameter parameter;
			// The "Measure" parameter is read by name in GetActualFunction, so the name must match
			// exactly.
			parameter = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(parameter);
		}

        public QTDSumFunction(string uniqueID)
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
                return "QTDSum";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the quarter to date
		/// value
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis,  IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression  member;
			// This cast assumes the measure has been assigned; it is not guarded.
			member = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;
			

			// for QTD we need the first day of the quarter
			ITimeDimension timeDimension;
            // If the query has no time dimension, or that dimension has no quarter level, the
            // result is a constant zero.
            timeDimension = ResolveDeepestTimeDimension(targetQuery);
            if ((timeDimension == null) || (timeDimension.QuarterLevel == null))
            {
                return new StaticNumber(0);
            }
			
			// Find the member of the quarter level
			AncestorFunction quarterOrdinal;
			quarterOrdinal = new AncestorFunction();
			// The ancestor of the current leaf member at quarter level is the quarter containing
			// it.
			quarterOrdinal.Parameters["Member Expression"].Assign( new IAssignable[] {new CurrentFunction(timeDimension.LastLevel) } );
			quarterOrdinal.Parameters["Level Expression"].Assign( new IAssignable[] { timeDimension.QuarterLevel });

			RangeSlicer quarter;
			quarter = new RangeSlicer();
			quarter.Parameters["Start Member"].Assign(new IAssignable[] {quarterOrdinal});
			// The range runs from that quarter up to the current leaf member, so the total covers
			// the quarter to date only.
			quarter.Parameters["End Member"].Assign(new IAssignable[] {new CurrentFunction(timeDimension.LastLevel)});

			SumFunction quarterValue;
			quarterValue = new SumFunction();
			quarterValue.Parameters["Of"].Assign( new IAssignable[] { quarter });
			// The total is the sum of the measure across the members of that range.
			quarterValue.Parameters["Function Context"].Assign( new IAssignable[] { MeasuredValue.CreateFromMember(member)});

			return quarterValue;
		}
		#endregion
	}
}

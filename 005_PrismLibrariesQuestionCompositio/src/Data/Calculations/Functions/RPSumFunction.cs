using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Provides a measured value of the aggregated total for some rolling period
    /// back in time.
    /// </summary>
	public class RPSumFunction : NumericFunctionBase, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors
        /// <summary>
        /// Creates default instance of function
        /// </summary>
		public RPSumFunction()
			: base()
		{
			Parameter parameter;

			// Both parameters are looked up by name in GetActualFunction, so their names must
			// match exactly.
			parameter = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(parameter);

			parameter = new Parameter(this, "Member Count", ParameterValueTypes.Number, false);
			Parameters.Add(parameter);
		}

        public RPSumFunction(string uniqueID)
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
                return "RPSum";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the rolling period
		/// value
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			IMemberExpression  member;
			// This cast assumes the measure has been assigned; it is not guarded.
			member = (IMemberExpression) Parameters["Measure"].Value.AsIAssignable;

			ITimeDimension timeDimension;
			timeDimension = ResolveDeepestTimeDimension(targetQuery);

			// Only the presence of a year level is checked; the window itself is measured in
			// leaf-level members.
			if ( (timeDimension == null) || (timeDimension.YearLevel == null) )
			{
				return new StaticNumber(0);
			}

			// the start member for our rolling period is at 1 less than the member count provided
			// since that is the current member.  Year level is just for simple notation, we
			// may be rolling back a number of months,quarters, or years
			RelativeFunction rolling;
			rolling = new RelativeFunction();
			// The window's start is an offset from the current leaf member.
			rolling.Parameters["Member Expression"].Assign(new IAssignable[] {new CurrentFunction(timeDimension.LastLevel)});

			StaticNumber amount;
			if (Parameters["Member Count"].IsAssigned)
			{
				amount = (StaticNumber) Parameters["Member Count"].Value.AsIAssignable;

				// The offset is 1 minus the count because the current member is included; a count
				// of 12 gives -11, so the window covers twelve members. The count must be a
				// StaticNumber or the cast throws.
				rolling.Parameters["Member Count"].Assign(new IAssignable[] {new StaticNumber ( (-1 * (double)amount) + 1)});
			}
			else
			{
				// Without a count the offset is -1, which is a two-member window.
				rolling.Parameters["Member Count"].Assign(new IAssignable[] {new StaticNumber(-1)});
			}

			RangeSlicer period;
			period = new RangeSlicer();
			period.Parameters["Start Member"].Assign(new IAssignable[] {rolling});
			// The window ends at the current leaf member.
			period.Parameters["End Member"].Assign(new IAssignable[] {new CurrentFunction(timeDimension.LastLevel)});

			SumFunction periodValue;
			periodValue = new SumFunction();
			periodValue.Parameters["Of"].Assign( new IAssignable[] { period });
			// The total is the sum of the measure across that window.
			periodValue.Parameters["Function Context"].Assign( new IAssignable[] { MeasuredValue.CreateFromMember(member)});

			return periodValue;
		}
		#endregion
	}
}

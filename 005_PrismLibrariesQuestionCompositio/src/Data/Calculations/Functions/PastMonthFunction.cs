using System;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides a measured value that is the Count number of months back
	/// value for a given day.
	/// </summary>
	public class PastMonthFunction : PastPeriodFunction, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors

        /// <summary>
        /// Constructs a default instance.
        /// </summary>
		public PastMonthFunction()
			: base()
		{
		}

        public PastMonthFunction(string uniqueID)
            : base(uniqueID)
        {
        }
		#endregion

		#region Properties
		public override string Name
		{
			get 
			{
                return "PastMonth";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the value of the past month
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public override IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
            int memberCount;
            if (Parameters["Member Count"].IsAssigned)
            {
                // A fractional count is rounded to even by Convert.ToInt32, and a non-StaticNumber
                // value makes the cast throw.
                memberCount = Convert.ToInt32((double)(StaticNumber)Parameters["Member Count"].Value.AsIAssignable);
            }
            else
            {
                // Without a count the function looks back one month.
                memberCount = 1;
            }

            // Returns 0 when the selected time dimension has no month level.
            return GetActualFunction(targetQuery, targetAxis, LevelTypes.Time_Months, memberCount);
		}
		#endregion
	}
}

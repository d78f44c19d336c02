using System;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides a measured value that is the Count number of days ago
	/// value.
	/// </summary>
	public class PastDayFunction : PastPeriodFunction, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors


        /// <summary>
        /// Constructs a default instance
        /// </summary>
		public PastDayFunction()
			: base()
		{
		}

        public PastDayFunction(string uniqueID)
            : base(uniqueID)
        {
        }
		#endregion

		#region Properties

		public override string Name
		{
			get 
			{
                return "PastDay";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the value of the past day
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
                // Without a count the function looks back one day.
                memberCount = 1;
            }

            // Returns 0 when the selected time dimension has no day level.
            return GetActualFunction(targetQuery, targetAxis, LevelTypes.Time_Days, memberCount);
		}
		#endregion
	}
}

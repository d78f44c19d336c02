using System;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides a measured value that is the Count number of weeks back
	/// value for a given day.
	/// </summary>
	public class PastWeekFunction : PastPeriodFunction, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors

        /// <summary>
        /// Constructs default instance
        /// </summary>
		public PastWeekFunction()
			: base()
		{
		}

        public PastWeekFunction(string uniqueID)
            : base(uniqueID)
        {
        }
		#endregion

		#region Properties
		public override string Name
		{
			get 
			{
                return "PastWeek";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the value of the past week
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public override IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
            int memberCount;
            if (Parameters["Member Count"].IsAssigned)
            {
                // Weeks are expressed as days, since there is no week level here: 2 weeks becomes
                // 14 days. The count is rounded before it is multiplied.
                memberCount = 7 * Convert.ToInt32((double)(StaticNumber)Parameters["Member Count"].Value.AsIAssignable);
            }
            else
            {
                // Without a count the function looks back one week, which is seven days.
                memberCount = 7;
            }

            // Because weeks are counted in days, this returns 0 when the dimension has no day
            // level.
            return GetActualFunction(targetQuery, targetAxis, LevelTypes.Time_Days, memberCount);
		}
		#endregion
	}
}

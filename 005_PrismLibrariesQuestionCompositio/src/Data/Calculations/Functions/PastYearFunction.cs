using System;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides a measured value that is the Count number of years back
	/// value for a given day.
	/// </summary>
	public class PastYearFunction : PastPeriodFunction, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors

        /// <summary>
        /// Construct default instance
        /// </summary>
		public PastYearFunction()
			: base()
		{
		}

        public PastYearFunction(string uniqueID)
            : this()
        {
            // This constructor chains to this() rather than base(uniqueID), but it ends in the
            // same state as the sibling classes.
            this.uniqueID = uniqueID;
        }
		#endregion

		#region Properties
		public override string Name
		{
			get 
			{
                return "PastYear";
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the value of the past year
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
                // Without a count the function looks back one year.
                memberCount = 1;
            }

            // Returns 0 when the selected time dimension has no year level.
            return GetActualFunction(targetQuery, targetAxis, LevelTypes.Time_Years, memberCount);
		}
		#endregion
	}
}

using System;
using Prism.Libraries.QuestionComposition.Data.Calculations;





namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	///	Declares the result of a calculation; did the calculation return a value DBNull
	///	or did it have any issues
	/// </summary>
	public class ResultValue
	{
		#region Constructor
        /// <summary>
        ///     Constructs this object
        /// </summary>
        internal ResultValue(object value, bool isNull)
        {
            // IsNull is stored separately from Value, so an empty cell is reported by the flag
            // whatever Value holds.
            this.oIsNull = isNull;
            this.oValue = value;
        }
		#endregion
        #region Properties

		/// <summary>
		///		Determines if calculation was null (empty cell)
		/// </summary>
		public bool IsNull
		{
			get
			{
                return this.oIsNull;
			}
		}

		/// <summary>
		///		The values returned from the calculation
		/// </summary>
		public object Value
		{
			get
			{
                return this.oValue;
			}
		}

		#endregion
        #region Fields
        private bool	oIsNull;
        private object  oValue;
        #endregion
	}
}

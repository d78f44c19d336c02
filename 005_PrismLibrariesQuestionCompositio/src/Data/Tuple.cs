using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data.Calculations;





namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	///	Declares a tuple made of members	
	/// </summary>
	public class Tuple : ITuple
	{
		#region Fields
		private ArrayList list;
		#endregion

		#region Constructor

        /// <summary>
        /// A null or empty member array gives a tuple with zero dimensions.
        /// </summary>
        public Tuple(params IMember[] members)
        {
            this.list = new ArrayList();
            if (members != null && members.Length > 0)
            {
                this.list.AddRange(members);
            }
        }
		
		#endregion

		#region Properties

		/// <summary>
		///		Indexer method to return a member 
		/// </summary>
		public IMember this[int index]
		{
			get
			{
                return (IMember)this.list[index];
			}
		}

        /// <summary>
        ///     Returns the number of dimensions in the tuple
        /// </summary>
        public int DimensionCount
        {
            // One member per dimension, so this is the member count; e.g. a tuple of 3 members has
            // 3 dimensions.
            get
            {
                return this.list.Count;
            }
        }

		#endregion
    }
}

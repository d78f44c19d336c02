using System;
using System.Text;


namespace LanveRel.GridServices
{
	/// <summary>
	/// A GridTuple is a combination of MemberRanges associated with
	/// slicers and levels which is used to present a particular combination
	/// that is used on the GridAxis. For example, a dimension for products, 
	/// slicing with dairy next to it could be a PIN for an axis. 
	/// </summary>
	public class GridTuple
	{
		#region constants

		/// <summary>
		/// default value for the seperator used between values
		/// </summary>
		public const string DEFAULT_VALUE_SEPERATOR = " / ";

		#endregion

		#region member getters

		/// <summary>
		/// Gets the MemberRange at the specified index. This
		/// contains information about the member including
		/// the slicer that this member is selected by.
		/// </summary>
		/// <param name="index">int</param>
		/// 
		/// <returns>MemberRange</returns>
		public MemberRange this[int index]
		{
			get{ return list[index]; }
		}


		/// <summary>
		/// Gets the number of MemberRange instances in this tuple
		/// </summary>
		/// <returns>int</returns>
		public int Count
		{
			get{ return list.Length; }
		}

		/// <summary>
		/// Gets the key of this GridTuple. This
		/// is a concatenation of the members'
		/// unique names.
		/// </summary>
		/// <returns>string</returns>
		public string Key
		{
			get{ return key; }
		}

		/// <summary>
		/// Gets the Value of this tuple. This is a 
		/// string concatenation of the MemberRange.Value
		/// attributes
		/// </summary>
		/// <returns>string</returns>
		public string Value
		{
			get{ return tupleValue; }
		}

		/// <summary>
		/// Gets or sets the valueseperator used for this GridTuple.
		/// </summary>
		public string ValueSeperator
		{
			get{ return valueSeperator; }
			set{ //if we are not modifying, return
				// A null value throws here, before anything changes.
				if(value.Equals(valueSeperator))return;

				valueSeperator = value;
				StringBuilder buffer = new StringBuilder();
				// Value is rebuilt from the stored ranges, so it always reflects the current
				// separator.
				for(int i = 0; i < list.Length; i++)
				{
					buffer.Append(list[i].Value);
					if(i < list.Length - 1)
					{
						buffer.Append(valueSeperator);
					}
				}
				tupleValue = buffer.ToString();

			}
		}

		#endregion

		#region public memberconstructors

		/// <summary>
		/// Constructor. Creates a new GridTuple given an array of members ranges and
		/// uses the default seperator for creating the GridTupleValue
		/// </summary>
		/// <param name="memberRanges">array of memberranges</param>
		public GridTuple(MemberRange[] memberRanges)
		{

			StringBuilder buffer = new StringBuilder();
			StringBuilder tupleValueBuffer = new StringBuilder();
			int realElements = 0;
			//setting key, countng real elements
			for(int i = 0; i < memberRanges.Length; i++)
			{
				if(memberRanges[i] != null)
				{
					realElements++;
				}
			} 

			// Null entries are dropped, so Count can be lower than the length of the array that
			// was passed in.
			this.list = new MemberRange[realElements];

			realElements = 0;
			
			for(int i = 0; i < memberRanges.Length; i++)
			{
				if(memberRanges[i] != null)
				{
					list[realElements] = memberRanges[i];
					// Key joins the unique names with no separator. Only the display value uses
					// one.
					buffer.Append(memberRanges[i].Member.UniqueName);
					tupleValueBuffer.Append(memberRanges[i].Value);
					// A separator goes between values only, not after the last. For example,
					// values A and B give "A / B".
					if(realElements < list.Length - 1)
					{
						tupleValueBuffer.Append(valueSeperator);
					}
					realElements++;
				}
			}
			key = buffer.ToString();
			tupleValue = tupleValueBuffer.ToString();
		}

		/// <summary>
		/// Constructor. Creates a new GridTuple given an array of members ranges and
		/// stores the specified seperator
		/// </summary>
		/// <param name="memberRanges">array of memberranges</param>
		/// <param name="valueSeperator">string used between the member values.(Default: " / ")</param>
		public GridTuple(MemberRange[] memberRanges, string valueSeperator) : this(memberRanges)
		{
			// The value string was already built with the default separator by the chained
			// constructor. Assigning through the property setter rebuilds it with this separator.
			this.ValueSeperator = valueSeperator;
		}		

		#endregion

		#region attributes
		
		/// <summary>
		/// Gets the valueseperator used for this GridTuple.
		/// </summary>
		protected string valueSeperator = DEFAULT_VALUE_SEPERATOR;		

		/// <summary>
		/// tupleValue is a concatenation of the MemberRange values
		/// </summary>
		protected string tupleValue;

		/// <summary>
		/// Realtuple is an rray of memberranges.
		/// </summary>
		protected MemberRange[] list;

		/// <summary>
		/// key is computed by concatenating the 
		/// uniquename of the member together
		/// </summary>
		protected string key;

		#endregion

	}
}

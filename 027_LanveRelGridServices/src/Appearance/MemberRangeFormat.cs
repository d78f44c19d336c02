/*
 * Defines the range format for member ranges. Its type tells vertical, horizontal, calculated and
 * plain member ranges apart.
 */
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;

namespace LanveRel.GridServices.Appearance
{
	public class MemberRangeFormat : RangeFormat
	{
		public MemberRangeFormat(RangeTypes ranges)
			:base(ranges) 
		{
			this.key = "MemberRangeFormat";
		}

		/// <summary>
		/// Vertical ranges get VerticalMembers and every other direction HorizontalMembers. That
		/// choice selects the default style in RangeFormat.
		/// </summary>
		public MemberRangeFormat(IMatrixRange memberRange)
			:base(
			memberRange, 
			memberRange, 
			memberRange.Direction==LayoutDirection.vertical?RangeTypes.VerticalMembers:RangeTypes.HorizontalMembers
			) 
		{
			this.key= memberRange.Key;
		}

		public MemberRangeFormat(string key, string start, string end, Style style, RangeTypes type)
			:base(key, start, end, style, type) 
		{
		}
	}
}

/*
 * Holds the values read from one MemberRange element. ChildrenCount starts at -1 and the booleans
 * at false, so absent optional attributes leave these defaults.
 */
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.GridServices.Serialization
{
	public class MemberRangeStruct
	{
		public DataBoundStyle DataBoundStyle;
		public string UniqueName;
		public string DimensionUniqueName;
		public string[] ChildrenKeys;
		public int ChildrenCount;
		public bool IsAggregation;
		public bool IsVisible;
		public bool IsExpanded;
		
		public MemberRangeStruct()
		{
			UniqueName = string.Empty;
			DimensionUniqueName = string.Empty;
			DataBoundStyle = null;
			ChildrenCount = -1;
		}
	}
}

namespace LanveRel.InformationSourceManager.Tools
{
	/// <summary>
	/// Caption templates of the ranking and percentile filters FilterTools creates:
	/// {0} the count or percentile, {1} the input slicer's caption, {2} the ranking member's caption.
	/// Top and bottom percentile filters share one caption.
	/// </summary>
	internal static class ResourceCaptions
	{
		public const string TopRankingBase = "Top {0} {1} by {2}";
		public const string BottomRankingBase = "Bottom {0} {1} by {2}";
		public const string BottomPercentileBase = "{0}% of {1} by {2}";
	}
}

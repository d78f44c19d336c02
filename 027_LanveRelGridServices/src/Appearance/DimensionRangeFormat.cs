/*
 * Defines the range format for dimension ranges. Every constructor that sets the type itself
 * forces it to Dimension, whatever the base constructor received. Complete keys carry the "D_R_"
 * prefix, so a dimension format's Key never equals a plain RangeFormat key built from the same
 * partial key.
 */
using LanveRel.GridServices.Appearance.Styles;

namespace LanveRel.GridServices.Appearance
{
	public class DimensionRangeFormat : RangeFormat
	{
        public static string KeyPrefix = "D_R_";

		/// <summary>
		/// Uses Dimension's default style, which RangeFormat maps to the default member range
		/// style.
		/// </summary>
		public DimensionRangeFormat()
			:base(RangeTypes.Dimension) 
		{
			this.key = "DimensionRangeFormat";
			this.type = RangeTypes.Dimension;
		}

		/// <summary>
		/// The style comes from the given range type, but the stored type is then overwritten with
		/// Dimension.
		/// </summary>
		public DimensionRangeFormat(RangeTypes ranges)
			:base(ranges) 
		{
			this.key= "DimensionRangeFormat";
			this.type = RangeTypes.Dimension;
		}

		/// <summary>
		/// The base constructor picks the vertical or horizontal member default style from the
		/// range's direction and takes start and end from the same range key. Afterwards the type
		/// is reset to Dimension.
		/// </summary>
		public DimensionRangeFormat(IMatrixRange dimensionRange)
			:base(
			dimensionRange,
			dimensionRange,
			dimensionRange.Direction==LayoutDirection.vertical?RangeTypes.VerticalMembers:RangeTypes.HorizontalMembers
			) 
		{
			this.key= dimensionRange.Key;
			this.type = RangeTypes.Dimension;
		}

		public DimensionRangeFormat(string key, string start, string end, Style style)
			:base(key, start, end, style, RangeTypes.Dimension) 
		{
		}

		public override RangeFormatModification Modifications {
			get { return base.Modifications;}
			set {
				// The prefixed complete key is rebuilt only on a real change, so setting the same
				// value keeps the cached key.
				if (modifications != value) {
					modifications = value;
					completeKey = KeyPrefix + this.PartialKey + modifications.ToString();					
				}
			}
		}

		public override string Key {
			get {
				// An empty complete key means no key has been built yet. The key then uses the
				// cache's Any modification rather than the current modifications field.
				if (completeKey == string.Empty) 
				{
					completeKey = KeyPrefix + this.PartialKey + RangeFormatModificationCache.Instance.Any.ToString();			
				}
				// The base getter sees a non-empty completeKey and returns it unchanged, prefix
				// included.
				return base.Key;
			}
		}

	}
}

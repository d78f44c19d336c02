/*
 * Defines the range format for level ranges, typed Levels.
 */
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;

namespace LanveRel.GridServices.Appearance
{
	public class LevelRangeFormat : RangeFormat
	{
		/// <summary>
		/// Only the type is set here: start and end stay null. RangeFormat has no default style for
		/// Levels, so style also stays null.
		/// </summary>
		public LevelRangeFormat(IMatrixRange levelRange)
			:base(RangeTypes.Levels) 
		{
			this.key = levelRange.Key;
		}

		public LevelRangeFormat(string key, string start, string end, Style style)
			:base(key, start, end, style, RangeTypes.Levels) 
		{
		}
	}
}

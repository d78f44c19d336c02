/*
 * Holds the settings a dimension smart format uses to choose dimensions: a layout direction, an
 * explicit dimension list, start and end thresholds (both 0 by default) and a usage value fixed at
 * construction. DimensionSmartRangeFormat tests the Ending bit of Usage with a bitwise AND and
 * then reads DimensionLayout and EndingThreshold.
 */
using Prism.Libraries.QuestionComposition;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Appearance.Styles
{
	public class DimensionCriterias
	{
		LayoutDirection direction;
		List <IDimension> dimensions;
		int startThreshold = 0;
		int endThreshold = 0;
		DimensionCriteriasUsage usage = DimensionCriteriasUsage.None;

		public DimensionCriterias ( LayoutDirection direction, DimensionCriteriasUsage usage) {
			this.direction = direction;
			this.usage = usage;
		}

		/// <summary>
		/// Sets Usage to Dimensions. The direction keeps its default value.
		/// </summary>
		public DimensionCriterias ( List<IDimension> dimensions ) {
			this.usage = DimensionCriteriasUsage.Dimensions;
			this.dimensions = dimensions;
		}

		public List<IDimension> Dimensions {
			get {
				return dimensions;
			}
			set {
				dimensions = value;
			}
		}
		public LayoutDirection DimensionLayout {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}
		public int StartingThreshold {
			get {
				return startThreshold;
			}
			set {
				startThreshold = value;
			}
		}
		public int EndingThreshold {
			get {
				return endThreshold;
			}
			set {
				endThreshold = value;
			}
		}
		public DimensionCriteriasUsage Usage {
			get {
				return usage;
			}
		}
	}
}

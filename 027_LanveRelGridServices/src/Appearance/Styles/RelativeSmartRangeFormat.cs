/*
 * Base for smart range formats whose outline depends on a range and a point; both constructors set
 * the key to SmartRangeFormat, take the report from the appearance and reset the rank to 0.
 */
using System.Drawing;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Drawing.Theme;

namespace LanveRel.GridServices.Appearance.Styles
{
	/// <summary>
	/// Smart range format whose outline is determined relative to a range and a position.
	/// </summary>
	public class RelativeSmartRangeFormat : SmartRangeFormat, IRelativeSmartRangeFormat
	{
		#region Constructor

		public RelativeSmartRangeFormat(Appearance appearance) : base(appearance)
		{
			this.key = "SmartRangeFormat";
			this.appearance = appearance;
			this.report = this.appearance.Report;
			this.rank = 0;
		}

		public RelativeSmartRangeFormat(Appearance appearance, RangeTypes rangeType)
			: base(appearance, rangeType)
		{
			this.key = "SmartRangeFormat";
			this.appearance = appearance;
			this.report = this.appearance.Report;
			this.rank = 0;
		}

		#endregion

		#region ISmartRangeFormat Members

		/// <summary>
		/// Returns Rectangle.Empty for every input; StripeSmartRangeFormat overrides it to build
		/// real stripe bands.
		/// </summary>
		public virtual Rectangle GetOutlineRectangle(IMatrixRange range, Point point)
		{
			return Rectangle.Empty;
		}

		#endregion
	}
}

/*
 * A selector whose returned mode is fixed by the range's type: MemberRange gives SelectLevel,
 * ValueRange gives SlicerSelect, FieldRange gives SlicerAxisSelect. Only other range types get the
 * mode rotated from its two-entry queue.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using LanveRel.GridServices;
	/// <summary>
	/// This class is quite similar to the RangeselectionStrategy, except that it has less
	/// mode control.
	/// </summary>
	public class SpannedMemberRangeSelectorStrategy : RangeSelectorStrategy
	{
		#region Constructors
		public SpannedMemberRangeSelectorStrategy (Report report) : base (report)
		{
			this.queue = new RangeSelectionMode[2];

			this.queue[0] = RangeSelectionMode.SelectLevel;
			this.queue[1] = RangeSelectionMode.SlicerSelect;
		}
		#endregion

		#region Methods
		public override RangeSelectionMode NextSelectionMode (IMatrixRange range)
		{
			// The base call still runs for every range, so CurrentRange and the rotation index
			// advance even when a type-fixed mode is returned. CurrentSelectionMode can therefore
			// differ from the value returned.
			RangeSelectionMode mode = base.NextSelectionMode (range);

			if (range is MemberRange)
				return RangeSelectionMode.SelectLevel;

			if (range is ValueRange)
				return RangeSelectionMode.SlicerSelect;

			if (range is FieldRange)
				return RangeSelectionMode.SlicerAxisSelect;

			return mode;
		}
		#endregion
	}
}

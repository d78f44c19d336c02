namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using LanveRel.GridServices;

	/// <summary>
	/// IMPORTANT: See below for important instructions on how to use this class
	/// </summary>
	/// <remarks>
	/// <see cref="RangeSelectorStrategy" /> will allow you to rotate among values based on the
	/// constructor. Currently we need to control the rotation mode
	/// between the following Range Types: <see cref="MemberRange" />, <see cref="ValueRange" />,
	/// and ReportHeaderRange.
	/// <br />
	/// Example syntax:
	/// select = new RangeSelectorStrategy(new RangeSelectionMode[] 
	/// { RangeSelectionMode.ColumnSelect, RangeSelectionMode.ColumnDataSelect});
	/// then call select.NextSelectionMode(range) to rotate the items in the queue.
	/// Calling it again with the same range moves forward in the queue; a different
	/// range restarts the rotation from the first mode.
	/// </remarks>
	public class RangeSelectorStrategy
	{
		#region Fields
		protected RangeSelectionMode		currentSelectionMode;
		protected RangeSelectionMode[]		queue;
		protected IMatrixRange				currentRange;
		protected Report					report;
		private int							index;
		#endregion

		#region Constructors
		/// <summary>
		/// hidding this one.
		/// </summary>
		protected RangeSelectorStrategy (Report report)
		{
			this.report = report;
		}

		public RangeSelectorStrategy (RangeSelectionMode[] items)
		{
			this.queue = items;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns the kind of RangeSelection Mode to be used.
		/// </summary>
		/// <param name="range">If we are continue using the same range, then move forwards among the queue. If we are dealing with a new range then reset the index.</param>
		/// <returns>The mode selection</returns>
		public virtual RangeSelectionMode NextSelectionMode (IMatrixRange range)
		{
			if (this.currentRange == null)
			{
				this.currentRange = range;
				this.index = -1;
			}

			if (this.currentRange.Key != range.Key)
			{
				this.currentRange = range;
				this.index = -1;
			}

			//move by one!!!
			this.index++;

			if (this.index == this.queue.Length)
				this.index = 0;

			this.currentSelectionMode = this.queue[this.index];
			return this.queue[this.index];
		}
		#endregion

		#region Properties

		/// <summary>
		/// index starts at 0, so before any call this returns the first mode. The queue must be
		/// set.
		/// </summary>
		public RangeSelectionMode CurrentSelectionMode
		{
			get
			{
				return this.queue[this.index];
			}
		}

		public IMatrixRange CurrentRange
		{
			get
			{
				return this.currentRange;
			}
		}
		#endregion

	}

}

/*
 * Handles the member-related interaction of the grid view: it decides whether a member header can
 * be expanded or collapsed, edits range captions in place, builds hover tooltips and keeps a
 * per-cell image cache. Renaming runs in two steps. RenameRange positions the owner's edit box and
 * passes it a range/position pair, and oOwner_EditboxTextChanged receives that pair back to apply
 * the text to custom captions, members, widget data and column width. After a rename, the cached
 * images for the edited range are invalidated so its cells redraw. The cache is a list indexed by
 * column whose entries map a row to an image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SpreadsheetGear;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Timers;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Grid view.
	/// </summary>
	public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
	{
		#region Handlers for member expansion/collapse

		/// <summary>
		/// Chooses the toggle action for a member range. It returns None for null or unparented
		/// members, and otherwise branches on whether the member's connection is OLAP.
		/// </summary>
		private MemberExpansionOp GetMemberExpansionOp(MemberRange mrange)
		{
			// Default answer; every path that finds no applicable action returns None.
			MemberExpansionOp op = MemberExpansionOp.None;

			if ((mrange == null) || (mrange.Member == null) || (mrange.Member.ParentDataSource == null) || (mrange.Member.ParentDimension == null))
				return op;

			// For OLAP members, only members with children can toggle. The matrix keeps, per
			// dimension, a collection of the expandable ranges that are currently expanded.
			if (mrange.Member.ParentDataSource.ParentConnection.IsOlap)
			{
				if (mrange.Member.HasChildren)
				{
					string dimUName = mrange.Member.ParentDimension.UniqueName;
					// Both lookups must succeed: the dimension's unique name must be a key, and
					// the range's key must be in that dimension's collection. That means the
					// member is already expanded, so the action is Collapse.
					if (report.Matrix.ExpandableMemberRangeCollections.ContainsKey(dimUName) &&
						((MemberRangeCollection)report.Matrix.ExpandableMemberRangeCollections[dimUName]).ContainsKey(mrange.Key))
					{
						op = MemberExpansionOp.Collapse;
					}
					else
					{
						op = MemberExpansionOp.Expand;
					}
				}
			}
			else
			{
                // For non-OLAP members, the state comes from the default hierarchy for the range.
                // The out parameter receives the set item whose leaf flag reflects the current
                // drill level.
                SetItem settedHi;
				KeyValuePair<Hierarchy, HierarchyItem> hierarchy = GetDefaultHierarchy(mrange,out settedHi);

                if (hierarchy.Value != null)
                {
                    // A non-leaf set item means the hierarchy is drilled below this level, so
                    // Collapse takes precedence. Expand is offered only when the set item is a
                    // leaf and the hierarchy item still has levels below it.
                    if (!settedHi.IsLeaf)
                    {
                        op = MemberExpansionOp.Collapse;
                    }
                    else if (!hierarchy.Value.IsLeaf)
                    {
                        op = MemberExpansionOp.Expand;
                    }
                }
			}

			return op;
		}

		/// <summary>
		/// Runs the ExpandMember context command on a one-element array; for non-OLAP connections
		/// nothing happens here.
		/// </summary>
		private void ExpandCollapse_ExpandRange(MemberRange range)
		{
			if (range.Member.ParentDataSource.ParentConnection.IsOlap)
			{
				ExpandMemberCommand cmd = GridDocument.CreateContextCommand("ExpandMember") as ExpandMemberCommand;
				cmd.Execute(new MemberRange[] { range });
			}
		}

		/// <summary>
		/// Mirror of the expand handler using the CollapseMember command, again for OLAP
		/// connections only.
		/// </summary>
		private void ExpandCollapse_CollapseRange(MemberRange range)
		{
			if (range.Member.ParentDataSource.ParentConnection.IsOlap)
			{
				CollapseMemberCommand cmd = GridDocument.CreateContextCommand("CollapseMember") as CollapseMemberCommand;
				cmd.Execute(new MemberRange[] { range });
			}
		}

		/// <summary>
		/// Collapse is checked first, so a range that reports both possibilities is collapsed; if
		/// neither applies, the call does nothing.
		/// </summary>
		private void ExpandCollapse_ToggleRangeState(MemberRange range)
		{
			if (CanCollapse(range))
			{
				ExpandCollapse_CollapseRange(range);
			}
			else if (CanExpand(range))
			{
				ExpandCollapse_ExpandRange(range);
			}
		}

		#endregion

		#region Handlers for Editing Range

		/// <summary>
		/// Renames a range.
		/// </summary>
		/// <param name="range">Range to rename.</param>
		/// <param name="position">Position of renamed range.</param>
		/// <returns><b>True</b> if range is renamed; <b>false</b> otherwise.</returns>
		private bool RenameRange(IMatrixRange range, Position position)
		{
			// Guard order: the disposed check and null checks come first, then read-only documents
			// and unsupported range types return false before any edit box state is touched.
			if (IsDisposed)
				throw new ObjectDisposedException("GridView");

			GridDocument gdoc = GridDocument;
			PrismNullArgumentException.VerifyNotNull(gdoc, "gdoc");
			PrismNullArgumentException.VerifyNotNull(range, "range");

            // skip renaming for ReadOnly views
            if (this.Document.ReadOnly)
                return false;

			// Only field (header) ranges and member ranges are renameable; value cells are
			// rejected.
			if ((!(range is FieldRange)) && (!(range is MemberRange)))
			{
				return false;
			}
			HideTooltip();

			// Screen rectangle of the merged cells that the range occupies at this position,
			// converted from grid indices to control coordinates.
			Rectangle rect = ConvertIndexToControl(GetMatrixRangeMergedRange(report, range, position));

			// A position-specific style wins and the range default is the fallback; if neither
			// exists, the rename is abandoned.
			Style style = report.Matrix.GetStyleByRangeAndPosition(range, position.ToPoint());

			if(style==null)
			{
				style = range.DefaultStyle;
			}

			if (!ErrorReporting.Assert(style != null, "GridView", "RenameRange", "style is null"))
				return false;

			// Passed through the edit box and handed back to oOwner_EditboxTextChanged. That
			// handler casts element 0 to the range and element 1 to the Position, so this order
			// must be kept.
			var param = new object[] { range, position };
            oOwner.EditBox.Font = style.TextFont;
            oOwner.EditBox.ForeColor = style.ForeColor;
            oOwner.EditBox.FocusedBackColor = style.BackColor;
			// The edit box is one pixel smaller in each dimension so the cell border stays
			// visible; the following steps clip it to the control and to the cell.
			Rectangle edtRect = new Rectangle(rect.Location, new Size(rect.Width - 1, rect.Height - 1));

			// Clamps to the visible area: the left edge goes to zero, and for non-header ranges
			// the top moves below the header strip so scrolled body cells don't cover the headers.
			if (edtRect.X < 0)
				edtRect.X = 0;

			if (edtRect.Y < HeadersHeight && !IsHeader(range))
				edtRect.Y = HeadersHeight;

			// Keeps two pixels clear of the control's bottom and right edges. Example: Height 300,
			// Y 280 and height 40 give a bottom of 320, so the height becomes 300-280-2=18.
			if (edtRect.Bottom > Height)
				edtRect.Height = Height - edtRect.Y - 2;

			if (edtRect.Right > Width)
				edtRect.Width = Width - edtRect.X - 2;

			// Final clip so the box never extends past the original cell rectangle, even after Y
			// was moved down.
			if (edtRect.Bottom > rect.Bottom)
				edtRect.Height = rect.Bottom - edtRect.Top;

			if (edtRect.Right > rect.Right)
				edtRect.Width = rect.Right - edtRect.Left;

            oOwner.ShowEditbox(style.TextFont, edtRect, range.Value, param);

			// Selection drawing is suspended while editing; oOwner_EditboxTextChanged restores it
			// and clears isInEditMode.
			DrawSelection = false;
			isInEditMode = true;

			return true;
		}

		/// <summary>
		/// Applies changes after editbox text changed.
		/// </summary>
		/// <param name="prms">Sender.</param>
		/// <param name="text">New text.</param>
		protected void oOwner_EditboxTextChanged(object prms, string text)
		{
			// Support for 'EditMode'.
			isInEditMode = false;

			DrawSelection = true;

			// apply changes
			GridDocument gdoc = GridDocument;
			// Unpacks the parameter array built in RenameRange; an array of a different shape
			// fails these casts.
			IMatrixRange range = (prms as object[])[0] as IMatrixRange;
			Position pos = (Position)(prms as object[])[1];

			// Nothing is written, propagated or resized when the text is unchanged.
			if (range.Value != oOwner.EditBox.Text)
			{
				// custom captions
				string caption = string.Empty;
				// Captions are stored by range key, so an existing entry is overwritten and a new
				// key is added.
				if (report.Appearance.CustomRangeCaptions.TryGetValue(range.Key, out caption))
				{
					report.Appearance.CustomRangeCaptions[range.Key] = oOwner.EditBox.Text;
				}
				else
				{
					report.Appearance.CustomRangeCaptions.Add(range.Key, oOwner.EditBox.Text);
				}

				range.Value = oOwner.EditBox.Text;

				// widget metadata changed command
				if (range is MemberRange)
				{
					MemberRange mrange = range as MemberRange;

					// Calculated members carry their own caption, which is updated along with the
					// range value.
					var calcMember = mrange.Member as CalculatedMember;
					if (calcMember != null)
					{
						calcMember.Caption = oOwner.EditBox.Text;
					}

					// For measure dimensions, the measure item in the widget's measures panel
					// whose key equals the member's unique ID is renamed. The
					// _isUpdatingWidgetData flag brackets that edit, then
					// WidgetMetadataChangedCommand runs once.
					if (mrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
					{
						var wd = gdoc.GetWidgetData();
						var measureItem = wd.Panels.Get<MeasuresPanel>().Items.OfType<MeasureItem>().FirstOrDefault(item => ((DataPanelItem)item).Key == mrange.Member.UniqueID);
						if (measureItem != null)
						{
							gdoc._isUpdatingWidgetData = true;
							measureItem.Caption = oOwner.EditBox.Text;
							gdoc._isUpdatingWidgetData = false;
							gdoc.Execute<WidgetMetadataChangedCommand>();
						}
					}
				}
				else if (range is FieldRange)
				{
					// A plain field range is resolved to its parent dimension field range so the
					// caption lands on the owning set.
					DimensionFieldRange dfrange = null;
					if (range is DimensionFieldRange)
					{
						dfrange = range as DimensionFieldRange;
					}
					else
					{
                        dfrange = (range as FieldRange).ParentFieldRange as DimensionFieldRange;
					}
					if (dfrange != null && dfrange.Dimensionality != null)
					{
						// The report set found by the dimensionality receives the new caption.
						report.FindSetByDimensionality(dfrange.Dimensionality).Caption = oOwner.EditBox.Text;
					}

					var wd = gdoc.GetWidgetData();
					// Finds the widget set item with the same dimensionality, excluding the
					// measures set; if dfrange is null, no item matches and nothing below runs.
					var setItem = wd.Panels.EnumerateNonBackgroundItems().OfType<SetItem>().FirstOrDefault(item => dfrange != null && item.Dimensionality == dfrange.Dimensionality && !item.IsMeasures);

					if (setItem != null)
					{
						gdoc._isUpdatingWidgetData = true;
						// The slicer, set and item captions all get the same text, and the
						// navigation hierarchy item copies it, so every place that shows this set
						// agrees.
						setItem.Set.Slicer.Caption = setItem.Set.Caption = setItem.Caption = oOwner.EditBox.Text;

						var hi = WidgetDataNavigationService.GetHierarchyItem(setItem);
						if (hi != null)
						{
							hi.Caption = setItem.Caption;
						}

						gdoc._isUpdatingWidgetData = false;

						gdoc.Execute<WidgetMetadataChangedCommand>();
					}
				}

                // Works out the tuple unique name of the edited column so a stored width for it
                // can be detected.
                string tupleUN = string.Empty;
                PanelRange colsPanel = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                PanelRange rowsPanel = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
                Rectangle colsRect = Rectangle.Empty;
                Rectangle rowsRect = Rectangle.Empty;
                LanveRel.GridServices.Header currHeader = null;
                FieldRange currFieldRange = null;

                if (colsPanel != null) colsRect = colsPanel.GetRectangle();
                if (rowsPanel != null) rowsRect = rowsPanel.GetRectangle();

                // Resize column
                if (colsRect.Left <= pos.Column && colsRect.Right > pos.Column)
                {
                    // Inside the columns panel, the tuple name is the key of the field range in
                    // that column.
                    currFieldRange = report.Matrix.FindFieldRangeByColumn(pos.Column);
                    if (currFieldRange != null) tupleUN = currFieldRange.Key;
                }
                else if (rowsRect.Left <= pos.Column && rowsRect.Right > pos.Column)
                {
                    // Inside the rows panel, it is the unique name of the column header's range
                    // tuple, taken only when that tuple has elements.
                    currHeader = report.Matrix.ColumnHeaders[pos.Column];
                    if (currHeader.RangeTuple != null && currHeader.RangeTuple.Length > 0)
                    {
                        tupleUN = currHeader.RangeTupleUniqueName;
                    }
                }

				// actual execution
                if (tupleUN == string.Empty || !report.Appearance.ModifiedTupleSizes.ContainsKey(tupleUN))
                {
                    // Autosizes only when no tuple was found or no width is stored for it, so
                    // stored widths are kept; undo is turned off for this step.
                    AutoSizeColumnCommand cmd = gdoc.CreateContextCommand("AutoSizeColumn") as AutoSizeColumnCommand;
                    cmd.SupportUndo = false;
                    MatrixRangeCollection targetRanges = new MatrixRangeCollection();
                    targetRanges.Add(range);
                    cmd.Execute(targetRanges);
                }

				// Drops the cached images for the range's cells so they are redrawn with the new
				// caption.
				InvalidateRangeCache(range);
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// indicates the "subtotal" range
		/// </summary>
		/// <param name="member">member to check</param>
		/// <returns><b>True</b> is range is a subtotal; <b>false</b> otherwise.</returns>
		public static bool IsSubtotal(IMember member)
		{
			// Only calculated members can be subtotals; their IsAggregation flag decides.
			return !(member is CalculatedMember) ? false : (member as CalculatedMember).IsAggregation;
		}

        /// <summary>
        /// indicates the "subtotal" MemberRange
        /// </summary>
        /// <param name="memberRange">range to check</param>
        /// <returns><b>True</b> is range is a subtotal; <b>false</b> otherwise.</returns>
		public static bool IsSubtotal(MemberRange memberRange)
		{
            // A null range is not a subtotal, which lets HasSubtotal pass the results of "as
            // MemberRange" casts directly.
            if (memberRange == null)
			    return false;

            return !(memberRange.Member is CalculatedMember) ? false : (memberRange.Member as CalculatedMember).IsAggregation;
		}

        /// <summary>
		/// Indicates whether sets in passed ranges are subtotal.
		/// </summary>
		/// <param name="ranges">Ranges to check.</param>
		/// <returns><b>True</b> if ranges are subtotal; <b>false</b> otherwise.</returns>
		public static bool HasSubtotal(MatrixRangeCollection ranges)
		{
			if (ranges == null)
				return false;
			
			// Returns true at the first member range that is a subtotal. Non-member ranges cast to
			// null and count as false, and an empty collection returns false.
			for (int i = 0; i < ranges.Count; i++)
			{
				if (IsSubtotal(ranges[i] as MemberRange))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// indicates the header field or member
		/// </summary>
		/// <param name="range">range to check</param>
		/// <returns><b>True</b> is range is a header; <b>false</b> otherwise.</returns>
		public static bool IsHeader(IMatrixRange range)
		{
			PrismNullArgumentException.VerifyNotNull(range, "range");
			// Field ranges always count as headers; member ranges count only when laid out
			// horizontally.
			return range is FieldRange || (range is MemberRange && range.Direction == LayoutDirection.horizontal);
		}

		/// <summary>
		/// Gets height of the column headers panel.
		/// </summary>
		/// <param name="report">Report result.</param>
		/// <returns>Height of the column headers panel.</returns>
		public static int GetColumnsPanelHeight(Report report)
		{
			// Uses the height of the horizontal panel range, or 0 when the matrix has no such
			// panel.
			var rng = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal) as PanelRange;
			if (rng == null)
				return 0;

			return rng.Height;
		}


		/// <summary>
		/// Gets <see cref="CanvasGrid.FixedRows">FixedRows</see>.
		/// <para>Number of rows fixed at the top of <see cref="CanvasGrid"/>. To fix rows at the top of <see cref="CanvasGrid"/>, use <see cref="CanvasGrid.FreezeAt(int,int)"/>.</para>
		/// </summary>
		public override int FixedRows
		{
			get
			{
				// The frozen row count follows the panel height, so it changes whenever the report
				// layout does.
				return GetColumnsPanelHeight(report);
			}
		}

		/// <summary>
		/// Gives newly populated rows StartIndex through StartIndex+Count-1 the report's global row
		/// height, using 25 when that setting is below 1. Example: StartIndex 10 and Count 3 set
		/// rows 10, 11 and 12.
		/// </summary>
		private void newRowsPopulated(object sender, IndexRangeEventArgs e)
		{
			int rowHeight = Report.Appearance.GlobalRowHeight;

			if (rowHeight < 1)
				rowHeight = 25;


			for (int ind = e.StartIndex + e.Count, i = e.StartIndex; i < ind; i++)
			{
				Rows[i].Height = rowHeight;
			}
		}

		#endregion

		#region Tooltip

		private void InitTooltipTimer()
		{
			// TooltipTimer_Tick stops the timer on its first tick, so the timer acts as a single
			// delay of 1500 per start.
			_tooltipTimer = new UITimerWorker(1500);
			_tooltipTimer.Tick += new EventHandler(TooltipTimer_Tick);
		}

		private void DisposeTooltipTimer()
		{
			// Returns early when no timer exists, so repeated calls do nothing; the handler is
			// detached before the reference is dropped.
			if (_tooltipTimer == null)
				return;

			_tooltipTimer.Stop();
			_tooltipTimer.Tick -= TooltipTimer_Tick;
			_tooltipTimer = null;
		}

		/// <summary>
		/// Builds the shared tooltip settings and converts grid coordinates to screen coordinates.
		/// The point goes from grid to control, is offset by the control's rectangle and the canvas
		/// world location, then goes from canvas to absolute and finally to screen.
		/// </summary>
		private TooltipData Tooltip_GenerateBasic(string text, Point absGridCoord)
		{
			TooltipData ttipdata = new Runtime.Common.Controls.TooltipData(text);
			// Very basic settings
			ttipdata.AllowMouseOver = true;
			ttipdata.OtherHorizontalAlignment = ttipdata.HorizontalAlignment = TooltipHorizontallAlignment.Centered;
			ttipdata.OtherVertialAlignment = ttipdata.VerticalAlignment = TooltipVerticalAlignment.MostTop;
			ttipdata.SupportSwitch = true;
			ttipdata.Source = this;
			ttipdata.BorderWidth = 1;
			ttipdata.DrawShadow = false;

			Point p = ConvertGridToControl(absGridCoord);
			Point ctrlLocation = this.oOwner.ControlRectangle.Location;
			Point canvasLocation = this.oOwner.CanvasWorldLocation;
			// Example: canvas location (100,50), control location (20,30) and p (5,8) give fin
			// (125,88).
			Point fin = new Point(canvasLocation.X + ctrlLocation.X + p.X, canvasLocation.Y + ctrlLocation.Y + p.Y);
			ttipdata.OtherLocation = ttipdata.Location = oOwner.Canvas.PointToScreen(oOwner.Canvas.ConvertCanvasToAbsolute(fin));

			return ttipdata;
		}

		/// <summary>
		/// Measures the range text in its default style font on an offscreen bitmap and reports
		/// whether it is smaller than the cell in both width and height.
		/// </summary>
		private bool CanFit(IMatrixRange range, Position position)
		{
			Size sz = Size.Empty;

			using (Bitmap btmap = new Bitmap(2048, 1024))
			{
				using (Graphics graphics = Graphics.FromImage(btmap))
				{
					sz = TextRenderer.MeasureText(graphics, range.Value, range.DefaultStyle.TextFont, DrawingConstants.MaxSize, DrawingConstants.ListFormatFlags);
				}
			}
			
			// The comparisons are strict, so text exactly as wide as the column counts as not
			// fitting.
			return sz.Width < Columns[position.Column].Width && sz.Height < Rows[position.Row].Height;
		}

		private void Tooltip_Show(TooltipData ttipdata)
		{
			// Stored so that IsTooltipVisible and the timer tick see the active tooltip.
			_currTooltip = ttipdata;
			oOwner.Canvas.ShowTooltip(ttipdata);
		}

		private TooltipData Tooltip_Generate_CalculatedMeasure(string text, CalculatedMember cmeasure, Point absGridCoord)
		{
			StringBuilder builder = new StringBuilder();
			// Layout is a header line, two line breaks, then a body holding the formula prefixed
			// with "= ".
			TooltipData.AppendHeaderText(builder, text);
			TooltipData.AppendNewLine(builder);
			TooltipData.AppendNewLine(builder);
			TooltipData.AppendBodyStart(builder);
			builder.Append("= ");
			TooltipData.AppendText(builder, cmeasure.Formula.FormulaString);
			TooltipData.AppendBodyEnd(builder);

			TooltipData res = Tooltip_GenerateBasic(builder.ToString(), absGridCoord);
			// Visual representation overrides
			res.BorderWidth = 2;
			res.DrawShadow = true;
			res.TooltipType = TooltipType.HtmlInfo;

			return res;
		}

		private TooltipData Tooltip_Generate_Hint(MemberRange mrange, Point absGridCoord, int columnWidth)
		{
			StringBuilder builder = new StringBuilder();
			TooltipData.AppendBodyStart(builder);
			TooltipData.AppendText(builder, mrange.Value);
			TooltipData.AppendBodyEnd(builder);

			TooltipData res = Tooltip_GenerateBasic(builder.ToString(), absGridCoord);
			// Visual representation overrides
			res.BorderWidth = 1;
			res.DrawShadow = false;
			// Width is limited to the zoomed column width so the hint wraps within the cell's
			// span.
			res.MaxWidth = columnWidth;
			res.TooltipType = TooltipType.HtmlInfo;

			return res;
		}

		private TooltipData Tooltip_Generate_MemberRange(MemberRange mrange, Position position)
		{
			TooltipData res = null;
			// The tooltip is anchored to the cell's top-left corner in grid coordinates.
			Point absGridCoord = new Point(Columns[position.Column].Left, Rows[position.Row].Top);

			// A hint is built only when the text does not fit. A calculated measure replaces it
			// with the formula tooltip, and when neither applies the result is null.
			if (!CanFit(mrange, position))
			{
				res = Tooltip_Generate_Hint(mrange, absGridCoord, oOwner.Canvas.Zoom(Columns[position.Column].Width));
			}

			if ((mrange.Member is CalculatedMember) && (mrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure))
			{
				res = Tooltip_Generate_CalculatedMeasure(mrange.Value, mrange.Member as CalculatedMember, absGridCoord);
			}

			return res;
		}

		private TooltipData Tooltip_Generate_FieldRange(FieldRange frange, Position position)
		{
			Point absGridCoord = new Point(Columns[position.Column].Left, Rows[position.Row].Top);
			StringBuilder builder = new StringBuilder();

			TooltipData res = Tooltip_GenerateBasic(builder.ToString(), absGridCoord);
			return res;
		}

		private TooltipData Tooltip_Generate_ValueRange(ValueRange vrange, Position position)
		{
			Point absGridCoord = new Point(Columns[position.Column].Left, Rows[position.Row].Top);
			StringBuilder builder = new StringBuilder();

			GridDocument.Report.Matrix.GetRangeTupleByColumn(position.Column, RangeTypes.Values);

			TooltipData res = Tooltip_GenerateBasic(builder.ToString(), absGridCoord);
			return res;
		}


		/// <summary>
		/// True whenever a tooltip object is stored, whether or not it is currently displayed.
		/// </summary>
		private bool IsTooltipVisible
		{
			get
			{
				return _currTooltip != null;
			}
		}

		private void TryShowTooltipDelayed(IMatrixRange range, Position position)
		{
		}
		
		private void HideTooltip()
		{
		}

		// ticks when timer is completed
		private void TooltipTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first so each start produces one tick; with no stored tooltip, nothing is
			// shown.
			_tooltipTimer.Stop();

			if (_currTooltip == null)
				return;

			// Show currently activated control
			Tooltip_Show(_currTooltip);
		}

		#endregion

		#region Cache related
		/// <summary>
		/// Cache lookup: the list is indexed by column (position.X), and each entry maps a row
		/// (position.Y) to an image. A missing list, column or row yields null, and the range
		/// argument plays no part.
		/// </summary>
		private System.Drawing.Image ExtractCachedImage(IMatrixRange range, Point position)
		{
			if (_cachedImages == null)
				return null;

			System.Drawing.Image res = null;
			if (position.X < _cachedImages.Count)
			{
				if (_cachedImages[position.X] != null)
				{
					_cachedImages[position.X].TryGetValue(position.Y, out res);
				}
			}

			return res;
		}

		/// <summary>
		/// Stores an image for a cell, disposing any image already stored there; with a null image,
		/// the previous image is disposed and the method returns.
		/// </summary>
		private void UpdateRangeImage(IMatrixRange range, Point position, System.Drawing.Image image)
		{
			if (_cachedImages == null)
			{
				// On first use, the list is pre-sized with one null slot per column; later
				// positions beyond it are padded with nulls.
				_cachedImages = new List<Dictionary<int, System.Drawing.Image>>(Columns.Count);
				for (int i = 0; i < Columns.Count; i++)
				{
					_cachedImages.Add(null);
				}
			}

			Dictionary<int, System.Drawing.Image> columnCache = null;
			if (position.X < _cachedImages.Count)
			{
				if (_cachedImages[position.X] != null)
				{
					System.Drawing.Image prevImage = null;
					columnCache = _cachedImages[position.X];
					columnCache.TryGetValue(position.Y, out prevImage);
					if (prevImage != null)
					{
						prevImage.Dispose();
					}
				}
			}

			if (image == null)
			{
				return;
			}

			if (columnCache == null)
			{
				// Example: with Count 4 and X 6, slots 4, 5 and 6 are added before slot 6 receives
				// the new dictionary.
				while (position.X >= _cachedImages.Count)
				{
					_cachedImages.Add(null);
				}

				columnCache = new Dictionary<int, System.Drawing.Image>();
				_cachedImages[position.X] = columnCache;
			}
			columnCache[position.Y] = image;
		}

		/// <summary>
		/// Disposes every cached image and drops the list, so the next UpdateRangeImage rebuilds it
		/// from scratch.
		/// </summary>
		internal void InvalidateAllCache()
		{
			if (_cachedImages == null)
				return;

			for (int i = 0; i < _cachedImages.Count; i++)
			{
				if (_cachedImages[i] != null)
				{
					foreach (KeyValuePair<int, System.Drawing.Image> pair in _cachedImages[i])
					{
						if (pair.Value != null)
						{
							pair.Value.Dispose();
						}
					}
				}
			}
			_cachedImages.Clear();
			_cachedImages = null;
		}

		/// <summary>
		/// Validates row against Rows.Count, then in every column removes and disposes the entries
		/// for rows 0 through row inclusive. Example: row 2 clears rows 0, 1 and 2 in all columns.
		/// </summary>
		private void InvalidateRowCache(int row)
		{
			Exceptions.IndexOutOfRange("row", row, Rows.Count);
			if (_cachedImages == null)
				return;

			System.Drawing.Image img;
			for (int i = 0; i < _cachedImages.Count; i++)
			{
				if (_cachedImages[i] != null)
				{
					for (int u = 0; u <= row; u++)
					{
						img = null;
						if (_cachedImages[i].TryGetValue(u, out img))
						{
							img.Dispose();
							_cachedImages[i].Remove(u);
						}
					}
				}

			}
		}

		/// <summary>
		/// Disposes and clears all images for one column; the column's slot stays in the list,
		/// empty.
		/// </summary>
		private void InvalidateColumnCache(int col)
		{
			Exceptions.IndexOutOfRange("col", col, Columns.Count);
			if (_cachedImages == null)
				return;

			if (_cachedImages[col] != null)
			{
				foreach (KeyValuePair<int, System.Drawing.Image> pair in _cachedImages[col])
				{
					if (pair.Value != null)
					{
						pair.Value.Dispose();
					}

				}

				_cachedImages[col].Clear();
			}
		}

		/// <summary>
		/// Removes the cached images for each cell of the range; returns early when there are no
		/// cells or no cache.
		/// </summary>
		private void InvalidateRangeCache(IMatrixRange range)
		{
			PrismNullArgumentException.VerifyNotNull(range, "range");
			if (range.Cells == null || range.Cells.Count == 0)
				return;

			if (_cachedImages == null)
				return;

			System.Drawing.Image img;
			Dictionary<int, System.Drawing.Image> columnCache;
			int colInd, rowInd;

			// For vertical ranges, the column index comes from the first cell's rectangle and is
			// used for every cell; only the row varies per cell.
			if (range.Direction == LayoutDirection.vertical)
			{
				IDictionaryEnumerator enm = range.Cells.GetEnumerator();
				LanveRel.GridServices.Matrix.ICell cell = null;
				Rectangle rect = ((LanveRel.GridServices.Matrix.ICell)range.Cells.FirstCell).GetRectangle();

				colInd = rect.X;
				if (_cachedImages.Count <= colInd)
				{
					return;
				}

				while (enm.MoveNext())
				{
					img = null;
					cell = enm.Value as LanveRel.GridServices.Matrix.ICell;
					rowInd = cell.GetRectangle().Y;

					columnCache = _cachedImages[colInd];
					if (columnCache != null)
					{
						columnCache.TryGetValue(rowInd, out img);
						if (img != null)
						{
							img.Dispose();

							_cachedImages[colInd].Remove(rowInd);
						}
					}
				}
			}
			else if (range.Direction == LayoutDirection.horizontal)
			{
				// For horizontal ranges, each cell's own rectangle gives both column and row, and
				// columns beyond the list's length are skipped.
				IDictionaryEnumerator enm = range.Cells.GetEnumerator();
				LanveRel.GridServices.Matrix.ICell cell = null;

				while (enm.MoveNext())
				{
					img = null;
					cell = enm.Value as LanveRel.GridServices.Matrix.ICell;
					Rectangle rect = cell.GetRectangle();

					if (_cachedImages.Count > rect.X)
					{
						columnCache = _cachedImages[rect.X];
						if (columnCache != null)
						{
							columnCache.TryGetValue(rect.Y, out img);
							if (img != null)
							{
								img.Dispose();

								_cachedImages[rect.X].Remove(rect.Y);
							}
						}
					}
				}
			}
		}

		#endregion
	}
}

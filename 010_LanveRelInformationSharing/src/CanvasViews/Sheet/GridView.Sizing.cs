/*
 * Sizes the grid's rows and columns after a report runs, using document-wide fixed widths first,
 * then per-tuple sizes saved in ModifiedTupleSizes, and text measurement for everything else.
 * OnReportExecutionFinished drives the main path: it clears any layout selection, redims the view,
 * calls UpdateRowAndColumnSizeAfterExecutionFinished, disposes the shared Graphics g, then unlocks
 * the report and picks the empty-element state. The bulk sizing methods turn off Redraw,
 * AutoCalculateTop/Left and size refresh while they work, then turn them back on and raise
 * OnGridSizeChanged. AutoResizeRow and OnReportNewRangeOriginal both reuse the cached Graphics g.
 * AutoResizeRow also fills tempHFontTable with GDI font handles, which ReleaseTempHFonts deletes.
 */
using IElementVisual = LanveRel.Visualization.Canvas.Interfaces.IElementVisual;
using IThemedVisual = Prism.Runtime.AES.IntelliTheme.IThemedVisual;
using RangeFormatModification = LanveRel.GridServices.Appearance.RangeFormatModification;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using LanveRel.GridServices;
	using LanveRel.InformationSharing.CanvasViews.StateElements;
	using LanveRel.InformationSharing.Documents;
	using Prism.Runtime.AES;
	using Prism.Runtime.Base.Online;
	using Prism.Runtime.Common;
	using Prism.Runtime.Common.Win32;
	using LanveRel.Visualization.SIGrid;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
	{
		/// <summary>
		/// Sets every column's width in one pass. A column in a panel region takes the document's
		/// fixed Left/RightColumnsWidth when that is set, else its saved tuple size. A column with
		/// neither is queued for UpdateCellsSize, unless it is a panel's own column. Rows 0 and 1
		/// first take the empty size of any panel they hold, and the fields header row gets its
		/// height last.
		/// </summary>
		public virtual void UpdateRowAndColumnSizeAfterExecutionFinished()
		{
			GridDocument doc = GridDocument;
			ColumnInfo vColumn = null;
			RowInfo vRow = null;
			FieldRange vFieldRange = null;
			Header vHeader = null;
			Header hHeader = null;

			// The vertical panel covers the left columns and the horizontal panel the right ones.
			// Each column index below is tested against their rectangles' Left and Right, so these
			// rectangles are in grid column units.
			PanelRange vPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			PanelRange hPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

			// A failed assert returns before any view flag is touched, so Redraw and the frozen
			// layout state are left as they were.
			if (!ErrorReporting.Assert(vPanel != null, "GridView", "UpdateRowAndColumnSizeAfterExecutionFinished", "vPanel is null")) return;
			if (!ErrorReporting.Assert(hPanel != null, "GridView", "UpdateRowAndColumnSizeAfterExecutionFinished", "hPanel is null")) return;

			Rectangle vRectangle = Rectangle.Empty;
			Rectangle hRectangle = Rectangle.Empty;

			if (vPanel != null) vRectangle = vPanel.GetRectangle();
			if (hPanel != null) hRectangle = hPanel.GetRectangle();

			List<int> colsToAutosize = new List<int>();

			string tempTuple = string.Empty;
			int vPanelColumn = -1;
			int hPanelColumn = -1;
			int fieldsRowHeight = -1;

			ReportRow fRow = null;
			FieldRange fRange = null;
			Rectangle rect4 = Rectangle.Empty;

			// Finds the grid row that holds the field captions: the last row covered by the first
			// cell of the vertical panel's first header row. For example Y=3 and Height=2 give
			// Bottom 5, minus 1 = row 4, while a one-row cell at Y=3 gives row 3. The value stays
			// -1 when there is no header row or cell, and then the final step is skipped.
			if (vPanel.HeaderRows.Count > 0) //set fields header row height
			{
				fRow = vPanel.HeaderRows[0];
				fRange = fRow[0];
				if (fRange.Cells.FirstCell != null)
				{
					rect4 =
						((LanveRel.GridServices.Matrix.ICell)fRange.Cells.FirstCell).
							GetRectangle();
					if (rect4.Height > 1)
					{
						fieldsRowHeight = rect4.Bottom - 1;
					}
					else
					{
						fieldsRowHeight = rect4.Y;
					}
				}
			}

			// Redraw is turned off only if it was on, and localRedraw records this. It is turned
			// back on at the end, and the grid-size event is raised, only in that case.
			bool localRedraw = false;
			if (this.Redraw)
			{
				localRedraw = true;
				this.Redraw = false;
			}
			this.Rows.AutoCalculateTop = false;
			this.Columns.AutoCalculateLeft = false;
			this.FreezeSizeRefresh = true;

			PanelRange pRange = null;
			for (int i = 0; i < this.Rows.Count; i++)
			{
				// Only rows 0 and 1 are checked for panel ranges.
				if (i == 2)
					break;

				vHeader = this.report.Matrix.RowHeaders[i];

				vRow = this.Rows[i];
				// If this row's tallest range is a panel, the panel's column and this row take the
				// panel's empty size, in both the grid and the matrix headers. The column index is
				// saved so the column pass below keeps it out of autosizing.
				pRange = vHeader.MaxRange as PanelRange;
				if (pRange != null)
				{
					vColumn = this.Columns[pRange.Panel.Location.X];
					vColumn.Width = pRange.Panel.EmptyWidth;
					hHeader = this.report.Matrix.ColumnHeaders[pRange.Panel.Location.X];
					hHeader.Size = pRange.Panel.EmptyWidth;

					vRow.Height = pRange.Panel.EmptyHeight;
					vHeader.Size = pRange.Panel.EmptyHeight;

					if (pRange.Direction == LayoutDirection.vertical)
					{
						vPanelColumn = pRange.Panel.Location.X;
					}

					if (pRange.Direction == LayoutDirection.horizontal)
					{
						hPanelColumn = pRange.Panel.Location.X;
					}
				}
			}

			// Column pass. Column i is in the left region when Left <= i < Right; for example Left
			// 0 and Right 2 give columns 0 and 1. A fixed document width there wins outright, and
			// otherwise the field range's key is used to look up a saved width.
			for (int i = 0; i < (int)this.ColumnsCount; i++)
			{
				tempTuple = string.Empty;
				if (vRectangle.Left <= i && vRectangle.Right > i)
				{
					if (doc.LeftColumnsWidth > -1)
					{
						this.Columns[i].Width = doc.LeftColumnsWidth;
						continue;
					}

					vFieldRange = this.report.Matrix.FindFieldRangeByColumn(i);

					if (vFieldRange != null)
					{
						tempTuple = vFieldRange.Key;
					}
				}
				else if (hRectangle.Left <= i && hRectangle.Right > i)
				{
					// Right region: a fixed RightColumnsWidth wins, otherwise the column header's
					// unique tuple name, if it has a tuple, is the lookup key.
					if (doc.RightColumnsWidth > -1)
					{
						this.Columns[i].Width = doc.RightColumnsWidth;
						continue;
					}

					hHeader = this.report.Matrix.ColumnHeaders[i];

					if (hHeader.RangeTuple != null && hHeader.RangeTuple.Length > 0)
					{
						tempTuple = hHeader.RangeTupleUniqueName;
					}

					// With the HasNoColumnsInPanels setting every right-region column is collapsed
					// to width 0, and the saved-size lookup below is skipped.
					if (doc.HasNoColumnsInPanels) //no columns in panels profile!
					{
						this.Columns[i].Width = 0;
						continue;
					}
				}

				// A saved size for the key wins. Columns with no key or no saved size are
				// autosized, including columns outside both regions, but the panel columns
				// recorded in the first loop are not.
				if (tempTuple != string.Empty && report.Appearance.ModifiedTupleSizes.ContainsKey(tempTuple))
				{
					this.Columns[i].Width = (int)report.Appearance.ModifiedTupleSizes[tempTuple];
				}
				else if (i != hPanelColumn && i != vPanelColumn)
				{
					colsToAutosize.Add(i);
				}
			}

			// Copies the queued indexes into the array form that UpdateCellsSize takes; it is
			// empty when nothing needs autosizing.
			int[] cols = new int[colsToAutosize.Count];
			for (int i = 0; i < colsToAutosize.Count; i++)
			{
				cols[i] = colsToAutosize[i];
			}

			// Runs while AutoCalculateTop/Left and size refresh are still off.
			this.UpdateCellsSize(cols, false, true);

			// The fields row is resized only if its header reports HasFields. A
			// VerticalFieldsRowHeight of -1 means the default header height is used.
			if (fieldsRowHeight >= 0)
			{

				hHeader = this.report.Matrix.RowHeaders[fieldsRowHeight];
				if (hHeader != null && hHeader.HasFields)
				{
					if (this.report.Appearance.VerticalFieldsRowHeight == -1)
					{
						this.Rows[fieldsRowHeight].Height = Header.HEADER_DEFAULT_HEIGHT;
						hHeader.Size = Header.HEADER_DEFAULT_HEIGHT;
					}
					else
					{
						this.Rows[fieldsRowHeight].Height = this.report.Appearance.VerticalFieldsRowHeight;
						hHeader.Size = this.report.Appearance.VerticalFieldsRowHeight;
					}
				}
			}

			// Size refresh and automatic top/left calculation are restored only after all widths
			// and heights have been set.
			this.FreezeSizeRefresh = false;
			this.Rows.AutoCalculateTop = true;
			this.Columns.AutoCalculateLeft = true;

			if (localRedraw)
			{
				this.Redraw = true;
				// The size-changed event is raised only when there are records or the empty
				// element is on show.
				if (Report.Matrix.IndexedRecords.Count > 0 || this.oOwner.ShowEmptyElement)
				{
					this.OnGridSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sizes by measuring cell text directly. Each row starts at the default height, and each
		/// row and column grows to fit the text of its member and field ranges, measured with
		/// TextRenderer in the range's style font. Unlike the method above, it always turns Redraw
		/// back on at the end and always raises OnGridSizeChanged.
		/// </summary>
		public virtual void UpdateRowAndColumnSizeAfterExecutionFinishedTemp()
		{
			this.Redraw = false;
			this.Rows.AutoCalculateTop = false;
			this.Columns.AutoCalculateLeft = false;
			this.FreezeSizeRefresh = true;
			IMatrixRange range = null;
			FieldRange fieldRange;
			Header rowHeader;
			Header colHeader;
			this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			PanelRange hPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
			Graphics grap = this.CreateGraphics();
			string[] searchHelper = new string[this.Columns.Count];
			string tempRange = string.Empty;
			// Decides which half of the matrix key carries the underscore. Row 3 and column 5 give
			// "3_" + "5" when there are more columns than rows, and "3" + "_5" otherwise, so both
			// give "3_5".
			bool isFirstColumn = this.Columns.Count > this.Rows.Count;

			//"Real" VRectangle 
			PanelRange vPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			Rectangle vRectangle = Rectangle.Empty;
			if (vPanel != null)
				vRectangle = vPanel.GetRectangle();

			Rectangle hRectangle = Rectangle.Empty;
			if (hPanel != null)
				hRectangle = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal).GetRectangle();

			int fieldsRowHeight = -1;
			ReportRow fRow = null;
			FieldRange fRange = null;
			Rectangle rect4 = Rectangle.Empty;

			if (vPanel != null && vPanel.HeaderRows.Count > 0) //set fields header row height
			{
				fRow = vPanel.HeaderRows[0];
				fRange = fRow[0];
				if (fRange.Cells.FirstCell != null)
				{
					rect4 =
						((LanveRel.GridServices.Matrix.ICell)fRange.Cells.FirstCell).
							GetRectangle();
					if (rect4.Height > 1)
					{
						fieldsRowHeight = rect4.Bottom - 1;
					}
					else
					{
						fieldsRowHeight = rect4.Y;
					}
				}
			}

			string tuple = string.Empty;
			ColumnInfo column = null;
			// startedWithSize marks columns whose width source has already been chosen, on the
			// first measured row that reaches them. updateSize marks the columns whose text is
			// measured on each later row.
			bool[] startedWithSize = new bool[this.Columns.Count];
			bool[] updateSize = new bool[this.Columns.Count];

			List<MemberRange> mRanges = new List<MemberRange>();

			for (int i = 0; i < this.Rows.Count; i++)
			{
				rowHeader = this.report.Matrix.RowHeaders[i];
				RowInfo row = this.Rows[i];
				// Every row starts at the default height. A panel row takes its header size and
				// gives its panel column the panel's empty width, and is not measured.
				row.Height = Header.HEADER_DEFAULT_HEIGHT;
				if (rowHeader.MaxRange is PanelRange)
				{
					row.Height = rowHeader.Size;
					column = this.Columns[(rowHeader.MaxRange as PanelRange).Panel.Location.X];
					column.Width = (rowHeader.MaxRange as PanelRange).Panel.EmptyWidth;
					continue;
				}

				if (isFirstColumn)
				{
					tempRange = i.ToString() + "_";
				}
				else
				{
					tempRange = i.ToString();
				}

				// With a horizontal panel, row 0 is that panel's header row. It only gets the
				// default height when it has fields, and it is never measured. A
				// HorizontalFieldsRowHeight that is not positive is set to the default.
				if (i == 0 && hPanel != null) //left columns panel header row
				{
					if (rowHeader.HasFields)
					{
						if (report.Appearance.HorizontalFieldsRowHeight <= 0)
						{
							report.Appearance.HorizontalFieldsRowHeight = Header.HEADER_DEFAULT_HEIGHT;
						}

						rowHeader.Size = Header.HEADER_DEFAULT_HEIGHT;
						row.Height = Header.HEADER_DEFAULT_HEIGHT;
					}
					continue;
				}
				else //fields column
				{
					// The configured fields row height applies only to the row found earlier as
					// the fields header row.
					if (rowHeader.HasFields && report.Appearance.VerticalFieldsRowHeight > 0 && fieldsRowHeight == i)
					{
						this.Rows[i].Height = report.Appearance.VerticalFieldsRowHeight;
						rowHeader.Size = report.Appearance.VerticalFieldsRowHeight;
					}
				}

				for (int j = 0; j < this.Columns.Count; j++)
				{
					colHeader = this.report.Matrix.ColumnHeaders[j];

					// Row 0 is skipped in this case, so row 1 is where each column's width source
					// is chosen. A saved tuple width applied just below therefore overrides this
					// reset to the default width.
					if (i == 1 && hPanel != null) //left columns panel header columns headers on row 1
					{
						this.Columns[j].Width = Header.HEADER_DEFAULT_WIDTH;
					}

					if (!startedWithSize[j])
					{
						// The left region is every column before the vertical panel's right edge;
						// with no vertical panel Right is 0 and no column qualifies. A column here
						// with no field range keeps updateSize false and is never measured.
						if ((vRectangle.Right > j)) //if its on the left region, set tuples specific width if any
						{
							fieldRange = this.report.Matrix.FindFieldRangeByColumn(j);

							if (fieldRange != null)
							{
								if (report.Appearance.ModifiedTupleSizes.ContainsKey(fieldRange.Key))
								{
									this.Columns[j].Width = (int)report.Appearance.ModifiedTupleSizes[fieldRange.Key];
									updateSize[j] = false;
								}
								else
								{
									updateSize[j] = true;
								}
							}

							// A positive global row height overrides the current row's height, but
							// only for headers flagged HasVerticalGlobalHeight.
							if (rowHeader != null && HasGlobalRowHeight && report.Appearance.GlobalRowHeight > 0 && rowHeader.HasVerticalGlobalHeight)
							{ this.Rows[i].Height = report.Appearance.GlobalRowHeight; }
						}
						else if ((hRectangle.Left <= j && hRectangle.Right > j) && colHeader.RangeTuple != null && colHeader.RangeTuple.Length > 0) //if its on the right region, set tuples specific width if any
						{
							tuple = colHeader.RangeTupleUniqueName;

							if (report.Appearance.ModifiedTupleSizes.ContainsKey(tuple))
							{
								this.Columns[j].Width = (int)report.Appearance.ModifiedTupleSizes[tuple];
								updateSize[j] = false;
							}
							else
							{
								updateSize[j] = true;
							}
						}

						startedWithSize[j] = true;
					}

					if (updateSize[j])
					{
						if (searchHelper[j] == null)
						{
							if (!isFirstColumn)
							{
								searchHelper[j] = "_" + j.ToString();
							}
							else
							{
								searchHelper[j] = j.ToString();
							}
						}

						string rangeKey = tempRange + searchHelper[j];

                        range = report.Matrix[rangeKey];
						Size sz = Size.Empty;

						// A value range breaks out of the column loop, so the rest of this row's
						// columns are not measured.
						if (range is ValueRange)
						{
						    break;
						}
						else if (range is MemberRange)
						{
							// A member range can span several cells, so its measured size is
							// cached on the range and the range is kept in mRanges. The cache is
							// cleared after the loops, so the next call measures again.
							// constMinIdentFactor is added to the measured width.
							if ((range as MemberRange).WordSizeForGivenStyle == Size.Empty)
							{
								mRanges.Add((range as MemberRange));
								Style style = report.Matrix.GetStyleByRangeAndPosition(range, new Point(j, i));
								string value = range.Value;
								sz = System.Windows.Forms.TextRenderer.MeasureText(grap, value, style.TextFont, new Size(1000000, 1000000), TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.LeftAndRightPadding);
								sz.Width += constMinIdentFactor;
								(range as MemberRange).WordSizeForGivenStyle = sz;
							}
							else
							{
								sz = (range as MemberRange).WordSizeForGivenStyle;
							}
						}
						else if (range is FieldRange)
						{
							Style style = report.Matrix.GetStyleByRangeAndPosition(range, new Point(j, i));
							string value = range.Value;
							sz = System.Windows.Forms.TextRenderer.MeasureText(grap, value, style.TextFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.LeftAndRightPadding);
							sz.Width += constMinIdentFactor;
						}

						// Rows and columns only grow here. A column's starting point is either the
						// default width or its saved tuple width.
						if (row.Height < sz.Height)
						{
							row.Height = sz.Height;
						}

						if (this.Columns[j].Width < sz.Width)
						{
							this.Columns[j].Width = sz.Width;
						}
					}
				}
			}

			for (int i = 0; i < mRanges.Count; i++)
			{
				mRanges[i].WordSizeForGivenStyle = Size.Empty;
			}

			// Frees the font handles that AutoResizeRow cached; this method adds none itself.
			this.ReleaseTempHFonts();

			this.FreezeSizeRefresh = false;
			this.Rows.AutoCalculateTop = true;
			this.Columns.AutoCalculateLeft = true;
			this.Redraw = true;
			this.OnGridSizeChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Deletes the GDI font handles that AutoResizeRow cached in tempHFontTable and empties
		/// the table.
		/// </summary>
		private void ReleaseTempHFonts()
		{
			// Each value is a handle from Font.ToHfont, keyed by the font's string form. Each one
			// is deleted and the table is emptied, so a later call starts with no cached handles.
			IDictionaryEnumerator keys = this.tempHFontTable.GetEnumerator();
			while (keys.MoveNext())
			{
				Win32GDI.DeleteObject((IntPtr)keys.Value);
			}
			this.tempHFontTable.Clear();
		}

		/// <summary>
		/// Grows one row header to the tallest text in the row, measured with GDI text extents in
		/// each range's style font. MaxRange records which range set the size. It uses the shared
		/// Graphics g, creating it if needed; OnReportExecutionFinished disposes it.
		/// </summary>
		internal void AutoResizeRow(int row, bool refresh)
		{
			int size = 0;
			IMatrixRange range = null;

			// The header's current Size is the starting point, so the row can only grow. Sizes are
			// compared with >=, so on a tie a later column becomes MaxRange.
			Header head = this.report.Matrix.RowHeaders[(int)row];

			if (g == null)
			{
				g = this.CreateGraphics();
			}

			IntPtr hdc = g.GetHdc();

			for (int i = 0; i < report.Matrix.ColumnHeaders.Count; i++)
			{
				IntPtr newHFont = IntPtr.Zero;
				Style style = null;
				String fontS = null;
				size = 0;

				range = report.Matrix.FindRangeFromPosition(row, i);

				if (range is MemberRange)
				{
					// A member range's cells are keyed by row for vertical ranges and by column
					// for horizontal ones.
					int MatrixPosition = (((range as MemberRange).Direction).Equals(LayoutDirection.vertical) ? row : i);

					if (((Hashtable)range.Cells).ContainsKey(MatrixPosition))
					{
						LanveRel.GridServices.Matrix.IFormattedCell cell = (range.Cells[MatrixPosition] as LanveRel.GridServices.Matrix.IFormattedCell);
						// A cell's cached style is reused unless it is missing or older than the
						// appearance's CurrentGeneration.
						if (cell.Style == null || cell.Generation < report.Appearance.CurrentGeneration)
						{
							Point position = new Point(i, (int)row);
							style = report.Matrix.GetStyleForMemberRangeByPosition((range as MemberRange), position);
						}
						else
						{
							style = cell.Style;
						}
					}
				}
				else if (range is FieldRange)
				{
					style = (report.Appearance.GetFormatForRange(range, RangeFormatModificationCache.GetInstance().Any)[0] as LanveRel.GridServices.Appearance.IRangeFormat).Style;
				}
				else if (range is ValueRange)
				{
					// Value ranges follow the same generation rule. When no format matches, they
					// fall back to a clone of the default value format, and the range is stamped
					// with the current generation.
					if ((range as ValueRange).CurrentStyle == null || (range as ValueRange).Generation < report.Appearance.CurrentGeneration)
					{
						LanveRel.GridServices.Appearance.IRangeFormat format = report.Appearance.GetFormatForValueRange(range as ValueRange, new Point(i, row), RangeFormatModification.Any);

						if (format != null)
						{
							style = format.Style;
						}
						else
						{
							style = (report.Appearance.DefaultValueRangeFormat.Style.Clone() as Style);
						}

						(range as ValueRange).Generation = report.Appearance.CurrentGeneration;
					}
					else
					{
						style = (range as ValueRange).CurrentStyle;
					}
				}
				else if (range is PanelRange)
				{
					// A panel contributes its empty height. Its style stays null, so it is not
					// measured and gets no padding.
					size = (range as PanelRange).Panel.EmptyHeight;
				}

				// Each distinct font is turned into a GDI handle once per table lifetime. It is
				// then reused from tempHFontTable until ReleaseTempHFonts deletes it.
				if (style != null)
				{
					fontS = style.TextFont.ToString();
					if (tempHFontTable.ContainsKey(fontS))
					{
						newHFont = (IntPtr)tempHFontTable[fontS];
					}
					else
					{
						newHFont = style.TextFont.ToHfont();
						tempHFontTable.Add(fontS, newHFont);
					}

					Win32GDI.SelectObject(hdc, newHFont);

					// Text ranges get 4 extra pixels of height above the measured text.
					size = Win32GDI.GetTextExtent(hdc, range.Value).Height;

					if (!(range is PanelRange))
					{
						size += 4;
					}
				}

				if (size >= head.Size)
				{
					head.MaxRange = range;
					head.Size = (int)size;
				}
			}

			// The device context is released before the row height is set and any size event is
			// raised.
			g.ReleaseHdc(hdc);

			head.AutoSize = true;

			this.Rows[row].Height = head.Size;

			if (refresh)
			{
				this.OnGridSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Puts the single column index in an array and passes it to UpdateCellsSize with true as
		/// the second argument.
		/// </summary>
		internal void AutoResizeColumn(int c, bool refresh)
		{
			int[] columns = new int[] { c };
			UpdateCellsSize(columns, true);
		}

		public virtual void OnReportExecutionFinished(object sender, ReportExecutionFinishedEventArgs e)
		{
			// A layout-oriented selection is cleared unless selection is kept across refresh or
			// the view is still initializing.
			if (!KeepSelectionAfterRefresh && !_isInitializing)
			{
				if (GridDocument.Selector.SelectionOrientation == LanveRel.InformationSharing.CanvasViews.HeaderButtons.SelectionOrientation.Layout)
				{
					GridDocument.Selector.Clear(true);
				}
			}

			// Only a non-empty matrix is re-laid out. Redraw is already false when the sizing call
			// runs, so that call leaves it off and raises no grid-size event itself. Disposing g
			// makes the next measurement create a new Graphics.
			if (!this.report.Matrix.IsEmpty)
			{
				this.firstPagePopulated = true;
				this.isFirstPage = false;
				this.Redraw = false;

				this.Report.Appearance.FormattingTemplate.Prepare();

				this.freezeSizeRefresh = true;
				this.RedimGridView();
				this.freezeSizeRefresh = false;

				this.UpdateRowAndColumnSizeAfterExecutionFinished();

				if (g != null)
				{
					g.Dispose();
					g = null;
				}
			}

			// Unlocking and cache invalidation run even when the matrix is empty.
			this.report.UnlockAfterExecution();
			this.InvalidateAllCache();

			// Empty-element order of checks: partly empty axes first, then a query error, then no
			// values, and otherwise no empty element.
			if (this.report.Matrix.IsPartiallyEmpty)
			{
				this.UpdateEmptyElement(GridEmptyElement.ElementType.EmptyAxes);
			}
			else if (this.GridDocument.InQueryErrorState)
			{
				this.UpdateEmptyElement(GridEmptyElement.ElementType.QueryError);
			}
			else if (this.report.Matrix.Values == null || this.report.Matrix.Values.Length == 0)
			{
				this.UpdateEmptyElement(GridEmptyElement.ElementType.NoResults);
			}
			else
			{
				this.UpdateEmptyElement(GridEmptyElement.ElementType.None);
			}

			QueryErrorElement.UpdateElementState(this, this.GridDocument);

			this.UnfreezeView();
		}

		/// <summary>
		/// Gives a new member range a style, taken from the first format GetFormatForRange returns,
		/// only if it has none yet.
		/// </summary>
		public void OnReportNewMemberRange(object sender, ReportNewMemberRangeEventArgs e)
		{
			MemberRange mR = (e.Range as MemberRange);

			if (mR.CurrentStyle == null)
			{
				mR.CurrentStyle = (report.Appearance.GetFormatForRange(mR, RangeFormatModificationCache.GetInstance().Any)[0] as LanveRel.GridServices.Appearance.IRangeFormat).Style;
			}
		}

		public void OnReportNewRange(object sender, ReportNewRangeEventArgs e)
		{
		}

		/// <summary>
		/// Grows a column header's autosize width to fit each new range's text. A range whose style
		/// shows data bars counts at double width.
		/// </summary>
		public void OnReportNewRangeOriginal(object sender, ReportNewRangeEventArgs e)
		{
			int ident = 0;

			if (e.Range is MemberRange)
			{
				if (!(e.Range as MemberRange).LevelRange.DimensionRange.MultipleFieldsPerDimension)
				{
					if ((e.Range as MemberRange).SlicerRange.Slicer.GetLevels().Count > 1)
					{
						ident = (int)((e.Range as MemberRange).Member).ParentLevel.Ordinal * 10;
					}
				}

				// The ident used for a member range is its LevelIdent.
				ident = (e.Range as MemberRange).LevelIdent;
			}
			else if (e.Range is ValueRange)
			{
				if (e.Range.CurrentStyle == null)
				{
					e.Range.CurrentStyle = report.Matrix.GetStyleByRangeAndPosition(e.Range, new Point(e.Position.X, e.Position.Y));
				}
			}

			Header hColHeader = this.report.Matrix.ColumnHeaders[e.Position.X];

			bool showDataBars = false;

			if (e.Range is ValueRange)
			{
				Style rStyle = null;
				if (e.Range.CurrentStyle == null)
				{
					e.Range.CurrentStyle = report.Matrix.GetStyleByRangeAndPosition(e.Range, new Point(e.Position.X, e.Position.Y));
				}
				else
				{
					rStyle = e.Range.CurrentStyle;
				}

				if (rStyle.ShowDataBars)
				{
					showDataBars = true;
				}
			}

			if (g == null)
			{
				g = this.CreateGraphics();
			}
			IntPtr hdc = g.GetHdc();

			// The measured string is the range value followed by ident's digits; for example
			// "Sales" with ident 20 measures "Sales20". A different range replaces MaxRange only
			// if it is wider, while a header with no MaxRange takes the first range
			// unconditionally.
			if (hColHeader.AutoSize && hColHeader.MaxRange != null && !hColHeader.MaxRange.Equals(e.Range))
			{
				int w = Win32GDI.GetTextExtent(hdc, e.Range.Value + ident).Width;

				if (showDataBars)
				{
					w = w * 2;
				}

				if (w > hColHeader.Size)
				{
					hColHeader.MaxRange = e.Range;
					hColHeader.Size = w;
				}
			}
			else if (hColHeader.AutoSize && hColHeader.MaxRange == null)
			{
				int w = Win32GDI.GetTextExtent(hdc, e.Range.Value + ident).Width;

				if (showDataBars)
				{
					w = w * 2;
				}

				hColHeader.MaxRange = e.Range;
				hColHeader.Size = w;
			}

			// A field range can widen the header, measured without ident, but it does not become
			// MaxRange.
			if (e.Range is FieldRange)
			{
				if (hColHeader.AutoSize)
				{
					int w = Win32GDI.GetTextExtent(hdc, e.Range.Value).Width;

					if (showDataBars)
					{
						w = w * 2;
					}

					if (w > hColHeader.Size)
					{
						hColHeader.Size = w;
					}
				}
			}

			g.ReleaseHdc(hdc);
		}

		/// <summary>
		/// Maps a style's alignment to its left, center or right form, keeping only the vertical
		/// position chosen here. Vertical member ranges and multi-level horizontal ones use the top
		/// row, and single-level horizontal ones use the middle row; for example BottomRight
		/// becomes MiddleRight. Any other value returns the style's own alignment. For vertical
		/// ranges a vertical panel range must exist.
		/// </summary>
		internal ContentAlignment GetContentAlignmentByMemberRangeAndStyle(MemberRange mRange, Style style)
		{
			ContentAlignment ret = style.TextAlignment;

			if (mRange.Direction == LayoutDirection.vertical)
			{
				PanelRange pRange = this.report.Matrix.FindPanelRangeByDirection(mRange.Direction);

				if (pRange.Children.Count == 1)
				{
					if (style.TextAlignment.Equals(ContentAlignment.TopLeft)|| style.TextAlignment.Equals(ContentAlignment.MiddleLeft)||style.TextAlignment.Equals(ContentAlignment.BottomLeft))
					{
						ret = ContentAlignment.TopLeft;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopCenter) ||style.TextAlignment.Equals(ContentAlignment.MiddleCenter)||style.TextAlignment.Equals(ContentAlignment.BottomCenter))
					{
						ret = ContentAlignment.TopCenter;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopRight)|| style.TextAlignment.Equals(ContentAlignment.MiddleRight)||style.TextAlignment.Equals(ContentAlignment.BottomRight))
					{
						ret = ContentAlignment.TopRight;
					}
				}
				else
				{
					if (style.TextAlignment.Equals(ContentAlignment.TopLeft)||style.TextAlignment.Equals(ContentAlignment.MiddleLeft)||style.TextAlignment.Equals(ContentAlignment.BottomLeft))
					{
						ret = ContentAlignment.TopLeft;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopCenter)||style.TextAlignment.Equals(ContentAlignment.MiddleCenter)||style.TextAlignment.Equals(ContentAlignment.BottomCenter))
					{
						ret = ContentAlignment.TopCenter;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopRight)||style.TextAlignment.Equals(ContentAlignment.MiddleRight)||style.TextAlignment.Equals(ContentAlignment.BottomRight))
					{
						ret = ContentAlignment.TopRight;
					}
				}
			}
			else if (mRange.Direction == LayoutDirection.horizontal)
			{
				if (mRange.SlicerRange.Slicer.GetLevels().Count == 1)
				{
					if (style.TextAlignment.Equals(ContentAlignment.TopLeft)||style.TextAlignment.Equals(ContentAlignment.MiddleLeft)||style.TextAlignment.Equals(ContentAlignment.BottomLeft))
					{
						ret = ContentAlignment.MiddleLeft;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopCenter) ||style.TextAlignment.Equals(ContentAlignment.MiddleCenter)||style.TextAlignment.Equals(ContentAlignment.BottomCenter))
					{
						ret = ContentAlignment.MiddleCenter;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopRight)||style.TextAlignment.Equals(ContentAlignment.MiddleRight)||style.TextAlignment.Equals(ContentAlignment.BottomRight))
					{
						ret = ContentAlignment.MiddleRight;
					}
				}
				else
				{
					if (style.TextAlignment.Equals(ContentAlignment.TopLeft)||style.TextAlignment.Equals(ContentAlignment.MiddleLeft)||style.TextAlignment.Equals(ContentAlignment.BottomLeft))
					{
						ret = ContentAlignment.TopLeft;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopCenter)||style.TextAlignment.Equals(ContentAlignment.MiddleCenter)||style.TextAlignment.Equals(ContentAlignment.BottomCenter))
					{
						ret = ContentAlignment.TopCenter;
					}
					else if (style.TextAlignment.Equals(ContentAlignment.TopRight)||style.TextAlignment.Equals(ContentAlignment.MiddleRight)||style.TextAlignment.Equals(ContentAlignment.BottomRight))
					{
						ret = ContentAlignment.TopRight;
					}
				}
			}

			return ret;
		}
	}
}

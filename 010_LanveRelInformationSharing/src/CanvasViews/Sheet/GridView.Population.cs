/*
 * Paints the visible part of a report grid and fills the grid with report data, either page by
 * page on a BackgroundWorker or on the calling thread. ForcePaint splits the clip area into the
 * fixed header rows and the scrolled body, and PaintRange draws each cell range in it. The
 * population methods share the worker, state, isPopulating, firstPagePopulated and isFirstPage
 * fields. DoWork fetches rows, ProgressChanged resizes and refreshes the grid, and
 * RunWorkerCompleted ends in WorkerCompleted, which unlocks the report and unfreezes the view.
 * ContinueMultiThreadedPopulation needs the state left by an earlier Initiate call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSharing.Commands;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.SIGrid;
using LanveRel.Visualization.Widgets;

using LanveRel.GridServices;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Integration;
using LanveRel.Repository;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
	public partial class GridView: CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
	{
		/// <summary>
		/// Static, so these images are shared by every GridView instance; they start as null.
		/// </summary>
		protected static System.Drawing.Image expandImage = null;
		protected static System.Drawing.Image collapseImage = null;
		protected static System.Drawing.Image filterFieldImage = null;

		/// <summary>
		/// Groups a popup with the grid position it belongs to, its lookup key and its bounds.
		/// </summary>
		internal struct popupTag
		{
			internal WpfPopup popup;
			internal Position position;
			internal Rectangle popupbounds;
			internal string key;

			internal popupTag(WpfPopup popup,Position position,string key,Rectangle popupbounds)
			{
				this.key = key;
				this.popup = popup;
				this.position = position;
				this.popupbounds = popupbounds;
			}
		}

		/// <summary>
		/// Records, for one PanelRange, the last point and matrix range seen at each integer
		/// position. Both tables are keyed by the same position.
		/// </summary>
		protected class PanelRangeTracker
		{
			protected PanelRange panelRange;
			protected Hashtable ranges = new Hashtable();
			protected Hashtable positions = new Hashtable();
			protected string key;

			public PanelRangeTracker(PanelRange pRange)
			{
				panelRange = pRange;
				// The key is read once here, so Key keeps this value even if the panel range's key
				// changes later.
				key = pRange.Key;
			}

			public Hashtable Positions
			{
				get{ return positions; }
			}

			public Hashtable Ranges
			{
				get { return ranges; }
			}

			public string Key
			{
				get { return key; }
			}

			public PanelRange PanelRange
			{
				get { return panelRange; }
			}

			/// <summary>
			/// A position already present has both its point and its range replaced, so positions
			/// and ranges always hold the same set of keys.
			/// </summary>
			public void Update(IMatrixRange range,int position,System.Drawing.Point point)
			{
				if(positions.ContainsKey(position))
				{
					positions[position] = point;
					ranges[position] = range;
				}
				else
				{
					positions.Add(position,point);
					ranges.Add(position,range);
				}
			}
		}

		/// <summary>
		/// Holds the trackers twice: the list keeps insertion order for the int indexer, and the
		/// table gives lookup by key. The string indexer returns null for an unknown key.
		/// </summary>
		protected class PanelRangeTrackerCollection
		{
			private ArrayList list = new ArrayList();
			private Hashtable table = new Hashtable();

			public PanelRangeTrackerCollection()
			{

			}
			
			public PanelRangeTracker this[int index]
			{
				get { return list[index] as PanelRangeTracker; }
			}

			public PanelRangeTracker this[string key]
			{
				get { return table[key] as PanelRangeTracker; }
			}

			public int Count
			{
				get { return list.Count; }
			}

			/// <summary>
			/// Hashtable.Add throws ArgumentException on a duplicate key, so call ContainsKey first
			/// when a key may already be present.
			/// </summary>
			public void Add(PanelRangeTracker tracker)
			{
				list.Add(tracker);
				table.Add(tracker.Key,tracker);
			}

			/// <summary>
			/// Removing a tracker that is not present is a no-op on both the list and the table.
			/// </summary>
			public void Remove(PanelRangeTracker tracker)
			{
				list.Remove(tracker);
				table.Remove(tracker.Key);
			}

			public bool ContainsKey(string key)
			{
				return table.ContainsKey(key);
			}
		}

		private enum MemberExpansionOp
		{
			None,
			Expand,
			Collapse
		}

		#region Paint Methods
		/// <summary>
		/// Paints in two passes: first the fixed header rows across the clipped columns, then the
		/// scrolled body rows. After that come the empty-result message, the data bars and the
		/// resizer overlay, in that order.
		/// </summary>
		public override void ForcePaint(ExtendedGraphics eg,System.Drawing.Rectangle clipRec)
		{
			Graphics g = eg.Graphics;
			#region empty data
			// Returns without painting when the report has nothing to show for its grid type: no
			// row sets for table and listbox grids, or an empty matrix for pivot grids.
			if(report is LanveRel.GridServices.TableGrid && report.RowSets.Count==0 ||
				report is LanveRel.GridServices.PivotGrid && report.Matrix.IsEmpty ||
				report is LanveRel.GridServices.ListboxGrid && report.RowSets.Count==0)
			{
				return;
			}
			#endregion

			// Fewer rows than FixedRows means the header rows are not built yet, so nothing is
			// painted.
			if(base.Rows.Count<FixedRows)
			{
				return;
			}
			if(base.Columns.Count == 0)
			{
				return;
			}
			SmoothingMode oldSM = g.SmoothingMode;
			TextRenderingHint textRenderingHint = g.TextRenderingHint;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			PaintEventArgs e = new PaintEventArgs(g,Rectangle.Round(g.ClipBounds));

			// Clamps a negative clip origin to 0 before it is turned into grid coordinates.
			clipRec.X = Math.Max(clipRec.X,0);
			clipRec.Y = Math.Max(clipRec.Y,0);
			Point point = ConvertControlToGrid(clipRec.Location);
			Point point2 = ConvertControlToGrid(new Point(clipRec.Right,clipRec.Bottom));
			int expandedColLeft = Columns.ColumnAtPoint(point.X,true);
			int expandedColRight = Columns.ColumnAtPoint(point2.X,true);
			// The header pass covers rows 0 to FixedRows-1; with FixedRows = 2 that is rows 0 and
			// 1. Range takes (top, left, bottom, right).
			int fixedRecColLeft = 0;
			int fixedRecColRight = FixedRows-1;

			Range clipFixedRange = new Range(fixedRecColLeft,expandedColLeft,fixedRecColRight,expandedColRight);

			// Its visible range spans every column, not only the columns inside the clip.
			PaintRange(e,clipFixedRange,new Range(fixedRecColLeft,expandedColLeft,fixedRecColRight,Columns.Count-1));
			
			Point scrollIndex = CustomScrollIndex;

			// The body's top row is at least the scroll index, so scrolled-away rows are skipped.
			// If the scroll index Y is 5 and the clip starts at row 0, painting starts at row 5.
			// The bottom row is never above the top row.
			int expandedRowTop = Math.Max(scrollIndex.Y,Rows.RowAtPoint(point.Y,true));
			int expandedRowBottom = Math.Max(expandedRowTop,Rows.RowAtPoint(point2.Y,true));

			int CSIcolLeft = Columns[CustomScrollIndex.X].Left;
			int CSIrowTop = Rows[CustomScrollIndex.Y].Top;

			Range clipRange = new Range(expandedRowTop,expandedColLeft,expandedRowBottom,expandedColRight);

			// The visible range runs from the scroll index to the row and column at the owner
			// control's width/height point in grid coordinates.
			Rectangle visibleRectangle = oOwner.ControlRectangle;
			Point visibleRectanglePoint = ConvertControlToGrid(new Point(visibleRectangle.Width,visibleRectangle.Height));

			Range visibleRange = new Range(CustomScrollIndex.Y,CustomScrollIndex.X,Rows.RowAtPoint(visibleRectanglePoint.Y,true),Columns.ColumnAtPoint(visibleRectanglePoint.X,true));

			PaintRange(e,clipRange,visibleRange);

			// For an empty result set, the message is centred in the rectangle of the first body
			// row across all columns. The finally block disposes the StringFormat even if drawing
			// throws.
			if(Report.IsEmptyResultSet)
			{
				StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
				try
				{
					sf.LineAlignment = System.Drawing.StringAlignment.Center;
					sf.Alignment = System.Drawing.StringAlignment.Center;
					e.Graphics.DrawString("No results..",DrawingConstants.DefaultFont,Brushes.Black,ConvertIndexToControl(new Range(FixedRows,0,FixedRows,ColumnsCount-1)),sf);
				}
				finally
				{
					sf.Dispose();
				}
			}

			Point decorationPoint = new Point(-1,-1);
			Rectangle decoratedRectangle = Rectangle.Empty;
			Range cellDecorationRange = Range.Empty;
			// Data bars are drawn after every cell, so they sit on top of the cell contents.
			if(drawDataBars && atLeastOneDataBarCreated)
			{
				barPainter.Render(e.Graphics);
			}

			if(_resizer.IsActive)
			{
				_resizer.Draw(e);
			}

			// Puts back the smoothing mode and text hint saved at the start, so the caller's
			// Graphics is left as it was found.
			e.Graphics.SmoothingMode = oldSM;
			e.Graphics.TextRenderingHint = textRenderingHint;
		}

		/// <summary>
		/// Each call resets the selected member and field collections, the data-bar flag and, when
		/// bars are on, the bar cells and their 0 to 100000 scale. The selection is drawn before
		/// the cells.
		/// </summary>
		private void PaintRange(System.Windows.Forms.PaintEventArgs e,Range clippedRange,Range visibleRange)
		{
			//reset the selected members collections;
			this.paintRange_selectedMemberPositions = new Hashtable();
			this.paintRange_selectedFieldPositions = new ArrayList();
			this.atLeastOneDataBarCreated = false;
			if(this.drawDataBars)
			{
				barPainter.ClearCells();
				barPainter.Min = 0;
				barPainter.Max = 100000;
			}
			// A range that covers several cells is reached once for each of its cells. This
			// dictionary lets it be drawn and edged only on the first visit.
			Dictionary<Range ,bool> rangesPainted = new Dictionary<Range, bool> ();

			GridPaintEvent gpe = GridPaintEvent.CreateEvent(this,e.Graphics,e.ClipRectangle,clippedRange,visibleRange);
			DrawDataSelection(gpe);
			for (int i = gpe.ClipRange.Top; i <= gpe.ClipRange.Bottom; i++)
			{
				for (int j = gpe.ClipRange.Left; j <= gpe.ClipRange.Right; j++)
				{
					if (gpe.MoveToRange(this,i,j))
					{
						if (!rangesPainted.ContainsKey(gpe.CurrRange))
						{
							rangesPainted.Add(gpe.CurrRange, true);
							this.DrawCachedRange(gpe);
							this.DrawEdgeBorder(gpe);
						}
					}
				}
			}
		}

		#region public virtual void DrawSelector(PaintEventArgs e,Range clipRange)
		public virtual void DrawSelector(PaintEventArgs e,Range clipRange)
		{
			if(!this.DrawSelection)
			{
				return;
			}
			// While the owner is rendering, the selection is drawn only when that rendering uses
			// the hosting canvas.
			if(this.oOwner.IsRendering)
			{
				if(!this.oOwner.IsRenderingUsingHostingCanvas)
					return;
			}
			
			// if we are using a resizer, then we must not draw a data selection onto 
			// the grid.
			if(this._resizer.IsActive)
			{
				return;
			}


			Point clippedDownGridPoint = Point.Empty;
			Point clippedDownPoint = Point.Empty;
			Range selectedRange = Range.Empty;

			Rectangle selectionRectangle = Rectangle.Empty;
			Rectangle controlSelectionRectangle = Rectangle.Empty;
		}
		#endregion
		#endregion

		#region Multithread strategy for grid population
		/// <summary>
		/// Backs up the appearance, freezes the grid view and resets the page flags. It reuses the
		/// report's WorkerState, creating it only once, and restarts it. It then hands that state
		/// to a new worker, which loads pages asynchronously through the handlers below.
		/// </summary>
		public void InitiateMultiThreadedPopulation()
		{
			if(this.report.Appearance.HasBackUpInfo)
			{
				report.Appearance.Backup();
			}

			FreezeGridViewCommand freezeGridViewCommand = GridDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
			freezeGridViewCommand.SupportUI = true;
			freezeGridViewCommand.Execute();

			this.isPopulating = true;
			this.firstPagePopulated = false;
			this.isFirstPage = true;

			worker = new System.ComponentModel.BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.WorkerSupportsCancellation = true;

			if(report.WorkerState==null)
			{
				report.WorkerState = new ReportWorkerState(worker);
			}
			report.WorkerState.Restart();
			state = report.WorkerState;
			state.Worker = worker;
			state.NumberOfPopulatedPagesPerCall = -1;

			worker.DoWork += new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
			worker.RunWorkerAsync(state);
		}

		/// <summary>
		/// Loads the data on the calling thread. The worker is only attached to the state and gets
		/// no handlers, so no progress events are raised. The finish event is fired directly once
		/// the batch refresh returns.
		/// </summary>
		public void InitiateSynPopulation()
		{
			if(this.report.Appearance.HasBackUpInfo)
			{
				report.Appearance.Backup();
			}

			if(worker!=null)
			{
				worker.Dispose();
				worker = null;
			}

			this.isPopulating = true;
			this.firstPagePopulated = false;
			this.isFirstPage = true;

			worker = new BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.WorkerSupportsCancellation = true;

			if(report.WorkerState==null)
			{
				report.WorkerState = new ReportWorkerState(worker);
			}
			report.WorkerState.Restart();
			state = report.WorkerState;
			state.Worker = worker;
			state.NumberOfPopulatedPagesPerCall = -1;

			Report.LockForExecution();
			state.Restart();
			report.BatchRefreshFromRemoteReader(state);
			this.OnReportExecutionFinished(this, new ReportExecutionFinishedEventArgs());
		}

		/// <summary>
		/// Like the overload above, but the state reads from the query's result reader and progress
		/// and cancellation are switched off.
		/// </summary>
		public void InitiateSynPopulation(IntelliQuery query)
		{
			if(this.report.Appearance.HasBackUpInfo)
			{
				report.Appearance.Backup();
			}

			if(worker!=null)
			{
				worker.Dispose();
				worker = null;
			}

			this.isPopulating = true;
			this.firstPagePopulated = false;
			this.isFirstPage = true;

			worker = new BackgroundWorker();
			worker.WorkerReportsProgress = false;
			worker.WorkerSupportsCancellation = false;

			// The state built from the query's reader is stored on the report, so the refresh
			// below runs on the query's reader.
			report.WorkerState = new ReportWorkerState(query.Result as IUalDataReader, worker);
			report.WorkerState.Restart();
			state = report.WorkerState;
			state.Worker = worker;
			state.NumberOfPopulatedPagesPerCall = -1;

			Report.LockForExecution();

			state.Restart();
			report.BatchRefreshFromRemoteReader(state);
			OnReportExecutionFinished(this, new ReportExecutionFinishedEventArgs());
		}

		/// <summary>
		/// The load runs synchronously, so the first-page refresh is called directly instead of
		/// through worker events.
		/// </summary>
		public void InitiateMultiThreadedPopulation(IntelliQuery query)
		{
			try
			{
				if(this.report.Appearance.HasBackUpInfo)
				{
					report.Appearance.Backup();
				}

				if(worker!=null)
				{
					worker.Dispose();
					worker = null;
				}

				this.isPopulating = true;
				this.firstPagePopulated = false;
				this.isFirstPage = true;

				worker = new BackgroundWorker();
				worker.WorkerReportsProgress = true;
				worker.WorkerSupportsCancellation = true;

				state = new ReportWorkerState(query.Result as IUalDataReader,worker);

				//when we are activating a query result from the context of a composite query
				//we don't use multithreading at all
				state.NumberOfPopulatedPagesPerCall = -1;

				state.Restart();
				report.BatchRefreshFromRemoteReader(state);// we have just OPENED the reader at this moment !!!!!!!!!!!!!
				// A TotalPages of 0 is replaced by 1000, with PageSize 1000, so the division below
				// cannot be by zero.
				if(this.Report.WorkerState.TotalPages == 0)
				{
					this.Report.WorkerState.TotalPages = 1000;
					this.Report.WorkerState.PageSize = 1000;
				}
				// Progress percent is CurrentPage*100/TotalPages. For example, page 3 of 10 gives
				// 30, and currentRowsCount becomes 3*PageSize.
				double ppp = (this.Report.WorkerState.CurrentPage*100)/(double)this.Report.WorkerState.TotalPages;
				this.populationProgress = Convert.ToInt32(ppp);
				this.currentRowsCount = this.Report.WorkerState.CurrentPage*this.Report.WorkerState.PageSize;

				Report.Appearance.FormattingTemplate.Prepare();

				RefreshFirstPopulation();
			}
			catch(Exception ex)
			{
				// Only a report already in its error state flags the query source; the exception
				// is reported and the lock is released in every failing case so the report is not
				// left locked for execution.
				if(this.report.IsInErrorState)
				{
					query.Source.InQueryErrorState = true;
					query.Source.UpdateQueriable(query,query.Result);
				}
				Prism.Runtime.Base.Online.ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex,true,"Grid.Population"));
				this.Report.UnlockAfterExecution();
			}
		}

		/// <summary>
		/// Returns once every page has been fetched. Otherwise it starts a new worker with
		/// isFirstPage false, so DoWork calls IncrementalRefresh instead of restarting. Because
		/// firstPagePopulated is true, completion takes the next-page branch.
		/// </summary>
		public void ContinueMultiThreadedPopulation()
		{
			if(state != null && state.CurrentPage == state.TotalPages)
			{
				return;
			}
			if(worker!=null)
			{
				worker.Dispose();
				worker = null;
			}

			this.isPopulating = true;
			firstPagePopulated = true;
			this.isFirstPage = false;

			state.NumberOfPopulatedPagesPerCall = -1;

			worker = new BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.WorkerSupportsCancellation = true;
			state.Worker = worker;

			worker.DoWork+=new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged+=new ProgressChangedEventHandler(worker_ProgressChanged);
			worker.RunWorkerCompleted+=new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
			worker.RunWorkerAsync(state);
		}

		/// <summary>
		/// Runs on the worker thread and locks the report for execution. The unlock happens in
		/// WorkerCompleted. The first page restarts the state and reads from the reader; later
		/// pages refresh incrementally.
		/// </summary>
		private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			bool invoke = this.InvokeRequired;
			ReportWorkerState state = e.Argument as ReportWorkerState;
			state.EventArgs = e;

			Report.LockForExecution();

			if(isFirstPage)
			{
				state.Restart();
				report.BatchRefreshFromRemoteReader(state);// we have just OPENED the reader at this moment !!!!!!!!!!!!!
			}
			else
			{
				report.IncrementalRefresh();
			}
		}

		/// <summary>
		/// Recomputes progress as in the query overload, for example page 4 of 8 gives 50%. The
		/// first progress event calls RefreshFirstPopulation, which clears isFirstPage, so every
		/// later event calls RefreshNextPage.
		/// </summary>
		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			bool invoke = this.InvokeRequired;
			if(this.Report.WorkerState.TotalPages == 0)
			{
				this.Report.WorkerState.TotalPages = 1000;
				this.Report.WorkerState.PageSize = 1000;
			}
			double ppp = (this.Report.WorkerState.CurrentPage*100)/(double)this.Report.WorkerState.TotalPages;
			this.populationProgress = Convert.ToInt32(ppp);
			this.currentRowsCount = this.Report.WorkerState.CurrentPage*this.Report.WorkerState.PageSize;

			Report.Appearance.FormattingTemplate.Prepare();
			if(isFirstPage)
			{
				RefreshFirstPopulation();
			}
			else
			{
				RefreshNextPage();
			}
		}

		/// <summary>
		/// An exception thrown in DoWork arrives here as e.Error. It is reported, and
		/// WorkerCompleted still runs, so the report is still unlocked.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				Prism.Runtime.Base.Online.ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(e.Error,true,"Grid.Population"));
			}
			WorkerCompleted();
		}

		/// <summary>
		/// Detaches the handlers and sets progress to 100 and the row count to PageSize*TotalPages.
		/// If no progress event refreshed the first page, it refreshes it now. Otherwise it
		/// refreshes only when the population rectangle differs from the last one stored. Finally
		/// it unlocks the report, invalidates the cache and unfreezes the view.
		/// </summary>
		public void WorkerCompleted()
		{
			bool invoke = this.InvokeRequired;
			worker.DoWork -= new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged -= new ProgressChangedEventHandler(worker_ProgressChanged);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

			worker = null;
			populationProgress = 100;
			this.currentRowsCount = this.Report.WorkerState.PageSize*this.Report.WorkerState.TotalPages;
			isPopulating = false;
			if(!firstPagePopulated)
			{
				Report.Appearance.FormattingTemplate.Prepare();
				RefreshFirstPopulation();
			}
			else
			{
				Rectangle currentRec = report.GetCurrentPopulationRect();
				if(currentRec != this.populatedRectangle)
				{
					this.populatedRectangle = currentRec;
					RefreshNextPage();
				}
			}

			report.UnlockAfterExecution();
			this.Redraw = true;
			InvalidateAllCache();

			FreezeGridViewCommand freezeGridViewCommand = GridDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
			freezeGridViewCommand.Execute(false);
		}

		/// <summary>
		/// Marks the first page as done, sizes the grid to the population rectangle, recalculates
		/// row and column sizes and resets the font table before the view is unfrozen.
		/// </summary>
		public void RefreshFirstPopulation()
		{
			this.firstPagePopulated = true;
			this.isFirstPage = false;
			this.RedimGridView();

			UpdateRowAndColumnSizeAfterExecutionFinished();

			this.tempHFontTable = new Hashtable();
			this.UnfreezeView();
		}

		/// <summary>
		/// Switches off redraw and suspends layout while the grid is resized. UnfreezeView then
		/// switches redraw back on.
		/// </summary>
		public void RefreshNextPage()
		{
			this.firstPagePopulated = true;
			this.isFirstPage = false;
			this.Redraw = false;
			this.SuspendLayout();
			Report.Appearance.FormattingTemplate.Prepare();
			this.RedimGridView();
			this.UnfreezeView();
		}

		/// <summary>
		/// When a column panel exists but horizontal fields are hidden, the grid gets one row fewer
		/// than the population rectangle: a height of 20 gives 19 rows. The status bar is updated
		/// after every resize.
		/// </summary>
		public void RedimGridView()
		{
			Rectangle popRect = report.GetCurrentPopulationRect();
			if(GridDocument.Report.ColumnPanel != null)
			{
				if(showHorizontalFields)
				{
					this.Redim(popRect.Height, popRect.Width);
				}
				else
				{
					this.Redim(popRect.Height-1, popRect.Width);
				}
			}
			else
			{
				this.Redim(popRect.Height, popRect.Width);
			}
			GridDocument.UpdateStatusBar();
		}

		/// <summary>
		/// Turns back on automatic row tops, column lefts and redraw. The grid-size-changed event
		/// is skipped when there are no indexed records or the owner is showing its empty element.
		/// </summary>
		public void UnfreezeView()
		{//grid allowed to receive redraw actions
			this.FreezeSizeRefresh = false;
			this.Rows.AutoCalculateTop = true;
			this.Columns.AutoCalculateLeft = true;
			this.Redraw = true;
			if(this.Report.Matrix.IndexedRecords.Count==0||this.oOwner.ShowEmptyElement)
				return;

			OnGridSizeChanged(new EventArgs());
		}

		#endregion

		#region progress bar feedback
		/// <summary>
		/// Draws the percent in a 50×20 box at the control's bottom-right corner, with the text 10
		/// px in from the box's left and 2 px down; 42 is shown as "42%".
		/// </summary>
		private void DrawFeedingInfo(PaintEventArgs e, int percent)
		{
			e.Graphics.FillRectangle(CBrushes.Brush_150_255_255_255,
				new Rectangle(Width-50, Height-20, 50, 20));
			e.Graphics.DrawString(percent.ToString()+"%",DrawingConstants.DefaultHeaderFont,Brushes.Black,
				new Point(Width-40, Height-18));
		}
		#endregion
	}
}

/*
 * Keeps a virtual grid's row and column collections and converts between control pixels, absolute
 * grid pixels and row/column indices. Rows below FixedRows form a header band that stays put,
 * while the scrollable rest is offset by CustomScrollIndex, a column/row pair clamped to the
 * collections. A top sub-panel and a scrollable sub-panel are laid out from the fixed rows and
 * columns each time Redraw is set to true. Refresh and size changes are published as events whose
 * handler lists are updated with a compare-and-swap loop.
 */
#region Using Directives

using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Prism.Runtime.Common.Drawing;

#endregion // Using Directives

#region Prism Namespaces

using LanveRel.Visualization.Canvas.Common;

#endregion // Prism Namespaces

namespace LanveRel.Visualization.SIGrid
{
	#region GridVirtual

	[ToolboxItem(false)]
	public class GridVirtual : CustomScrollControl
	{
		#region Members

		/// <summary>
		/// Static, non-constant fields, so assigning one changes the value for every grid.
		/// </summary>
		public static int DEFAULT_MARGIN_COL_WIDTH = 16;
		public static int DEFAULT_MARGIN_ROW_HEIGHT = 16;
		public static int DEFAULT_BORDEREDGE_HEIGHT_MARGIN = 1;
		public static int DEFAULT_BORDDEREDGE_WIDTH_MARGIN = 1;
		protected bool freezeSizeRefresh=false;

		protected bool oRefreshing = false;

		#region Redraw Member

		bool m_bRedraw = true ;

		#endregion

		#region Events

		#region GridRefreshedEvent

		/// <summary>
		/// public event firing when the grid is refreshed
		/// </summary>
		private EventHandler m_GridRefreshed;
		/// <summary>
		/// Adds the handler without a lock. It combines with the current delegate and publishes
		/// only if the field still holds the value it read. If another thread changed it meanwhile,
		/// the loop retries with the newer value.
		/// </summary>
		public event EventHandler GridRefreshed
		{
			add 
			{
				EventHandler oldHandler;
				EventHandler newHandler = m_GridRefreshed;
				do 
				{
					oldHandler = newHandler;
					EventHandler combinedHandler = (EventHandler) Delegate.Combine(oldHandler, value);
					newHandler = System.Threading.Interlocked.CompareExchange(ref m_GridRefreshed, combinedHandler, oldHandler);
				} 
				while (newHandler != oldHandler);
			} 
			remove
			{
				EventHandler oldHandler;
				EventHandler newHandler = m_GridRefreshed;
				do 
				{
					oldHandler = newHandler;
					EventHandler removedHandler = (EventHandler) Delegate.Remove(oldHandler, value);
					newHandler = System.Threading.Interlocked.CompareExchange(ref m_GridRefreshed, removedHandler, oldHandler);
				} 
				while (newHandler != oldHandler);
			}
		}

		/// <summary>
		/// Fires when grid refreshed
		/// </summary>
		protected void RefreshGrid()
		{
			oRefreshing = true;

            // oRefreshing stays true while the handlers run, so code reached from them can tell a
            // refresh is in progress.
            if (m_GridRefreshed != null)
            {
                m_GridRefreshed(this, EventArgs.Empty);
            }

			oRefreshing = false;
		}

		#endregion GridRefreshedEvent

		#region GridSizeChangedEvent

		/// <summary>
		/// public event firing when the Grid changed his size
		/// </summary>
		private EventHandler m_GridSizeChanged;
		public event EventHandler GridSizeChanged
		{
			add 
			{
				EventHandler oldHandler;
				EventHandler newHandler = m_GridSizeChanged;
				do 
				{
					oldHandler = newHandler;
					EventHandler combinedHandler = (EventHandler) Delegate.Combine(oldHandler, value);
					newHandler = System.Threading.Interlocked.CompareExchange(ref m_GridSizeChanged, combinedHandler, oldHandler);
				} 
				while (newHandler != oldHandler);
			} 
			remove
			{
				EventHandler oldHandler;
				EventHandler newHandler = m_GridSizeChanged;
				do 
				{
					oldHandler = newHandler;
					EventHandler removedHandler = (EventHandler) Delegate.Remove(oldHandler, value);
					newHandler = System.Threading.Interlocked.CompareExchange(ref m_GridSizeChanged, removedHandler, oldHandler);
				} 
				while (newHandler != oldHandler);
			}
		}

		#endregion GridSizeChangedEvent

		#endregion Events

		#region Panels

		protected GridSubPanel m_TopPanel;
		protected GridSubPanel m_ScrollablePanel;

		#endregion

		#region Base Grid Members

		private int m_FixedCols;

		protected RowInfo.RowInfoCollection m_Rows;		
		private ColumnInfo.ColumnInfoCollection m_Columns;

		#endregion Base Grid Members

		#endregion Members

		#region Constructor

		public GridVirtual()
		{	
			m_TopPanel = new GridSubPanel(this);
			m_ScrollablePanel = new GridSubPanel(this);

			m_Rows = new RowInfo.RowInfoCollection(this);
			m_Columns = new ColumnInfo.ColumnInfoCollection(this);
	
		}

		public bool FreezeSizeRefresh
		{
			get {return freezeSizeRefresh; }
			set { freezeSizeRefresh = value;}
		}

        /// <summary>
        /// Resizes both collections with Redraw suspended. The finally block restores the previous
        /// value, and if that was true, the layout is recalculated once.
        /// </summary>
        public void Redim(int p_Rows, int p_Cols)
        {
            bool oldRedraw = Redraw;
            try
            {
                Redraw = false;

                this.RowsCount = p_Rows;
                this.ColumnsCount = p_Cols;

            }
            finally
            {
                Redraw = oldRedraw;
            }
        }

		#endregion Constructor

		#region OnGridSizeChanged

		public virtual void OnGridSizeChanged(EventArgs e) 
		{
            if (m_GridSizeChanged != null)
            {
                m_GridSizeChanged(this, e);
            }
		}


		#endregion OnGridSizeChanged

		#region Virtual Mode Size Members

		public override System.Drawing.Size ScrollArea
		{
			get 
			{
				// Width is the right edge of the last column. Height excludes the header band.
				return new Size(m_Columns.Right,ScrollableAreaHeight);
			}
		}

		public Size ScrollAreaCount
		{
			get 
			{
				// Pairs the columns' right edge with the number of non-fixed rows.
				return new Size(m_Columns.Right , Rows.Count-this.FixedRows);
			}
		}

		#endregion

		#region CalculatePanelsLocation

		//Calculate the locations of the various grid sub-panels
		protected virtual void RefreshGridLayout()
		{
			CalculatePanelsLocation();
		}

		#endregion

		#region Redraw

		/// <summary>
		/// Setting false only records the flag. Setting true also recalculates the panel layout at
		/// once.
		/// </summary>
		public bool Redraw 
		{
			get {return m_bRedraw;} 
			set
			{
				m_bRedraw = value;
				if ( m_bRedraw )
					this.RefreshGridLayout();
			}
		}

		#endregion Redraw

		#region GetCellPosition

		/// <summary>
		/// Empty positions give Empty. Rows below FixedRows are FixedTop, and every other row is
		/// Scrollable. The base FixedRows is 0, so without an override every non-empty cell is
		/// Scrollable.
		/// </summary>
		public CellPositionType GetPositionType(Position p_CellPosition)
		{
			if (p_CellPosition.IsEmpty())
				return CellPositionType.Empty;

			if (p_CellPosition.Row < FixedRows)
				return CellPositionType.FixedTop;
				
			return CellPositionType.Scrollable;
		}

		#endregion

		#region PanelAtPosition

		//Returns a reference to the panel at the specified cell position
		public GridSubPanel PanelAtPosition(Position p_CellPosition)
		{
			if (p_CellPosition.IsEmpty())
				return null;

			CellPositionType panelType = this.GetPositionType(p_CellPosition);
			if (panelType == CellPositionType.FixedTop)
				return this.TopPanel;

			if (panelType == CellPositionType.Scrollable)
				return this.ScrollablePanel;

			return null;
		}

		#endregion

		#region Scroll Panels

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridSubPanel TopPanel
		{
			get
			{
				return m_TopPanel;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridSubPanel ScrollablePanel
		{
			get
			{
				return m_ScrollablePanel;
			}
		}
		#endregion

		#region CalculatePanelsLocation

		//Calculate the locations of the various grid sub-panels
		private void CalculatePanelsLocation()
		{   
			// Layout must run on the control's thread, so calls from other threads are marshalled
			// with Invoke and return when it completes.
			if (this.InvokeRequired)
			{
				//Calculate the locations of the various grid sub-panels
				this.Invoke(new MethodInvoker(CalculatePanelsLocation));			
				return;
			}
			
			// The top panel is above the scrollable panel (obviously) but also
			// to the right of the top-left (fixed) panel.
			int nHeightFixed = 0;
			// Fixed height is the bottom of the last fixed row. Example: one fixed row ending at
			// 22 puts the top panel at height 22 and starts the scrollable panel at y = 22,
			// filling the rest of DisplayRectangle.
			if ((this.Rows.Count >= this.FixedRows) && (this.FixedRows > 0))
				nHeightFixed = this.Rows[this.FixedRows - 1].Bottom;

			int nTopFixed = 0;
			// nTopFixed is the right edge of the last fixed column, so both panels start to the
			// right of the fixed columns.
			if ((this.Columns.Count >= this.FixedColumns) && (this.FixedColumns > 0))
				nTopFixed = this.Columns[this.FixedColumns - 1].Right;

			Rectangle oRect=this.DisplayRectangle;


            m_TopPanel.Location     = new Point(nTopFixed, 0);
            m_TopPanel.Size         = new Size(oRect.Width-nTopFixed, nHeightFixed);
            m_ScrollablePanel.Location      = new Point(nTopFixed, nHeightFixed);
            m_ScrollablePanel.Size          = new Size(oRect.Width-nTopFixed, oRect.Height - nHeightFixed);
		}

		#endregion

		#region Rows and Cols

		//Number of columns

		public int ColumnsCount
		{
			get {return m_Columns.Count;} 
			set
			{
				// Growing appends the missing columns at the end. Shrinking removes the tail.
				// Example: from 5 to 3 removes 2 columns starting at index 3.
				if (ColumnsCount < value) 
				{
					m_Columns.InsertRange(ColumnsCount, value - ColumnsCount);
				}
				else if (ColumnsCount > value)
				{
					m_Columns.RemoveRange(value, ColumnsCount - value);
				}
			}
		}

		public int RowsCount
		{
			get {return m_Rows.Count;} 
			set
			{
				// Same grow-or-trim rule as ColumnsCount, applied to rows.
				if (RowsCount < value) 
				{
					m_Rows.InsertRange(RowsCount, value - RowsCount);
				}
				else if (RowsCount > value)
				{
					m_Rows.RemoveRange(value, RowsCount - value);
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int FixedColumns
		{
			get 
			{
				return m_FixedCols;
			} 
			set
			{
				m_FixedCols = value;	
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowInfo.RowInfoCollection Rows
		{
			get
			{
				return m_Rows;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColumnInfo.ColumnInfoCollection Columns
		{
			get
			{
				return m_Columns;
			}
		}

		#endregion

		#region CustomScrollIndex

		public override Point CustomScrollIndex 
		{
			get
			{
				// Clamps the upper bound before the lower one, so empty collections yield 0 rather
				// than -1.
				Point priv_Value=base.CustomScrollIndex;
				if (priv_Value.X >=this.Columns.Count)
					priv_Value.X=this.Columns.Count -1;
				if (priv_Value.X<0)
					priv_Value.X=0;
				if (priv_Value.Y>=this.Rows.Count)
					priv_Value.Y=Rows.Count - 1;
				if (priv_Value.Y<0)
					priv_Value.Y=0;
				return priv_Value;
			}
			set
			{
				if (value.X >=this.Columns.Count)
					value.X=this.Columns.Count -1;
				if (value.X<0)
					value.X=0;
				if (value.Y>=this.Rows.Count)
					value.Y=Rows.Count - 1;
				if (value.Y<0)
					value.Y=0;
				// The stored index is kept within the collections, with the same clamping as the
				// getter.
				base.CustomScrollIndex=value;
			}
		}

		#endregion

		#region Grid Layout Metrics

		public int ScrollableAreaHeight
		{
			get { return Rows.Bottom-this.HeadersHeight;}
		}

		public int HeadersHeight
		{
			get
			{
				// Header height is the Top of the first non-fixed row. It is 0 when FixedRows is
				// negative or there are no rows past it.
				int i=this.FixedRows;
				if ((i<0) || (i>=Rows.Count))
					return 0;
				return Rows[i].Top;
			}
		}

		public Rectangle HeaderRectangle
		{
			get
			{
				return new Rectangle(0,0,Columns.Right,HeadersHeight);
			}
		}


		public Range CompleteRange
		{
			get
			{
				// A grid with no rows or no columns has no range. Otherwise the range runs from
				// (0,0) to the last row and column.
				if ((this.RowsCount == 0) || (this.ColumnsCount == 0))
					return Range.Empty;
 
				return new Range(0, 0, this.RowsCount -1, this.ColumnsCount-1);
			}
		}


		#endregion Layout Metrics

		#region Rectangles/Points Convertions

		//ScrollableRowsCount
		public int ScrollableRowsCount
		{
			get
			{
				return Rows.Count-FixedRows;
			}

		}

		public virtual int FixedRows
		{
			get
			{
				return 0;
			}
		}

		#region Private Methods

		public Rectangle ConvertGridToControl(Rectangle p_AbsoluteRectangle)
		{
			Point priv_PointLocation=this.ConvertGridToControl(p_AbsoluteRectangle.Location);
			return 
				new Rectangle(priv_PointLocation.X, 
							  priv_PointLocation.Y ,
				p_AbsoluteRectangle.Size.Width , 
				p_AbsoluteRectangle.Size.Height);
			

		}
		/// <summary>
		/// Add this to a Point value in order to get the relative Graphical zone
		/// </summary>
		public Point ConvertGridToControl(Point p_AbsolutePoint)
		{
			// Requires at least one column, since Columns is indexed at the scroll column.
			// Example: HeadersHeight 22 and a first visible row with Top 242 map grid y 300 to
			// control y 300 + 22 - 242 = 80. Points inside the header band keep their y.
			Point absPosition=CustomScrollIndex;
			int X = p_AbsolutePoint.X - this.Columns[absPosition.X].Left ;
			int Y = p_AbsolutePoint.Y;

			if (p_AbsolutePoint.Y >= HeadersHeight)
			{
				Y += HeadersHeight;

				if (absPosition.Y < Rows.Count)
					Y -= Rows[absPosition.Y].Top ;
			}

			return new Point(X,Y);
		}

		//Subtract this from a point value in order to get the 
		//absolute position
		public Point ConvertControlToGrid(Point p_RelativePoint)
		{
			Point position = CustomScrollIndex;

			if (position.X >=this.Columns.Count)
				position.X=this.Columns.Count -1;
			if (position.X<0)
				position.X=0;

			int X = p_RelativePoint.X;
			if (this.Columns.Count > 0)
				X += this.Columns[position.X].Left;
			int Y = p_RelativePoint.Y;

			if (p_RelativePoint.Y >= HeadersHeight)
			{
				Y -= HeadersHeight;

				if (position.Y < Rows.Count)
				{
					if (position.Y >= Rows.Count)
						position.Y=Rows.Count-1;
					if (position.Y<0)
						position.Y=0;
					Y += Rows[position.Y].Top;
				}
			}

			return new Point(X,Y);			
		}



		#endregion Private Methods

		#region Grid To Index and Vice Versa

		/// <summary>
		/// Returns Position.Empty when either the row or the column lookup returns -1 at this grid
		/// point.
		/// </summary>
		public Position ConvertGridToIndex( Point p, bool fitToGrid )
		{
            int col = Columns.ColumnAtPoint(p.X, fitToGrid);
            int row = Rows.RowAtPoint(p.Y, fitToGrid);

            if (row == -1 || col == -1)
                return Position.Empty;

            return new Position(row, col);
		}

		//Extented Rectangle  --> Range
		public Range ConvertGridToIndex(Rectangle rectangle)
		{
			// An edge outside the grid takes the nearest row or column.
			int top = Rows.RowAtPoint(rectangle.Y, true);
			// The Range spans from the top-left edge's cell to the bottom-right edge's cell. It is
			// Empty if any edge lookup returns -1.
			int bottom = Rows.RowAtPoint(rectangle.Bottom, true);
			int left = Columns.ColumnAtPoint(rectangle.X, true);
			int right = Columns.ColumnAtPoint(rectangle.Right, true);   

			if (top == -1 || bottom == -1 || left == -1 || right == -1)
				return Range.Empty;
			else
				return new Range(top, left, bottom, right);
		}

		//Point --> Rectangle
		public Rectangle ConvertIndexToGrid( Position p )		
		{
			// Empty positions give a zero rectangle. Otherwise the cell's indices must be valid,
			// since they index the collections directly.
			if (p.IsEmpty())
				return new Rectangle(0,0,0,0);
			
			int xPosition=Columns[p.Column].Left;
			int yPosition=Rows[p.Row].Top;
			return new Rectangle(xPosition, yPosition, Columns[p.Column].Width,Rows[p.Row].Height);
		}

		//Range --> Rectangle
		public Rectangle ConvertIndexToGrid( Range p_Range )		
		{
			if (p_Range.IsEmpty())
				return new Rectangle(0,0,0,0);
			
			int xPosition = Columns[p_Range.Start.Column].Left;
			int yPosition = Rows[p_Range.Start.Row].Top;
			// Width and height run from the start cell's left and top edges to the end cell's
			// right and bottom edges, so they cover every cell in between.
			int width = Columns[p_Range.End.Column].Right - xPosition;
			int height = Rows[p_Range.End.Row].Bottom - yPosition;

			return new Rectangle(xPosition, yPosition, width, height);
		}

		//Point --> Rectangle
		public Rectangle ConvertIndexToControl(Position p_Position)
		{
			if (p_Position.IsEmpty())
				return System.Drawing.Rectangle.Empty;

			Rectangle gridRect = this.ConvertIndexToGrid(p_Position);
			Rectangle priv_Value = this.ConvertGridToControl(gridRect);
			// Fixed-top cells keep their grid y, so they stay in the header band whatever the
			// vertical scroll.
			if (this.GetPositionType(p_Position) == CellPositionType.FixedTop)
				priv_Value.Y = gridRect.Y;
			return priv_Value;
		}

		//Range --> Rectangle
		public Rectangle ConvertIndexToControl(Range p_Range)
		{
			if (p_Range.IsEmpty())
				return System.Drawing.Rectangle.Empty;

			Position oDrawingPos = p_Range.End; 
			// Ranges whose end lies past the last row or column, or whose start is negative, give
			// an empty rectangle instead of indexing out of range.
			if (oDrawingPos.Column >= Columns.Count || oDrawingPos.Row >= Rows.Count 
				|| p_Range.Start.Column < 0 || p_Range.Start.Row < 0)
				return System.Drawing.Rectangle.Empty;

			Rectangle gridRect = this.ConvertIndexToGrid(p_Range);
			Rectangle priv_Value = this.ConvertGridToControl(gridRect);
			if (this.GetPositionType(p_Range.Start) == CellPositionType.FixedTop)
				priv_Value.Y = gridRect.Y;
			return priv_Value;
		}

		//Point --> Row, Col
		public virtual Position ConvertControlToIndex(Point pt)
		{
			Point absolutePoint = this.ConvertControlToGrid(pt);
			int row = this.Rows.RowAtPoint (absolutePoint.Y, true);
			int col = this.Columns.ColumnAtPoint(absolutePoint.X, true);
			// Inside the header band, only fixed rows and non-fixed columns are accepted. Example:
			// with FixedColumns 1, a header point over column 0 gets col -1, so the result is
			// Empty.
			if (pt.Y < this.HeadersHeight)
			{
				if (row >= this.FixedRows)
					row = -1;
				if (col < this.FixedColumns)
					col = -1;
			}
			if (row == -1 || col == -1)
				return Position.Empty;

			return new Position(row, col);
		}
		#endregion Grid To Index and Vice Versa
		#endregion Rectangles/Points Convertions
	}
	#endregion GridVirtual
}

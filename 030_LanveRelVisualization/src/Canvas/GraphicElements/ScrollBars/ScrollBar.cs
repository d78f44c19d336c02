/*
 * Lays out and draws rows of graphic elements inside a scrollable element, and models a scroll
 * bar's arrow buttons. Rows keeps an ordered list of Row objects stacked below a 2-pixel top
 * margin with 1-pixel gaps, and mirrors its total width and height into the parent's RealSize.
 * Adding, inserting, removing or resizing a row shifts the Y of every later row. Each Row splits
 * its width into columns and sizes and positions the element assigned to each one. Drawing starts
 * at the first row crossing the vertical scroll position and honours horizontal scroll and
 * right-to-left layout.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	/// <summary>
	/// Classe di base di un'intera riga, contiene al suo interno gli elementi grafici contenuti in ogni colonna della riga
	/// </summary>
	public class Row: IDisposable
	{
		/// <summary>
		/// Owning collection: its Parent becomes the Parent of every element placed in this row,
		/// and Height changes are reported back to it.
		/// </summary>
		private Rows oRows;
		/// <summary>
		/// One slot per column, same length as oCols; null slots are allowed and are skipped when
		/// drawing or resizing.
		/// </summary>
		private GraphicElementBase[] oElements;
		/// <summary>
		/// Column widths in pixels, left to right; an element's X is the sum of the widths before
		/// its column.
		/// </summary>
		private int[] oCols;
		private int oHeight;
		private int oWidth;
		/// <summary>
		/// Top of the row relative to the collection's origin, copied into every element's Y.
		/// </summary>
		private int oY;

		protected Row()
		{
		}

		/// <summary>
		/// Single-column row whose only column spans the whole width.
		/// </summary>
		internal Row(Rows rows, int y, int width, int height)
		{
			this.oCols = new int[1];
			oElements = new GraphicElementBase[1];

			oCols[0] = width;
			oHeight = height;
			oRows = rows;
			oWidth = width;
			oY = y;
		}

		/// <summary>
		/// Costruttore di base
		/// </summary>
		/// <param name="rows">Riferimento all'insieme di righe a cui la riga stessa appartiene</param>
		/// <param name="y">Distanza in pixel dell'origine della riga dall'origine della collezione di riferimento</param>
		/// <param name="columns">Vettore contenente le dimensioni di ogni colonna</param>
		internal Row(Rows rows, int y, int[] columns, int height)
		{
			oRows = rows;
			// The array is cloned so later changes by the caller do not alter this row's layout.
			oCols = (int[])columns.Clone();
			oElements = new GraphicElementBase[oCols.Length];
			oWidth = this.CalculateWidth();
			oHeight = height;
			oY = y;
		}

		/// <summary>
		/// Costruttore dell'oggetto
		/// </summary>
		/// <param name="rows">Riferimento all'insieme di righe a cui la riga stessa appartiene</param>
		/// <param name="y">Distanza in pixel dell'origine della riga dall'origine della collezione di riferimento</param>
		/// <param name="columns">Vettore contenente le dimensioni di ogni colonna</param>
		/// <param name="elements">Collezione di base di elementi grafici da inserire inizialmente nella riga</param>
		internal Row(Rows rows, int y, int[] columns, GraphicElementsCollection elements, int height)
		{
			oRows = rows;
			oCols = (int[])columns.Clone();
			oWidth = this.CalculateWidth();
			oHeight = height;
			oY = y;
			// Height and Y are set before the loop because the indexer copies both into each
			// element; only the first min(elements, columns) entries are placed, extra elements
			// are ignored and extra columns stay empty.
			oElements = new GraphicElementBase[oCols.Length];
			for(int i = 0; i < Math.Min(elements.Count, oElements.Length); i++)
			{
				this[i] = elements[i];
			}
		}

		internal Row(Rows rows, int y, int[] columns, GraphicElementBase[] elements, int height)
		{
			oRows = rows;
			oHeight = height;
			oCols = (int[])columns.Clone();
			oWidth = this.CalculateWidth();
			oY = y;
			oElements = new GraphicElementBase[oCols.Length];
			// Same placement as the collection overload, reading from an array.
			for(int i = 0; i < Math.Min(elements.Length, oElements.Length); i++)
			{
				this[i] = elements[i];
			}
		}

		/// <summary>
		/// Disposes every non-null element and drops the arrays and the collection reference, so
		/// the row cannot be drawn or indexed afterwards.
		/// </summary>
		public void Dispose()
		{
			for(int i = 0; i < oElements.Length; i++)
			{
				if(oElements[i] != null)
				{
					oElements[i].Dispose();
					oElements[i] = null;
				}
			}

			oElements = null;
			oCols = null;
			oRows = null;
		}

		internal void SetColumnWidth(int column, int width)
		{
			oCols[column] = width;
			if(oElements[column] != null)
				oElements[column].Width = width;
		}

		/// <summary>
		/// Total width is the sum of the column widths, e.g. {30, 50, 20} gives 100.
		/// </summary>
		protected int CalculateWidth()
		{
			int width = 0;
			for(int i = 0; i < oCols.Length; i++)
			{
				width += oCols[i];
			}
			return width;
		}

		internal GraphicElementBase this[int index]
		{
			get
			{
				return oElements[index];
			}

			set
			{
				// Assigning sizes and positions the element to fill its column: with columns {30,
				// 50, 20}, index 2 gets X = 30 + 50 = 80, Width 20, and the row's Height and Y.
				// Assigning null only clears the slot.
				oElements[index] = value;
				if(value != null)
				{
					value.Height = oHeight;
					value.Width = oCols[index];
					int a = 0;
					for(int i = 0; i < index; i++)
					{
						a += oCols[i];
					}

					value.X = a;
					value.Y = oY;
					value.Parent = oRows.Parent;
				}
			}
		}

		internal int Y
		{
			get
			{
				return oY;
			}

			set
			{
				// Moving the row moves each element vertically; X is left alone.
				oY = value;
				for(int i = 0; i < oElements.Length; i++)
				{
					if(oElements[i] != null)
						oElements[i].Y = value;
				}
			}
		}

		internal int Width
		{
			get
			{
				return oWidth;
			}
		}

		internal int Height
		{
			get
			{
				return oHeight;
			}

			set
			{
				// The old height is kept so the collection can shift following rows by the
				// difference, e.g. 8 to 12 pushes them down 4 pixels.
				int h = oHeight;
				oHeight = value;
				for(int i = 0; i < oElements.Length; i++)
				{
					if(oElements[i] != null)
						oElements[i].Height = value;
				}

				oRows.RowHeightChanged(this, value - h);
			}
		}

		internal int Count
		{
			get
			{
				return(oCols.Length);
			}
		}

		/// <summary>
		/// Draws by moving the graphics origin to each column in turn; the caller's transform is
		/// saved and restored at the end so the shift does not leak into the next row.
		/// </summary>
		internal void Draw(ExtendedGraphics eg, int scrollX, int maxScroll, int parWidth, bool rtl)
		{
			int x = 0;
			System.Drawing.Drawing2D.Matrix m = eg.Graphics.Transform;
			if(rtl)
			{
				// Right-to-left: the origin starts at the client width plus the horizontal scroll,
				// and each column moves left by its own width before drawing, so column 0 lands at
				// the right edge.
				eg.Graphics.TranslateTransform((float)parWidth, 0);
				eg.Graphics.TranslateTransform((float)scrollX, 0);
				for(int i = 0; i < oCols.Length; i++)
				{
					eg.Graphics.TranslateTransform((float)(-oCols[i]), 0);
					if(oElements[i] != null)
					{
						oElements[i].Draw(eg);
					}
					x += oCols[i];
				}
			}
			else
			{
				// Left-to-right: shift back by the scroll offset, draw, then advance by the column
				// width.
				eg.Graphics.TranslateTransform((float)-scrollX, 0);
				for(int i = 0; i < oCols.Length; i++)
				{
					if(oElements[i] != null)
					{
						oElements[i].Draw(eg);
					}
					eg.Graphics.TranslateTransform((float)oCols[i], 0);
					x += oCols[i];
				}
			}
			eg.Graphics.Transform = m;
		}

		/// <summary>
		/// Walks the column boundaries accumulating offsets; both ends are inclusive, so with {30,
		/// 50} x = 30 gives column 0 and x = 31 column 1. Past the total width the result is null.
		/// </summary>
		internal GraphicElementBase GetElement(int x)
		{
			int a = 0;
			int len = 0;
			for(int i = 0; i < oCols.Length; i++)
			{
				len = oCols[i];
				if(x >= a && x <= (len + a))
				{
					return oElements[i];
				}
				else
					a = a + len;
			}

			return null;
		}

		/// <summary>
		/// Copies position, columns and height but no elements, and the copy is not added to the
		/// collection.
		/// </summary>
		internal Row Clone()
		{
			return new Row(oRows, oY, oCols, this.oHeight);
		}		
	}

	/// <summary>
	/// Classe contenente tutte le righe appartenti a un determinato elemento grafico scorribile
	/// </summary>
	public class Rows: IDisposable
	{
		/// <summary>
		/// Spacing in pixels: rows start 2 below the top and are separated by 1-pixel gaps.
		/// </summary>
		internal const int cDefaultRowHeight = 8;
		internal const int cTopDistance = 2;
		internal const int cBottomDistance = 2;
		internal const int cRowsDistance = 1;

		protected ScrollableGraphicElement oParent;
		protected ArrayList oRows;

		/// <summary>
		/// Running total: top margin plus each row's height and gap; AddRow uses it as the new
		/// row's Y.
		/// </summary>
		protected int oHeight;
		/// <summary>
		/// Width of the widest row.
		/// </summary>
		protected int oWidth;

		internal Rows(ScrollableGraphicElement parent)
		{
			this.oParent = parent;
			this.oRows = new ArrayList();
			// An empty collection starts at the top margin so the first appended row gets Y = 2.
			oHeight = Rows.cTopDistance;
		}

		public void Dispose()
		{
			for(int i = 0; i < oRows.Count; i++)
			{
				((Row)oRows[i]).Dispose();
			}

			this.oRows.Clear();
			this.oRows = null;
		}

		internal void Draw(ExtendedGraphics eg)
		{
			// sceglie le righe da disegnare sccondo la posizione dello scroll e il numero di riga visibili
			int indexRow = 0;
			int yPosition = Rows.cTopDistance;

			// Skips rows that end above the scroll position, leaving yPosition at the top of the
			// first visible row. With rows of height 8 at Y 2 and 11 and scroll Y 15, row 1 ends
			// at 19 >= 15, so the loop stops at 11 and that row is drawn 4 pixels above the
			// viewport edge.
			while(yPosition < oParent.ScrollPosition.Y && indexRow < oRows.Count)
			{
				yPosition += ((Row)(oRows[indexRow])).Height;
				if(yPosition >= oParent.ScrollPosition.Y)
				{
					yPosition -= ((Row)(oRows[indexRow])).Height;
					break;
				}

				yPosition += Rows.cRowsDistance;
				indexRow++;
			}

			// disegna le righe
			int scrollY = oParent.ScrollPosition.Y;
			System.Drawing.Drawing2D.Matrix m = eg.Graphics.Transform;
			// Rows are drawn at their layout position minus the scroll, so the first one may start
			// above the visible area.
			eg.Graphics.TranslateTransform(0, yPosition - scrollY);
			// Bottom of the visible area in layout coordinates; no row starting at or below it is
			// drawn.
			int temp = scrollY + oParent.ClientSize.Height;
			int scrollX = oParent.ScrollPosition.X;
			int wRealSize = oParent.RealSize.Width;
			int wClient = oParent.ClientSize.Width;
			bool rtl = (oParent.Canvas.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
			while((yPosition < temp) && (indexRow <= oRows.Count - 1))
			{
				Row r = (Row)(oRows[indexRow++]);
				r.Draw(eg, scrollX, wRealSize, wClient, rtl);
				yPosition += r.Height;
				yPosition += Rows.cRowsDistance;		// riga realmente disegnata

				// Each row draws at the current origin, so the origin moves down by the row height
				// plus gap after each one.
				eg.Graphics.TranslateTransform(0, r.Height + Rows.cRowsDistance);
			}
			eg.Graphics.Transform = m;
		}

		/// <summary>
		/// Questo metodo restituisce l'indice della riga corrispondente alla coordinata passata, esclusi gli spazi vuoti tra le righe, in caso non ci sia nemun valore ritorna -1.
		/// </summary>
		/// <param name="p">Cordinata del punto da prendere in considerazione</param>
		internal int GetIndexByCoordinate(Point p)
		{
			Row r = null;
			for(int i = 0; i < oRows.Count; i++)
			{
				r = (Row)oRows[i];
				// Both bounds are inclusive: a row at Y 2 with height 8 covers 2 to 10, and the
				// next row starts at 11, so the 1-pixel gap resolves to the row above it.
				if(p.Y >= r.Y && p.Y <= r.Y + r.Height)
				{
					return i;
				}
			}

			return - 1;
		}

		/// <summary>
		/// Same inclusive test as GetIndexByCoordinate, returning the row itself or null.
		/// </summary>
		internal Row GetRowByCoordinate(Point p)
		{
			Row r = null;
			for(int i = 0; i < oRows.Count; i++)
			{
				r = (Row)oRows[i];
				if(p.Y >= r.Y && p.Y <= r.Y + r.Height)
				{
					return r;
				}
			}

			return null;
		}

		/// <summary>
		/// Width is recomputed over the remaining rows only when the removed row was the widest;
		/// total height drops by the row height plus gap and later rows shift up by the same
		/// amount. The row is disposed last, after its size has been read.
		/// </summary>
		protected void ManageRowRemoval(int index)
		{
			Row r = (Row)oRows[index];
			oRows.RemoveAt(index);
			if(r.Width == oWidth)
			{
				oWidth = 0;
				for(int i = 0; i < oRows.Count; i++)
				{
					oWidth = Math.Max(((Row)oRows[i]).Width, oWidth) ;
				}
			}

			Size = new Size(oWidth, oHeight - r.Height - Rows.cRowsDistance);
			UpdateRows(index, -r.Height - Rows.cRowsDistance);
			r.Dispose();
		}

		/// <summary>
		/// The row's Y was already taken from the old total by AddRow; appending adds its height
		/// and gap to the total, e.g. a first row at Y 2 with height 8 brings the total to 11, the
		/// next row's Y.
		/// </summary>
		protected void ManageRowAddition(Row r)
		{
			oRows.Add(r);
			Height += r.Height + Rows.cRowsDistance;
			if(r.Width > oWidth)
			{
				Width = r.Width;
			}	
		}

		/// <summary>
		/// Every row after the inserted one moves down by its height plus gap.
		/// </summary>
		protected void ManageRowInsertion(int index, Row r)
		{
			oRows.Insert(index, r);
			Height += r.Height + Rows.cRowsDistance;
			if(r.Width > oWidth)
			{
				Width = r.Width;
			}	
			UpdateRows(index + 1, r.Height + Rows.cRowsDistance);
		}

		/// <summary>
		/// Called by Row.Height with the height difference; later rows move by it and the total
		/// height follows.
		/// </summary>
		internal void RowHeightChanged(Row r, int change)
		{
			int index = oRows.IndexOf(r);
			UpdateRows(index + 1, change);
			Height += change;
		}

		/// <summary>
		/// Each Row's Y setter passes the new value on to its elements.
		/// </summary>
		protected void UpdateRows(int index, int change)
		{
			for(int i = index; i < oRows.Count; i++)
			{
				((Row)oRows[i]).Y += change;
			}
		}

		#region Public methods and properties
		internal Row this[int index]
		{
			get
			{
				return (Row)(oRows[index]);
			}
		}

		internal ScrollableGraphicElement Parent
		{
			get
			{
				return oParent;
			}
		}

		internal int Count
		{
			get
			{
				return(oRows.Count);
			}
		}

		internal bool IsEmpty
		{
			get
			{
				return(oRows.Count == 0);
			}
		}

		/// <summary>
		/// Picks the row by Y, then the element by X within that row; null when either misses.
		/// </summary>
		internal GraphicElementBase GetElementAt(System.Drawing.Point p)
		{
			Row r = GetRowByCoordinate(p);
			if(r != null)
			{
				return r.GetElement(p.X);
			}
			else
				return null;
		}

		internal int IndexOf(Row r)
		{
			return oRows.IndexOf(r);
		}

		internal bool Contains(Row r)
		{
			return oRows.Contains(r);
		}

		/// <summary>
		/// The new row goes at the current total height, directly below the last row and its gap.
		/// </summary>
		internal Row AddRow(int[] columns, int height)
		{
			Row r = new Row(this, oHeight, columns, height);
			ManageRowAddition(r);
			return r;
		}

		internal Row AddRow(int[] columns, GraphicElementsCollection elements, int height)
		{
			Row r = new Row(this, oHeight, columns, elements, height);
			ManageRowAddition(r);
			return r;
		}

		internal Row AddRow(int[] columns, GraphicElementBase[] elements, int height)
		{
			Row r = new Row(this, oHeight, columns, elements, height);
			ManageRowAddition(r);
			return r;
		}

		internal Row AddRow(int[] columns)
		{
			return AddRow(columns, cDefaultRowHeight);
		}

		internal Row InsertRow(int index, int[] columns)
		{
			return InsertRow(index, columns, cDefaultRowHeight);
		}

		internal Row InsertRow(int index, int[] columns, int height)
		{
			// Y is the previous row's bottom plus the gap, or the top margin at index 0; e.g. a
			// previous row at 11 with height 8 gives 20.
			int y = cTopDistance;
			if(index > 0)
			{
				y = ((Row)oRows[index - 1]).Height + ((Row)oRows[index - 1]).Y + cRowsDistance;
			}
			Row r = new Row(this, y, columns, height);
			ManageRowInsertion(index, r);
			return r;
		}

		internal Row InsertRow(int index, int[] columns, GraphicElementsCollection elements, int height)
		{
			int y = cTopDistance;
			if(index > 0)
			{
				y = ((Row)oRows[index - 1]).Height + ((Row)oRows[index - 1]).Y + cRowsDistance;
			}
			Row r = new Row(this, y, columns, elements, height);
			ManageRowInsertion(index, r);
			return r;
		}

		internal Row InsertRow(int index, int[] columns, GraphicElementBase[] elements, int height)
		{
			int y = cTopDistance;
			if(index > 0)
			{
				y = ((Row)oRows[index - 1]).Height + ((Row)oRows[index - 1]).Y + cRowsDistance;
			}
			Row r = new Row(this, y, columns, elements, height);
			ManageRowInsertion(index, r);
			return r;
		}

		internal void RemoveRow(int index)
		{
			ManageRowRemoval(index);
		}

		internal void RemoveRow(System.Drawing.Point p)
		{
			int index = GetIndexByCoordinate(p);
			// A point outside every row removes nothing.
			if(index >= 0)
			{
				ManageRowRemoval(index);
			}
		}

		internal void RemoveRow(Row row)
		{
			ManageRowRemoval(oRows.IndexOf(row));
		}

		internal void Clear()
		{
			// Clear disposes the rows and resets the total height, the width and the parent's
			// size.
			for(int i = 0; i < oRows.Count; i++)
			{
				((Row)oRows[i]).Dispose();
			}
			oRows.Clear();
			// The Width and Height setters also reset the parent's RealSize.
			Width = 0;
			Height = Rows.cTopDistance;
		}

		#region Sizing

		/// <summary>
		/// Dimensioni dell'insieme di righe
		/// </summary>
		internal System.Drawing.Size Size
		{
			get
			{
				return new System.Drawing.Size(oWidth, oHeight);
			}

			set
			{
				oHeight = value.Height;
				oWidth = value.Width;
				// The parent's RealSize takes the same size, which defines how far it scrolls.
				oParent.RealSize = value;
			}
		}

		/// <summary>
		/// Altezza dell'insieme di righe
		/// </summary>
		internal int Height
		{
			get
			{
				return oHeight;
			}

			set
			{
				oHeight = value;
				// The parent's width is kept; its height is the value plus the top margin.
				oParent.RealSize = new System.Drawing.Size(oParent.RealSize.Width, value + cTopDistance);
			}
		}

		/// <summary>
		/// Larghezza dell'insieme di righe
		/// </summary>
		internal int Width
		{
			get
			{
				return oWidth;
			}

			set
			{
				oWidth = value;
				// The parent's height is kept; only its width changes.
				oParent.RealSize = new System.Drawing.Size(value, oParent.RealSize.Height);
			}
		}
		#endregion
		#endregion
	}
}

namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	public class ScrollBarArrow
	{
		#region Attributes
		/// <summary>
		/// Down and Right arrows are tested at the parent's ForwardButtonLocation along their axis.
		/// </summary>
		protected LanveRel.Visualization.Canvas.Common.ArrowType oType;
		protected ScrollBarBase oParent;	// Controllo a cui questo controllo appartiene
		/// <summary>
		/// Every arrow is a 14x14 square in its own coordinates; hit tests shift points into this
		/// space.
		/// </summary>
		public static readonly Rectangle _LocalBounds = new Rectangle(Point.Empty, new Size(14, 14));

		/// <summary>
		/// Hover or normal state; changing it through ScrollButtonStat invalidates the parent.
		/// </summary>
		protected MouseStatus oStatus; 
		protected bool oMouseOver;
		#endregion

		internal ScrollBarArrow(ScrollBarBase parent, LanveRel.Visualization.Canvas.Common.ArrowType type)
		{
			oParent = parent;
			oType = type;
			oStatus = MouseStatus.Normal;
		}

		// getters - setters
		#region Properties
		#region Read Only
		internal LanveRel.Visualization.Canvas.Common.ArrowType ArrowType
		{
			get
			{
				return oType;
			}
		}

		public bool MouseOver
		{
			get
			{
				return oMouseOver;
			}		
			// Maps true to Hover and false to Normal; through ScrollButtonStat this also repaints
			// the parent.
			protected internal set
			{
				oMouseOver = value;
				if(value == true)
				{
					ScrollButtonStat = MouseStatus.Hover;
				}
				else
				{
					ScrollButtonStat = MouseStatus.Normal;
				}
			}
		}

		/// <summary>
		/// Stato di tale pulsante
		/// </summary>
		internal MouseStatus ScrollButtonStat
		{
			get
			{
				return oStatus;
			}
			set
			{
				oStatus = value;
				oParent.Invalidate();
			}
		}

		internal System.Drawing.Size Size
		{
			get
			{
				return _LocalBounds.Size;
			}		
		}
		#endregion
		#endregion

		#region Attribute getters - setters
		internal bool IsOver(Point p)
		{
			// Forward arrows are offset by the parent's forward button location so the same bounds
			// serve both ends; Up and Left are tested at the origin. E.g. location 100 turns point
			// (5, 106) into (5, 6), which is inside.
			if(oType == LanveRel.Visualization.Canvas.Common.ArrowType.Down)
				p.Y -= oParent.ForwardButtonLocation;
			else if(oType == LanveRel.Visualization.Canvas.Common.ArrowType.Right)
				p.X -= oParent.ForwardButtonLocation;
			
			return _LocalBounds.Contains(p);
		}

		/// <summary>
		/// Only a change of hover state updates MouseOver, stops the parent's buttons timer and
		/// requests invalidation; the return value is the current hover state either way.
		/// </summary>
		internal bool CheckMouseMovement(System.Drawing.Point p, out bool invalidate)
		{
			invalidate = false;
			bool pMouseOver = IsOver(p);
			if(pMouseOver != MouseOver)
			{
				MouseOver = pMouseOver;
				oParent.StopButtonsTimer();
				invalidate = true;
			}
			return oMouseOver;
		}
		#endregion
	}
}

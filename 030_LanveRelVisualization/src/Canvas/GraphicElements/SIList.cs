/*
 * Implements a scrollable list element on the drawing canvas that keeps only enough row elements
 * to cover the visible height and, through LoadRows, binds them to consecutive items starting at
 * the item under the vertical scroll position. Changes to the item collection come back through
 * the Trigger methods, which re-measure caption widths, auto-size the list or its outermost
 * movable parent, rebuild the scroll bars and reload the rows, unless BeginUpdate has set the
 * updating flag. Selection, keyboard paging, drag and drop, an optional up/down relocator and
 * combo notifications all share the SelectedItems collection and the topIndex field.
 */
using System; 
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using Prism.Runtime.Common.DragAndDrop;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using ImageList = LanveRel.Visualization.Canvas.Common.ImageList;


namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public class SIList : ScrollableGraphicElement, IDragSource, IComboContainedElement
	{
		#region CONSTANTS
		/// <summary>
		/// Default edge length for item images, used to seed oImageSize.
		/// </summary>
		private const int cImageSize          = 16;
		/// <summary>
		/// Padding in pixels between the list border and the row elements, also added twice to the
		/// widest caption when computing widths.
		/// </summary>
		internal const int cHorizPadding      = 2;
		internal const int cVertiPadding      = 2;
		private const int cMaximalWidth       = 500;		
		#endregion
		#region MEMBERS
		/// <summary>
		/// Combo container that hosts this list. Enter and Space only commit a selection when it is
		/// set.
		/// </summary>
		private SIComboContainer   oParentCombo       = null;
		/// <summary>
		/// Up/down arrow element shown over the hovered row. When it is null, AllowRelocation
		/// reports false.
		/// </summary>
		protected ListRelocatorElement oRelocator     = null;
		private Font oFont                            = new Font("Microsoft Sans Serif", 8.25F);
		private Color oForeColor                      = Color.Black;
		private TextualListItems oItems               = null;
		/// <summary>
		/// Number of row elements the client height needs, computed in RecalcRows. LoadRows refuses
		/// to run unless oObjects holds exactly this many elements.
		/// </summary>
		private int oVisibleRowsCount                 = 0;
		private int oRowHeight                        = 0;
		private SelectedItemsCollection oSelectedItems= null;
		/// <summary>
		/// Index of the item shown in the first row element. It is recomputed from the scroll
		/// position by FindTopElement and moved directly by Show and the paging keys.
		/// </summary>
		private int topIndex                          = 0;
		private Size oImageSize                       = new Size(cImageSize,cImageSize);
		private ImageList oImages                     = null;
		private int oMaxWidth                         = cMaximalWidth;
		/// <summary>
		/// Widest measured caption in pixels. It grows as items are added and is recomputed from
		/// scratch after removals.
		/// </summary>
		private int oCurrentMaximalTextWidth          = 0;
		/// <summary>
		/// How many row elements LoadRows bound to a real item. The trailing rows past the end of
		/// the list hold null.
		/// </summary>
		protected int oFilledRowsCount                = 0;
		private int oMinAutoVerticalScale             = 0;
		private int oMinAutoHorizontalScale           = 0;
		private bool oAutoHorizontalScale             = false;
		private bool oAutoVerticalScale               = false;
		/// <summary>
		/// Upper limit for the automatic vertical size, applied in AutoScaleVertical.
		/// </summary>
		private int oMaxAutoVerticalScale             = 400; //NOTE: Initial Value
		private bool oSorted                          = false;
		private bool oAllowMultipleSelection          = false;
		private bool oAllowDragOut                    = false;
		private bool oAllowDragDrop                   = false;
		/// <summary>
		/// Row position where the drop marker line is drawn. -1 means no marker.
		/// </summary>
		private int oDropIndex                        = -1;
		private bool oDisplaySelection                = true;
		private bool oAllowRemoval                    = true;
		/// <summary>
		/// While true, the Trigger methods, AutoScale methods and removal/drop events skip
		/// refreshing and notifying. EndUpdate performs one full refresh.
		/// </summary>
		private bool oUpdating                        = false;
		private bool oVerticalResizeTopLevel          = false;
		private bool oHorizontalResizeTopLevel        = false;
		/// <summary>
		/// Reentrancy flag for UpdateWidths.
		/// </summary>
		private bool oUpdatingWidth                   = false;		
		private  StringFormat oStringFormat           = null;
		private bool oHighlightElements               = true;
		private bool oShowImages			          = true;
		private bool oShowHorizScrollBar			  = true;
		private bool oFullRowSelection				  = true;
		/// <summary>
		/// Array allocated when drag data is created and cleared when the drag ends or is
		/// cancelled.
		/// </summary>
		protected TextualListItem[] oSelectionBackup  = null;
		/// <summary>
		/// Set by OnSelectionChanged and reset on mouse enter and mouse down. OnMouseUpOnContainer
		/// uses it to decide whether a press changed the selection.
		/// </summary>
		private bool oSelectionChanged                = false;
		#endregion
		#region CONSTRUCTOR
		/// <summary>
		/// Row height starts at the default font height plus 4 pixels. The item collection receives
		/// this list so it can call back into the Trigger methods.
		/// </summary>
		public SIList(Canvas c) :base(c)
		{
			oStringFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);

			oItems        = new TextualListItems(this);
			oRowHeight    = oFont.Height + 4;
			oImages       = new ImageList();
			oSelectedItems= new SelectedItemsCollection();
		}
		#endregion
		#region DISPOSE
		public override void Dispose()
		{
			// Repeated Dispose calls return immediately.
			if (Disposed)
				return;
			if (oFont != null)
				oFont.Dispose();
			if (oRelocator != null)
				oRelocator.Dispose();
			oRelocator = null;
			base.Dispose();
			if (oImages != null)
				oImages.Clear();
			oImages = null;
			oItems.Dispose();
			oStringFormat.Dispose();
		}
		#endregion
		#region PROPERTIES
        internal StringFormat StringFormat { get { return oStringFormat; } }

		public bool AllowRemoval
		{
			get { return oAllowRemoval; }
			set { oAllowRemoval = value; }
		}

		public bool DisplaySelection
		{
			get { return oDisplaySelection; }
			set { oDisplaySelection = value; }
		}

		public bool AllowRelocation
		{
			get { return (oRelocator != null); }
			// Turning relocation off removes and drops the relocator. Turning it on builds one
			// that is 4 pixels shorter than a row and subscribes to its mouse-up event, which
			// performs the move.
			set
			{ 
				if (!value)
				{
					if (oRelocator!=null)
						Remove(oRelocator);
					oRelocator = null;
				}
				else
				{
					oRelocator	          = new ListRelocatorElement(oCanvas);
					oRelocator.Parent     = this;
					oRelocator.Height     = (RowHeight-4);	
					oRelocator.MouseUpOnGE += new MouseEventHandler(oRelocator_MouseUpOnGE);
				}
			}
		}

		public int CurrentMinimalWidth
		{
			// Width needed to show the widest caption without clipping, with one padding on each
			// side; for example, a widest caption of 120 gives 124.
			get { return (oCurrentMaximalTextWidth + (2*cHorizPadding)); }
		}
		
		public bool VerticalResizeTopLevel
		{
			get { return oVerticalResizeTopLevel; }
			set { oVerticalResizeTopLevel = value; }
		}

		public bool HorizontalResizeTopLevel
		{
			get { return oHorizontalResizeTopLevel; }
			set { oHorizontalResizeTopLevel = value; }
		}
		
		public bool Updating
		{
			get { return oUpdating; }
		}

		private bool oAllowSelection = true;
		public bool AllowSelection
		{
			get { return oAllowSelection; }
			set { oAllowSelection = value; }
		}

		public bool AutoVerticalScale
		{
			get { return oAutoVerticalScale; }
			set { oAutoVerticalScale = value; }
		}

		public bool AutoHorizontalScale
		{
			get { return oAutoHorizontalScale; }
			set { oAutoHorizontalScale = value; }
		}

		internal int DropIndex
		{
			get { return oDropIndex; }
			set { oDropIndex = value; }
		}

		public bool AllowDragOut
		{
			get { return oAllowDragOut; }
			set { oAllowDragOut = value; }
		}

		public bool AllowDragDrop
		{
			get { return oAllowDragDrop; }
			set { oAllowDragDrop = value; }
		}

		public bool ClearSelectionOnEmptyAreaClick { get; set; }

		public int MinAutoVerticalScale
		{
			get { return oMinAutoVerticalScale; }
			set
			{
				// Negative limits are rejected with ArgumentException. The same check guards the
				// other size limits below.
				if (value < 0)
					throw new ArgumentException();
				oMinAutoVerticalScale = value;
			}
		}

		public int MinAutoHorizontalScale
		{
			get { return oMinAutoHorizontalScale; }
			set
			{
				if (value < 0)
					throw new ArgumentException();
				oMinAutoHorizontalScale = value;
			}
		}
				
		public int MaxAutoVerticalScale
		{
			get { return oMaxAutoVerticalScale; }
			set
			{
				if (value < 0)
					throw new ArgumentException();
				oMaxAutoVerticalScale = value;
			}
		}

		public int MaxWidth
		{
			get { return oMaxWidth; }
			set
			{
				if (value < 0)
					throw new ArgumentException();
				oMaxWidth = value;
			}
		}

		public bool FullRowSelection
		{
			get { return oFullRowSelection; }
			set { oFullRowSelection = value; }
		}

		public bool Sorted
		{
			get { return oSorted; }
			// Switching from unsorted to sorted copies every item into a fresh collection created
			// after oSorted is already true, replaces oItems with it and rebinds the rows.
			// Switching back to unsorted leaves the current order as it is.
			set
			{
				bool lOldSorted = oSorted;
				oSorted = value;
				if (oSorted && !lOldSorted)
				{
					TextualListItems lItems = new TextualListItems(this);
					for (int lIndex = 0; lIndex < oItems.Count; lIndex++)
						lItems.Add(oItems[lIndex]);
					oItems = lItems;
					LoadRows(FindTopElement());
				}
			}
		}

		public bool ShowHorizontalScrollBar
		{
			get { return oShowHorizScrollBar; }
			// Updates the content size, widths and scroll bars in that order, so the horizontal
			// bar appears or disappears to match the new setting.
			set
			{
				oShowHorizScrollBar = value;
				TriggerUpdateVisibleItems();
				UpdateWidths();
				UpdateScrollBars();
				Invalidate();
			}
		}

		public Size ImageSize
		{
			get { return oImageSize; }
			set 
			{
				oImageSize = value;
				// Rows are only rebound when images are drawn and the list already has a size.
				if ((oShowImages)&&(Size != Size.Empty))
					LoadRows(FindTopElement());
			}
		}

		public bool AllowMultipleSelection
		{
			get { return oAllowMultipleSelection;}
			set { oAllowMultipleSelection = value; }
		}

		public bool ShowImages
		{
			get { return oShowImages; }
			set 
			{
				bool lChanged = (oShowImages != value);
				oShowImages = value; 
				if (lChanged)
					LoadRows(FindTopElement());
			}
		}

		public Color ForeColor
		{
			get { return oForeColor; }
			set { oForeColor = value; }
		}

		public SelectedItemsCollection SelectedItems
		{
			get { return oSelectedItems; }
		}

		public ImageList ImageList
		{
			get { return oImages; }
		}

		public bool HighLightItems
		{
			get { return oHighlightElements; }
			set { oHighlightElements = value; }
		}

		public int RowHeight
		{
			get { return oRowHeight; }
			// Values below 1 are rejected. The existing row elements are disposed and the visible
			// count is reset to 0, so RecalcRows creates every row at the new height, because
			// LoadRows only binds when the element count matches the visible count.
			set 
			{
				if (value < 1)
					throw new ArgumentException("RowHeight value must be a Natural number");
				oRowHeight    = value;
				oVisibleRowsCount = 0;
				oObjects.Dispose();
				oObjects = new GraphicElementsCollection();
				oRealSize.Height = oItems.Count * oRowHeight;
				RecalcRows();
				UpdateScrollBars();
				LoadRows(FindTopElement());
				if (AllowRelocation)
					oRelocator.Height = (oRowHeight - 4);
				Invalidate();
			}
		}

		public Font Font
		{
			get { return oFont; }
			// The row height is derived from the font height plus 2, and it goes through the
			// RowHeight setter so the rows are rebuilt before the widths are updated.
			set 
			{
				oFont = value;
				RowHeight = oFont.Height + 2;
				UpdateWidths();
			}
		}

		public TextualListItems Items 
		{ 
			get { return oItems; }
		}
		#endregion
		#region METHODS
		#region PUBLIC
		/// <summary>
		/// A single EndUpdate ends the batch. Nested Begin/End pairs are not counted.
		/// </summary>
		public void BeginUpdate()
		{
			oUpdating = true;
		}
		/// <summary>
		/// Runs the refresh that was deferred during the batch: vertical auto-size, widths, scroll
		/// bars, row count and row binding, then a repaint.
		/// </summary>
		public void EndUpdate()
		{
			oUpdating = false;
			AutoScaleVertical();
			UpdateWidths();
			UpdateScrollBars();
			RecalcRows();
			LoadRows(FindTopElement());
			Invalidate();
		}
		public void ShowAndSelect(TextualListItem item)
		{
			if (item == null)
				return;
			Show(item);
			item.Select();
		}
		/// <summary>
		/// Scrolls only when the item is not bound to any visible row. It then becomes the top row,
		/// the vertical bar position is set to topIndex times the row height, and the rows are
		/// rebound starting from it.
		/// </summary>
		public void Show(TextualListItem item)
		{
			if (item == null)
				return;

			if (GetElementByItem(item) == null)
			{
				topIndex = item.Index;
				if (oVScroll != null)
					oVScroll.CurrentPosition = (oRowHeight * topIndex);
				LoadRows(item);
				Invalidate();
			}
		}
		/// <summary>
		/// Binary search that expects the items ordered by their upper-cased text, and returns the
		/// first midpoint found whose text starts with the prefix, not necessarily the first such
		/// item. Example with APPLE, BANANA, BERRY, CHERRY and the text "be": the midpoint 1 gives
		/// BANANA, which sorts below BE, so the lower bound moves to 2; the midpoint 2 gives BERRY,
		/// which starts with BE and is returned. An empty or null prefix returns null.
		/// </summary>
		public TextualListItem FindPrefix(string text)
		{
			if ((text == null) || (text == string.Empty))
				return null;
			text = text.ToUpper();
			int lBound = 0, uBound = oItems.Count-1, i = 0;
			while (lBound <= uBound)
			{
				i = ((lBound + uBound)/2); //Midpoint.
				string otherString = oItems[i].Text.ToUpper();
				if (otherString.CompareTo(text) >= 0)
				{
					if (otherString.StartsWith(text))
						return oItems[i];
					uBound = i-1;
				} else
					lBound = i+1;
			}
			return null;
		}
		#endregion
		#region INTERNAL
		internal void RemoveSelectedItems()
		{
			// Removing the items raises events whose handlers can reach this list. If it is
			// disposed by then, the repaint is skipped.
			oItems.Remove(SelectedItems);

			if (!oSelectedItems.IsEmpty)
				oSelectedItems.Clear();
			if (oDisposed)
				return;
			Invalidate();
		}

		/// <summary>
		/// Unmarks every selected item, empties the collection and always raises SelectionChanged,
		/// even when nothing was selected.
		/// </summary>
		public void ClearSelection()
		{
			for (int lIndex = 0; lIndex < oSelectedItems.Count; lIndex++)
				oSelectedItems[lIndex].SetSelection(false);
			oSelectedItems.Clear();
			OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
			Invalidate();
		}
		
		
		/// <summary>
		/// Replaces the whole selection with one item and notifies listeners.
		/// </summary>
		internal void Select(TextualListItem item)
		{
			if (oSelectedItems.Count > 0)
				oSelectedItems.Clear();

			item.SetSelection(true);
			oSelectedItems.Add(item);
			OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
			Invalidate();
		}
		/// <summary>
		/// Replaces the selection with the given items. In single-selection mode only the first one
		/// is kept, so the array must not be empty.
		/// </summary>
		internal void OverrideSelect(TextualListItem[] items)
		{
			oSelectedItems.Clear();
			if (oAllowMultipleSelection)
			{
				for (int lIndex = 0 ; lIndex < items.Length ; lIndex ++)
					items[lIndex].SetSelection(true);
				oSelectedItems.AddRange(items);
			}
			else
			{
				items[0].SetSelection(true);
				oSelectedItems.Add(items[0]);
			}
			OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
			Invalidate();
		}
		internal  void OverrideSelect(SelectedItemsCollection items)
		{
			oSelectedItems.Clear();
			if (oAllowMultipleSelection)
			{
				for (int lIndex = 0 ; lIndex < items.Count ; lIndex ++)
					items[lIndex].SetSelection(true);
				oSelectedItems.AddRange(items);
			}
			else
			{
				items[0].SetSelection(true);
				oSelectedItems.Add(items[0]);
			}
			OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
			Invalidate();
		}
		/// <summary>
		/// Unlike OverrideSelect, multi-selection mode adds to the current selection instead of
		/// replacing it.
		/// </summary>
		protected internal void Select(TextualListItem[] items)
		{
			if (oAllowMultipleSelection)
			{
				for (int lIndex = 0 ; lIndex < items.Length ; lIndex ++)
					items[lIndex].SetSelection(true);
				oSelectedItems.AddRange(items);
			}
			else
			{
				ClearSelection();
				items[0].SetSelection(true);
				oSelectedItems.Add(items[0]);
			}
			OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
			Invalidate();
		}
		/// <summary>
		/// Target width is the widest caption plus padding, capped by MaxWidth and then raised to
		/// MinAutoHorizontalScale, so the minimum wins over the maximum. Example: a caption of 600
		/// caps at 500, and if the width is 300 the change is 200, plus the scroll bar length when
		/// a vertical bar exists. With top-level resizing, the outermost parent grows by the change
		/// if it is a MovableGraphicElement; otherwise the change is applied to this list's size.
		/// </summary>
		private void AutoScaleHorizontal()
		{
			if (oAutoHorizontalScale && !oUpdating && Layout)
			{
				int lChange = Math.Max(Math.Min(oMaxWidth, oCurrentMaximalTextWidth + (2*cHorizPadding)), oMinAutoHorizontalScale) - oSize.Width;
				if (oVScroll != null)
					lChange += ScrollBarLengthInZoomedWorld();
				if (lChange != 0)
				{
					if (oHorizontalResizeTopLevel)
					{
						GraphicElementsCollection lParents = Parents;
						if (lParents[lParents.Count - 1] is MovableGraphicElement)
							(lParents[lParents.Count - 1] as MovableGraphicElement).InternalResize(lParents, lChange, 0);
						else
							Size += new Size(lChange, 0);
					}
					else
						Width += lChange;
				}
			}
		}

		/// <summary>
		/// Same scheme vertically: content height plus padding, capped by MaxAutoVerticalScale and
		/// raised to MinAutoVerticalScale. Example: 30 items of 17 pixels give 514, which is capped
		/// to 400 by default. When not resizing the top level, the oSize field is changed directly,
		/// and the graphics path and row count are recalculated here.
		/// </summary>
		private void AutoScaleVertical()
		{
			if (oAutoVerticalScale && !oUpdating && Layout)
			{
				int lChange = Math.Max(Math.Min(oRealSize.Height + (2*cVertiPadding), oMaxAutoVerticalScale), oMinAutoVerticalScale) - oSize.Height;
				if (oHScroll != null)
					lChange += ScrollBarLengthInZoomedWorld();
				if (lChange != 0)
				{
					if (oVerticalResizeTopLevel)
					{
						GraphicElementsCollection lParents = Parents;
						if (lParents[lParents.Count - 1] is MovableGraphicElement)
							(lParents[lParents.Count - 1] as MovableGraphicElement).InternalResize(lParents, 0, lChange);
						else
							Size += new Size(0, lChange); 
					}
					else
					{
						oSize.Height += lChange;
						RecalcGraphicsPath();
						RecalcRows();	
					}
				}
			}
		}

		/// <summary>
		/// BeforeItemsDropped handlers can cancel the drop. Otherwise the index is clamped to
		/// between 0 and the number of filled rows (for example, 9 becomes 6 when 6 rows hold
		/// items), the items are inserted one after another from that index, the marker is cleared
		/// and the dropped items become the selection.
		/// </summary>
		public virtual void DropItems(DragData dd, int index, TextualListItem[] items)
		{
			TextualListItemsCancelableArgs e = new TextualListItemsCancelableArgs(new SelectedItemsCollection(items));
			if (BeforeItemsDropped != null)
				BeforeItemsDropped(this, e);
			if (!e.Cancel)
			{
				ClearSelection();
				index = Math.Min(Math.Max(index, 0), oFilledRowsCount);
				for (int lIndex = 0; lIndex < items.Length; lIndex++)
					oItems.Insert((index + lIndex), items[lIndex]);
				ResetDropIndex();
				Select(items);
				OnItemsDropped(new TextualListItemsEventArgs(new SelectedItemsCollection(items), index));
			}
		}
		public virtual void DropItems(DragData dd, int index, object data)
		{
			if (data is TextualListItem[])
				DropItems(dd, index, data as TextualListItem[]);
		}
		/// <summary>
		/// Clamps the hovered position the same way as DropItems and repaints only when the marker
		/// actually moves.
		/// </summary>
		internal void SetItem(int index)
		{
			index = Math.Min(Math.Max(index, 0), oFilledRowsCount);
			if (index > oDropIndex)
			{
				if (oDropIndex == index)
					return;
				oDropIndex = index;
				Invalidate();
			}
			else
			{
				if (oDropIndex == index)
					return;
				oDropIndex = index;
				Invalidate();
			}
		}
		protected internal void ResetDropIndex()
		{
			oDropIndex = -1;
			Invalidate();
		}
		/// <summary>
		/// Linear search over the visible row elements only. Null means the item is scrolled out of
		/// view or not in the list.
		/// </summary>
		internal TextualListItemElement GetElementByItem(TextualListItem item)
		{
			if (item == null)
				return null;

			TextualListItemElement lTextualItem = null;
			for (int lIndex = 0; lIndex < oObjects.Count; lIndex++)
			{
				lTextualItem = (TextualListItemElement)oObjects[lIndex];
				if (lTextualItem.Item == item)
					return lTextualItem;
			}
			return null;			
		}
		/// <summary>
		/// AutoScaleHorizontal may resize the list, and a width change reaching OnSizeChanged calls
		/// back here. The flag makes such nested calls return at once. Each row is made as wide as
		/// the larger of the content width and the visible width, so highlights span the whole row.
		/// A content width of 0, used when the horizontal bar is hidden, keeps rows at the visible
		/// width.
		/// </summary>
		internal void UpdateWidths()
		{
			if (oUpdatingWidth)
				return;

			oUpdatingWidth = true;
			int lWidth = Width;
			if (oVScroll != null)
				ScrollBarLengthInZoomedWorld();
			AutoScaleHorizontal();

			if (oShowHorizScrollBar)
				oRealSize.Width = (oCurrentMaximalTextWidth + (2*cHorizPadding));
			else
				oRealSize.Width = 0;

			for (int lIndex = 0; lIndex < oObjects.Count; lIndex++)
			{
				oObjects[lIndex].Width = Math.Max(oRealSize.Width, Size.Width);
				((TextualListItemElement)oObjects[lIndex]).RecalcItemRectangles();
			}
			oUpdatingWidth = false;
		}
		#endregion
		#region PRIVATE
		private TextualListItem FindTopElement()
		{
			// Rounds up: a scroll offset of 35 with 17-pixel rows gives 35/17 = 2.06, so topIndex
			// is 3, while an offset of 34 gives exactly 2. Past the last item it returns null,
			// which binds every row to null.
			topIndex = (int)Math.Ceiling((float)ScrollPosition.Y / (float)oRowHeight);
			if (topIndex < oItems.Count)
				return oItems[topIndex];
			return null;
		}
		/// <summary>
		/// Walks the item chain from the given item through NextItem, giving each row element the
		/// next item. Once the chain ends, the remaining rows get null and are not counted in
		/// oFilledRowsCount.
		/// </summary>
		private void LoadRows(TextualListItem item)
		{
			//NOTE: This fixes the "height-0 resizing-crash issue"
			if (Height < 1)
				return;

			if (oObjects.Count != oVisibleRowsCount) 
			{
				//NOTE: Block, do not remove
				return;
			}
			oFilledRowsCount = 0;
			TextualListItemElement lTextualItem = null;
			for (int lIndex = 0; lIndex < oVisibleRowsCount; lIndex++)
			{
				lTextualItem = (TextualListItemElement)oObjects[lIndex];
				lTextualItem.Item = item;
				if (item != null)
				{
					item = item.NextItem;
					oFilledRowsCount ++;
				}
			}
		}
		/// <summary>
		/// The row count is the client height divided by the row height, rounded up so a partly
		/// visible bottom row still gets an element; for example, 100 / 17 gives 6. New elements
		/// continue the item chain from the last existing row and are placed at the row index times
		/// the row height plus the vertical padding. Surplus elements are removed from the end when
		/// the list shrinks.
		/// </summary>
		private void RecalcRows()
		{
			//NOTE: This fixes the "height-0 resizing-crash issue"
			if (Height < 1)
				return;

			int lVisibleRowsCount = oVisibleRowsCount; 
			oVisibleRowsCount = (int)Math.Ceiling((float)ClientSize.Height / (float)oRowHeight);
			if (oVisibleRowsCount > oObjects.Count)
			{
				TextualListItem lAfterTop = null;
				if ((lVisibleRowsCount > 0) && (lVisibleRowsCount <= oObjects.Count))
					lAfterTop = ((TextualListItemElement)oObjects[lVisibleRowsCount - 1]).Item;
				for (int lIndex = lVisibleRowsCount; lIndex < oVisibleRowsCount; lIndex++)
				{
					TextualListItemElement lNewElement = new TextualListItemElement(oCanvas);
					if (lAfterTop != null)
						lAfterTop = lAfterTop.NextItem;
					int elementY = lIndex == 0 ? cVertiPadding : (lIndex * oRowHeight) + cVertiPadding;
					lNewElement.Location = new Point(cHorizPadding, elementY);
					lNewElement.Size = new Size(Width - 4 - cHorizPadding, oRowHeight);
					Add(lNewElement);
					lNewElement.Item = lAfterTop;
				}
			}
			else if (oVisibleRowsCount < oObjects.Count)
			{
				for (int lIndex = oVisibleRowsCount; lIndex < lVisibleRowsCount; lIndex++)
					oObjects.RemoveAt(oObjects.Count - 1);
			}
		}
		protected override void OnScrollBarsChanged(ScrollbarStatusChangedEventArgs e)
		{
			base.OnScrollBarsChanged(e);
			if ((IsRightToLeft())&&(e.Type == ScrollBarType.Vertical))
				LoadRows(FindTopElement());
		}
		/// <summary>
		/// Rows are rebound only when scrolling crosses a row boundary, that is, when the computed
		/// top index differs from topIndex. Silent scroll changes skip the repaint.
		/// </summary>
		protected override void OnScrollPositionChanged(ScrollChangedEventArgs e)
		{
			if (e.ScrollBarType == ScrollBarType.Vertical)
			{
				if (topIndex != (int)Math.Ceiling((float)ScrollPosition.Y / (float)oRowHeight))
					LoadRows(FindTopElement());
			}
			if (!e.Silent)
				Invalidate();
		}
		protected virtual void OnItemRelocated(TextualListItemEventArgs e)
		{
			if (ItemRelocated != null)
				ItemRelocated(this, e);
		}

		/// <summary>
		/// Places the relocator at the right edge of the hovered row and limits its arrows at the
		/// ends of the list: only down on the first item and only up on the last.
		/// </summary>
		protected override void OnMouseEnterElement(ElementEventArgs e)
		{
			base.OnMouseEnterElement(e);
			TextualListItemElement lElement = (TextualListItemElement)e.Element;
			if (lElement.Item != null)
			{
				if (AllowRelocation)
				{
					int lY = lElement.Y + cVertiPadding;
					int lX = ClientSize.Width - oRelocator.Width - (2 * cHorizPadding);
					if (lElement.Item.Index == 0)
						oRelocator.Arrows = ListRelocatorElement.ArrowTypes.Down;
					else if (lElement.Item.Index == Items.Count - 1)
						oRelocator.Arrows = ListRelocatorElement.ArrowTypes.Up;
					else
						oRelocator.Arrows = ListRelocatorElement.ArrowTypes.Both;
					oRelocator.Location = new Point(lX, lY);
					oRelocator.Visible = true;
				}
				OnMouseEnterItem(new TextualListItemEventArgs(lElement.Item));
			}
		}
		protected override void OnMouseLeaveElement(ElementEventArgs e)
		{
			base.OnMouseLeaveElement(e);
			TextualListItemElement lElement = (TextualListItemElement)e.Element;
			if (lElement.Item != null)
			{
				if (AllowRelocation)
					oRelocator.Visible = false;
				OnMouseLeaveItem(new TextualListItemEventArgs(lElement.Item));
			}
		}
		#endregion
		#region INTERNAL
		/// <summary>
		/// Updates the selection collection for one item whose selection state changed. In
		/// single-selection mode any previous selection is cleared first. Notification and repaint
		/// are skipped while updating.
		/// </summary>
		internal void TriggerSelectionChanged(TextualListItem item, bool add)
		{
			if ((oSelectedItems.Count > 0) && (!oAllowMultipleSelection))
				ClearSelection();

			if (add)
				oSelectedItems.Add(item);
			else
				oSelectedItems.Remove(item);
			if (!Updating)
			{	
				OnSelectionChanged(new TextualListItemsEventArgs(oSelectedItems));
				Invalidate();
			}
		}
		/// <summary>
		/// Called for a single item. Its caption is measured once on a throwaway bitmap's Graphics
		/// and cached in CaptionWidth, where 0 means not measured yet; the widest caption only
		/// grows here. The size-change events are raised even while updating.
		/// </summary>
		internal void TriggerUpdateVisibleItems(TextualListItem item)
		{
			oRealSize.Height = oItems.Count * oRowHeight;
			if (oShowImages)
			{
				int lLeftPadding = oImageSize.Width;
			}
			if (AutoHorizontalScale || ShowHorizontalScrollBar)
			{
				using (Bitmap lBitmap = new Bitmap(1024, 300))
				{
					using (Graphics lGraphics = Graphics.FromImage(lBitmap))
					{

						if (item.CaptionWidth == 0)
							item.CaptionWidth = TextualListItemElement.GetTextWidth(lGraphics, item.Text, oFont);
						if (item.CaptionWidth > oCurrentMaximalTextWidth)
							oCurrentMaximalTextWidth = item.CaptionWidth;
					}
				}
			}
			AutoScaleVertical();
			AutoScaleHorizontal();
			if (!oUpdating)
			{
				UpdateWidths();
				UpdateScrollBars();
				LoadRows(FindTopElement());	
				Invalidate();
			}
			OnMaximalWidthChanged(new EventArgs());
			OnMaximalHeightChanged(new EventArgs());
		}
		internal void TriggerUpdateVisibleItems()
		{
			// An empty list resets the widest caption, because nothing is re-measured in this
			// overload.
			if (oItems.Count == 0)
				oCurrentMaximalTextWidth = 0;

			oRealSize.Height = oItems.Count * oRowHeight;
			AutoScaleVertical();
			AutoScaleHorizontal();
			if (!oUpdating)
			{
				UpdateScrollBars();
				LoadRows(FindTopElement());
				Invalidate();
			}
			OnMaximalWidthChanged(new EventArgs());
			OnMaximalHeightChanged(new EventArgs());
		}
		/// <summary>
		/// The event arguments get a copy of the selection taken before it is cleared, so handlers
		/// still see the removed items.
		/// </summary>
		internal void TriggerSelectedItemsRemove()
		{
			RecalcListOnRemoval();
			TextualListItemsEventArgs e = new TextualListItemsEventArgs(new SelectedItemsCollection(oSelectedItems));
			OnItemsRemoved(e);
			oSelectedItems.Clear();
			OnMaximalWidthChanged(new EventArgs());
			OnMaximalHeightChanged(new EventArgs());
			OnAfterItemsRemoved(e);
		}
		internal void TriggerItemsRemove(TextualListItem[] items)
		{
			RecalcListOnRemoval();
			TextualListItemsEventArgs e = new TextualListItemsEventArgs(new SelectedItemsCollection(items));
			OnItemsRemoved(e);
			for (int lIndex = 0; lIndex < items.Length; lIndex++)
				if (oSelectedItems.Contains(items[lIndex]))
					oSelectedItems.Remove(items[lIndex]);
			OnMaximalWidthChanged(new EventArgs());
			OnMaximalHeightChanged(new EventArgs());
			OnAfterItemsRemoved(e);
		}
		internal void TriggerItemRemove(TextualListItem item)
		{
			if (oSelectedItems.Contains(item))
				oSelectedItems.Remove(item);
			RecalcListOnRemoval();
			OnMaximalWidthChanged(new EventArgs());
			OnMaximalHeightChanged(new EventArgs());
		}
		/// <summary>
		/// Any removed item may have been the widest, so every remaining caption is scanned again,
		/// measuring only the uncached ones. The widths are updated before the height and auto-size
		/// are recomputed.
		/// </summary>
		private void RecalcListOnRemoval()
		{
			bool lRightToLeft = IsRightToLeft();
			if (oShowImages)
			{
				int lLeftPadding = oImageSize.Width;
			}
			if (AutoHorizontalScale || ShowHorizontalScrollBar)
			{
				using (Bitmap lBitmap = new Bitmap(1024, 300))
				{
					using (Graphics lGraphics = Graphics.FromImage(lBitmap))
					{
						oCurrentMaximalTextWidth = 0;
						for (int lIndex = 0; lIndex < oItems.Count; lIndex++)
						{
							if (oItems[lIndex].CaptionWidth == 0)
								oItems[lIndex].CaptionWidth = TextualListItemElement.GetTextWidth(lGraphics, oItems[lIndex].Text, oFont);
							if (oItems[lIndex].CaptionWidth > oCurrentMaximalTextWidth)
								oCurrentMaximalTextWidth = oItems[lIndex].CaptionWidth;
						}
					}
				}
			}
			if (!oUpdating)
				UpdateWidths();
			oRealSize.Height = oItems.Count * oRowHeight;
			AutoScaleVertical();
			AutoScaleHorizontal();
			if (!oUpdating)
			{
				UpdateScrollBars();
				LoadRows(FindTopElement());	
				Invalidate();
			}
		}
		#endregion
		#endregion
		#region EVENTS
        public event KeyEventHandler BeforeKeyDown;

		public event TextualListItemHandler ItemRelocated;

		/// <summary>
		/// Event raised when the MaximalWidth of the list changes.
		/// </summary>
		public event EventHandler MaximalWidthChanged;

		/// <summary>
		/// Event raised when the MaximalHeight of the list changes.
		/// </summary>
		public event EventHandler MaximalHeightChanged;
		public event SIComboSelectionChangedHandler ComboSelectionChanged; 
		public event DragOverHandler DragOver;
		public event TextualListItemsCancelableHandler BeforeItemsDropped;		
		public event TextualListItemsHandler ItemsDropped;
		public event TextualListItemsHandler ItemsRemoved;
		public event TextualListItemsHandler AfterItemsRemoved;
		public event TextualListItemsHandler SelectionChanged; 
		public event TextualListItemHandler MouseEnterListItem;
		public event TextualListItemHandler MouseLeaveListItem;
		public event MouseEventHandler MouseDownOnItem;
		public event MouseEventHandler MouseUpOnItem;

		/// <summary>
		/// Forces mouse-leave on the hovered row and on the list before notifying, so hover state
		/// does not stay behind once the combo takes the selection.
		/// </summary>
		internal void OnComboSelectionChanged(SIComboSelectionChangedEventArgs e)
		{
			if (oCurrentObject != null)
				oCurrentObject.TriggerMouseLeave(new EventArgs());	
			OnMouseLeave(new EventArgs());
			if (ComboSelectionChanged != null)
				ComboSelectionChanged(this, e);
		}

		/// <summary>
		/// Default EventHandler for MaximalWidthChanged. This method rases the MaximalWidthChanged event for listeners.
		/// </summary>
		/// <param name="e">EventAargs</param>
		/// <seealso cref="MaximalWidthChanged"/>
		protected void OnMaximalWidthChanged(EventArgs e)
		{
			if (MaximalWidthChanged != null)
				MaximalWidthChanged(this, e);
		}

		/// <summary>
		/// Default EventHandler for MaximalHeightChanged. This method rases the MaximalHeightChanged event for listeners.
		/// </summary>
		/// <param name="e">EventAargs</param>
		/// <seealso cref="MaximalHeightChanged"/>
        protected void OnMaximalHeightChanged(EventArgs e)
        {
            if (MaximalHeightChanged != null)
                MaximalHeightChanged(this, e);
        }

		/// <summary>
		/// This event and AfterItemsRemoved are suppressed during BeginUpdate/EndUpdate batches.
		/// </summary>
		protected virtual void OnItemsRemoved(TextualListItemsEventArgs e)
		{
			if (oUpdating)
				return;
			if (ItemsRemoved != null)
				ItemsRemoved(this, e);
		}

		protected virtual void OnAfterItemsRemoved(TextualListItemsEventArgs e)
		{
			if (oUpdating)
				return;
			if (AfterItemsRemoved != null)
				AfterItemsRemoved(this, e);
		}

		protected void OnDragOver(DragOverArgs e)
		{
			if (DragOver != null)
				DragOver(this, e);
		}

		protected void OnItemsDropped(TextualListItemsEventArgs e)
		{
			if (oUpdating)
				return;

			if (ItemsDropped != null)
				ItemsDropped(this, e);
		}

		protected void OnMouseLeaveItem(TextualListItemEventArgs e)
		{
			if (MouseLeaveListItem != null)
				MouseLeaveListItem(this, e);
		}

		protected void OnMouseEnterItem(TextualListItemEventArgs e)
		{
			if (MouseEnterListItem != null)
				MouseEnterListItem(this, e);
		}

		/// <summary>
		/// Also records that the selection changed, which OnMouseUpOnContainer uses to forward the
		/// selection to the combo.
		/// </summary>
		protected void OnSelectionChanged(TextualListItemsEventArgs e)
		{
			oSelectionChanged = true;
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		/// <summary>
		/// Moves the hovered item one place in the arrow's direction, with no move at either end of
		/// the list. Begin/EndUpdate wraps the move so the rows are rebuilt once before
		/// ItemRelocated is raised.
		/// </summary>
		private void oRelocator_MouseUpOnGE(object sender, MouseEventArgs e)
		{
			TextualListItem lItem = ((oCurrentObject as TextualListItemElement).Item);
			if (lItem != null)
			{
				if ((oRelocator.CurrentArrow == ListRelocatorElement.ArrowTypes.Up) && (lItem.Index > 0))
				{
					BeginUpdate();
					Items.MoveUp(lItem);
					EndUpdate();
					OnItemRelocated(new TextualListItemEventArgs(lItem));
				}
				else if ((oRelocator.CurrentArrow == ListRelocatorElement.ArrowTypes.Down) && (lItem.Index < Items.Count - 1))
				{
					BeginUpdate();
					Items.MoveDown(lItem);
					EndUpdate();
					OnItemRelocated(new TextualListItemEventArgs(lItem));
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is selected. Otherwise the drag carries an array copy of the
		/// selection.
		/// </summary>
		internal DragData CreateDragData()
		{
			if (oSelectedItems.Count == 0)
				return null;
			TextualListItem[] lItems = new TextualListItem[oSelectedItems.Count];
			oSelectionBackup = new TextualListItem[oSelectedItems.Count];
			for (int lIndex = 0; lIndex < lItems.Length; lIndex++)
				lItems[lIndex] = oSelectedItems[lIndex];
			return new DragData(this, lItems, null);	
		}
		#endregion
		#region IDragSource Members
		/// <summary>
		/// Accepts only item arrays, and only when drag-drop is enabled. DragOver handlers can
		/// still veto by setting Cancel.
		/// </summary>
		public virtual bool AllowDrop(DragData dd, Point mousePos)
		{
			if (!AllowDragDrop)
				return false;

			if (!dd.IsTypeOf(typeof(TextualListItem[])))
				return false;
			DragOverArgs e = new DragOverArgs(dd);
			OnDragOver(e);
			return !e.Cancel;
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			oSelectionChanged = false;
		}
		/// <summary>
		/// A press that changed the selection and ended with items selected is reported to the
		/// combo as a committed selection.
		/// </summary>
		protected internal override void OnMouseUpOnContainer(MouseEventArgs e)
		{
			base.OnMouseUpOnContainer(e);
			if ((oSelectionChanged)&&(SelectedItems.Count > 0))
				OnComboSelectionChanged(new SIComboSelectionChangedEventArgs(SelectedItems, true));
			oSelectionChanged = false;
		}
		protected override void OnMouseUpOnElement(MouseElementEventArgs e)
		{
			base.OnMouseUpOnElement(e);
			if (e.Element is TextualListItemElement)
			{
				TextualListItemElement lElement = e.Element as TextualListItemElement;
				if ((lElement.Item != null)&& (MouseUpOnItem != null))
					MouseUpOnItem(lElement.Item, e);
			}
		}
		protected override void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
		{
			oSelectionChanged = false;
			base.OnMouseDownOnElement(e, originalEvent);
			if (e.Element is TextualListItemElement)
			{
				TextualListItemElement lElement = e.Element as TextualListItemElement;
				if ((lElement.Item != null) && (MouseDownOnItem != null))
					MouseDownOnItem(lElement.Item, e);
			}
		}
		#endregion
		#region OVERRIDES
		/// <summary>
		/// Clips drawing to the client area and shifts it horizontally by the scroll offset. In
		/// right-to-left layout the shift is the bar maximum minus its position. Rows outside the
		/// clip rectangle are skipped unless rendering, and the transform is restored after each
		/// row. The drop marker line sits at the drop index times the row height plus padding minus
		/// 1 (drop index 3 with 17-pixel rows gives 52), with short ticks at both ends. The
		/// relocator is drawn last so it stays on top, and the original clip is restored.
		/// </summary>
		protected override void DrawElements(ExtendedGraphics eg)
		{
			Region initial = eg.Graphics.Clip;
			eg.Graphics.SetClip(new Rectangle(new Point(0, 0), ClientSize), CombineMode.Intersect);
			if (Parent is LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer)
			{
				SIComboContainer lBackground = Parent as LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer;
				if ((oMouseOver || lBackground.MouseOver))
				{
					if (lBackground.ReadOnly)
						eg.Graphics.FillPath(CBrushes.GetSolidBrush(MouseOverBackColor), oGraphicsPath);
				}
			}
			int lXTranslation = -ScrollPosition.X;
			if (IsRightToLeft())
				if (oHScroll != null)
					lXTranslation = -(oHScroll.Maximum - oHScroll.CurrentPosition);
			eg.Graphics.TranslateTransform(lXTranslation, 0);

			Rectangle lClip = eg.ClipRectangle;
			Matrix lMatrix = eg.Graphics.Transform;
			int lIndex = 0;	
			Rectangle lRowR;
			while (lIndex < oObjects.Count)
			{
				lRowR = oObjects[lIndex].GetInvalidationRectangle();
				if ((IsRendering)||(((lRowR.Bottom >= lClip.Top) && (lRowR.Top <= lClip.Bottom)) && ((lRowR.Left <= lClip.Right) && (lRowR.Right >= lClip.Left))))
				{
					eg.Graphics.TranslateTransform(oObjects[lIndex].X, oObjects[lIndex].Y);
					oObjects[lIndex].Draw(eg);
					eg.Graphics.Transform = lMatrix;
				}
				lIndex ++;
			}
			if (oDropIndex > -1)
			{
				int lStartX = cHorizPadding;
				int lEndX   = Width - cHorizPadding;
				int lY      = ((oDropIndex) * (oRowHeight)) + cVertiPadding - 1;
				Pen lPen    = CPens.GetPen(2, Color.FromArgb(200, 90, 150, 210));
				eg.Graphics.DrawLine(lPen, lStartX, lY, lEndX, lY);
				eg.Graphics.DrawLine(lPen, lStartX, lY - 2, lStartX, lY + 2);
				eg.Graphics.DrawLine(lPen, lEndX, lY - 2, lEndX, lY + 2);
			}
			if ((AllowRelocation)&&(oRelocator.Visible))
			{
				eg.Graphics.TranslateTransform(oRelocator.X, oRelocator.Y);
				oRelocator.Draw(eg);
				eg.Graphics.Transform = lMatrix;
			}
			eg.Graphics.SetClip(initial, CombineMode.Replace);
		}
		protected override void oCanvas_ZoomFactorChanged(object sender, ZoomFactorChangedEventArgs e)
		{
			if (IsRightToLeft())
				LoadRows(FindTopElement());
			UpdateScrollBars();
		}
		/// <summary>
		/// Each bar is created when the content exceeds the client size in its direction, and
		/// disposed when it no longer does; listeners are told in both cases. When both bars exist,
		/// each is shortened by one bar thickness so they do not overlap at the corner. In
		/// right-to-left layout the horizontal bar also shifts right by the vertical bar's width.
		/// </summary>
		public override void UpdateScrollBars()
		{
			int lSize = GetScrollBarSize();
			if ((oRealSize.Width > ClientSize.Width)&&(oShowHorizScrollBar))
			{
				if (oHScroll == null)
				{
					oHScroll = new HorizontalScrollBar(oCanvas, this);
					OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Horizontal, ScrollBarChangeType.Added));
				}
				oHScroll.SuspendLayout();
				oHScroll.Width = (int)(Width * ZoomFactor);
				oHScroll.Location = HSBarLocation;
				oHScroll.PageSize = oSize.Width;
				oHScroll.ScrollSize = oRealSize.Width;
				oHScroll.ResumeLayout();
			}
			else
			{
				if (oHScroll != null)
				{
					oHScroll.Dispose();
					oHScroll = null;
					OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Horizontal, ScrollBarChangeType.Removed));
				}
			}

			if (oRealSize.Height > ClientSize.Height)
			{
				if (oVScroll == null)
				{
					oVScroll = new VerticalScrollBar(oCanvas, this);
					OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Vertical, ScrollBarChangeType.Added));
				}
				oVScroll.Height = (int)Math.Ceiling(Height * ZoomFactor);
				oVScroll.SuspendLayout();
				oVScroll.Location = VSBarLocation;
				oVScroll.PageSize = oSize.Height;
				oVScroll.ScrollSize = oRealSize.Height;
				oVScroll.ResumeLayout();
			}
			else
			{
				if (oVScroll != null)
				{
					oVScroll.Dispose();
					oVScroll = null;
					OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Vertical, ScrollBarChangeType.Removed));
				}
			}

			if ((oVScroll != null)&&(oHScroll != null))
			{
				if (IsRightToLeft())
					oHScroll.X += ScrollBarLengthInZoomedWorld();
				oHScroll.Width -= lSize;
				oHScroll.PageSize -= lSize;
				oHScroll.ResumeLayout();

			}
			if ((oHScroll !=null)&&(oVScroll != null))
			{
				oVScroll.Height -= lSize;
				oVScroll.PageSize -= lSize;
				oVScroll.ResumeLayout();
			}
		}
		/// <summary>
		/// Left-to-right layout adds the scroll offset; for example, x 10 with a scroll offset of
		/// 30 gives 40. Right-to-left layout first removes the vertical bar's width and then
		/// subtracts the offset.
		/// </summary>
		protected override Point ConvertToLocal(int x, int y)
		{
			int lX = ScrollPosition.X;
			if (IsRightToLeft())
			{
				if (oVScroll != null)
					x -= ScrollBarLengthInZoomedWorld();
				lX = -lX;
			}
			return new Point((x + lX), y);
		}
		/// <summary>
		/// The row index is the y position divided by the row height, clamped to the existing
		/// elements; y 40 with 17-pixel rows gives row 2.
		/// </summary>
		protected override GraphicElementBase GetItemAt(Point p)
		{
			int lIndex = Math.Max(0, Math.Min(oObjects.Count - 1, (p.Y / oRowHeight)));
			return oObjects[lIndex];
		}
		/// <summary>
		/// Hit area is the outline moved to the element's location, enlarged by the shadow offsets
		/// rounded up when a shadow is drawn.
		/// </summary>
		public override bool IntersectWith(Rectangle r)
		{
			if (!oVisible)
				return false;
			Matrix lMatrix = new Matrix();
			Point lPoint = Bounds.Location;
			lMatrix.Translate(lPoint.X, lPoint.Y);
			GraphicsPath lPath = GraphicsPath.Clone() as GraphicsPath;
			lPath.Transform(lMatrix);
			Rectangle lRect = Rectangle.Round(lPath.GetBounds());
			if (oDrawShadow)
			{
				lRect.Width += (int)Math.Ceiling(oShadowXOffset);
				lRect.Height += (int)Math.Ceiling(oShadowYOffset);
			}
			return lRect.IntersectsWith(r);
		}
		public override bool IsOver(Point p, MouseStatus reason)
		{
			if (!oVisible)
				return false;
			if ((oSize.Width == 0) || (oSize.Height == 0))
				return false;
			GraphicsPath lPath = GraphicsPath.Clone() as GraphicsPath;
			Matrix lMatrix = new Matrix();
			lMatrix.Translate(oLocation.X, oLocation.Y);
			lPath.Transform(lMatrix);
			return lPath.IsVisible(p);
		}
		/// <summary>
		/// World position is this element's offset added to the parent chain's, minus the
		/// horizontal scroll. In right-to-left layout with a vertical bar, the position moves right
		/// by the bar size converted back from zoomed units, and the horizontal scroll is ignored.
		/// </summary>
		public override Point CanvasWorldLocation
		{
			get
			{
				int lParentX = 0;
				int lParentY = 0;
				if (oParent != null)
				{
					Point p = oParent.CanvasWorldLocation;
					lParentX = p.X;
					lParentY = p.Y;
				}
				Point lScrollP = ScrollPosition;
				if (IsRightToLeft())
					if (oVScroll != null)
					{
						lParentX += (int)Math.Round((float)GetScrollBarSize() / ZoomFactor);
						lScrollP.X = 0;
					}
				return new Point((X + lParentX) - lScrollP.X, Y + lParentY); 
			}
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (AllowRelocation)
				oRelocator.Visible = false;
		}
		/// <summary>
		/// Mouse events are passed to the relocator by hand, after converting them to its local
		/// coordinates, only when the pointer is inside its rectangle.
		/// </summary>
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			if (AllowRelocation)
			{
				int lLocalX = e.X - oRelocator.X;
				int lLocalY = e.Y - oRelocator.Y;
				if (oRelocator.LocalRectangle.Contains(lLocalX, lLocalY))
					oRelocator.TriggerMouseMove(e);
			}
		}
		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			base.OnMouseUpOnGE(e);
			if (AllowRelocation)
			{
				int lLocalX = e.X - oRelocator.X;
				int lLocalY = e.Y - oRelocator.Y;
				if (oRelocator.LocalRectangle.Contains(lLocalX, lLocalY))
					oRelocator.TriggerMouseUp(e);
			}
		}

		/// <summary>
		/// BeforeKeyDown handlers get the key first; if they mark it handled, only the base handler
		/// runs. Up and Down with any modifier return early without calling the base handler.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (BeforeKeyDown != null)
				BeforeKeyDown(this, e);
			if (e.Handled)
			{
				base.OnKeyDown(e);
				return;
			}
			TextualListItem lItem = null;
			TextualListItemElement lElement = null;
			switch (e.KeyCode)
			{
				case Keys.Delete:
					if (!AllowRemoval)
						break;
					RemoveSelectedItems(); 
					e.Handled = true;
					break;
				// Ctrl+C puts an array copy of the selected items on the clipboard. The key is
				// marked handled even without Ctrl.
				case Keys.C:
					e.Handled = true;
					if ((Control.ModifierKeys == Keys.Control) && (oSelectedItems.Count > 0))
					{
						TextualListItem[] items = new TextualListItem[oSelectedItems.Count];
						oSelectedItems.CopyTo(items, 0);
						Clipboard.SetDataObject(items);
					}
					e.Handled = true;
					break;
				// Page Down advances the top row by a page but never past the item count minus the
				// visible rows minus 1; for example, with 50 items, 6 rows and top 40, the top
				// becomes 43. The item in the second-to-last row element, the last one that can be
				// fully visible, is then selected.
				case Keys.Next:
					e.Handled = true;
					if (topIndex < oItems.Count - oVisibleRowsCount - 1)
					{
						topIndex = Math.Min(oItems.Count - oVisibleRowsCount - 1, topIndex + oVisibleRowsCount);
						LoadRows(oItems[topIndex]);
						if (oVScroll != null)
						{
							oVScroll.CurrentPosition = (topIndex * oRowHeight);
							UpdateScrollBars();
						}
					}
					if (oAllowMultipleSelection)
						ClearSelection();
					lElement = ((TextualListItemElement)oObjects[oObjects.Count - 2]);
					if (lElement.Item != null)
						lElement.Item.Select();
					break;
				// Page Up moves the top row back by a page, not below 0, and selects the item in
				// the first row.
				case Keys.Prior:
					e.Handled = true;
					if (topIndex > 0)
					{
						topIndex = Math.Max(0, topIndex - oVisibleRowsCount);
						LoadRows(oItems[topIndex]);
						if (oVScroll != null)
						{
							oVScroll.CurrentPosition = (topIndex * oRowHeight);
							UpdateScrollBars();
						}
					}
					if (oAllowMultipleSelection)
						ClearSelection();
					lElement = ((TextualListItemElement)oObjects[0]);
					if (lElement.Item != null)
						lElement.Item.Select();
					break;
				// With no focused item the first item is used. If it sits in the top row, the list
				// first scrolls up one row, and then the previous item is selected.
				case Keys.Up:
					if (Control.ModifierKeys != Keys.None)
						return;
					e.Handled = true;
					lItem = oSelectedItems.FocusedItem;
					if ((lItem == null) && (oItems.Count > 0))
						lItem = oItems[0];
					if ((lItem == ((TextualListItemElement)oObjects[0]).Item) &&
						(topIndex > 0))
					{
						topIndex --;
						if (oVScroll != null)
						{
							oVScroll.CurrentPosition -= oRowHeight;
							if (oVScroll.CurrentPosition - oRowHeight < 0)
								oVScroll.CurrentPosition = 0;
							UpdateScrollBars();
						}
						LoadRows(FindTopElement());
					}
					if (lItem == null)
						return;
					lItem = lItem.PrevItem; 
					if (lItem == null)
						return;
					if (oAllowMultipleSelection)
						ClearSelection();
					lItem.Select();
					e.Handled = true;
					break;
				// If the focused item sits in the second-to-last row, the list scrolls down one
				// row. If it is still there afterwards, the bar snaps to its maximum so the last
				// row becomes fully visible. Then the next item is selected.
				case Keys.Down:
					if (Control.ModifierKeys != Keys.None)
						return;
					e.Handled = true;
					lItem = oSelectedItems.FocusedItem;
					if ((lItem == null) && (oItems.Count > 0))
						lItem = oItems[0];
					if ((lItem == ((TextualListItemElement)oObjects[oObjects.Count - 2]).Item) &&
						(topIndex < oItems.Count))
					{
						topIndex ++;
						if (oVScroll != null)
						{
							oVScroll.CurrentPosition += oRowHeight;
							if (oVScroll.CurrentPosition + oRowHeight > oVScroll.Maximum)
								oVScroll.CurrentPosition = oVScroll.Maximum;
							UpdateScrollBars();
						}
						LoadRows(FindTopElement());
					}

					if ((oVScroll != null)	&&
						(lItem == ((TextualListItemElement)oObjects[oObjects.Count - 2]).Item) &&
						(oVScroll.CurrentPosition != oVScroll.Maximum))
					{
						oVScroll.CurrentPosition = oVScroll.Maximum;
						UpdateScrollBars();
						Invalidate();
					}
						
					if (lItem == null)
						return;
					lItem = lItem.NextItem; 
					if (lItem == null)
						return;
					if (oAllowMultipleSelection)
						ClearSelection();
					lItem.Select();
					break;
				// In a single-selection list inside a combo, Enter or Space commits the one
				// selected item, which must be an SIComboContainerItem.
				case Keys.Enter:
				case Keys.Space:
					if (!AllowMultipleSelection)
						if (ParentCombo != null)
							if (SelectedItems.Count == 1)
							{
								SIComboContainerItem[] lSelectedItems = new SIComboContainerItem[]{(SIComboContainerItem)SelectedItems[0]};
								OnComboSelectionChanged(new SIComboSelectionChangedEventArgs(lSelectedItems, true));
								e.Handled = true;
							}
					break;
			}
			base.OnKeyDown(e);
		}
		/// <summary>
		/// A height change disposes and rebuilds every row element, because the row count depends
		/// on height. A width change only resizes the existing rows.
		/// </summary>
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			Size lNewSize = e.NewSize;
			if (lNewSize.Height != e.PreviousSize.Height)
			{
				oVisibleRowsCount = 0;
				oObjects.Dispose();
				oObjects = new GraphicElementsCollection();
				RecalcRows();
				LoadRows(FindTopElement());
			}
			else
			{
				if (lNewSize.Width != e.PreviousSize.Width)
				{
					UpdateWidths();
				}
			}
			UpdateScrollBars();
		}
		#endregion
		#region IDragSource Members
		public virtual void DragCanceled(DragData dd)
		{
			oSelectionBackup = null;
		}
		/// <summary>
		/// Without Ctrl the drag is a move, so the dropped items are removed from this list. With
		/// Ctrl they stay.
		/// </summary>
		public virtual void DragDropped(DragData dd)
		{
			if (Control.ModifierKeys != Keys.Control)
			{
				if (dd.Data is TextualListItem[])
					oItems.Remove(dd.Data as TextualListItem[]);
				if (oSelectionBackup != null)
					oSelectionBackup = null;
			}
		}
		#endregion
		#region IComboContainedElement Members
		public bool EnforceMaximalWidth
		{
			get { return false; }
		}
		public SIComboContainer ParentCombo
		{
			get { return oParentCombo; }
			set { oParentCombo = value; }
		}
		#endregion
		#region IOldPanel Members
		/// <summary>
		/// Resets to a white background with no border or hover pen.
		/// </summary>
		public void ResetBorderAndFill()
		{
			BackColor = Color.White;
			MouseOverPen = BorderPen = null;
		}
		#endregion

        public bool HasItems
        {
            get { return oItems.Count > 0; }
        }
        /// <summary>
        /// Height needed to show every row: the content height plus the horizontal bar length when
        /// it is shown, or 4 paddings (8 pixels) otherwise.
        /// </summary>
        public int CurrentMaximalHeight
        {
            get
            {
                int lMaximalHeight = oRealSize.Height;
				if ((oHScroll != null) && (oHScroll.Visible))
					lMaximalHeight += ScrollBarLengthInZoomedWorld();
				else
					lMaximalHeight += cVertiPadding * 4;
                return lMaximalHeight;
            }
        }
        /// <summary>
        /// Width counterpart: the content width plus the vertical bar length when it is shown, or 4
        /// paddings otherwise.
        /// </summary>
        public int CurrentMaximalWidth
        {
            get
            {
                int lMaximalWidth = oRealSize.Width;
				if ((oVScroll != null) && (oVScroll.Visible))
					lMaximalWidth += ScrollBarLengthInZoomedWorld();
				else
					lMaximalWidth += cHorizPadding * 4;
                return lMaximalWidth; 
            }
        }
	}
}

/*
 * Keeps the ordered list of selected movable elements on a canvas, plus a bounding box (two
 * corners, -1 until an element is counted) and a region that is the union of their paths. Adding
 * elements grows the box through ReCalculateOnAddition, while removals and every layout operation
 * rebuild it from scratch with ReCalculatePoints. Resizing and moving go through two helpers that
 * record each element's old and new value on the command passed in. After that, every operation
 * asks the parent canvas to update its size, recomputes the box and repaints. The last element in
 * the list is the focused one, and it supplies the target size for the same-size operations.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.GraphicElements;

namespace LanveRel.Visualization.Canvas
{
	public class Selections
	{
		
		#region Internal Data
		
		internal const int _BorderWidth = 2;
		
		/// <summary>
		/// Padding in canvas units between the elements' bounding box and the dashed selection
		/// rectangle; Invalidate pads by the same amount so the rectangle's area is repainted.
		/// </summary>
		internal static readonly int Distance = 5;
		
		#endregion

		#region Private Data
		
		/// <summary>
		/// Order matters: the last entry is the focused selection, and GiveFocusTo reorders entries
		/// to change it.
		/// </summary>
		private MovableGraphicElements oSelectedElements;
		private Canvas oParent;

		/// <summary>
		/// Union of CanvasWorldPath for every element counted in the bounds; emptied by ResetPoints
		/// and refilled by ReCalculateOnAddition.
		/// </summary>
		private System.Drawing.Region oElementsRegion;
		
		/// <summary>
		/// Corners of the bounding box; -1 in a coordinate means no element has been counted yet,
		/// which SelectionsExists and ReCalculateOnAddition rely on.
		/// </summary>
		private Point oTopLeft = Point.Empty;
		private Point oBottomRight = Point.Empty;

		#endregion

        #region Constructors

		/// <summary>
		/// Leaves the list, region and parent unassigned; only the parent-taking constructor
		/// prepares the state the other members use.
		/// </summary>
		protected Selections()
		{
		}

		internal Selections(Canvas parent)
		{
			oParent = parent;

			oSelectedElements = new MovableGraphicElements();
			oElementsRegion = new Region();

			// Point.Empty would read as a real box at the origin, so the corners are set to the -1
			// sentinel here.
			ResetPoints(false);
		}
		
		#endregion

        #region Internal Functions

		/// <summary>
		/// Repaints the dashed box area, widened by Distance plus 5 on each side and by diffX/diffY
		/// on both sides. Example with Left=100, Top=50, Width=40, diff 0: the corner converted is
		/// (90, 40), and the zoomed width is that of 60 units plus DeZoom(5).
		/// </summary>
		internal void Invalidate(int diffX, int diffY)
		{
			Point topLeft = oParent.ConvertCanvasToAbsolute(Left - Distance - diffX - 5, Top - Distance - diffY - 5);
			
			Rectangle focusRect = new Rectangle(topLeft.X, topLeft.Y,
			oParent.Zoom((float)(Width + (Distance * 2) + (2 * diffX) + 10)) + oParent.DeZoom(5F),
			oParent.Zoom((float)(Height + (Distance * 2) + (2 * diffY) + 10)) + oParent.DeZoom(5F));
			
			oParent.Invalidate(focusRect);
		}
		
		/// <summary>
		/// The box can only grow incrementally, so after a removal or move it is reset and rebuilt
		/// from every element still selected.
		/// </summary>
		internal void ReCalculatePoints()
		{
			ResetPoints(false);

			int count = 0;
			while (count < oSelectedElements.Count)
				ReCalculateOnAddition(oSelectedElements[count++]);
		}

		/// <summary>
		/// With clearSelection true the list is emptied as well; otherwise only the box and region
		/// are reset, which ReCalculatePoints relies on.
		/// </summary>
		public void ResetPoints(bool clearSelection)
		{
			if ((clearSelection) && (oSelectedElements.Count > 0))
				oSelectedElements.Clear();

			oTopLeft.X = -1;
			oTopLeft.Y = -1;
			
			oBottomRight.X = -1;
			oBottomRight.Y = -1;

			oElementsRegion.MakeEmpty();
		}
		
		/// <summary>
		/// Widens the box to include one element. Example: the first element at X=10, Y=20,
		/// Right=50, Bottom=60 sets both corners; a second with X=5, Right=40 moves the left edge
		/// to 5 and leaves the right edge at 50.
		/// </summary>
		private void ReCalculateOnAddition(MovableGraphicElement element)
		{
			// ignore text elements as they may not have state coordinates
			if (element.Width==0 || element.Height==0)
				return;

			//	1. TOP LEFT POINT

			// if the left point is not defined means no element is
			// in the list, since left/x and top/y are always defined for the elements
			if (oTopLeft.X == -1 || element.X < oTopLeft.X)
				oTopLeft.X = element.X;
			
			if (oTopLeft.Y == -1 || element.Y < oTopLeft.Y)
				oTopLeft.Y = element.Y;

			//	2. BOTTOM RIGHT POINT
			
			if (oBottomRight.X == -1 || element.Right > oBottomRight.X)
				oBottomRight.X = element.Right;
			
			if (oBottomRight.Y == -1 || element.Bottom > oBottomRight.Y)
				oBottomRight.Y = element.Bottom;

			//	3. UPDATE REGION
			
			oElementsRegion.Union(element.CanvasWorldPath);
		}

		/// <summary>
		/// Duplicates are detected by EID, so an element already present is not appended again.
		/// </summary>
		private void AddSelection(MovableGraphicElement element)
		{
			if (oSelectedElements.Contains(element.EID))
				return;
			
			oSelectedElements.Add(element);
		}

		/// <summary>
		/// Repaints with the old, larger box before removing, so the area the box gives up is
		/// redrawn; Remove rebuilds the bounds only afterwards.
		/// </summary>
		private void RemoveSelection(MovableGraphicElement element)
		{
			Invalidate(0, 0);
			oSelectedElements.Remove(element);
		}

		#endregion

        #region Internal Properties
		
		internal int Left
		{
			get { return oTopLeft.X; }
		}
		
		internal int Top
		{
			get { return oTopLeft.Y; }
		}
		
		/// <summary>
		/// Derived from the corners; with nothing counted both are -1, so the result is 0, as it is
		/// for Width.
		/// </summary>
		internal int Height
		{
			get { return (oBottomRight.Y - oTopLeft.Y); }
		}
		
		internal int Width
		{
			get { return (oBottomRight.X - oTopLeft.X); }
		}
		
		internal int Bottom
		{
			get { return oBottomRight.Y; }
		}
		
		internal int Right
		{
			get { return oBottomRight.X; }
		}

		#endregion

		#region Public Properties
		
		private bool _drawSelection = true;
		/// <summary>
		/// When false, DrawSelections draws no rectangle even when several elements are selected.
		/// </summary>
		internal bool DrawSelection
		{
			get { return _drawSelection; }
			set { _drawSelection = value; }
		}
		
		/// <summary>
		/// The last element in the list, or null when nothing is selected.
		/// </summary>
		public MovableGraphicElement FocusedSelection
		{
			get
			{
				if (IsEmpty) return null;

				return oSelectedElements.LastElement as MovableGraphicElement;
			}
		}
		
		/// <summary>
		/// Returns the list's Clone() result rather than the list itself; this is also what the
		/// selection-changed events carry.
		/// </summary>
		public MovableGraphicElements SelectedElements
		{
			get { return (oSelectedElements.Clone() as MovableGraphicElements); }
		}
		
		public string[] EIDArray
		{
			get { return oSelectedElements.EIDArray; }
		}
		
		#endregion

        #region Public Functions
		
		/// <summary>
		/// This can differ from IsEmpty: elements with zero width or height are skipped by
		/// ReCalculateOnAddition, so selecting only those leaves the corners at -1 and this returns
		/// false.
		/// </summary>
		public bool SelectionsExists()
		{
			return (oTopLeft.X != -1 || oTopLeft.Y != -1 || oBottomRight.X != -1 || oBottomRight.Y != -1);
		}

		public bool Contains(MovableGraphicElement element)
		{
			return oSelectedElements.Contains(element);
		}

		/// <summary>
		/// Freezed is held around ResizeTo, and the size is read back afterwards so the command
		/// records what the element actually ended up with.
		/// </summary>
		private void UpdateElementSize(MovableGraphicElement lmnt, int w, int h, AlignElementDimensionCommand command, bool silent)
		{
			Size initialSize = lmnt.Size;

			lmnt.Freezed = true;
			lmnt.ResizeTo(w, h);
			lmnt.Freezed = false;
			command.UpdateDimensions(lmnt.EID, initialSize, lmnt.Size);
		}

		/// <summary>
		/// With several elements this becomes MakeSameSize; with exactly one, that element is
		/// resized to the canvas size in pixels. MakeSameSize sends counts below two back here, so
		/// the pair never loops: the count always picks one side.
		/// </summary>
		public void MakeCanvasSize(AlignElementDimensionCommand command, bool silent)
		{
			if (Count > 1)
			{
				MakeSameSize(command, silent);
				return;
			}
			
			if (Count == 0) return;

			Size newSize = oParent.SizeSettings.SizeInPixels;
			
			UpdateElementSize(this[0], newSize.Width, newSize.Height, command, silent);
			
			// Order matters: the canvas size is updated after the resize, then the bounds are
			// rebuilt so the repaint uses the new box.
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

		/// <summary>
		/// Same routing as MakeCanvasSize, but only the width is taken from the canvas and the
		/// height is kept.
		/// </summary>
		public void MakeCanvasWidth(AlignElementDimensionCommand command, bool silent)
		{
			if (Count > 1)
			{
				MakeSameWidth(command, silent);
				return;
			}
			
			if (Count == 0) return;

			Size newSize = oParent.SizeSettings.SizeInPixels;

			UpdateElementSize(this[0], newSize.Width, this[0].Height, command, silent);
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

		/// <summary>
		/// Same routing as MakeCanvasSize, but only the height is taken from the canvas and the
		/// width is kept.
		/// </summary>
		public void MakeCanvasHeight(AlignElementDimensionCommand command, bool silent)
		{
			if (Count > 1)
			{
				MakeSameHeight(command, silent);
				return;
			}
			
			if (Count == 0) return;

			Size newSize = oParent.SizeSettings.SizeInPixels;

			UpdateElementSize(this[0], this[0].Width, newSize.Height, command, silent);
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		/// <summary>
		/// Every element, the focused one included, takes the focused element's size, so the
		/// focused element's entry in the command shows no change.
		/// </summary>
		public void MakeSameSize(AlignElementDimensionCommand command, bool silent)
		{
			if (Count < 2)
			{
				MakeCanvasSize(command, silent);
				return;
			}

			Size newSize = FocusedSelection.Size;
			
			for (int count = 0; count < Count ; count++)
			{
				UpdateElementSize(this[count], newSize.Width, newSize.Height, command, silent);
			}

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void MakeSameWidth(AlignElementDimensionCommand command, bool silent)
		{
			if (Count < 2)
			{
				MakeCanvasWidth(command, silent);
				return;
			}

			int newSize = FocusedSelection.Width;
			
			for (int count = 0; count < Count ; count++)
			{
				UpdateElementSize(this[count], newSize, this[count].Height, command, silent);
			}

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

		public void MakeSameHeight(AlignElementDimensionCommand command, bool silent)
		{
			if (Count < 2)
			{
				MakeCanvasHeight(command, silent);
				return;
			}

			int newSize = FocusedSelection.Height;
			
			for (int count = 0; count < Count ; count++)
			{
				UpdateElementSize(this[count], this[count].Width, newSize, command, silent);
			}
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

		/// <summary>
		/// Layout is turned off during the move only when silent is set, and is always restored to
		/// true. Freezed is held around MoveTo, and the location is read back for the command.
		/// </summary>
		private void UpdateElementLocation(MovableGraphicElement lmnt, int x, int y, AlignElementCommand command, bool silent)
		{
			Point initialLoc= lmnt.Location;
			
			lmnt.Freezed = true;
			lmnt.Layout = !silent;
			lmnt.MoveTo(x, y);
			lmnt.Layout = true;
			lmnt.Freezed = false;
			
			command.UpdateLocation(lmnt.EID, initialLoc, lmnt.Location);
		}
		
		/// <summary>
		/// A single element moves to the canvas rectangle's top edge; several elements are aligned
		/// with each other instead.
		/// </summary>
		public void AlignCanvasTop(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignTop(command, silent);
				return;
			}
			
			if (Count == 0) return;

			UpdateElementLocation(this[0], this[0].X, oParent.SizeSettings.RectangleInPixels.Y, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCanvasBottom(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignBottom(command, silent);
				return;
			}
			
			if (Count == 0) return;

			// Example: a canvas bottom of 600 and an element height of 40 put the element's Y at
			// 560.
			UpdateElementLocation(this[0], this[0].X, oParent.SizeSettings.RectangleInPixels.Bottom - this[0].Height, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCanvasMiddle(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignMiddle(command, silent);
				return;
			}
			
			if (Count == 0) return;

			Rectangle rect = oParent.SizeSettings.RectangleInPixels;
			// Integer halves: Y=0 and Height=601 give a middle of 300, and an element of height 41
			// is placed at Y=280.
			int newY = rect.Y + (rect.Height / 2);

			UpdateElementLocation(this[0], this[0].X, newY - (this[0].Height / 2), command, silent);

			oParent.UpdateCanvasSize();

			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCanvasCenter(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignCenter(command, silent);
				return;
			}
			
			if (Count == 0) return;

			Rectangle rect = oParent.SizeSettings.RectangleInPixels;
			int newX = rect.X + (rect.Width / 2);

			UpdateElementLocation(this[0], newX - (this[0].Width / 2), this[0].Y, command, silent);

			oParent.UpdateCanvasSize();

			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCanvasLeft(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignLeft(command, silent);
				return;
			}
			
			if (Count == 0) return;

			UpdateElementLocation(this[0], oParent.SizeSettings.RectangleInPixels.X, this[0].Y, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCanvasRight(AlignElementCommand command, bool silent)
		{
			if (Count > 1)
			{
				AlignRight(command, silent);
				return;
			}

			if (Count == 0) return;

			UpdateElementLocation(this[0], oParent.SizeSettings.RectangleInPixels.Right - this[0].Width, this[0].Y, command, silent);
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

		/// <summary>
		/// The minimum is found in a separate pass first, so the target does not shift while
		/// elements are being moved.
		/// </summary>
		public void AlignTop(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasTop(command, silent);
				return;
			}

			int minTop = int.MaxValue;

			int count;
			for (count=0; count<Count; count++)
				minTop = Math.Min(minTop, this[count].Y);

			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], this[count].X, minTop, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		/// <summary>
		/// Example: bottoms of 100 and 150 with heights 30 and 50 give a target of 150, so the
		/// elements' Ys become 120 and 100.
		/// </summary>
		public void AlignBottom(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasBottom(command, silent);
				return;
			}

			int maxBottom = int.MinValue;

			int count;
			for (count=0; count<Count; count++)
				maxBottom = Math.Max(maxBottom, this[count].Bottom);

			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], this[count].X, maxBottom - this[count].Height, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignMiddle(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasMiddle(command, silent);
				return;
			}

			int minTop = int.MaxValue;
			int maxBottom = int.MinValue;
			
			int count;
			for (count=0; count<Count; count++)
			{
				minTop = Math.Min(minTop, this[count].Y);
				maxBottom = Math.Max(maxBottom, this[count].Bottom);
			}

			// Midpoint of the combined vertical span; minTop 10 and maxBottom 111 give 60 after
			// integer division.
			int middle = (minTop + maxBottom) / 2;

			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], this[count].X, middle-(this[count].Height / 2), command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignCenter(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasCenter(command, silent);
				return;
			}

			int minLeft = int.MaxValue;
			int maxRight = int.MinValue;
			
			int count;
			for (count=0; count<Count; count++)
			{
				minLeft = Math.Min(minLeft, this[count].X);
				maxRight = Math.Max(maxRight, this[count].Right);
			}

			// Horizontal counterpart of AlignMiddle: each element's centre is placed on the
			// midpoint of the combined horizontal span.
			int center = (minLeft + maxRight) / 2;

			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], center-(this[count].Width / 2), this[count].Y, command, silent);

			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignLeft(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasLeft(command, silent);
				return;
			}

			int minLeft = int.MaxValue;

			int count;
			for (count=0; count<Count; count++)
				minLeft = Math.Min(minLeft, this[count].X);

			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], minLeft, this[count].Y, command, silent);
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		public void AlignRight(AlignElementCommand command, bool silent)
		{
			if (Count < 2)
			{
				AlignCanvasRight(command, silent);
				return;
			}

			int maxRight = int.MinValue;
			
			int count;
			for (count=0; count<Count; count++)
				maxRight = Math.Max(maxRight, this[count].Right);

			// Each element's right edge is placed on the rightmost right edge found in the first
			// pass.
			for (count=0; count<Count; count++)
				UpdateElementLocation(this[count], maxRight - this[count].Width, this[count].Y, command, silent);
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

        /// <summary>
        /// Stacks the elements vertically with no gap, each directly under the previous one in top
        /// order.
        /// </summary>
        public void RemoveVerticalSpacing(SetSpacingCommand command, bool silent)
        {
            SetVerticalSpacing(command, silent, 0);
        }

        public void RemoveHorizontalSpacing(SetSpacingCommand command, bool silent)
        {
            SetHorizontalSpacing(command, silent, 0);
        }

		/// <summary>
		/// Keeps the top-most and bottom-most elements fixed and shares the free gap equally among
		/// the ones in between. Example: top element Y=0, H=20; a middle element of H=10; bottom
		/// element at Top=100. The gap is 80 and the inner height 10, so the spacing is 70/2=35.
		/// The middle element goes to 55 and the bottom one stays at 100.
		/// </summary>
		public void MakeVerticalSpacingEqual(SetSpacingCommand command, bool silent)
		{
			if (Count < 2)
				return;

			GraphicElementBase topMost = oSelectedElements.TopMostElement();
			GraphicElementBase bottomMost = oSelectedElements.BottomMostElement();

			int totSpacing = (bottomMost.Top - topMost.Bottom);
			int totHeight = 0;

			int i;
			// When the outer elements overlap vertically, the distance between their tops is used
			// instead and inner heights are ignored.
			if (totSpacing > 0)
			{
				for (i=0; i<Count; ++i)
				{
					if (this[i] != topMost && this[i] != bottomMost)
						totHeight += this[i].Height;
				}
			}
			else
				totSpacing = bottomMost.Top - topMost.Top;
			
			// If the inner elements cannot fit in the gap, their heights are dropped. The spacing
			// becomes the gap divided by Count-1, and the bottom-most element is moved too.
			if (totSpacing < totHeight)
				totHeight = 0;

			// Count is at least 2 here, so the divisor is never zero.
			int spacing = (totSpacing - totHeight) / (oSelectedElements.Count - 1);

			GraphicElementsCollection sortedList = new GraphicElementsCollection(oSelectedElements);
			sortedList.SortByTopCoordinate();

			for (i=1; i<sortedList.Count; ++i)
			{
				// Each placement reads the previous element's Bottom after that element has
				// already moved, so positions chain down the sorted list.
				if (sortedList[i] != topMost && (totHeight == 0 || sortedList[i] != bottomMost))
					UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i].X, sortedList[i-1].Bottom+spacing, command, silent);
				else
					UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i].Left, sortedList[i].Top, command, silent);
			}
			
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}
		
		/// <summary>
		/// Mirrors MakeVerticalSpacingEqual along X, using the left-most and right-most elements
		/// and widths instead of heights.
		/// </summary>
		public void MakeHorizontalSpacingEqual(SetSpacingCommand command, bool silent)
		{
			if (Count < 2)
				return;

			GraphicElementBase leftMost = oSelectedElements.LeftMostElement();
			GraphicElementBase rightMost = oSelectedElements.RightMostElement();

			int totWidth = 0;
			int totSpacing = (rightMost.Left - leftMost.Right);

			int i;
			if (totSpacing > 0)
			{
				for (i=0; i<Count; ++i)
				{
					if (this[i] != leftMost && this[i] != rightMost)
						totWidth += this[i].Width;
				}
			}
			else
				totSpacing = rightMost.Left - leftMost.Left;

			if (totSpacing < totWidth)
				totWidth = 0;

			int spacing = (totSpacing - totWidth) / (oSelectedElements.Count - 1);

			GraphicElementsCollection sortedList = new GraphicElementsCollection(oSelectedElements);
			sortedList.SortByLeftCoordinate();
			
			for (i=1; i<sortedList.Count; ++i)
			{
				if (sortedList[i] != leftMost && (totWidth == 0 || sortedList[i] != rightMost))
					UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i-1].Right+spacing, sortedList[i].Y, command, silent);
				else
					UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i].Left, sortedList[i].Top, command, silent);
			}
				
			oParent.UpdateCanvasSize();
			
			ReCalculatePoints();
			
			oParent.Invalidate();
		}

        /// <summary>
        /// The first element in top order stays where it is; each following one is placed at the
        /// previous one's new Bottom plus spacing. Example: with spacing 10 and a first bottom of
        /// 50, the second element lands at Y=60.
        /// </summary>
        public void SetVerticalSpacing(SetSpacingCommand command, bool silent, int spacing)
        {
            if (Count < 2)
                return;

            GraphicElementsCollection sortedList = new GraphicElementsCollection(oSelectedElements);
            sortedList.SortByTopCoordinate();

            UpdateElementLocation(sortedList[0] as MovableGraphicElement, sortedList[0].Left, sortedList[0].Top, command, silent);

            int i;
            for (i = 1; i < sortedList.Count; ++i)
                UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i].X, sortedList[i - 1].Bottom + spacing, command, silent);

            oParent.UpdateCanvasSize();

            ReCalculatePoints();

            oParent.Invalidate();
        }

        /// <summary>
        /// Horizontal counterpart of SetVerticalSpacing: each element is placed at the previous
        /// one's new Right plus spacing.
        /// </summary>
        public void SetHorizontalSpacing(SetSpacingCommand command, bool silent, int spacing)
        {
            if (Count < 2)
                return;

            GraphicElementsCollection sortedList = new GraphicElementsCollection(oSelectedElements);
            sortedList.SortByLeftCoordinate();

            UpdateElementLocation(sortedList[0] as MovableGraphicElement, sortedList[0].Left, sortedList[0].Top, command, silent);

            int i;
            for (i = 1; i < sortedList.Count; ++i)
                UpdateElementLocation(sortedList[i] as MovableGraphicElement, sortedList[i - 1].Right + spacing, sortedList[i].Y, command, silent);

            oParent.UpdateCanvasSize();

            ReCalculatePoints();

            oParent.Invalidate();
        }

		#endregion

		#region Draw

		/// <summary>
		/// The dashed rectangle is drawn only when the canvas is editable, the box has been
		/// computed, more than one element is selected and DrawSelection is on.
		/// </summary>
		internal void DrawSelections(ExtendedGraphics eg)
		{
			if (oParent.ReadOnly)
				return;

			if (!SelectionsExists())
				return;

            if (oSelectedElements.Count == 1)
                return;

            if (!DrawSelection)
                return;

			// The rectangle is converted to absolute coordinates, so the transform is replaced
			// with identity while drawing and restored at the end.
			Matrix initalMatrix = eg.Graphics.Transform.Clone();
			eg.Graphics.Transform = new Matrix();

			// Inverting the background colour keeps the rectangle visible on any canvas colour;
			// width 0 gives the thinnest line.
			using (Pen pen = new Pen(CColors.InvertColor(oParent.CanvasBackgroundColor), 0F))
			{
				pen.DashPattern = new float[]{2.0F, 2.0F};

				Rectangle r = oParent.ConvertCanvasToAbsolute(new Rectangle(Left, Top, Width, Height));
				r.X -= Distance; r.Y -= Distance; 
				r.Width += 2 * Distance; r.Height += 2 * Distance;


				// Each edge is drawn only if its own coordinate lies inside the control, so edges
				// scrolled off-screen are skipped.
				bool hSeen = (0 <= r.Y && r.Y <= oParent.Height);
				bool vSeen1 = (0 <= r.X && r.X <= oParent.Width);
				bool vSeen2 = (0 <= r.Right && r.Right <= oParent.Width);
				bool hSeen2 = (0 <= r.Bottom && r.Bottom <= oParent.Height);

				// The endpoints are clamped to the control, so visible edges are cut at its
				// borders.
				int y1 = Math.Max(r.Y, 0);
				int y2 = Math.Min(r.Bottom, oParent.Height);
				int x1 = Math.Max(r.X, 0);
				int x2 = Math.Min(r.Right, oParent.Width);
				
				if (hSeen)
					eg.Graphics.DrawLine(pen, x1, y1, x2, y1);

				if (hSeen2)
					eg.Graphics.DrawLine(pen, x1, y2, x2, y2);

				if (vSeen1)
					eg.Graphics.DrawLine(pen, x1, y1, x1, y2);

				if (vSeen2)
					eg.Graphics.DrawLine(pen, x2, y1, x2, y2);
			}

			eg.Graphics.Transform = initalMatrix;
		}

		#endregion

		#region Collection methods
		
		/// <summary>
		/// Throws for null and does nothing if the element is already focused. An element that is
		/// not yet selected goes through Add instead, and the focus event is not raised. Otherwise
		/// the element is moved to the end of the list, which makes it focused, and the event is
		/// raised only when focusChange is set.
		/// </summary>
		public void GiveFocusTo(MovableGraphicElement element, bool focusChange)
		{
			if (element == null)
				throw Exceptions.NullReference("element");

			if (element == FocusedSelection) return;

			if (!oSelectedElements.Contains(element))
			{
				Add(element);
				return;
			}

			oSelectedElements.Move(element, oSelectedElements.Count);

            if (focusChange)
                oParent.OnFocusedSelectionChanged(new EIDSEventArgs(new string[] { element.EID }));
		}

		/// <summary>
		/// Returns whether the element was selected before the call, so true means it has just been
		/// removed.
		/// </summary>
		public bool Toggle(MovableGraphicElement element)
		{
			bool hadSelection = Contains(element);
			if (hadSelection)
				Remove(element);
			else
				Add(element);

			return hadSelection;
		}


		/// <summary>
		/// A single selected element repaints itself, because no dashed box is drawn for one
		/// element; with more than one, the box area is repainted.
		/// </summary>
		public void Add(MovableGraphicElement element)
		{
			AddSelection(element);

			ReCalculateOnAddition(element);

			if (oSelectedElements.Count == 1)
				element.Invalidate();
			else
				Invalidate(0, 0);

            oParent.OnSelectionChanged(new SelectionChangedEventArgs(SelectionChangedType.Add, SelectedElements));
		}

		/// <summary>
		/// Empties the list and bounds, clears the canvas's focused element and raises a clear
		/// event with an empty collection.
		/// </summary>
		public void Clear()
		{
			ResetPoints(true);

			oParent.ResetFocusedElement();

            oParent.OnSelectionChanged(new SelectionChangedEventArgs(SelectionChangedType.Clear, new GraphicElementsCollection()));
		}

		/// <summary>
		/// Works on a clone of the canvas's elements and skips those already selected. The box is
		/// repainted once after the loop, and the event carries the full canvas element list.
		/// </summary>
		public void SelectAll()
		{
			GraphicElementsCollection selection = oParent.ElementsManager.Elements.Clone() as GraphicElementsCollection;
			
			foreach (MovableGraphicElement element in selection)
			{
				if (!oSelectedElements.Contains(element))
				{
					AddSelection(element);
					ReCalculateOnAddition(element);
				}
			}
			
			Invalidate(0, 0);
            oParent.OnSelectionChanged(new SelectionChangedEventArgs(SelectionChangedType.Add, selection));
		}

		/// <summary>
		/// Only elements not yet selected are added; the repaint and the event, which carries the
		/// whole selection, happen only if at least one was added.
		/// </summary>
		public void AddRange(System.Collections.ICollection c)
		{
            GraphicElementsCollection selection = new GraphicElementsCollection();

            bool invalidate = false;
            foreach (MovableGraphicElement element in c)
            {
                if (!oSelectedElements.Contains(element))
                {
                    invalidate = true;
                    selection.Add(element);
                    AddSelection(element);
                    ReCalculateOnAddition(element);
                }
            }

            if (invalidate)
            {
                Invalidate(0, 0);
                oParent.OnSelectionChanged(new SelectionChangedEventArgs(SelectionChangedType.Add, SelectedElements));
            }
		}

		/// <summary>
		/// Order: the focused element is reset, the old box area is repainted, the element is
		/// removed, the bounds are rebuilt, and then the event is raised.
		/// </summary>
		internal void Remove(MovableGraphicElement element)
		{
			oParent.ResetFocusedElement();
			
			RemoveSelection(element);

			ReCalculatePoints();

            oParent.OnSelectionChanged(new SelectionChangedEventArgs(SelectionChangedType.Remove, SelectedElements));
		}

		#endregion

		#region Accessor Methods

		/// <summary>
		/// Throws ArgumentException for an index outside 0 to Count-1.
		/// </summary>
		public MovableGraphicElement this[int index]
		{
			get
			{
				if (index >= Count || index<0)
					throw new ArgumentException("Index must be in bounds of arary");

				return oSelectedElements[index];
			}
		}
		
		public bool IsEmpty
		{
			get { return (oSelectedElements.Count == 0); }
		}
		
		public int Count
		{
			get { return oSelectedElements.Count; }
		}

		#endregion
	}
}

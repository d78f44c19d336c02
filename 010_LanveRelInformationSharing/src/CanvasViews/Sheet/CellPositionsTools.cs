/*
 * Classifies a grid point against a cell or range rectangle as a pair of position flags, one from
 * Top/Middle/Bottom and one from Left/Center/Right, and tests those flags for edge membership.
 * Drag and selection use the same classifier with different margin widths: a third of the
 * rectangle for drag, six pixels for selection.
 */
using LanveRel.GridServices;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using System;
using System.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public static class CellPositionsTools
    {
		/// <summary>
		/// The top band is tested before the bottom band, so when the rectangle is shorter than the
		/// margin, overlapping points count as Top. Points outside the rectangle fall through to
		/// Middle and Center. For example, with Top=0, Bottom=30 and vMargin=10, Y=5 gives Top,
		/// Y=25 gives Bottom and Y=15 gives Middle.
		/// </summary>
		public static CellPositions GetCellPosition(Point gridCoord, Rectangle rangeRect, Int32 hMargin, Int32 vMargin)
			{
			CellPositions Result = CellPositions.None;
			if (gridCoord.Y >= rangeRect.Top && gridCoord.Y <= rangeRect.Top + vMargin)
				{
				Result |= CellPositions.Top;
				}
			else if (gridCoord.Y <= rangeRect.Bottom && gridCoord.Y >= rangeRect.Bottom - vMargin)
				{
				Result |= CellPositions.Bottom;
				}
			else
				{
				Result |= CellPositions.Middle;
				}
			if (gridCoord.X >= rangeRect.Left && gridCoord.X <= rangeRect.Left + hMargin)
				{
				Result |= CellPositions.Left;
				}
			else if (gridCoord.X <= rangeRect.Right && gridCoord.X >= rangeRect.Right - hMargin)
				{
				Result |= CellPositions.Right;
				}
			else
				{
				Result |= CellPositions.Center;
				}
			return Result;
			}

		/// <summary>
		/// The margins are a third of each side, so the bands split the rectangle into a 3x3 grid.
		/// Width 90 gives hMargin 30.
		/// </summary>
		public static CellPositions GetCellPositionForDrag(Point gridCoord, Rectangle rangeRect)
			{
			return GetCellPosition(gridCoord, rangeRect, rangeRect.Width / 3, rangeRect.Height / 3);
			}

		public static CellPositions GetCellPositionForSelection(Point gridCoord, Rectangle rangeRect)
			{
			return GetCellPosition(gridCoord, rangeRect, 6, 6);
			}

		/// <summary>
		/// Accepts Top combined with Center, Left or Right, or Top alone. Combinations with Middle
		/// or Bottom are rejected.
		/// </summary>
		public static Boolean IsTop(CellPositions cellPosition)
			{
			return cellPosition == (CellPositions.Top | CellPositions.Center) ||
				   cellPosition == (CellPositions.Top | CellPositions.Left) ||
				   cellPosition == CellPositions.Top ||
				   cellPosition == (CellPositions.Top | CellPositions.Right);
			}

		/// <summary>
		/// Ignores the vertical band, so any Left corner or side counts.
		/// </summary>
		public static Boolean IsLeft(CellPositions cellPosition)
			{
			return cellPosition == (CellPositions.Top | CellPositions.Left) ||
				   cellPosition == (CellPositions.Bottom | CellPositions.Left) ||
				   cellPosition == (CellPositions.Middle | CellPositions.Left) ||
				   cellPosition == CellPositions.Left;
			}

		public static Boolean IsRight(CellPositions cellPosition)
			{
			return cellPosition == (CellPositions.Top | CellPositions.Right) ||
				   cellPosition == (CellPositions.Bottom | CellPositions.Right) ||
				   cellPosition == CellPositions.Right ||
				   cellPosition == (CellPositions.Middle | CellPositions.Right);
			}

		public static Boolean IsBottom(CellPositions cellPosition)
			{
			return cellPosition == (CellPositions.Bottom | CellPositions.Center) ||
				   cellPosition == (CellPositions.Bottom | CellPositions.Left) ||
				   cellPosition == CellPositions.Bottom ||
				   cellPosition == (CellPositions.Bottom | CellPositions.Right);
			}
    }
}

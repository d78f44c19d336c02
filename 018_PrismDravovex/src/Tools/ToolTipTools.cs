/*
 * Gives WPF tooltips custom popup placement around their placement target. RegisterCustom attaches
 * one callback per tooltip, chosen by orientation. The fixed cases return a single offset through
 * PlaceAt. The vertical and horizontal cases compare the target's desktop bounds with the screen's
 * working area, shift the tooltip back inside the screen, and pass the resulting pointer ratio and
 * side to the first DirectBorder found in the tooltip. Every callback returns offsets relative to
 * the target's top-left corner, in order of preference, for WPF to try.
 */
using System.Drawing;
using System.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Win32;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Tools;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;

namespace Prism.Dravovex.Tools
{
   public class ToolTipTools
   {

      /// <summary>
      /// Chooses the placement callback in RegisterCustom; ColumnTooltip uses the same placement as
      /// Horizontal.
      /// </summary>
      public enum CustomOrientations
      {
         Vertical,
         Horizontal,
         // above the target is Vertical; the others place it as named
         Bottom,
         TopLeft,
         ColumnTooltip,
         ColumnTooltipMergedTable,
         BottomLeftPlacementRectangleBottomRightDialog
      }
      
      #region Tooltip stuff

      public static void RegisterCustom(System.Windows.Controls.ToolTip tt, CustomOrientations orientation = CustomOrientations.Vertical, bool isReversed = false)
      {
         // A tooltip that already has a placement callback is left alone, so the first
         // registration decides its orientation; a null tooltip is ignored.
         if (tt == null || tt.CustomPopupPlacementCallback != null)
            return;
         switch (orientation)
         {
            case CustomOrientations.Vertical:
               // Each lambda captures tt and isReversed, so later placements of this tooltip reuse
               // the settings given at registration.
               tt.CustomPopupPlacementCallback = delegate(Size ttpSize, Size targetSize, Point offset)
               {
                  return ToolTipTools.PlaceCustomVertically(ttpSize, targetSize, offset, tt, isReversed);
               };
               break;
            case CustomOrientations.Horizontal:
            case CustomOrientations.ColumnTooltip:
               tt.CustomPopupPlacementCallback = delegate(Size ttpSize, Size targetSize, Point offset)
               {
                  return ToolTipTools.PlaceCustomHorizontally(ttpSize, targetSize, offset, tt);
               };
               break;
            case CustomOrientations.Bottom:
               tt.CustomPopupPlacementCallback = delegate(Size ttpSize, Size targetSize, Point offset)
               {
                  // Bottom is the vertical placement forced below the target, whatever isReversed
                  // is set to.
                  return ToolTipTools.PlaceCustomVertically(ttpSize, targetSize, offset, tt, true);
               };
               break;
            case CustomOrientations.TopLeft:
               // above the target, left edges aligned
               tt.CustomPopupPlacementCallback = (ttpSize, targetSize, offset) => PlaceAt(new Point(0, -ttpSize.Height));
               break;
            case CustomOrientations.ColumnTooltipMergedTable:
               // right of the column, tops aligned
               tt.CustomPopupPlacementCallback = (ttpSize, targetSize, offset) => PlaceAt(new Point(targetSize.Width, 0));
               break;
            case CustomOrientations.BottomLeftPlacementRectangleBottomRightDialog:
               // below the target (above it when reversed), right edges aligned
               tt.CustomPopupPlacementCallback = (ttpSize, targetSize, offset) =>
                  PlaceAt(new Point(targetSize.Width - ttpSize.Width, isReversed ? targetSize.Height : -ttpSize.Height));
               break;
         }
      }

      /// <summary>
      /// Wraps one offset, relative to the target's top-left corner, as the only candidate
      /// placement.
      /// </summary>
      private static System.Windows.Controls.Primitives.CustomPopupPlacement[] PlaceAt(Point p)
      {
         return new[] { new System.Windows.Controls.Primitives.CustomPopupPlacement(p, System.Windows.Controls.Primitives.PopupPrimaryAxis.None) };
      }

      private static System.Windows.Controls.Primitives.CustomPopupPlacement[] PlaceCustomVertically(Size ttpSize, Size targetSize, Point offset, System.Windows.Controls.ToolTip tip, bool isReversed)
      {
         if (tip == null)
            return null;

         // The target bounds are taken in desktop coordinates so they can be compared with the
         // working area of the screen that holds the target.
         Rect placementTargetBounds = Visuals.GetElementDesktopBounds(tip.PlacementTarget);
         Rectangle screenBounds = Visuals.GetScreen(tip.PlacementTarget).WorkingArea;

         double targetCenter = placementTargetBounds.X + 0.5 * targetSize.Width;
         // This centres the tooltip horizontally on the target. For a target at X 100 that is 80
         // wide, and a tooltip 200 wide, the left edge is 140 - 100 = 40.
         Rect desiredBounds = new Rect(new Point(targetCenter - 0.5 * ttpSize.Width, placementTargetBounds.Y), ttpSize);

         if (isReversed)
         {
            desiredBounds.Y = placementTargetBounds.Bottom;
         }
         else
         {
            desiredBounds.Y = placementTargetBounds.Y - ttpSize.Height;
         }

         System.Windows.Controls.Primitives.PlacementMode placementMode = System.Windows.Controls.Primitives.PlacementMode.Top; //or Bottom

         DirectBorder db = DependencyTools.FindFirst<DirectBorder>(tip);
         
         double directPointXRatio = 0.5;

         if (isReversed)
         {
            // The preferred side is kept only if the tooltip fits on screen there (below when
            // reversed, above otherwise); if not, the opposite side is used.
            placementMode = (desiredBounds.Bottom <= screenBounds.Bottom) ? System.Windows.Controls.Primitives.PlacementMode.Bottom : System.Windows.Controls.Primitives.PlacementMode.Top;
         }
         else
         {
            placementMode = (desiredBounds.Top >= screenBounds.Top) ? System.Windows.Controls.Primitives.PlacementMode.Top : System.Windows.Controls.Primitives.PlacementMode.Bottom;
         }

         // The tooltip slides back on screen, and the pointer ratio moves by the same fraction so
         // it still points at the target centre. A 200-wide tooltip pushed left by 50 gets ratio
         // 0.5 + 50/200 = 0.75.
         if (desiredBounds.Right > screenBounds.Right)
         {
            double delta = desiredBounds.Right - screenBounds.Right;
            desiredBounds.X -= delta;
            directPointXRatio = 0.5 + delta / desiredBounds.Width;
         }
         else if (desiredBounds.Left < screenBounds.Left)
         {
            double delta = screenBounds.Left - desiredBounds.Left;
            desiredBounds.X += delta;
            directPointXRatio = 0.5 - delta / desiredBounds.Width;
         }

         if (db != null)
         {
            // The border is updated and redrawn only when the ratio or side changes, so repeated
            // placements with the same result cause no redraw.
            if (db.Ratio != directPointXRatio || db.DirectOrientation != placementMode)
            {
               db.Ratio = directPointXRatio;
               db.DirectOrientation = placementMode;
               db.InvalidateVisual();
            }
         }

         // Both sides are returned, chosen side first, with the other as a fallback. X is the
         // shifted left edge relative to the target. Y is either above the target (tooltip height
         // and twice offset.Y removed) or below it (target height), each moved 7.0 toward the
         // target.
         if (placementMode == System.Windows.Controls.Primitives.PlacementMode.Top)
         {
            return new []
            {
               new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(desiredBounds.X - placementTargetBounds.X, -desiredBounds.Height - offset.Y * 2 + 7.0), System.Windows.Controls.Primitives.PopupPrimaryAxis.None),
               new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(desiredBounds.X - placementTargetBounds.X, placementTargetBounds.Height - 7.0), System.Windows.Controls.Primitives.PopupPrimaryAxis.None)
            };
         }

         return new []
         {
            new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(desiredBounds.X - placementTargetBounds.X, placementTargetBounds.Height - 7.0), System.Windows.Controls.Primitives.PopupPrimaryAxis.None),
            new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(desiredBounds.X - placementTargetBounds.X, -desiredBounds.Height - offset.Y * 2 + 7.0), System.Windows.Controls.Primitives.PopupPrimaryAxis.None)
         };
      }

      private static System.Windows.Controls.Primitives.CustomPopupPlacement[] PlaceCustomHorizontally(Size ttpSize, Size targetSize, Point offset, System.Windows.Controls.ToolTip tip)
      {
         if (tip == null)
            return null;
         
         Rect placementTargetBounds = Visuals.GetElementDesktopBounds(tip.PlacementTarget);
         Rectangle screenBounds = Visuals.GetScreen(tip.PlacementTarget).WorkingArea;

         // Mirrors the vertical case on the other axis: the tooltip is centred vertically on the
         // target and placed to its left, and Y and the pointer ratio are corrected against the
         // screen's bottom and top.
         double targetCenter = placementTargetBounds.Y + 0.5 * targetSize.Height;
         Rect desiredBounds = new Rect(new Point(placementTargetBounds.X - ttpSize.Width, targetCenter - 0.5 * ttpSize.Height), ttpSize);

         DirectBorder db = DependencyTools.FindFirst<DirectBorder>(tip);

         double directPointYRatio = 0.5;

         // Left is kept if the tooltip's left edge stays on screen, otherwise Right. This mode
         // only reaches the border; the returned candidates list left first and right second
         // either way.
         System.Windows.Controls.Primitives.PlacementMode placementMode = (desiredBounds.Left >= screenBounds.Left) ? System.Windows.Controls.Primitives.PlacementMode.Left : System.Windows.Controls.Primitives.PlacementMode.Right;

         if (desiredBounds.Bottom > screenBounds.Bottom)
         {
            double delta = desiredBounds.Bottom - screenBounds.Bottom;
            desiredBounds.Y -= delta;
            directPointYRatio = 0.5 + delta / desiredBounds.Height;
         }
         else if (desiredBounds.Top < screenBounds.Top)
         {
            double delta = screenBounds.Top - desiredBounds.Top;
            desiredBounds.Y += delta;
            directPointYRatio = 0.5 - delta / desiredBounds.Height;
         }

         if (db != null)
         {
            if (db.Ratio != directPointYRatio || db.DirectOrientation != placementMode)
            {
               db.Ratio = directPointYRatio;
               db.DirectOrientation = placementMode;
               db.InvalidateVisual();
            }
         }

         return new []
         {
            new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(-desiredBounds.Width - offset.X * 2 + 7.0, desiredBounds.Y - placementTargetBounds.Y), System.Windows.Controls.Primitives.PopupPrimaryAxis.None),
            new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(placementTargetBounds.Width - 7.0, desiredBounds.Y - placementTargetBounds.Y), System.Windows.Controls.Primitives.PopupPrimaryAxis.None)
         };
      }

      #endregion
   }

}

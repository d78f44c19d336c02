/*
 * Draws a rounded-rectangle frame with a triangular pointer on one side, with one drawing override
 * per side. Each override picks the pointer size through GetLeg and sets Padding so content clears
 * both the frame and the pointer strip. It then paints Background into the body rectangle, which
 * leaves out that strip. Last, it builds one closed path and draws it with BorderBrush as fill and
 * StrokePen as outline. The path's stroked outer outline includes the pointer, and its unstroked
 * inner loop cuts the interior out. The pointer tip sits at FixedFocus when IsFixedFocus is set,
 * otherwise at Ratio times the length of that side.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Prism.Setup.UX.Controls
{
    public class TriangledBorder : DirectBorder
    {
        /// <summary>
        /// Pointer size for non-Interactive borders and for small Interactive ones. It is both how
        /// far the tip sticks out and half the width of the pointer's base.
        /// </summary>
        public const double SmallLeg = 10;
        /// <summary>
        /// Larger pointer size, used only for Interactive borders wider than 85 across the
        /// pointer's side.
        /// </summary>
        public const double BigLeg = 17;

        /// <summary>
        /// Returns the pointer size for one axis. For example, an Interactive border 100 tall gets
        /// 17 from the Horizontal case, and one 80 tall gets 10.
        /// </summary>
        protected double GetLeg(Orientation orientation)
        {
            if (BorderType != BorderTypes.Interactive)
            {
                return SmallLeg;
            }

            switch (orientation)
            {
                case Orientation.Horizontal:
                    // Left and right pointers run along the height, so height decides; a height of
                    // exactly 85 still gives SmallLeg.
                    return (ActualHeight > 85) ? BigLeg : SmallLeg;
                case Orientation.Vertical:
                    // Top and bottom pointers sit on a horizontal edge, so width decides here.
                    return ActualWidth > 85 ? BigLeg : SmallLeg;
            }
            // Any other Orientation value falls back to the small size.
            return SmallLeg;
        }

        /// <summary>
        /// Pointer on the right edge: the tip is at (w, focus) and the base runs from focus - leg
        /// to focus + leg along x = w - leg. The body fills x from 0 to w - leg.
        /// </summary>
        protected override void DrawRight(DrawingContext dc)
        {
            // The frame width and corner radius never drop below 4, whatever BorderWidth is.
            var border = Math.Max(BorderWidth, 4);

            var leg = GetLeg(Orientation.Horizontal);

            // Keeps content three frame widths inside every edge and also out of the pointer
            // strip; with BorderWidth 2 and leg 10 this gives 12, 12, 22, 12.
            Padding = new Thickness(3 * border, 3 * border, leg + 3 * border, 3 * border);
            var w = ActualWidth;
            var h = ActualHeight;
            // Stays 0, so the bottom edge sits at h; every bottom coordinate subtracts it.
            double offset = 0;

            border = Math.Max(BorderWidth, 4);
            // Corner radius of the inner cut-out is a third of the frame width; with border 6 it
            // is 2.
            var borderRev = border / 3;

            // The tip's y position is FixedFocus as an absolute value, otherwise a fraction of the
            // height: h 100 and Ratio 0.5 give 50, so the base spans y 40 to 60. The value is not
            // clamped, so a focus within leg + border of the top or bottom pushes the pointer base
            // into a corner arc.
            var focus = IsFixedFocus ? FixedFocus : h * Ratio;

            // Background is painted only when a BorderBrush is set, with corners matching the
            // outer arcs, and only up to w - leg, so the pointer strip gets no Background.
            if (BorderBrush != null)
            {
                dc.DrawRoundedRectangle(Background, null,
                    new Rect(0, 0, w - leg, h),
                    border, border);
            }

            // One closed figure. The stroked part starts at the tip and runs around the outer
            // outline, turning corners of radius border, back to the tip. The unstroked part steps
            // in by border and traces an inner rounded rectangle the other way round. With
            // PathGeometry's default EvenOdd fill the inner area is a hole, so BorderBrush fills
            // only a frame border wide plus the pointer, and StrokePen outlines only the outer
            // edge.
            var g = new PathGeometry(new[]
            {
                new PathFigure(new Point(w, focus),
                    new PathSegment[]
                        {
                            new LineSegment(new Point(w - leg, focus - leg), true),
                            new LineSegment(new Point(w - leg, border), true),
                            new ArcSegment(new Point(w - leg - border, 0), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(border, 0), true),
                            new ArcSegment(new Point(0, border), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(0, h - border - offset), true),
                            new ArcSegment(new Point(border, h - offset), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(w - leg - border, h - offset), true),
                            new ArcSegment(new Point(w - leg, h - border - offset), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(w - leg, focus + leg), true),
                            new LineSegment(new Point(w, focus), true),

                            new LineSegment(new Point(w - leg - border, focus), false),
                            new LineSegment(new Point(w - leg - border, h - offset - border - borderRev), false),
                            new ArcSegment(new Point(w - leg - border - borderRev, h - offset - border), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(border + borderRev, h - offset - border), false),
                            new ArcSegment(new Point(border, h - offset - border - borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(border, border + borderRev), false),
                            new ArcSegment(new Point(border + borderRev, border), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - border - leg - borderRev, border), false),
                            new ArcSegment(new Point(w - border - leg, border + borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - border - leg, focus), false),
                            new LineSegment(new Point(w, focus), false),
                        }, true)
            });

            // Drawn after the Background, so the frame paints over its rounded edges.
            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }

        /// <summary>
        /// Mirror image of DrawRight: the tip is at (0, focus) and the body spans x from leg to w.
        /// The arc sweep directions flip because the outline is traced the other way round.
        /// </summary>
        protected override void DrawLeft(DrawingContext dc)
        {
            var border = Math.Max(BorderWidth, 4);
            var leg = GetLeg(Orientation.Horizontal);

            // Reserves the pointer strip on the left of the content instead of the right.
            Padding = new Thickness(leg + 3 * border, 3 * border, 3 * border, 3 * border);
            var w = ActualWidth;
            var h = ActualHeight;
            double offset = 0;

            border = Math.Max(BorderWidth, 4);
            var borderRev = border / 3;

            var focus = IsFixedFocus ? FixedFocus : h * Ratio;

            if (BorderBrush != null)
            {
                dc.DrawRoundedRectangle(Background, null,
                    new Rect(leg, 0, w - leg, h),
                    border, border);
            }

            // Same stroked outer outline and unstroked inner cut-out as in DrawRight, with the
            // body shifted right by leg.
            var g = new PathGeometry(new[]
            {
                new PathFigure(new Point(0, focus),
                    new PathSegment[]
                        {
                            new LineSegment(new Point(leg, focus - leg), true),
                            new LineSegment(new Point(leg, border), true),
                            new ArcSegment(new Point(leg + border, 0), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(w - border, 0), true),
                            new ArcSegment(new Point(w, border), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(w, h - border - offset), true),
                            new ArcSegment(new Point(w - border, h - offset), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(leg + border, h - offset), true),
                            new ArcSegment(new Point(leg, h - border - offset), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(leg, focus + leg), true),
                            new LineSegment(new Point(0, focus), true),

                            new LineSegment(new Point(leg + border, focus), false),
                            new LineSegment(new Point(leg + border, h - offset - border - borderRev), false),
                            new ArcSegment(new Point(leg + border + borderRev, h - offset - border), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - border - borderRev, h - offset - border), false),
                            new ArcSegment(new Point(w - border, h - offset - border - borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - border, border + borderRev), false),
                            new ArcSegment(new Point(w - border - borderRev, border), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + border + borderRev, border), false),
                            new ArcSegment(new Point(leg + border, border + borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(leg + border, focus), false),
                            new LineSegment(new Point(0, focus), false),
                        }, true)
            });

            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }

        /// <summary>
        /// Pointer below the body: the body spans y from 0 to h - leg and the tip sits at (focus,
        /// h).
        /// </summary>
        protected override void DrawBottom(DrawingContext dc)
        {
            var border = Math.Max(BorderWidth, 4);
            // The pointer sits on a horizontal edge, so its size is chosen by width.
            var leg = GetLeg(Orientation.Vertical);

            Padding = new Thickness(3 * border, 3 * border, 3 * border, leg + 3 * border);
            var w = ActualWidth;
            var h = ActualHeight;
            double offset = 0;

            border = Math.Max(BorderWidth, 4);
            var borderRev = border / 3;

            // Here focus is an x position. With w 200 and Ratio 0.25 the tip is at x 50, and with
            // leg 17 the base spans x 33 to 67 at y h - 17.
            var focus = IsFixedFocus ? FixedFocus : w * Ratio;

            if (BorderBrush != null)
            {
                dc.DrawRoundedRectangle(Background, null,
                    new Rect(0, 0, w, h - leg),
                    border, border);
            }

            // The outer outline runs from the tip up to the right, around the body and back. The
            // unstroked inner loop starts above the pointer base, inset by border, and runs the
            // other way to leave the interior unfilled.
            var g = new PathGeometry(new[]
            {
                new PathFigure(new Point(focus, h-offset),
                    new PathSegment[]
                        {
                            new LineSegment(new Point(focus + leg, h - offset - leg), true),

                            new LineSegment(new Point(w - border, h - offset - leg), true),
                            new ArcSegment(new Point(w, h - offset - leg - border), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(w, border), true),
                            new ArcSegment(new Point(w - border, 0), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(border, 0), true),
                            new ArcSegment(new Point(0, border), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(0, h - offset - border - leg), true),
                            new ArcSegment(new Point(border, h - offset - leg), new Size(border, border), 0, false, SweepDirection.Counterclockwise, true),

                            new LineSegment(new Point(focus - leg, h - offset - leg), true),
                            new LineSegment(new Point(focus, h - offset), true),

                            new LineSegment(new Point(focus, h - offset - leg - border), false),
                            new LineSegment(new Point(border + borderRev, h - offset - leg - border), false),
                            new ArcSegment(new Point(border, h - offset - leg - border - borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(border, border + borderRev), false),
                            new ArcSegment(new Point(border + borderRev, border), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - border - borderRev, border), false),
                            new ArcSegment(new Point(w - border, border + borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(w - border, h - offset - border - leg - borderRev), false),
                            new ArcSegment(new Point(w - border - borderRev, h - offset - leg - border), new Size(borderRev, borderRev), 0, false, SweepDirection.Clockwise, false),
                            new LineSegment(new Point(focus, h - offset - leg - border), false),
                            new LineSegment(new Point(focus, h - offset), false),
                        }, true)
            });

            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }

        /// <summary>
        /// Mirror image of DrawBottom: the tip is at (focus, 0) and the body spans y from leg to h.
        /// </summary>
        protected override void DrawTop(DrawingContext dc)
        {
            var border = Math.Max(BorderWidth, 4);
            var leg = GetLeg(Orientation.Vertical);

            // Reserves the pointer strip above the content.
            Padding = new Thickness(3 * border, leg + 3 * border, 3 * border, 3 * border);
            var w = ActualWidth;
            var h = ActualHeight;
            double offset = 0;

            border = Math.Max(BorderWidth, 4);
            var borderRev = border / 3;

            // As in DrawBottom, focus is measured along the width.
            var focus = IsFixedFocus ? FixedFocus : w * Ratio;

            if (BorderBrush != null)
            {
                dc.DrawRoundedRectangle(Background, null,
                    new Rect(0, leg, w, h - leg),
                    border, border);
            }

            // The outer outline goes clockwise from the tip around the body. The unstroked inner
            // loop, inset by border below the pointer base, runs counterclockwise so the interior
            // stays unfilled.
            var g = new PathGeometry(new[]
            {
                new PathFigure(new Point(focus, 0),
                    new PathSegment[]
                        {
                            new LineSegment(new Point(focus + leg, leg), true),

                            new LineSegment(new Point(w - border, leg), true),
                            new ArcSegment(new Point(w, leg + border), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(w, h - offset - border), true),
                            new ArcSegment(new Point(w - border, h - offset), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(border, h - offset), true),
                            new ArcSegment(new Point(0, h - offset - border), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(0, leg + border), true),
                            new ArcSegment(new Point(border, leg), new Size(border, border), 0, false, SweepDirection.Clockwise, true),

                            new LineSegment(new Point(focus - leg, leg), true),
                            new LineSegment(new Point(focus, 0), true),

                            new LineSegment(new Point(focus, leg + border), false),
                            new LineSegment(new Point(border + borderRev, leg + border), false),
                            new ArcSegment(new Point(border, leg + border + borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),

                            new LineSegment(new Point(border, h - offset - border - borderRev), false),
                            new ArcSegment(new Point(border + borderRev, h - offset - border), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),
                            new LineSegment(new Point(w - border - borderRev, h - offset - border), false),
                            new ArcSegment(new Point(w - border, h - offset - border - borderRev), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),

                            new LineSegment(new Point(w - border, leg + border + borderRev), false),
                            new ArcSegment(new Point(w - border - borderRev, leg + border), new Size(borderRev, borderRev), 0, false, SweepDirection.Counterclockwise, false),

                            new LineSegment(new Point(focus, leg + border), false),
                            new LineSegment(new Point(focus, 0), false),
                        }, true)
            });

            dc.DrawGeometry(BorderBrush, StrokePen, g);
        }
    }
}

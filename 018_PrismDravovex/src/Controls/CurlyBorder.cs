/*
 * Draws a framed panel whose frame has a curled strip with a bump on one of its four sides, all in
 * device-independent units scaled from one stroke width. Each override follows the same sequence:
 * it sets Padding to make room for the frame, derives stroke_width, coil_offset and the bump
 * position, fills the background, draws the three-sided frame band, draws a bottom shadow line,
 * and finally fills the curled strip. The four overrides are mirror images of each other. They
 * share only the inherited properties they read (BorderWidth, Ratio, Background, BorderBrush,
 * StrokePen, ShadowPen, DirectBrush) and the Padding they write.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Prism.Dravovex.Controls
{
  /// <summary>
  /// Sealed subclass that supplies only the four side-specific drawing overrides. All sizing and
  /// brush properties come from DirectBorder.
  /// </summary>
  public sealed class CurlyBorder : DirectBorder
  {
    /// <summary>
    /// Places the curl along the left edge in the strip x = stroke_width to 2*stroke_width, with
    /// the bump reaching x = 0 at notch_level. The frame band starts at x = 3*stroke_width, so it
    /// meets the curl without overlapping it.
    /// </summary>
    protected override void DrawLeft(DrawingContext dc)
    {
      // stroke_width is never below 4, so every proportion below stays visible even when
      // BorderWidth is 0 or small.
      var stroke_width = Math.Max(BorderWidth, 4);
      // Reserves 5*stroke_width on the curled side and 3*stroke_width elsewhere so content clears
      // both the curl and the frame band. For example, BorderWidth 2 gives stroke_width 4 and
      // Padding 20,12,12,12.
      Padding = new Thickness(5 * stroke_width, 3 * stroke_width, 3 * stroke_width, 3 * stroke_width);

      var width = ActualWidth;
      var height = ActualHeight;
      // offset is 0, so every "height - offset" term here equals the full height.
      var offset = 0.0;
      stroke_width = Math.Max(BorderWidth, 4);
      // coil_offset sets the radius of the small inner-corner arcs and how far the background
      // stays clear of the curled side.
      var coil_offset = stroke_width / 3;
      // Places the bump at Ratio of the height, clamped to [2.5*stroke_width, height -
      // 2.5*stroke_width] so that notch_level ± 1.5*stroke_width stays between the corner arcs.
      // With stroke_width 4 and height 100: Ratio 0.5 gives 50, Ratio 0.01 gives 10, and Ratio 1
      // gives 90. Because Min is applied last, a height under 5*stroke_width (for example 16)
      // gives 16 - 10 = 6, which is below the lower bound.
      var notch_level = Math.Min(height - offset - 2.5 * stroke_width, Math.Max(2.5 * stroke_width, (height - offset) * Ratio));

      if (Background != null)
      {
        // The fill starts past the curl at stroke_width + coil_offset and uses a corner radius of
        // stroke_width, so it does not poke out beyond the rounded frame corners.
        dc.DrawRoundedRectangle(Background, null, new Rect(stroke_width + coil_offset, 0, width - (stroke_width + coil_offset), height - offset), stroke_width, stroke_width);
      }

      // This closed figure is a band stroke_width thick. Its outer edge (top, rounded right
      // corners, bottom) has isStroked true, so StrokePen outlines only that edge. Its inner
      // return path has isStroked false, with coil_offset-rounded corners, and only bounds the
      // BorderBrush fill.
      var path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(3 * stroke_width, 0), new PathSegment[]
            {
              new LineSegment(new Point(width - stroke_width, 0), true),
              new ArcSegment(new Point(width, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, true),
              new LineSegment(new Point(width, height - stroke_width - offset), true),
              new ArcSegment(new Point(width - stroke_width, height - offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, true),
              new LineSegment(new Point(3 * stroke_width, height - offset), true),
              new LineSegment(new Point(3 * stroke_width, height - stroke_width - offset), false),
              new LineSegment(new Point(width - stroke_width - coil_offset, height - stroke_width - offset), false),
              new ArcSegment(new Point(width - stroke_width, height - stroke_width - offset - coil_offset), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width, stroke_width + coil_offset), false),
              new ArcSegment(new Point(width - stroke_width - coil_offset, stroke_width), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(3 * stroke_width, stroke_width), false),
              new LineSegment(new Point(3 * stroke_width, 0), false)            
            }, true)
          });

      // Drawn after the background, so the band covers the background's edge.
      dc.DrawGeometry(BorderBrush, StrokePen, path);

      // A single open, stroked line along y = height under the frame band. It has no fill and
      // serves only as the ShadowPen stroke.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(3 * stroke_width, height), new PathSegment[]
            {
              new LineSegment(new Point(width - stroke_width + coil_offset / 2, height), true),
            }, false)
          });

      dc.DrawGeometry(null, ShadowPen, path);
      
      // Closed outline of the curl. It runs along the outer edge from the top corner down to the
      // bump, then out to x = 0 and back, then to the bottom corner, and returns along the inner
      // edge at x = 2*stroke_width. At the bump, two arcs meet at (stroke_width + coil_offset,
      // notch_level), forming an inward point opposite the outward bump.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(3 * stroke_width, 0), new PathSegment[]
            {
              new LineSegment(new Point(2 * stroke_width, 0), false),
              new ArcSegment(new Point(stroke_width, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(stroke_width, notch_level - 1.5 * stroke_width), false),
              new ArcSegment(new Point(0, notch_level - 0.5 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(0, notch_level + 0.5 * stroke_width), false),
              new ArcSegment(new Point(stroke_width, notch_level + 1.5 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(stroke_width, height - offset - stroke_width), false),
              new ArcSegment(new Point(2 * stroke_width, height - offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(3 * stroke_width, height - offset), false),
              new LineSegment(new Point(3 * stroke_width, height - offset - stroke_width), false),
              new LineSegment(new Point(2 * stroke_width + coil_offset, height - offset - stroke_width), false),
              new ArcSegment(new Point(2 * stroke_width, height - offset - stroke_width - coil_offset), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(2 * stroke_width, notch_level + 1.5 * stroke_width - coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, notch_level), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new ArcSegment(new Point(2 * stroke_width, notch_level - 1.5 * stroke_width + coil_offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(2 * stroke_width, stroke_width + coil_offset), false),
              new ArcSegment(new Point(2 * stroke_width + coil_offset, stroke_width), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(3 * stroke_width, stroke_width), false),
              new LineSegment(new Point(3 * stroke_width, 0), false)   
            }, true)
          });

      // Drawn last with no pen, so the DirectBrush fill sits on top of the background that extends
      // under the curl area between stroke_width + coil_offset and 3*stroke_width.
      dc.DrawGeometry(DirectBrush, null, path);

    }

    /// <summary>
    /// Mirror of DrawLeft across the vertical axis. Each x becomes width - x and each sweep
    /// direction is reversed, so the curl sits in x = width - 2*stroke_width to width -
    /// stroke_width and the bump reaches x = width.
    /// </summary>
    protected override void DrawRight(DrawingContext dc)
    {
      var stroke_width = Math.Max(BorderWidth, 4);
      // The extra 5*stroke_width padding moves to the right side. With stroke_width 4 the result
      // is 12,12,20,12.
      Padding = new Thickness(3 * stroke_width, 3 * stroke_width, 5 * stroke_width, 3 * stroke_width);

      var width = ActualWidth;
      var height = ActualHeight;
      var offset = 0.0;
      stroke_width = Math.Max(BorderWidth, 4);
      var coil_offset = stroke_width / 3;
      // Same clamp as DrawLeft, measured down the height from the top.
      var notch_level = Math.Min(height - offset - 2.5 * stroke_width, Math.Max(2.5 * stroke_width, (height - offset) * Ratio));

      if (Background != null)
      {
        // The fill starts at x = 0 and stops stroke_width + coil_offset short of the right edge,
        // leaving the curled side to the curl.
        dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, width - (stroke_width + coil_offset), height - offset), stroke_width, stroke_width);
      }

      // The frame band now covers the left, top and bottom. Its outer edge is stroked from x =
      // width - 3*stroke_width around to the same x at the bottom, and its inner return path is
      // left unstroked.
      var path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width - 3 * stroke_width, 0), new PathSegment[]
            {
              new LineSegment(new Point(stroke_width, 0), true),
              new ArcSegment(new Point(0, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, true),
              new LineSegment(new Point(0, height - stroke_width - offset), true),
              new ArcSegment(new Point(stroke_width, height - offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, true),
              new LineSegment(new Point(width - 3 * stroke_width, height - offset), true),
              new LineSegment(new Point(width - 3 * stroke_width, height - stroke_width - offset), false),
              new LineSegment(new Point(stroke_width + coil_offset, height - stroke_width - offset), false),
              new ArcSegment(new Point(stroke_width, height - stroke_width - offset - coil_offset), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(stroke_width, stroke_width + coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, stroke_width), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - 3 * stroke_width, stroke_width), false),              
              new LineSegment(new Point(width - 3 * stroke_width, 0), false)
            }, true)
          });

      dc.DrawGeometry(BorderBrush, StrokePen, path);

      // This shadow line uses the same x span as in DrawLeft, from 3*stroke_width to width -
      // stroke_width + coil_offset / 2.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(3 * stroke_width, height), new PathSegment[]
            {
              new LineSegment(new Point(width - stroke_width + coil_offset / 2, height), true),
            }, false)
          });

      dc.DrawGeometry(null, ShadowPen, path);

      // Mirrored curl outline: the outer edge runs down x = width - stroke_width with the bump out
      // to x = width, and the inner edge returns along x = width - 2*stroke_width with the inward
      // point at width - stroke_width - coil_offset.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width - 3 * stroke_width, 0), new PathSegment[]
            {
              new LineSegment(new Point(width - 2 * stroke_width, 0), false),
              new ArcSegment(new Point(width - stroke_width, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - stroke_width, notch_level - 1.5 * stroke_width), false),
              new ArcSegment(new Point(width, notch_level - 0.5 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width, notch_level + 0.5 * stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, notch_level + 1.5 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width, height - offset - stroke_width), false),
              new ArcSegment(new Point(width - 2 * stroke_width, height - offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - 3 * stroke_width, height - offset), false),
              new LineSegment(new Point(width - 3 * stroke_width, height - offset - stroke_width), false),
              new LineSegment(new Point(width - 2 * stroke_width - coil_offset, height - offset - stroke_width), false),
              new ArcSegment(new Point(width - 2 * stroke_width, height - offset - stroke_width - coil_offset), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - 2 * stroke_width, notch_level + 1.5 * stroke_width - coil_offset), false),
              new ArcSegment(new Point(width - stroke_width - coil_offset, notch_level), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new ArcSegment(new Point(width - 2 * stroke_width, notch_level - 1.5 * stroke_width + coil_offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - 2 * stroke_width, stroke_width + coil_offset), false),
              new ArcSegment(new Point(width - 2 * stroke_width - coil_offset, stroke_width), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - 3 * stroke_width, stroke_width), false),
              new LineSegment(new Point(width - 3 * stroke_width, 0), false)            
            }, true)
          });

      // Filled last with no pen so the curl covers the frame and background seams on the right.
      dc.DrawGeometry(DirectBrush, null, path);
    }

    /// <summary>
    /// Rotated version in which the curl runs horizontally in y = stroke_width to 2*stroke_width
    /// and the bump rises to y = 0. The frame band starts at y = 3*stroke_width and covers the
    /// right, bottom and left sides.
    /// </summary>
    protected override void DrawTop(DrawingContext dc)
    {
      var stroke_width = Math.Max(BorderWidth, 4);
      // The top gets 5*stroke_width for the curl, but the bottom gets only 2.5*stroke_width. With
      // stroke_width 4 this is 12,20,12,10.
      Padding = new Thickness(3 * stroke_width, 5 * stroke_width, 3 * stroke_width, 2.5 * stroke_width);

      var width = ActualWidth;
      var height = ActualHeight;
      var offset = 0.0;
      stroke_width = Math.Max(BorderWidth, 4);
      var coil_offset = stroke_width / 3;
      // The bump position is measured along the width with the same clamp: width 200, stroke_width
      // 4 and Ratio 0.25 give 50, and the result always stays between 10 and 190 when the width is
      // at least 20.
      var notch_level = Math.Min(width - 2.5 * stroke_width, Math.Max(2.5 * stroke_width, width * Ratio));

      if (Background != null)
      {
        // The fill starts below the curl at y = stroke_width + coil_offset and runs to the bottom.
        dc.DrawRoundedRectangle(Background, null, new Rect(0, stroke_width + coil_offset, width, height - offset - (stroke_width + coil_offset)), stroke_width, stroke_width);
      }

      // The band's outer edge, from (width, 3*stroke_width) down, across the bottom and up to (0,
      // 3*stroke_width), is stroked. The inner edge at x = stroke_width and width - stroke_width,
      // with coil_offset-rounded bottom corners, is not stroked.
      var path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width, 3 * stroke_width), new PathSegment[]
            {
              new LineSegment(new Point(width, height - offset - stroke_width), true),
              new ArcSegment(new Point(width - stroke_width, height - offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, true),
              new LineSegment(new Point(stroke_width, height - offset), true),
              new ArcSegment(new Point(0, height - offset - stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, true),
              new LineSegment(new Point(0, 3 * stroke_width), true),
              new LineSegment(new Point(stroke_width, 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, height - offset - stroke_width - coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, height - offset - stroke_width), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width - coil_offset, height - offset - stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, height - offset - stroke_width - coil_offset), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width, 3 * stroke_width), false),
              new LineSegment(new Point(width, 3 * stroke_width), false),           
            }, true)
          });

      dc.DrawGeometry(BorderBrush, StrokePen, path);

      // Unlike DrawLeft and DrawRight, this shadow spans nearly the full width, from stroke_width
      // - coil_offset / 2 to width - stroke_width + coil_offset / 2, because the frame band
      // reaches both side edges here.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(stroke_width - coil_offset / 2, height), new PathSegment[]
            {
              new LineSegment(new Point(width - stroke_width + coil_offset / 2, height), true),
            }, false)
          });

      dc.DrawGeometry(null, ShadowPen, path);

      // Curl outline: the outer edge runs along y = stroke_width from the right corner, with the
      // bump rising to y = 0 around notch_level ± 0.5*stroke_width. The inner edge returns along y
      // = 2*stroke_width, with the inward point at (notch_level, stroke_width + coil_offset).
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width, 3 * stroke_width), new PathSegment[]
            {
              new LineSegment(new Point(width, 2 * stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(notch_level + 1.5 * stroke_width, stroke_width), false),
              new ArcSegment(new Point(notch_level + 0.5 * stroke_width, 0), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(notch_level - 0.5 * stroke_width, 0), false),
              new ArcSegment(new Point(notch_level - 1.5 * stroke_width, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(stroke_width, stroke_width), false),
              new ArcSegment(new Point(0, 2 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(0, 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, 2 * stroke_width + coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, 2 * stroke_width), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(notch_level - 1.5 * stroke_width + coil_offset, 2 * stroke_width), false),
              new ArcSegment(new Point(notch_level,  stroke_width + coil_offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new ArcSegment(new Point(notch_level + 1.5 * stroke_width - coil_offset, 2 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width - coil_offset, 2 * stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, 2 * stroke_width + coil_offset), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - stroke_width, 3 * stroke_width), false),              
              new LineSegment(new Point(width, 3 * stroke_width), false)            
            }, true)
          });

      // Painted last and without a pen, so it covers the top of the background fill.
      dc.DrawGeometry(DirectBrush, null, path);
    }

    /// <summary>
    /// Curl along the bottom edge in y = height - 2*stroke_width to height - stroke_width, with the
    /// bump reaching y = height. The frame band covers the left, top and right down to height -
    /// 3*stroke_width. This variant uses no offset variable and draws no shadow line.
    /// </summary>
    protected override void DrawBottom(DrawingContext dc)
    {
      var stroke_width = Math.Max(BorderWidth, 4);
      // The bottom reserve is 4*stroke_width rather than the 5*stroke_width used on the curled
      // side of the other variants, and the top reserve is 2.5*stroke_width. With stroke_width 4
      // this is 12,10,12,16.
      Padding = new Thickness(3 * stroke_width, 2.5 * stroke_width, 3 * stroke_width, 4 * stroke_width);
      
      var width = ActualWidth;
      var height = ActualHeight;
      stroke_width = Math.Max(BorderWidth, 4);
      var coil_offset = stroke_width / 3;
      // Same clamp as DrawTop: notch_level lies in [2.5*stroke_width, width - 2.5*stroke_width]
      // unless the width is under 5*stroke_width, in which case width - 2.5*stroke_width wins and
      // can go negative.
      var notch_level = Math.Min(width - 2.5 * stroke_width, Math.Max(2.5 * stroke_width, width * Ratio));

      if (Background != null)
      {
        // The fill covers the top part of the control and stops stroke_width + coil_offset above
        // the bottom, so it ends at the curl.
        dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, width, height - (stroke_width + coil_offset)), stroke_width, stroke_width);
      }

      // Upside-down version of the DrawTop band. It is stroked along the outer right, top and left
      // edges, with rounded top corners. The inner edge at y = stroke_width returns unstroked,
      // with coil_offset-rounded corners.
      var path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width, height - 3 * stroke_width), new PathSegment[]
            {
              new LineSegment(new Point(width, stroke_width), true),
              new ArcSegment(new Point(width - stroke_width, 0), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, true),
              new LineSegment(new Point(stroke_width, 0), true),
              new ArcSegment(new Point(0, stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, true),
              new LineSegment(new Point(0, height - 3 * stroke_width), true),
              new LineSegment(new Point(stroke_width, height - 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, stroke_width + coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, stroke_width), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - stroke_width - coil_offset, stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, stroke_width + coil_offset), new Size(coil_offset * 2, coil_offset * 2), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - stroke_width, height - 3 * stroke_width), false),
              new LineSegment(new Point(width, height - 3 * stroke_width), false),              
            }, true)
          });

      dc.DrawGeometry(BorderBrush, StrokePen, path);

      // The Math.Min/Math.Max calls keep the bump's x coordinates inside [0, width]. These clamps
      // take effect only when notch_level ± 1.5*stroke_width would leave the control, which can
      // happen when the width is below 5*stroke_width. The centre point at notch_level itself is
      // not clamped.
      path = new PathGeometry(
          new[] { 
            new PathFigure(new Point(width, height - 3 * stroke_width), new PathSegment[]
            {
              new LineSegment(new Point(width, height - 2 * stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, height - stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(Math.Min(notch_level + 1.5 * stroke_width, width), height - stroke_width), false),
              new ArcSegment(new Point(Math.Min(notch_level + 0.5 * stroke_width, width), height), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(Math.Max(notch_level - 0.5 * stroke_width, 0), height), false),
              new ArcSegment(new Point(Math.Max(notch_level - 1.5 * stroke_width, 0), height - stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(stroke_width, height - stroke_width), false),
              new ArcSegment(new Point(0, height - 2 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(0, height - 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, height - 3 * stroke_width), false),
              new LineSegment(new Point(stroke_width, height - 2 * stroke_width - coil_offset), false),
              new ArcSegment(new Point(stroke_width + coil_offset, height - 2 * stroke_width), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(Math.Max(notch_level - 1.5 * stroke_width + coil_offset, 0), height - 2 * stroke_width), false),
              new ArcSegment(new Point(notch_level,  height - stroke_width - coil_offset), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new ArcSegment(new Point(Math.Min(notch_level + 1.5 * stroke_width - coil_offset, width), height - 2 * stroke_width), new Size(stroke_width, stroke_width), 0, false, SweepDirection.Clockwise, false),
              new LineSegment(new Point(width - stroke_width - coil_offset, height - 2 * stroke_width), false),
              new ArcSegment(new Point(width - stroke_width, height - 2 * stroke_width - coil_offset), new Size(coil_offset, coil_offset), 0, false, SweepDirection.Counterclockwise, false),
              new LineSegment(new Point(width - stroke_width, height - 3 * stroke_width), false),              
              new LineSegment(new Point(width, height - 3 * stroke_width), false)            
            }, true)
          });

      // Fills the curl last with no pen, so it overlays the bottom end of the background.
      dc.DrawGeometry(DirectBrush, null, path);
    }
  }
}

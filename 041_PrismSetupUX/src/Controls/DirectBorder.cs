// Copy of 018_PrismDravovex/src/Controls/DirectBorder.cs (Prism.Dravovex.Controls.DirectBorder), the base of TriangledBorder:
// WixUX (layer 2) cannot reference Prism.Dravovex (layer 6), and the installer UI ships on its own.
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Media = System.Windows.Media;

#endregion

namespace Prism.Setup.UX.Controls
{
    /// <summary>
    /// Border with rounded outer corners and an inset inner outline; every orientation currently
    /// draws the same shape.
    /// </summary>
    public class DirectBorder : Border
    {
        /// <summary>
        /// Kind of border set through BorderType; BorderTypeProperty has no metadata, so an unset
        /// border reads Interactive, the value 0.
        /// </summary>
        public enum BorderTypes
        {
            Interactive,
            Informative,
            Successive,
            Alertive
        };

        /// <summary>
        /// Pen widths: ShadeWidth is used for ShadowPen and StrokeWidth for StrokePen, in
        /// device-independent units.
        /// </summary>
        public const double ShadeWidth = 0;
        public const double StrokeWidth = 1;

        /// <summary>
        /// Widths below MinBorderWidth are raised to it when drawing.
        /// </summary>
        public const double DefaultBorderWidth = 4;
        /// <summary>
        /// A BorderWidth of 2 is drawn as 4, while a BorderWidth of 6 stays 6.
        /// </summary>
        public const double MinBorderWidth = 4;

        /// <summary>
        /// Defaults to Left, so a border with no orientation set is drawn by DrawRight through
        /// OnRender.
        /// </summary>
        public static readonly DependencyProperty DirectOrientationProperty = DependencyProperty.Register("DirectOrientation",
                                                                                                          typeof(System.Windows.Controls.Primitives.PlacementMode),
                                                                                                          typeof(DirectBorder),
                                                                                                          new PropertyMetadata(
                                                                                                              System.Windows.Controls.Primitives.PlacementMode.
                                                                                                                  Left));

        public static readonly DependencyProperty BorderTypeProperty = DependencyProperty.Register("BorderType",
                                                                                                   typeof(BorderTypes),
                                                                                                   typeof(DirectBorder));

        /// <summary>
        /// The brush properties have no metadata: they default to null and have no AffectsRender
        /// flag, so changing only a brush does not ask for a new render.
        /// </summary>
        public static readonly DependencyProperty DirectBrushProperty = DependencyProperty.Register("DirectBrush",
                                                                                                         typeof(System.Windows.Media.Brush),
                                                                                                         typeof(DirectBorder));

        public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush",
                                                                                                         typeof(System.Windows.Media.Brush),
                                                                                                         typeof(DirectBorder));

        public static readonly DependencyProperty ShadowBrushProperty = DependencyProperty.Register("ShadowBrush",
                                                                                                         typeof(System.Windows.Media.Brush),
                                                                                                         typeof(DirectBorder));

        /// <summary>
        /// Defaults to 0.5 with no AffectsRender flag, so a change waits for the next render.
        /// </summary>
        public static readonly DependencyProperty RatioProperty = DependencyProperty.Register("Ratio",
                                                                         typeof(double),
                                                                         typeof(DirectBorder),
                                                                         new PropertyMetadata(0.5));

        // IsFixedFocus / FixedFocus: used by WixUX's TriangledBorder to place the pointer at a fixed
        // distance along its side instead of at Ratio of the side.
        public static readonly DependencyProperty IsFixedFocusProperty = DependencyProperty.Register("IsFixedFocus",
            typeof(bool), typeof(DirectBorder), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Unlike the other properties, IsFixedFocus and FixedFocus have AffectsRender, so setting
        /// either one invalidates the visual and OnRender runs again.
        /// </summary>
        public static readonly DependencyProperty FixedFocusProperty = DependencyProperty.Register("FixedFocus",
            typeof(double), typeof(DirectBorder), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsFixedFocus
        {
            get { return (bool)GetValue(IsFixedFocusProperty); }
            set { SetValue(IsFixedFocusProperty, value); }
        }

        public double FixedFocus
        {
            get { return (double)GetValue(FixedFocusProperty); }
            set { SetValue(FixedFocusProperty, value); }
        }

        /// <summary>
        /// Defaults to DefaultBorderWidth, which equals MinBorderWidth, so by default the ring is 4
        /// wide.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth",
                                                                         typeof(double),
                                                                         typeof(DirectBorder),
                                                                         new PropertyMetadata(DefaultBorderWidth));

        /// <summary>
        /// Pen caches that StrokePen and ShadowPen fill on first use; each instance has its own.
        /// </summary>
        private Pen _strokePen;
        private Pen _shadowPen;

        /// <summary>
        /// Created on first read and frozen; a later change to StrokeBrush does not replace the
        /// cached pen.
        /// </summary>
        public Pen StrokePen
        {
            get
            {
                // While StrokeBrush is null nothing is cached and null is returned, so a brush set
                // later is still picked up on the next read.
                if (_strokePen == null && StrokeBrush != null)
                {
                    _strokePen = new Pen(StrokeBrush, StrokeWidth);
                    // A frozen pen can no longer change and can be shared across threads, so WPF
                    // does not have to track it for changes.
                    _strokePen.Freeze();
                }

                return _strokePen;
            }
        }

        /// <summary>
        /// Cached on first read as well; built with ShadeWidth, which is zero.
        /// </summary>
        public Pen ShadowPen
        {
            get
            {
                // Same rule as StrokePen: a null brush returns null and caches nothing.
                if (_shadowPen == null && ShadowBrush != null)
                {
                    _shadowPen = new Pen(ShadowBrush, ShadeWidth);
                    _shadowPen.Freeze();
                }

                return _shadowPen;
            }
        }

        public Brush DirectBrush
        {
            get { return (Brush)GetValue(DirectBrushProperty); }
            set { SetValue(DirectBrushProperty, value); }
        }

        public Brush StrokeBrush
        {
            get { return (Brush)GetValue(StrokeBrushProperty); }
            set { SetValue(StrokeBrushProperty, value); }
        }
        public Brush ShadowBrush
        {
            get { return (Brush)GetValue(ShadowBrushProperty); }
            set { SetValue(ShadowBrushProperty, value); }
        }

        public System.Windows.Controls.Primitives.PlacementMode DirectOrientation
        {
            get { return (System.Windows.Controls.Primitives.PlacementMode)GetValue(DirectOrientationProperty); }
            set { SetValue(DirectOrientationProperty, value); }
        }

        public BorderTypes BorderType
        {
            get { return (BorderTypes)GetValue(BorderTypeProperty); }
            set { SetValue(BorderTypeProperty, value); }
        }

        public double Ratio
        {
            get { return (double)GetValue(RatioProperty); }
            set { SetValue(RatioProperty, value); }
        }

        /// <summary>
        /// The property keeps values below MinBorderWidth as set; only the drawing raises them.
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        /// <summary>
        /// Draws the plain border: a background fill, then a ring of width ew around all four sides
        /// with rounded corners, filled with BorderBrush. Only the outer segments of the path are
        /// stroked; the connector and inner segments are not. PathGeometry's default EvenOdd fill
        /// leaves the area inside the inner outline unfilled, so BorderBrush paints only the ring
        /// and StrokePen outlines only the outside edge.
        /// </summary>
        protected void DrawUndirected(DrawingContext dc)
        {
            // Padding is three border widths so content clears the inner outline, e.g. width 4
            // gives padding 12.
            double borderWidth = Math.Max(BorderWidth, MinBorderWidth);
            // Setting Padding here, during rendering, can set off a new layout pass.
            Padding = new Thickness(3 * borderWidth);

            // ActualWidth and ActualHeight come from the last layout pass and are 0 before the
            // first one.
            double w = ActualWidth;
            double h = ActualHeight;

            // br offsets every bottom coordinate; at 0 the outer bottom edge lies on h.
            const double br = 0;
            // Example with w 100, h 40 and ew 4: the outer outline runs from (0,20) up to (0,4),
            // arcs to (4,0), runs across to (96,0), arcs to (100,4), runs down to (100,36), arcs
            // to (96,40), runs across to (4,40), arcs to (0,36) and returns to (0,20). The inner
            // outline is inset by 4, with corners of radius about 1.33.
            double ew = Math.Max(BorderWidth, MinBorderWidth);
            // Inner corner radius is a third of the edge width, e.g. 4 gives about 1.33.
            double er = ew / 3;

            // The background fill is drawn only when BorderBrush is set.
            if (BorderBrush != null )
            {
                // The fill covers the whole control, with corner radius er, under the ring drawn
                // next; a null Background fills nothing.
                dc.DrawRoundedRectangle(Background, null, new Rect(0, 0, w, h), er, er);
            }

            // One figure starting at the middle of the left edge traces the outer outline
            // clockwise, then steps in by ew and traces the inner outline counter-clockwise.
            PathGeometry pg = new PathGeometry(new PathFigure[] { 

                    // Border

                    new PathFigure( new System.Windows.Point(0,h/2), new PathSegment[]{
                        new LineSegment(new Point(0,ew),true),
                        new ArcSegment(new Point(ew,0), new Size(ew,ew), 0, false, SweepDirection.Clockwise, true),
                        new LineSegment(new Point(w-ew,0),true),
                        new ArcSegment(new Point(w,ew), new Size(ew,ew), 0, false, SweepDirection.Clockwise, true),
                        new LineSegment(new Point(w,h-ew-br),true),
                        new ArcSegment(new Point(w-ew,h-br), new Size(ew,ew), 0, false, SweepDirection.Clockwise, true),
                        new LineSegment(new Point(ew,h-br),true),
                        new ArcSegment(new Point(0,h-ew-br), new Size(ew,ew), 0, false, SweepDirection.Clockwise, true),
                        new LineSegment(new Point(0,h/2),true),

                        // Connector

                        new LineSegment(new Point(ew,h/2), false),
                        new LineSegment(new Point(ew,h-br-ew-er), false),
                        new ArcSegment(new Point(ew+er, h-br-ew), new Size(er,er), 0, false, SweepDirection.Counterclockwise, false),
                        new LineSegment(new Point(w-ew-er,h-br-ew), false),
                        new ArcSegment(new Point(w-ew,h-br-ew-er), new Size(er,er), 0, false, SweepDirection.Counterclockwise, false),
                        new LineSegment(new Point(w-ew,ew+er), false),
                        new ArcSegment(new Point(w-ew-er,ew), new Size(er,er), 0, false, SweepDirection.Counterclockwise, false),
                        new LineSegment(new Point(ew+er,ew), false),
                        new ArcSegment(new Point(ew,ew+er), new Size(er,er), 0, false, SweepDirection.Counterclockwise, false),
                        new LineSegment(new Point(ew,h/2), false),
                        new LineSegment(new Point(0,h/2), false)
                    }, true)});

            // The geometry is filled with BorderBrush; the stroke is skipped while StrokeBrush is
            // null.
            dc.DrawGeometry(BorderBrush, StrokePen, pg);
        }

        /// <summary>
        /// Overrides draw a shape for one side; each base version draws the plain border, so a
        /// subclass that overrides only some sides keeps the plain shape for the others.
        /// </summary>
        protected virtual void DrawLeft(DrawingContext dc)
        {
            DrawUndirected(dc);
        }

        protected virtual void DrawRight(DrawingContext dc)
        {
            DrawUndirected(dc);
        }

        protected virtual void DrawTop(DrawingContext dc)
        {
            DrawUndirected(dc);
        }

        protected virtual void DrawBottom(DrawingContext dc)
        {
            DrawUndirected(dc);
        }

        /// <summary>
        /// base.OnRender is not called, so Border's own background and BorderThickness drawing is
        /// replaced by what the Draw methods draw.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // The side drawn is the opposite of the placement, e.g. Left draws the right side and
            // Custom is treated like Top.
            switch (DirectOrientation)
            {
                case System.Windows.Controls.Primitives.PlacementMode.Top: 
                case System.Windows.Controls.Primitives.PlacementMode.Custom: 
                    DrawBottom(dc);
                    break;
                case System.Windows.Controls.Primitives.PlacementMode.Bottom: 
                    DrawTop(dc);
                    break;
                case System.Windows.Controls.Primitives.PlacementMode.Right:
                    DrawLeft(dc);
                    break;
                case System.Windows.Controls.Primitives.PlacementMode.Left: 
                    DrawRight(dc);
                    break;
                // The remaining modes, such as Mouse, Center or Absolute, draw the plain border
                // directly.
                default:
                    DrawUndirected(dc);
                    break;
            }
        }
    }
}

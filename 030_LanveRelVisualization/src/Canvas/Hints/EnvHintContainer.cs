/*
 * Hosts a single EnvHint on the canvas and draws it over a cached background bitmap, a rounded
 * gradient panel with an offset drop shadow, at an adjustable opacity. Setting Hint swaps the
 * child, gives the container the hint's size, can stretch it to the canvas width, and asks the
 * EnvCanvas to repaint the hint. The background is rendered lazily by Draw and thrown away
 * whenever the size or the opacity changes. Visible registers or unregisters the container with
 * the timeline and forwards shown and hidden events to the hint. Draw, the Hint swap and size
 * changes all lock on the instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.AES;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Timeline;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Hints
{
    public class EnvHintContainer : GraphicElementContainer
    {
        /// <summary>
        /// Pixel offset of the shadow: the body fills (w-2)x(h-2) at the origin and the shadow is a
        /// similar rounded shape shifted 2 pixels right and down. CanvasWorldLocation also uses it.
        /// </summary>
        protected const int _ShadowMargin = 2;

        Rectangle _bounds;

        /// <summary>
        /// The single hosted hint; while it is null, Draw paints nothing at all.
        /// </summary>
        EnvHint _content;
        protected Image _hintImage;

        /// <summary>
        /// Cached rendering of shadow, body and border; null means the next Draw must rebuild it.
        /// </summary>
        Image _background;
        /// <summary>
        /// Alpha multiplier used only for the background in Draw. It starts at 0, so the background
        /// stays fully transparent until Opacity is set.
        /// </summary>
        float _opacity;

        /// <summary>
        /// A fresh GUID string is passed to the base as the identifier. The element starts hidden,
        /// through the Visible override below.
        /// </summary>
        public EnvHintContainer(EnvCanvas host)
            : base(host, Guid.NewGuid().ToString())
        {
            Visible = false;
        }
        /// <summary>
        /// Disposes the cached bitmap and clears the reference so that the next Draw renders it
        /// again.
        /// </summary>
        void ClearBackgroundImage()
        {
            if (_background == null)
                return;

            _background.Dispose();
            _background = null;
        }
        /// <summary>
        /// Builds a new background at the current size in three layers (shadow fringe, gradient
        /// body, gradient border) and replaces any earlier bitmap. A zero width or height leaves
        /// _background null.
        /// </summary>
        void RenderBackgroundImage()
        {
            int w = this.Width;
            int h = this.Height;

            if (_background != null)
            {
                _background.Dispose();
                _background = null;
            }

            if (w == 0 || h == 0)
                return;

            Bitmap bmp = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CompositingMode = CompositingMode.SourceOver;
                g.PixelOffsetMode = Canvas.CanvasPixelOffsetMode;
                g.SmoothingMode = SmoothingMode.None;
                g.TextRenderingHint = Canvas.CanvasTextRenderingHint;

                g.Clear(Color.Transparent);
                // A one-pixel-wide rectangle with a 90 degree angle gives a vertical gradient. It
                // reaches one pixel beyond the bitmap at the top and the bottom, so both edge rows
                // fall inside the brush.
                Rectangle brushRect = new Rectangle(0, -1, 1, h + 2);

                // The union followed by the xor with the body path leaves the shadow minus the
                // body, (S ∪ B) xor B = S \ B. Only the fringe showing to the right of and below
                // the body gets filled.
                using (GraphicsPath shadowPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(_ShadowMargin, _ShadowMargin, w - _ShadowMargin, h - _ShadowMargin), 6))
                {
                    using (Region shadowRegion = new Region(shadowPath))
                    {
                        using (GraphicsPath nonShadowPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(0, 0, w - _ShadowMargin, h - _ShadowMargin), 4))
                        {

                            shadowRegion.Union(nonShadowPath);
                            shadowRegion.Xor(nonShadowPath);
                        }


                        using (LinearGradientBrush colorizer = new LinearGradientBrush(brushRect, Color.White, Color.White, 90.0f))
                        {
                            ColorBlend blend = new ColorBlend();

                            blend.Colors = new Color[]
                            {
                                Color.FromArgb(50, CColors.ControlDarkDark),
                                Color.FromArgb(100, CColors.ControlDarkDark),
                                CColors.ControlDarkDark,
                                CColors.ControlDarkDark
                            };
                            // Fixed-pixel stops make the shadow faint over the top 6 pixels and
                            // solid from 10 pixels down. For h=50 they are 0, 0.12, 0.2, 1; for
                            // h=8 the cap gives 0, 0.75, 1, 1.
                            blend.Positions = new float[] { 0f, Math.Min(1f, 6f / h), Math.Min(1f, 10f / h), 1f };
                            colorizer.InterpolationColors = blend;
                            g.FillRegion(colorizer, shadowRegion);
                        }
                    }
                }

                // The body uses the same rounded shape as the border, radius 4, filled with a
                // five-stop theme gradient. For h=40 the stops sit at 0, 0.15, 0.25, 0.3 and 1.
                using (GraphicsPath visibleRegion = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(0, 0, w - _ShadowMargin, h - _ShadowMargin), 4))
                {
                    using (LinearGradientBrush colorizer = new LinearGradientBrush(brushRect, Color.White, Color.White, 90.0f))
                    {
                        ColorBlend blend = new ColorBlend();

                        blend.Colors = new Color[]
                        {
                            Color.FromArgb(100, ThemedColors.Office2007SelectedGroupColors[0]),
                            Color.FromArgb(200, ThemedColors.Office2007SelectedGroupColors[0]),
                            ThemedColors.Office2007SelectedGroupColors[1],
                            ThemedColors.Office2007SelectedGroupColors[2],
                            ThemedColors.Office2007SelectedGroupColors[3],
                        };
                        // Positions must be ascending and fall within 0..1. For a height under 12
                        // pixels, the fixed-pixel stops are capped at 1 so GDI+ accepts the blend.
                        blend.Positions = new float[] { 0f, Math.Min(1f, 6f / h), Math.Min(1f, 10f / h), Math.Min(1f, 12f / h), 1f };
                        colorizer.InterpolationColors = blend;
                        g.FillPath(colorizer, visibleRegion);
                    }

                    // The outline is stroked with a width-1 pen. Its brush fades from
                    // half-transparent ControlDark at the top to opaque ControlDark from 10 pixels
                    // down, matching the shadow's vertical profile.
                    using (GraphicsPath lightBorderPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(0, 0, w - _ShadowMargin, h - _ShadowMargin), 4))
                    {
                        using (LinearGradientBrush lightPenColorizer = new LinearGradientBrush(brushRect, Color.White, Color.White, 90.0f))
                        {
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = new Color[]
                            {
                                Color.FromArgb(50, CColors.ControlDark),
                                Color.FromArgb(100, CColors.ControlDark),
                                CColors.ControlDark,
                                CColors.ControlDark,
                             };

                            blend.Positions = new float[] { 0.0f, Math.Min(1f, 6f / h), Math.Min(1f, 10f / h), 1f };
                            lightPenColorizer.InterpolationColors = blend;

                            using (Pen lightPen = new Pen(lightPenColorizer))
                                g.DrawPath(lightPen, lightBorderPath);
                        }
                    }
                }
            }

            // The bitmap is assigned only after its Graphics has been disposed.
            _background = bmp;
        }
        /// <summary>
        /// Captures the current look through Draw into a bitmap that becomes the BitmapAnimation's,
        /// then slides it from Location down by its own height (End is X, Bottom) while fading it
        /// from 1 to 0 over 17 frames. No horizontal function is set, so X never changes. A zero
        /// size starts nothing.
        /// </summary>
        internal void AnimateOutOnLoad()
        {
            if (Width == 0 || Height == 0)
                return;

            Bitmap bmp = new Bitmap(Width, Height);
            lock (this)
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Draw(g);
            }

            BitmapAnimation anim = new BitmapAnimation(bmp, Canvas);
            anim.Start = Location;
            anim.End = new Point(X, Bottom);
            anim.OpacityEnd = 0.0f;
            anim.OpacityFunction = new Timeline.Functions.sqrt_sin0to90();
            anim.VerticalFunction = new Timeline.Functions.sin0to90();

            anim.TotalFrames = 17;
            Canvas.Timeline.AddElement(anim, anim);
        }

        public void FitToCanvasWidth()
        {
            if (Canvas == null)
                return;

            // Leaves the hint's X inset free on both sides; for example, client width 800 and
            // inset 10 give a width of 780.
            Width = Canvas.CustomClientSize.Width - (Canvas._EnvHintLocation.X * 2);
        }

        /// <summary>
        /// Converts from screen to canvas-client coordinates, then subtracts the container's Left
        /// and Top. With the container at (100, 50), a client point of (130, 60) gives (30, 10).
        /// </summary>
        public Point PointToHint(Point screenCoordsPoint)
        {
            var canvasCoords = Canvas.PointToClient(screenCoordsPoint);

            return new Point(canvasCoords.X - Left, canvasCoords.Y - Top);
        }

        public EnvHint Hint
        {
            get { return _content; }
            // The old hint is told it is hidden, then removed and detached from the canvas. The
            // new one is placed at the origin, added, attached, and sets the container size, and
            // FitToHost then widens it to the canvas. The EnvCanvas repaint request runs outside
            // the lock and also runs when the value is null.
            internal set
            {
                lock (this)
                {
                    if (_content != null)
                    {
                        _content.HandleHidden();
                        Remove(_content);

                        if (_content != null)
                            _content.SetCanvas(null);
                    }

                    _content = value;

                    if (value != null)
                    {
                        value.Location = Point.Empty;
                        Add(value);

                        value.SetCanvas(Canvas);
                        Size = value.Size;

                        if (value.FitToHost)
                        {
                            FitToCanvasWidth();
                        }
                    }
                }

                (this.Canvas as EnvCanvas).InvalidateEnvHint();

            }
        }
        /// <summary>
        /// Discards the cached background so that the next Draw rebuilds it. Draw applies the value
        /// as the alpha scale: 1 is opaque and 0 is invisible.
        /// </summary>
        public float Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                ClearBackgroundImage();
            }
        }
        /// <summary>
        /// Hides the base member. It returns null when Canvas is null or is not an EnvCanvas.
        /// </summary>
        public new Prism.Runtime.AES.Host.Environment Env
        {
            get
            {
                EnvCanvas canvas = Canvas as EnvCanvas;
                if (canvas == null)
                    return null;

                return canvas.Environment;
            }
        }
        /// <summary>
        /// Adds an invalidation rectangle that starts at absolute (0,0) and is 8 pixels larger than
        /// the container in each dimension, enough to take in the 2-pixel shadow. It is converted
        /// to canvas coordinates first.
        /// </summary>
        public override void HandleTimelineTick(TimelineArgs args)
        {
            if (Canvas == null)
                return;


            args.AppendInvalidationRectangle(Canvas.ConvertAbsoluteToCanvas(new Rectangle(0, 0, Width + 8, Height + 8)));
        }

        /// <summary>
        /// Left empty: all painting goes through Draw(Graphics).
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {

        }
        /// <summary>
        /// The element's path is the plain local rectangle, not the rounded shape. The previous
        /// path is disposed and its bounds are cached in oPathBounds.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();

            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);

            oPathBounds = oGraphicsPath.GetBounds();
        }

        /// <summary>
        /// Order matters: render the background if needed, paint it with the opacity matrix, then
        /// paint the hint on top at full opacity. If no background can be made (zero size), the
        /// hint is not drawn either.
        /// </summary>
        public void Draw(Graphics g)
        {
            lock (this)
            {
                if (g == null)
                    return;

                if (_content == null)
                    return;

                if (_background == null)
                {
                    RenderBackgroundImage();
                }

                if (_background == null)
                    return;
                using (ImageAttributes attrs = new ImageAttributes())
                {
                    // A new ColorMatrix is the identity; setting Matrix33 scales only alpha, so
                    // opacity 0.5 turns a pixel alpha of 200 into 100.
                    ColorMatrix m = new ColorMatrix();
                    m.Matrix00 = 1.0f;
                    m.Matrix11 = 1.0f;
                    m.Matrix22 = 1.0f;
                    m.Matrix33 = _opacity;
                    attrs.SetColorMatrix(m);

                    Rectangle rect = new Rectangle(Point.Empty, _background.Size);
                    g.DrawImage(_background, rect, 0, 0, _background.Width, _background.Height, GraphicsUnit.Pixel, attrs);
                }

                // The hint is drawn through an ExtendedGraphics covering the container's local
                // rectangle, without the opacity attributes.
                _content.Draw(ExtendedGraphics.CreateForScreen(g, LocalRectangle, null));
            }
        }

        /// <summary>
        /// Showing registers the container with the timeline and calls HandleShown on the hint;
        /// hiding unregisters it and calls HandleHidden. The constructor runs the hiding branch.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;

                if (value)
                {
                    RegisterTimeline(null);

                    if (_content != null)
                        _content.HandleShown();
                }
                else
                {
                    UnRegisterTimeline();

                    if (_content != null)
                        _content.HandleHidden();
                }
            }
        }
        
        /// <summary>
        /// Returns the absolute point (2,2), the shadow margin converted to canvas coordinates, or
        /// Point.Empty when there is no canvas.
        /// </summary>
        public override Point CanvasWorldLocation
        {
            get
            {
                if (Canvas == null)
                    return Point.Empty;

                return Canvas.ConvertAbsoluteToCanvas(_ShadowMargin, _ShadowMargin);
            }
        }
        
        /// <summary>
        /// A second call returns at once. Otherwise the base is disposed first, then the cached
        /// background and _hintImage are released.
        /// </summary>
        public override void Dispose()
        {
            if (this.Disposed)
                return;

            base.Dispose();

            if (_background != null)
            {
                _background.Dispose();
                _background = null;
            }

            if (_hintImage != null)
            {
                _hintImage.Dispose();
                _hintImage = null;
            }
        }
        /// <summary>
        /// A resize to the same size is ignored. Otherwise the background, which has its dimensions
        /// baked in, is discarded and the hint is resized to match.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            if (e.NewSize == e.PreviousSize)
                return;

            lock (this)
            {
                ClearBackgroundImage();

                if (this.Hint != null)
                {
                    this.Hint.Size = e.NewSize;
                }
            }
        }
        /// <summary>
        /// Converts the cursor's screen position to hint coordinates and forwards a single-click
        /// MouseDown only when it lies within 0..Width and 0..Height, edges included.
        /// </summary>
        void _mouseHook_MouseDown(object sender, Prism.Runtime.Common.MouseHookEventArgs e)
        {
            Point p = PointToHint(Cursor.Position);
            if (p.Y >= 0 && p.Y <= this.Height && p.X >= 0 && p.X <= this.Width)
            {
                this.TriggerMouseDown(new MouseEventArgs(e.Button, 1, p.X, p.Y, 0));
            }
        }
        /// <summary>
        /// Does nothing without a hint; otherwise it forwards moves inside the same inclusive
        /// bounds, with the currently pressed buttons and zero clicks.
        /// </summary>
        void _mouseHook_MouseMove(object sender, Prism.Runtime.Common.MouseHookEventArgs e)
        {
            if (this.Hint == null)
                return;

            Point p = PointToHint(Cursor.Position);
            if (p.Y >= 0 && p.Y <= this.Height && p.X >= 0 && p.X <= this.Width)
            {
                this.TriggerMouseMove(new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0));
            }
        }
    }
}

/*
 * Paints themed UI pieces with GDI+: gradient fills, beveled lines, rounded and clipped
 * rectangles, check boxes, expansion indicators, combo arrows and shadows, and adds small helpers
 * for measuring text, loading bitmaps and capturing a window into an image. The static constructor
 * builds one shared set of pens, gradient brushes and paths, and the drawing methods reuse that
 * set, so every caller works with the same objects; Dispose releases part of it. Many draw methods
 * place cached geometry by cloning the Graphics transform, translating to the target point,
 * drawing at the origin and then restoring the saved transform. Rounded shapes come from
 * GetRoundRectangle, which the fill methods create and dispose themselves, and colors come from
 * CColors, ThemedColors, CPens and CBrushes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

using Prodige.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace Prism.Runtime.Common.Drawing
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CommonDrawingFunctions
    {
        #region Constants
        /// <summary>
        /// Height in pixels of the large dark and light beavel gradient brushes.
        /// FillBottomWithDarkBeavel fills this many rows at the bottom of a rectangle, and
        /// FillTopWithLightBeavel fills four rows fewer.
        /// </summary>
        public const int BeavelHeight = 16;
        /// <summary>
        /// Height of the small beavel brushes built in InitBeavelsRelated and used by
        /// FillBottomWithSmallDarkBeavel.
        /// </summary>
        internal const int SmallBeavelHeight = 8;
        public const int ExpansionSize = 8;
        /// <summary>
        /// Width of the combo arrow, whose points span x 0 to 6. It also sets the width of the
        /// relocation bar brush rectangle and the arrow's offset from the right edge in
        /// DrawSimpleComboArrow.
        /// </summary>
        private const int _simpleArrowWidth = 6;
        #endregion Constants

        #region Local variables
        /// <summary>
        /// Set by Dispose so that a second call returns at once instead of disposing the same
        /// objects again.
        /// </summary>
        private static bool _disposed = false;
        /// <summary>
        /// Single shared picture used by DrawTriangularDropDown, which overwrites its
        /// transformation, border color and mouse-over state on every call before rendering.
        /// </summary>
        public static TriangleDropdownPicture _triangularddPicture = null;
        public static TriangularPicture _triangularPicture = null;

        /// <summary>
        /// Built in InitListRelocationBarRelated, used by DrawListRelocationBar and released by
        /// Dispose.
        /// </summary>
        private static Pen oListRelocationBarPen = null;
        private static Pen oXPLineLightPen = null;
        private static Pen oXPLineDarkPen = null;
        private static Pen oVistaLineLightPen = null;
        private static Pen oVistaLineDarkPen = null;
        private static LinearGradientBrush oDarkBeavel = null;
        private static LinearGradientBrush oLightBeavel = null;
        private static LinearGradientBrush oSmallDarkBeavel = null;
        private static LinearGradientBrush oSmallLightBeavel = null;
        /// <summary>
        /// Outline pen for the expansion indicator in its normal state. cMouseOverExpansion below
        /// is a slightly darker gray used while the mouse is over it.
        /// </summary>
        private static Pen cExpansion = new Pen(Color.FromArgb(108, 107, 105), 1f);
        private static Pen cMouseOverExpansion = new Pen(Color.FromArgb(82, 81, 79), 1f);
        /// <summary>
        /// Check box outline pens: the darker one is used while the mouse is over the box or
        /// pressed on it, the other one at rest.
        /// </summary>
        private static Pen cControlDarkDark = new Pen(CColors.ControlDarkDark, 1.0f);
        private static Pen cControlDark = new Pen(CColors.ControlDark, 1.0f);
        /// <summary>
        /// Rounded 8x8 outline of the expansion indicator, built once in InitExpansionRelated and
        /// cloned for the shadow on each draw.
        /// </summary>
        private static GraphicsPath oExpPath = null;
        private static LinearGradientBrush oExpBrush = null;

        /// <summary>
        /// Static field initializers run before the static constructor body, so this size is
        /// already set when InitCheckBoxRelated derives the box path and check mark points from it.
        /// Assigning a new size later does not rebuild those shapes.
        /// </summary>
        public static Size CheckBoxSize = new Size(12, 12);
        protected static Point[] cCheckMarkPoints = null;
        internal static GraphicsPath cCheckBoxPath = null;
        protected static LinearGradientBrush cCheckBoxMask = null;
        protected static Pen cCheckMarkPen = null;
        protected static SolidBrush cCheckBoxMouseOverBrush = null;
        /// <summary>
        /// Pens used by FillRectangleWithXPPanel: an outer border, an inner light border, and the
        /// dark and light (2 px wide) shadow strokes along the right and bottom edges.
        /// </summary>
        public static Pen cBorderPen = new Pen(CColors.XPPanelBorderColor, 1.0f);
        public static Pen cLightBorderPen = new Pen(CColors.XPPanelLightColor, 1.0f);
        public static Pen cShadowDarkPen = new Pen(CColors.XPPanelShadowDarkColor, 1.0f);
        public static Pen cShadowLightPen = new Pen(CColors.XPPanelShadowLightColor, 2.0f);
        /// <summary>
        /// End colors of the vertical gradient in FillControlPanel, where the caller's alpha is
        /// applied to both.
        /// </summary>
        public static Color cControlPanelLightColor = Color.FromArgb(252, 252, 254);
        public static Color cControlPanelDarkColor = Color.FromArgb(242, 243, 238);

        /// <summary>
        /// Small V-shaped curves drawn by DrawSimpleComboArrow: the combo arrow points down, the
        /// dropped arrow is its mirror image pointing up.
        /// </summary>
        private static GraphicsPath _simpleComboArrow;
        private static GraphicsPath _simpleDroppedArrow;
        #endregion Local variables

        #region Constructor
        /// <summary>
        /// Runs once before the class is first used. The Init methods fill the shared brushes, pens
        /// and paths that the draw methods read without null checks, so those calls must come
        /// before any drawing.
        /// </summary>
        static CommonDrawingFunctions()
        {
            InitListRelocationBarRelated();
            InitCheckBoxRelated();
            InitExpansionRelated();
            InitBeavelsRelated();
            _triangularPicture = new TriangularPicture();
            _triangularddPicture = new TriangleDropdownPicture();
            oXPLineDarkPen = CPens.GetPen(0f, Color.FromArgb(216, 210, 189));
            oXPLineLightPen = CPens.GetPen(0f, Color.White);
            oVistaLineDarkPen = CPens.GetPen(0f, Color.Silver);
            oVistaLineLightPen = CPens.GetPen(0f, Color.White);
            // Three points, 6 px wide and 3 px tall, joined by a cardinal curve with tension 0.4,
            // which softens the tip of the arrow instead of leaving a sharp corner.
            Point[] points = new Point[3] { new Point(0, 0), new Point(3, 3), new Point(6, 0) };
            _simpleComboArrow = new GraphicsPath();
            _simpleComboArrow.AddCurve(points, 0.4f);
            points = new Point[3] { new Point(0, 3), new Point(3, 0), new Point(6, 3) };
            _simpleDroppedArrow = new GraphicsPath();
            _simpleDroppedArrow.AddCurve(points, 0.4f);
        }

        /// <summary>
        /// Protected, so code outside the class hierarchy cannot create an instance, while derived
        /// classes can still inherit the protected static helpers.
        /// </summary>
        protected CommonDrawingFunctions()
        {
        }
        #endregion Constructor

        #region GetMinDistance
        /// <summary>
        /// Distance from point to rectangle
        /// </summary>
        /// <param name="rec">rectangle</param>
        /// <param name="x">point x</param>
        /// <param name="y">point y</param>
        /// <returns>distance from point to rectangle</returns>
        public static int GetMinDistance(Rectangle rec, int x, int y)
        {
            // Points inside the rectangle are at distance zero. Rectangle.Contains excludes the
            // Right and Bottom edges, but a point lying on those edges still gets 0 from the axis
            // checks below.
            if (rec.Contains(x, y))
            {
                return 0;
            }
            #region alpha
            // Horizontal gap to the nearest vertical side, or 0 when x lies within the rectangle's
            // horizontal span.
            Int32 alpha = 0;
            if (x < rec.X)
            {
                alpha = rec.X - x;
            }
            else if (x > rec.Right)
            {
                alpha = x - rec.Right;
            }
            else
            {
                alpha = 0;
            }
            #endregion alpha

            #region beta
            // Vertical gap to the nearest horizontal side, computed the same way as the horizontal
            // one.
            Int32 beta = 0;
            if (y < rec.Y)
            {
                beta = rec.Y - y;
            }
            else if (y > rec.Bottom)
            {
                beta = y - rec.Bottom;
            }
            else
            {
                beta = 0;
            }
            #endregion beta

            // Euclidean distance rounded to the nearest integer. For rectangle (10,10,20,20),
            // whose Right and Bottom are 30, the point (33,34) gives alpha 3 and beta 4, so
            // sqrt(9+16) = 5.
            return (Int32)Math.Round(Math.Sqrt(Math.Pow(alpha, 2) + Math.Pow(beta, 2)));
        }

        /// <summary>
        /// Distance from point to rectangle
        /// </summary>
        /// <param name="rec">rectangle</param>
        /// <param name="p">point</param>
        /// <returns>distance from point to rectangle</returns>
        public static int GetMinDistance(Rectangle rec, Point p)
        {
            // Convenience overload that unpacks the point and defers to the coordinate version.
            return GetMinDistance(rec, p.X, p.Y);
        }
        #endregion GetMinDistance

        #region Dispose
        /// <summary>
        /// Dispose of unmanaged resources
        /// </summary>
        public static void Dispose()
        {
            if (_disposed == true)
            {
                return;
            }
            if (oVistaLineDarkPen != null)
            {
                oVistaLineDarkPen.Dispose();
                oVistaLineDarkPen = null;
            }
            if (oVistaLineLightPen != null)
            {
                oVistaLineLightPen.Dispose();
                oVistaLineLightPen = null;
            }
            if (oXPLineDarkPen != null)
            {
                oXPLineDarkPen.Dispose();
                oXPLineDarkPen = null;
            }
            if (oXPLineLightPen != null)
            {
                oXPLineLightPen.Dispose();
                oXPLineLightPen = null;
            }
            if (oDarkBeavel != null)
            {
                oDarkBeavel.Dispose();
                oDarkBeavel = null;
            }
            if (oExpBrush != null)
            {
                oExpBrush.Dispose();
                oExpBrush = null;
            }
            if (oExpPath != null)
            {
                oExpPath.Dispose();
                oExpPath = null;
            }
            if (oLightBeavel != null)
            {
                oLightBeavel.Dispose();
                oLightBeavel = null;
            }
            if (oListRelocationBarPen != null)
            {
                oListRelocationBarPen.Dispose();
                oListRelocationBarPen = null;
            }
            if (oSmallDarkBeavel != null)
            {
                oSmallDarkBeavel.Dispose();
                oSmallDarkBeavel = null;
            }
            if (oSmallLightBeavel != null)
            {
                oSmallLightBeavel.Dispose();
                oSmallLightBeavel = null;
            }
            _disposed = true;
        }
        #endregion Dispose

        #region Clipped Round Rectangle
        #region Clipped rectangle
        /// <summary>
        /// Draw clipped rectangle
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="color">Color of the path</param>
        /// <param name="bounds">The retangle bounds</param>
        /// <param name="clipRec">The visible part of the rectangle</param>
        public static void DrawClippedRectangle(Graphics g, Color color, Rectangle bounds, Rectangle clipRec)
        {
            // A diameter of 0 with no rounded corners draws only the straight edges that fall
            // inside the clip rectangle.
            DrawClippedRoundRectangle(g, color, bounds, clipRec, 0, Corners.None);
        }

        /// <summary>
        /// Draw clipped rectangle
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="p">Pen of the path</param>
        /// <param name="bounds">The retangle bounds</param>
        /// <param name="clipRec">The visible part of the rectangle</param>
        public static void DrawClippedRectangle(Graphics g, Pen p, Rectangle bounds, Rectangle clipRec)
        {
            DrawClippedRoundRectangle(g, p, bounds, clipRec, 0, Corners.None);
        }
        #endregion Clipped rectangle

        #region DrawClippedRoundRectangle
        /// <summary>
        /// Draw clipped round rectangle
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="color">Color of the path</param>
        /// <param name="bounds">The retangle bounds</param>
        /// <param name="clipRec">The visible part of the rectangle</param>
        /// <param name="cornerDiameter">Corner diameter of the rounded rectangle</param>
        public static void DrawClippedRoundRectangle(Graphics g, Color color, Rectangle bounds, Rectangle clipRec, Int32 cornerDiameter)
        {
            // The three- and four-argument variants pass Corners.All, so every visible corner is
            // rounded.
            DrawClippedRoundRectangle(g, CPens.GetPen(0f, color), bounds, clipRec, cornerDiameter, Corners.All);
        }

        /// <summary>
        /// Draw clipped round rectangle
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="p">Pen of the path</param>
        /// <param name="bounds">The retangle bounds</param>
        /// <param name="clipRec">The visible part of the rectangle</param>
        /// <param name="cornerDiameter">Corner diameter of the rounded rectangle</param>
        public static void DrawClippedRoundRectangle(Graphics g, Pen p, Rectangle bounds, Rectangle clipRec, Int32 cornerDiameter)
        {
            DrawClippedRoundRectangle(g, p, bounds, clipRec, cornerDiameter, Corners.All);
        }

        /// <summary>
        /// Draw clipped round rectangle
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="color">Color of the path</param>
        /// <param name="bounds">The retangle bounds</param>
        /// <param name="clipRec">The visible part of the rectangle</param>
        /// <param name="cornerDiameter">Corner diameter of the rounded rectangle</param>
        /// <param name="corners">Corners to round</param>
        public static void DrawClippedRoundRectangle(Graphics g, Color color, Rectangle bounds, Rectangle clipRec, Int32 cornerDiameter, Corners corners)
        {
            DrawClippedRoundRectangle(g, CPens.GetPen(0f, color), bounds, clipRec, cornerDiameter, corners);
        }

        /// <summary>
        /// Outlines the part of a rounded rectangle that lies inside clipRec, drawing an edge only
        /// when the clip rectangle reaches over it. Null Graphics or pen and a negative diameter
        /// are rejected, and a zero-sized bounds or clip rectangle draws nothing.
        /// </summary>
        public static void DrawClippedRoundRectangle(Graphics g, Pen p, Rectangle bounds, Rectangle clipRec, Int32 cornerDiameter, Corners corners)
        {
            PrismNullArgumentException.VerifyNotNull(g, "g");
            PrismNullArgumentException.VerifyNotNull(p, "p");
            if (cornerDiameter < 0)
            {
                throw new ArgumentException("Diameter must be a non-negative number");
            }
            if (bounds.Width == 0 || bounds.Height == 0 || clipRec.Width == 0 || clipRec.Height == 0)
            {
                return;
            }

            // An edge is drawn only if the clip rectangle starts at or before that edge and does
            // not end before it. For bounds with Y=10 and clipRec spanning Y 5 to 20, the top edge
            // is drawn; with clipRec spanning Y 12 to 20 it is not.
            Boolean drawTop = clipRec.Y <= bounds.Y && !(clipRec.Bottom < bounds.Y);
            Boolean drawLeft = clipRec.X <= bounds.X && !(clipRec.Right < bounds.X);
            Boolean drawRight = clipRec.X <= bounds.Right && !(clipRec.Right < bounds.Right);
            Boolean drawBottom = clipRec.Y <= bounds.Bottom && !(clipRec.Bottom < bounds.Bottom);

            // The visible extent is the intersection of the bounds and the clip rectangle, and
            // every line and arc below is placed on these limits.
            Int32 top = Math.Max(bounds.Y, clipRec.Y);
            Int32 bottom = Math.Min(bounds.Bottom, clipRec.Bottom);
            Int32 left = Math.Max(bounds.X, clipRec.X);
            Int32 right = Math.Min(bounds.Right, clipRec.Right);

            // Integer half of the diameter, so a diameter of 1 yields 0 and no arcs are drawn.
            // With a diameter of 6 each rounded corner shortens its two adjacent straight edges by
            // 3 px.
            Int32 cornerDistance = cornerDiameter / 2;

            // How far each corner's arc eats into the straight edges. These stay 0 unless an arc
            // is actually drawn at that corner, so an unrounded or clipped corner keeps
            // full-length lines.
            Int32 leftTopCornerEdge = 0;
            Int32 rightTopCornerEdge = 0;
            Int32 leftBottomCornerEdge = 0;
            Int32 rightBottomCornerEdge = 0;

            // The sides are drawn before the top and bottom because drawing a side's arcs sets the
            // corner offsets that the horizontal lines later use to stop short of those arcs.
            if (drawRight)
            {
                if (cornerDistance > 0)
                {
                    if ((corners & Corners.TopRight) != Corners.None)
                    {
                        if (drawTop)
                        {
                            // A top-right quarter arc from 270 to 360 degrees in a diameter-sized
                            // square whose top-right corner sits at (right, top).
                            g.DrawArc(p, right - cornerDiameter, top, cornerDiameter, cornerDiameter, 270, 90);
                            rightTopCornerEdge = cornerDistance;
                        }
                    }
                    if ((corners & Corners.BottomRight) != Corners.None)
                    {
                        if (drawBottom)
                        {
                            g.DrawArc(p, right - cornerDiameter, bottom - cornerDiameter, cornerDiameter, cornerDiameter, 0, 90);
                            rightBottomCornerEdge = cornerDistance;
                        }
                    }
                }
                // Right side, shortened at each end by any corner arc drawn above.
                g.DrawLine(p, right, top + rightTopCornerEdge, right, bottom - rightBottomCornerEdge);
            }
            if (drawLeft)
            {
                if (cornerDistance > 0)
                {
                    if ((corners & Corners.TopLeft) != Corners.None)
                    {
                        if (drawTop)
                        {
                            // Top-left quarter arc from 180 to 270 degrees, anchored at (left,
                            // top).
                            g.DrawArc(p, left, top, cornerDiameter, cornerDiameter, 180, 90);
                            leftTopCornerEdge = cornerDistance;
                        }
                    }
                    if ((corners & Corners.BottomLeft) != Corners.None)
                    {
                        if (drawBottom)
                        {
                            g.DrawArc(p, left, bottom - cornerDiameter, cornerDiameter, cornerDiameter, 90, 90);
                            leftBottomCornerEdge = cornerDistance;
                        }
                    }
                }
                g.DrawLine(p, left, top + leftTopCornerEdge, left, bottom - leftBottomCornerEdge);
            }
            if (drawBottom)
            {
                // Bottom and top lines run between the left and right corner offsets, so for
                // diameter 6 with every corner rounded they start 3 px in from each side.
                g.DrawLine(p, left + leftBottomCornerEdge, bottom, right - rightBottomCornerEdge, bottom);
            }
            if (drawTop)
            {
                g.DrawLine(p, left + leftTopCornerEdge, top, right - rightTopCornerEdge, top);
            }
        }
        #endregion DrawClippedRoundRectangle
        #endregion Clipped Round Rectangle

        #region DrawGradientUnderline
        /// <summary>
        /// Draw underline
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="x">Starting x cordinate</param>
        /// <param name="y">y cordinate of the label</param>
        /// <param name="x2">Ending x cordinate</param>
        public static void DrawGradientUnderline(Graphics g, Int32 x, Int32 y, Int32 x2)
        {
            if (g == null)
            {
                // Checks g for null by way of Exceptions.NullReference before any drawing.
                Exceptions.NullReference("g");
            }
            // Draws four 1-pixel rows from y down to y+3 in the theme button border color, with
            // alpha 45, 120, 56 and 30. The second row is the most opaque, so the underline fades
            // both above and below it.
            using (Pen p = new Pen(Color.FromArgb(45, ThemedColors.XPButtonBorder), 1.0f))
            {
                g.DrawLine(p, x, y, x2, y);
                y++; p.Color = Color.FromArgb(120, ThemedColors.XPButtonBorder);
                g.DrawLine(p, x, y, x2, y);
                y++; p.Color = Color.FromArgb(56, ThemedColors.XPButtonBorder);
                g.DrawLine(p, x, y, x2, y);
                y++; p.Color = Color.FromArgb(30, ThemedColors.XPButtonBorder);
                g.DrawLine(p, x, y, x2, y);
            }
        }
        #endregion DrawGradientUnderline

        #region TriangularDropDown
        /// <summary>
        /// Draw triangular drop down
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="topLeft">Top left corner</param>
        public static void DrawTriangularDropDown(Graphics g, Point topLeft, Boolean mouseOver)
        {
            DrawTriangularDropDown(g, topLeft, CColors.XPPanelBorderColor, mouseOver);
        }

        /// <summary>
        /// Draw triangular drop down
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="topLeft">Top left corner</param>
        public static void DrawTriangularDropDown(Graphics g, Point topLeft, Color borderColor, Boolean mouseOver)
        {
            // Checks g for null by way of Exceptions.NullReference before any drawing.
            if (g == null)
            {
                Exceptions.NullReference("g");
            }
            // The transform is cloned and restored at the end, so the caller's Graphics comes back
            // unchanged after the translation.
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(topLeft.X, topLeft.Y);
            // The picture keeps its own transformation, so it is reset and then given the full
            // current Graphics transform, which now includes the offset to topLeft. Skipping the
            // reset would stack this call's transform on the previous one.
            _triangularddPicture.ResetTransformation();
            _triangularddPicture.TransformBy(new FMatrix(g.Transform));
            // The picture is shared, so both properties are set on every call; otherwise the color
            // and hover state from the previous caller would carry over.
            _triangularddPicture.BorderColor = borderColor;
            _triangularddPicture.MouseOverState = mouseOver;
            _triangularddPicture.RenderTo(g);
            g.Transform = m;
        }

        /// <summary>
        /// Draw triangular picture
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="topLeft">Top left corner</param>
        public static void DrawTriangular(Graphics g, Point topLeft)
        {
            if (g == null)
            {
                Exceptions.NullReference("g");
            }
            // Same save, translate, render and restore sequence as the drop-down variant, but for
            // the shared triangular picture, which has no color or hover state to set.
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(topLeft.X, topLeft.Y);
            _triangularPicture.ResetTransformation();
            _triangularPicture.TransformBy(new FMatrix(g.Transform));
            _triangularPicture.RenderTo(g);
            g.Transform = m;
        }
        #endregion TriangularDropDown

        #region ListRelocationBar
        /// <summary>
        /// Builds a 2 px pen whose brush is a vertical gradient over a 2-pixel-tall band starting
        /// at y=0: light blue at the top, deeper blue at 42%, black at the bottom. Round anchor
        /// caps give the bar rounded ends.
        /// </summary>
        protected static void InitListRelocationBarRelated()
        {
            LinearGradientBrush br = new LinearGradientBrush(new Rectangle(0, 0, _simpleArrowWidth, 2), Color.White, Color.White, 90f);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[] { Color.FromArgb(174, 192, 217), Color.FromArgb(40, 101, 151), Color.Black };
            cb.Positions = new float[] { 0.0f, 0.42f, 1f };
            br.InterpolationColors = cb;
            oListRelocationBarPen = new Pen(br, 2f);
            oListRelocationBarPen.StartCap = LineCap.RoundAnchor;
            oListRelocationBarPen.EndCap = LineCap.RoundAnchor;
            oListRelocationBarPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
        }

        /// <summary>
        /// Draw the fancy single element image relocation bar
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="x">x-location</param>
        /// <param name="y">y-location</param>
        /// <param name="width">Width</param>
        public static void DrawListRelocationBar(Graphics g, Int32 x, Int32 y, Int32 width)
        {
            // The pen's gradient is fixed at y 0 to 2, so the line is drawn at the origin after
            // translating to (x, y); drawing at y directly would sample whatever part of the
            // gradient lay at that height.
            Matrix oldTransform = g.Transform.Clone();
            g.TranslateTransform(x, y);
            g.DrawLine(oListRelocationBarPen, 0, 0, width, 0);
            g.Transform = oldTransform;
        }
        #endregion ListRelocationBar

        #region DrawBeaveledPath
        #region DrawPath
        /// <summary>
        /// Draw path
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="path">Path to draw</param>
        /// <param name="c1">First color</param>
        /// <param name="c2">Second color</param>
        public static void DrawPath(Graphics g, GraphicsPath path, Color c1, Color c2)
        {
            // Vertical gradient sized to the path's bounds, moved up 2 px and made 3 px taller so
            // that the 2 px stroke, which reaches past the bounds, still falls inside the gradient
            // band. The width is set to 1 because a 90-degree gradient varies only with y.
            RectangleF r = path.GetBounds();
            r.Y -= 2f;
            r.Height += 3f;
            r.Width = 1f;
            using (LinearGradientBrush br = new LinearGradientBrush(r, c1, c2, 90f))
            {
                // Bell-shaped blend with focus and scale 1, which peaks at c2 at the bottom of the
                // band and fades toward c1 above it.
                br.SetSigmaBellShape(1f, 1f);
                using (Pen p = new Pen(br, 2f))
                {
                    g.DrawPath(p, path);
                }
            }
        }
        #endregion DrawPath

        #region DrawBeaveledPath
        /// <summary>
        /// Draw path with Prism style beavel
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="path">path to draw</param>
        public static void DrawBeaveledPath(Graphics g, GraphicsPath path)
        {
            // Strokes the path with semi-transparent white (alpha 100) blending into a brown-gray
            // at alpha 50.
            DrawPath(g, path, Color.FromArgb(100, 255, 255, 255), Color.FromArgb(50, 120, 104, 83));
        }
        #endregion DrawBeaveledPath
        #endregion DrawBeaveledPath

        #region FillTransparentBeavel
        public static void FillTransparentBeavel(Graphics g, GraphicsPath path)
        {
            // Fills rather than strokes, with half the alpha of DrawBeaveledPath's colors (50
            // white, 25 brown-gray).
            FillPath(g, path, Color.FromArgb(50, 255, 255, 255), Color.FromArgb(25, 114, 104, 83));
        }
        #endregion FillTransparentBeavel

        #region FillPath
        public static void FillPath(Graphics g, GraphicsPath path, Color c1, Color c2)
        {
            // Unlike DrawPath, the gradient covers exactly the path's bounds because a fill does
            // not reach past them; width 1 is enough for a vertical gradient.
            RectangleF r = path.GetBounds();
            r.Width = 1f;
            using (LinearGradientBrush br = new LinearGradientBrush(r, c1, c2, 90f))
            {
                br.SetSigmaBellShape(1f, 1f);
                g.FillPath(br, path);
            }
        }
        #endregion FillPath

        #region Draw beaveled xp line
        /// <summary>
        /// 3d dark on left and top, steel on right and bottom
        /// </summary>
        public static Color Dark3dPenColor
        {
            get
            {
                // Chooses by the current theme: Blue gives (223,229,254), Black and Silver share
                // (250,250,254). Any other theme gives Color.Empty, whose alpha is 0, so lines
                // drawn with it do not show.
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Blue:
                        return Color.FromArgb(223, 229, 254);
                    case ThemeColor.Black:
                    case ThemeColor.Silver:
                        return Color.FromArgb(250, 250, 254);
                    default:
                        return Color.Empty;
                }
            }
        }
        /// <summary>
        /// 3d dark on left and top, steel on right and bottom
        /// </summary>
        public static Color Light3dPenColor
        {
            get
            {
                // Blue gives (59,102,160), Black and Silver share (163,163,182), and any other
                // theme gives the fully transparent Color.Empty.
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Blue:
                        return Color.FromArgb(59, 102, 160);
                    case ThemeColor.Black:
                    case ThemeColor.Silver:
                        return Color.FromArgb(163, 163, 182);
                    default:
                        return Color.Empty;
                }
            }
        }
        /// <summary>
        /// Draw outter, 2px beaveled rectangle with dark on left and right, light on bottom and right
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="rec">Rectangle</param>
        public static void DrawHighlightedRectangle(Graphics g, Rectangle rec)
        {
            // Draws two nested outlines. The outer one uses Light3dPenColor, then the rectangle
            // shrinks by 1 px on every side, so (0,0,10,10) becomes (1,1,8,8) for the inner one in
            // Dark3dPenColor.
            g.DrawRectangle(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), rec);
            rec.X += 1; rec.Y += 1;
            rec.Width -= 2; rec.Height -= 2;
            g.DrawRectangle(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), rec);
        }
        /// <summary>
        /// Draw 3D horiztonal line with light on top
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="p1">Starting point</param>
        /// <param name="p2">Ending point</param>
        public static void DrawHorizontal3dLineWithLightOnTop(Graphics g, Point p1, Point p2)
        {
            // Two adjacent rows: Light3dPenColor on the given row, Dark3dPenColor one pixel below.
            // The points are passed by value, so moving them here does not affect the caller.
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), p1, p2);
            p1.Y += 1; p2.Y += 1;
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), p1, p2);
        }
        /// <summary>
        /// Draw 3D horiztonal line with light on top
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="x1">X</param>
        /// <param name="x2">X2</param>
        /// <param name="y">Top starting point</param>
        public static void DrawHorizontal3dLineWithLightOnTop(Graphics g, Int32 x1, Int32 x2, Int32 y)
        {
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), x1, y, x2, y);
            y++;
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), x1, y, x2, y);
        }

        /// <summary>
        /// Same two-row pattern as the other overloads, with caller-supplied colors and pens
        /// requested at width 1 instead of 0.
        /// </summary>
        public static void DrawHorizontal3dLineWithLightOnTop(Graphics g, Color light, Color dark, Int32 x1, Int32 x2, Int32 y)
        {
            Pen lightpen = CPens.GetPen(1f, light);
            Pen darkpen = CPens.GetPen(1f, dark);
            g.DrawLine(lightpen, x1, y, x2, y);
            y++;
            g.DrawLine(darkpen, x1, y, x2, y);
        }

        public static void DrawVertical3dLineWithDarkOnRight(Graphics g, Int32 x, Int32 y1, Int32 y2)
        {
            // Vertical version: the Light3dPenColor column at x, the Dark3dPenColor column at x+1.
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), x, y1, x, y2);
            x++;
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), x, y1, x, y2);
        }
        /// <summary>
        /// Draw 3D horiztonal line with dark on top
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="x1">X</param>
        /// <param name="x2">X2</param>
        /// <param name="y">Top starting point</param>
        public static void DrawHorizontal3dLineWithDarkOnTop(Graphics g, Int32 x1, Int32 x2, Int32 y)
        {
            // Reverse order of the light-on-top version: the Dark3dPenColor row at y, the
            // Light3dPenColor row at y+1.
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), x1, y, x2, y);
            y++;
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), x1, y, x2, y);
        }

        /// <summary>
        /// Draws the XP beavel line
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="x1">X1</param>
        /// <param name="x2">X2</param>
        /// <param name="y">Y</param>
        public static void DrawHorizontalXPLine(Graphics g, Int32 x1, Int32 x2, Int32 y)
        {
            // A tan row at y over a white row at y+1, using the pens built in the static
            // constructor.
            g.DrawLine(oXPLineDarkPen, x1, y, x2, y);
            y++;
            g.DrawLine(oXPLineLightPen, x1, y, x2, y);
        }

        /// <summary>
        /// Draws the Vista beavel line
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="x1">X1</param>
        /// <param name="x2">X2</param>
        /// <param name="y">Y</param>
        public static void DrawHorizontalVistaLine(Graphics g, Int32 x1, Int32 x2, Int32 y)
        {
            // Silver row at y, white row at y+1.
            g.DrawLine(oVistaLineDarkPen, x1, y, x2, y);
            y++;
            g.DrawLine(oVistaLineLightPen, x1, y, x2, y);
        }
        /// <summary>
        /// Draw 3D horiztonal line with dark on top
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="p1">Starting point</param>
        /// <param name="p2">Ending point</param>
        public static void DrawHorizontal3dLineWithDarkOnTop(Graphics g, Point p1, Point p2)
        {
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Dark3dPenColor), p1, p2);
            p1.Y += 1; p2.Y += 1;
            g.DrawLine(CPens.GetPen(0f, CommonDrawingFunctions.Light3dPenColor), p1, p2);
        }
        #endregion Draw beaveled xp line

        #region FillBottomWithBeavel
        #region Init
        protected static void InitBeavelsRelated()
        {
            // Dark brushes are 2 px wide vertical gradients starting at y=0. They stay transparent
            // for the top 40%, darken to black at alpha 50 by 90%, and fade back out by the bottom
            // edge.
            oDarkBeavel = new LinearGradientBrush(new Rectangle(0, 0, 2, BeavelHeight), Color.White, Color.White, 90f);
            oSmallDarkBeavel = new LinearGradientBrush(new Rectangle(0, 0, 2, SmallBeavelHeight), Color.White, Color.White, 90f);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[] { Color.Transparent, Color.Transparent, Color.FromArgb(20, Color.Black), Color.FromArgb(50, Color.Black), Color.FromArgb(15, Color.Black), Color.Transparent };
            cb.Positions = new float[] { 0f, 0.4f, 0.65f, 0.9f, 0.95f, 1f };
            oDarkBeavel.InterpolationColors = cb;
            oSmallDarkBeavel.InterpolationColors = cb;
            // Light brushes run the other way: white at alpha 80 at the top, 100 at 5%, falling to
            // 15 at 40% and fully transparent from 55% down. The large and small brushes share
            // each blend and differ only in height.
            oLightBeavel = new LinearGradientBrush(new Rectangle(0, 0, 2, BeavelHeight), Color.White, Color.White, 90f);
            oSmallLightBeavel = new LinearGradientBrush(new Rectangle(0, 0, 2, SmallBeavelHeight), Color.White, Color.White, 90f);
            cb.Colors = new Color[] { Color.FromArgb(80, Color.White), Color.FromArgb(100, Color.White), Color.FromArgb(15, Color.White), Color.Transparent, Color.Transparent };
            cb.Positions = new float[] { 0f, 0.05f, 0.40f, 0.55f, 1f };
            oLightBeavel.InterpolationColors = cb;
            oSmallLightBeavel.InterpolationColors = cb;
        }
        #endregion Init

        /// <summary>
        /// Fill rectangle proportion of height from bottom with dark beavel
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="rec">Rectangle to fill</param>
        public static void FillBottomWithDarkBeavel(Graphics g, Rectangle rec)
        {
            // The dark brush's gradient is anchored at y 0 to BeavelHeight, so the fill is drawn
            // at the origin after translating to the bottom band of rec. For rec (5,20,100,50) the
            // band covers y 54 to 70. A rec shorter than 16 px gets a band that starts above
            // rec.Y.
            Rectangle r = new Rectangle(0, 0, rec.Width, BeavelHeight);
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(rec.X, rec.Bottom - BeavelHeight);
            g.FillRectangle(oDarkBeavel, r);
            g.Transform = m;
        }
        public static void FillBottomWithSmallDarkBeavel(Graphics g, Rectangle rec)
        {
            // Same as FillBottomWithDarkBeavel, but over the bottom 8 rows using the small brush.
            Rectangle r = new Rectangle(0, 0, rec.Width, SmallBeavelHeight);
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(rec.X, rec.Bottom - SmallBeavelHeight);
            g.FillRectangle(oSmallDarkBeavel, r);
            g.Transform = m;
        }

        /// <summary>
        /// Fill rectangle proportion of height from top with light beavel
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="rec">Rectangle to fill</param>
        public static void FillTopWithLightBeavel(Graphics g, Rectangle rec)
        {
            // Fills the top BeavelHeight - 4 = 12 rows of rec. There is no translation here, so
            // the brush gradient stays anchored at the current origin rather than at rec.Y.
            Rectangle r = new Rectangle(rec.X, rec.Y, rec.Width, BeavelHeight - 4);
            g.FillRectangle(oLightBeavel, r);
        }
        /// <summary>
        /// Fill path with light beavel
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="path">Path</param>
        public static void FillTopWithLightBeavel(Graphics g, GraphicsPath path)
        {
            // Fills the whole path with the light brush, whose gradient stays anchored at the
            // current origin.
            g.FillPath(oLightBeavel, path);
        }
        #endregion FillTopWithLitgBeavel

        #region Expansion indicator
        #region Init Expansion
        private static void InitExpansionRelated()
        {
            // Vertical fill for the indicator, from opaque white at the top to a light steel blue
            // at alpha 100 at the bottom, over a 12x12 area.
            oExpBrush = new LinearGradientBrush(new Rectangle(0, 0, 12, 12), Color.FromArgb(255, Color.White), Color.FromArgb(100, Color.FromArgb(150, 180, 200)), 90f, false);
            oExpPath = new GraphicsPath();
            // Builds an 8x8 rounded square from four 3x3 corner arcs placed at (0,0), (5,0), (5,5)
            // and (0,5), added clockwise from the top-left and closed.
            Single arcSize = 3;
            RectangleF r = new RectangleF(0, 0, arcSize, arcSize);
            oExpPath.AddArc(r, 180, 90);
            r.X = 8 - arcSize;
            oExpPath.AddArc(r, 270, 90);
            r.Y = 8 - arcSize;
            oExpPath.AddArc(r, 0, 90);
            r.X = 0;
            oExpPath.AddArc(r, 90, 90);
            oExpPath.CloseFigure();
        }
        #endregion Init Expansion
        /// <summary>
        /// Draw expansion indicator
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="location">Top let corner</param>
        /// <param name="drawPlus">True to draw plus sign, false - minus</param>
        public static void DrawExpansionIndicator(Graphics g, Point location, Boolean drawPlus, MouseStatus mouseStatus)
        {
            // The cached path sits at the origin, so the indicator is drawn after translating to
            // location, and the caller's transform is restored at the end.
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(location.X, location.Y);
            // The shadow is a clone of the path shifted one pixel right and down and filled with a
            // translucent gray before the body, so the body covers all of it except a 1 px rim at
            // the lower right. The clone keeps the shared path unchanged.
            GraphicsPath shadowPath = (GraphicsPath)oExpPath.Clone();
            Matrix m2 = new Matrix();
            m2.Translate(1, 1);
            shadowPath.Transform(m2);
            g.FillPath(CBrushes.Brush_100_80_80_80, shadowPath);
            g.FillPath(oExpBrush, oExpPath);
            Pen p;
            // Only MouseOver selects the darker outline; MouseDown and other states use the normal
            // pen.
            if (mouseStatus == MouseStatus.MouseOver)
            {
                p = cMouseOverExpansion;
            }
            else
            {
                p = cExpansion;
            }
            g.DrawPath(p, oExpPath);
            // The minus bar runs horizontally through the middle of the 8x8 square, from (2,4) to
            // (6,4). The plus adds the vertical bar from (4,2) to (4,6).
            g.DrawLine(p, new Point(2, 4), new Point(6, 4));
            if (drawPlus)
            {
                g.DrawLine(p, new Point(4, 2), new Point(4, 6));
            }
            g.Transform = m;
        }
        #endregion Expansion indicator

        #region CheckBox
        #region Init
        protected static void InitCheckBoxRelated()
        {
            // A rounded square the size of CheckBoxSize, with 4x4 corner arcs. For the default
            // 12x12 box the arcs sit at x and y 0 and 8.
            cCheckBoxPath = new GraphicsPath();
            Int32 w = 4;
            Rectangle r = new Rectangle(0, 0, w, w);
            cCheckBoxPath.AddArc(r, 180, 90);
            r.X = CheckBoxSize.Width - w;
            cCheckBoxPath.AddArc(r, 270, 90);
            r.Y = CheckBoxSize.Height - w;
            cCheckBoxPath.AddArc(r, 0, 90);
            r.X = 0;
            cCheckBoxPath.AddArc(r, 90, 90);
            cCheckBoxPath.CloseFigure();
            // Check mark polyline derived from the box size. For 12x12 it runs (2,5), (5,9),
            // (10,2): a short stroke down, then a long stroke up to the right.
            cCheckMarkPoints = new Point[3];
            cCheckMarkPoints[0] = new Point(2, CheckBoxSize.Height / 2 - 1);
            cCheckMarkPoints[1] = new Point(5, CheckBoxSize.Height - 3);
            cCheckMarkPoints[2] = new Point(CheckBoxSize.Width - 2, 2);
            // Overlay brush at 55 degrees, transparent for 90% of its length and darkening to gray
            // at alpha 40 only near the far end, which shades the lower-right corner of the box.
            cCheckBoxMask = new LinearGradientBrush(new Rectangle(new Point(0, 0), CheckBoxSize), Color.White, Color.White, 55f);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[] { Color.Transparent, Color.Transparent, Color.FromArgb(40, 40, 40, 40) };
            cb.Positions = new float[] { 0.0f, 0.9f, 1.0f };
            cCheckBoxMask.InterpolationColors = cb;
            cCheckMarkPen = CPens.GetPen(2f, Color.FromArgb(33, 161, 33));
            cCheckBoxMouseOverBrush = CBrushes.HoverBrush;
        }
        #endregion Init

        public static void DrawCheckBox(Graphics g, MouseStatus mouseStatus, Point location, Boolean isChecked)
        {
            // Drawing order matters: white base, optional hover fill, the corner-shading mask, the
            // border on top of the fills, and last the check mark so that nothing covers it.
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(location.X, location.Y);
            g.FillPath(Brushes.White, cCheckBoxPath);
            // Both hover and pressed count as active, unlike DrawExpansionIndicator, which reacts
            // to MouseOver only.
            Boolean mo = mouseStatus == MouseStatus.MouseOver || mouseStatus == MouseStatus.MouseDown;
            if (mo)
            {
                FillMouseOverRectanglePrismStyle(g, cCheckBoxPath, false);
            }
            g.FillPath(cCheckBoxMask, cCheckBoxPath);
            if (mo)
            {
                g.DrawPath(cControlDarkDark, cCheckBoxPath);
            }
            else
            {
                g.DrawPath(cControlDark, cCheckBoxPath);
            }

            if (isChecked)
            {
                g.DrawLines(cCheckMarkPen, cCheckMarkPoints);
            }
            g.Transform = m;
        }
        #endregion CheckBox
        #region FillRectangle

        /// <summary>
        /// Paints an XP-style panel: a gradient fill, a two-layer shadow along the right and bottom
        /// edges, and two borders inset to leave room for the shadow. Empty rectangles are skipped
        /// because a gradient brush cannot be built over a zero-sized rectangle.
        /// </summary>
        public static void FillRectangleWithXPPanel(Graphics g, Rectangle rec)
        {
            if (rec.Height == 0 || rec.Width == 0)
            {
                return;
            }
            // Gradient at 270 degrees, the reverse direction of the 90-degree brushes used
            // elsewhere in this class, from the light panel color at alpha 40 to the dark panel
            // color at alpha 100. Focus 0 puts the peak of the bell at the start.
            LinearGradientBrush br = new LinearGradientBrush(rec, Color.FromArgb(40, CColors.XPPanelLightColor), Color.FromArgb(100, CColors.XPPanelDarkColor), 270f);
            br.SetSigmaBellShape(0.0f);
            g.FillRectangle(br, rec);
            br.Dispose(); br = null;
            // For rec (0,0,100,40): the 2 px light shadow runs along x=99 and y=39, the dark
            // shadow along x=98 and y=38, the outer border rectangle is (0,0,97,37) and the inner
            // light border (1,1,95,35), so the borders end just inside the shadow.
            Point[] points = new Point[] { new Point(rec.Right - 1, rec.Y), new Point(rec.Right - 1, rec.Bottom - 1), new Point(rec.X, rec.Bottom - 1) };
            g.DrawLines(cShadowLightPen, points);
            points = new Point[] { new Point(rec.Right - 2, rec.Y + 1), new Point(rec.Right - 2, rec.Bottom - 2), new Point(rec.X + 1, rec.Bottom - 2) };
            g.DrawLines(cShadowDarkPen, points);
            g.DrawRectangle(cBorderPen, rec.X, rec.Y, rec.Width - 3f, rec.Height - 3f);
            g.DrawRectangle(cLightBorderPen, rec.X + 1, rec.Y + 1, rec.Width - 5f, rec.Height - 5f);
        }
        public static void FillControlPanel(Graphics g, GraphicsPath path, int alpha)
        {
            // Both end colors carry the caller's alpha, which must be 0 to 255 or Color.FromArgb
            // throws. The gradient covers the path's bounds at 270 degrees.
            LinearGradientBrush br = new LinearGradientBrush(path.GetBounds(), Color.FromArgb(alpha, cControlPanelDarkColor), Color.FromArgb(alpha, cControlPanelLightColor), 270f);
            br.SetSigmaBellShape(0.0f);
            g.FillPath(br, path);
            br.Dispose(); br = null;
        }
        public static void FillPanelBackground(Graphics g, Rectangle rec)
        {
            // Zero-sized rectangles return early because the gradient brush is built from rec.
            if (rec.Height == 0 || rec.Width == 0)
            {
                return;
            }
            LinearGradientBrush br = new LinearGradientBrush(rec, ThemedColors.PanelLightColor, ThemedColors.PanelDarkColor, 90f);
            g.FillRectangle(br, rec);
            br.Dispose(); br = null;
        }
        public static void FillLightPanelBackground(Graphics g, Rectangle rec)
        {
            if (rec.Height == 0 || rec.Width == 0)
            {
                return;
            }
            // Same as FillPanelBackground, but from a much lighter version of the panel light
            // color (ControlPaint.LightLight) down to the panel light color.
            LinearGradientBrush br = new LinearGradientBrush(rec, ControlPaint.LightLight(ThemedColors.PanelLightColor), ThemedColors.PanelLightColor, 90f);
            g.FillRectangle(br, rec);
            br.Dispose(); br = null;
        }
        public static void FillPanelBackground(Graphics g, GraphicsPath path, int alpha)
        {
            // No zero-size check here; the gradient is built over the path's bounds with the
            // caller's alpha on both colors.
            LinearGradientBrush br = new LinearGradientBrush(path.GetBounds(), Color.FromArgb(alpha, ThemedColors.PanelLightColor), Color.FromArgb(alpha, ThemedColors.PanelDarkColor), 90f);
            g.FillPath(br, path);
            br.Dispose(); br = null;
        }
        public static void FillRectangleWithGradientedControlColor(Graphics g, Rectangle rec)
        {
            // Triangular blend with focus 1, which runs from ControlLight at the top straight to
            // Control at the bottom.
            LinearGradientBrush br = new LinearGradientBrush(rec, CColors.ControlLight, CColors.Control, 90f);
            br.SetBlendTriangularShape(1.0f);
            g.FillRectangle(br, rec);
            br.Dispose(); br = null;
        }

        /// <summary>
        /// Prism Style Highlight used in new forms
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="rec">Rectangle to fill</param>
        public static void FillRectangleWithNewFormStyle(Graphics g, Rectangle rec)
        {
            g.FillRectangle(CBrushes.FormBackgroundBase, rec);
        }
        #endregion FillRectangle

        /// <summary>
        /// Measure string actual width
        /// </summary>
        /// <param name="graphics">The graphics object</param>
        /// <param name="text">The text to measure</param>
        /// <param name="font">The font to use</param>
        /// <param name="format">StringFormat to measure</param>
        /// <returns>The Size of the measured string</returns>
        public static Size MeasureString(Graphics graphics, String text, Font font, StringFormat format)
        {
            // Measures the actual drawn extent of the text laid out in a box 1000 px wide and one
            // line tall plus 4 px. One character range covers the whole string, and its region's
            // bounds give the size.
            RectangleF rect = new RectangleF(0, 0, 1000, font.Height + 4);
            CharacterRange[] ranges = new CharacterRange[1] { new CharacterRange(0, text.Length) };
            Region[] regions = new Region[1];
            // This sets the measurable ranges on the caller's StringFormat object, so the format
            // keeps this range after the call.
            format.SetMeasurableCharacterRanges(ranges);
            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);
            // Rounds the bounds up to whole pixels and adds 1 in each dimension. Bounds of 40.2 x
            // 13.5 become 41 x 14 and then 42 x 15.
            return (Size.Ceiling(rect.Size) + new Size(1, 1));
        }
        /// <summary>
        /// Fill Prism Style selection. Used in PrismPaneCaptionBar and ribbon
        /// </summary>
        /// <param name="g">The Graphics</param>
        /// <param name="rec">The Rectangle</param>
        public static void FillSelectionRectanglePrismStyle(Graphics g, Rectangle rec, Boolean focused)
        {
            // A 1 px wide vertical gradient rectangle that starts one pixel above rec and ends one
            // below, so the end colors lie just outside the filled area. Its x position does not
            // matter for a 90-degree gradient.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            Color fill1 = CColors.PrismStyleSelectionFill1;
            Color fill2 = CColors.PrismStyleSelectionFill2;
            Color border = CColors.PrismStyleSelectionBorder;
            // Unfocused selections swap in the unfocused fill and border colors; the shape and
            // blend stay the same.
            if (focused == false)
            {
                fill1 = CColors.PrismStyleSelectionFill1Unfocused;
                fill2 = CColors.PrismStyleSelectionFill2Unfocused;
                border = CColors.PrismStyleSelectionUnfocusedBorder;
            }
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(brushRec, fill1, fill2, 90))
                {
                    // Bell blend focused at the bottom with scale 0.73, so fill2 never reaches
                    // full strength.
                    lBackBrush.SetSigmaBellShape(1f, 0.73f);
                    g.FillPath(lBackBrush, path);
                }
                using (Pen p = new Pen(border, 1f))
                {
                    g.DrawPath(p, path);
                }
            }
        }

        public static void FillMouseOverRectanglePrismStyle(Graphics g, Rectangle rec, Boolean drawBorder)
        {
            // Builds a rounded rectangle with a 2 px corner diameter and disposes it once the path
            // overload has filled it.
            using (GraphicsPath gp = GetRoundRectangle(rec, 2))
            {
                FillMouseOverRectanglePrismStyle(g, gp, drawBorder);
            }
        }

        public static void FillMouseOverRectanglePrismStyle(Graphics g, GraphicsPath gp, Boolean drawBorder)
        {
            // The gradient covers the path's bounds rounded up to whole pixels and extended one
            // pixel above and below, the same margin used for selection fills.
            Rectangle r = Rectangle.Ceiling(gp.GetBounds());
            r.Y -= 1;
            r.Height += 2;
            using (LinearGradientBrush b = new LinearGradientBrush(r, CColors.PrismStyleHighlightFill1, CColors.PrismStyleHighlightFill2, 90))
            {
                b.SetSigmaBellShape(1f, 0.73f);
                g.FillPath(b, gp);
            }
            if (drawBorder == true)
            {
                // The optional border is stroked with a gradient pen, transparent at the top and
                // becoming the highlight border color lower down, so the outline is visible mostly
                // on the lower part.
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(r, Color.Transparent, CColors.PrismStyleHighlightBorder, 90))
                {
                    lBackBrush.SetSigmaBellShape(1f, 1f);
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, gp);
                    }
                }
            }
        }

        public static void FillMouseOverRectanglePrismStyle(Graphics g, GraphicsPath gp, Color c2, Boolean drawBorder)
        {
            // Derives the whole look from one color: the fill starts from c2 at alpha 40 and ends
            // at c2, and the border uses a darkened c2 at alpha 164.
            Color c1 = Color.FromArgb(40, c2);
            Rectangle r = Rectangle.Ceiling(gp.GetBounds());
            r.Y -= 1;
            r.Height += 2;
            using (LinearGradientBrush b = new LinearGradientBrush(r, c1, c2, 90))
            {
                b.SetSigmaBellShape(1f, 0.73f);
                g.FillPath(b, gp);
            }
            if (drawBorder == true)
            {
                Color border = Color.FromArgb(164, ControlPaint.Dark(c2));
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(r, Color.Transparent, border, 90))
                {
                    lBackBrush.SetSigmaBellShape(1f, 1f);
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, gp);
                    }
                }
            }
        }

        public static void FillRectangleOffice2007(Graphics g, Rectangle rec, Color baseColor)
        {
            // Builds a 1 px wide vertical brush covering rec plus one pixel above and below, with
            // four brightness stops of baseColor: 0.96 at the top, 0.9 at 33%, a sharp drop to 0.8
            // at 34%, then up to 0.93 at the bottom. The jump between 33% and 34% splits the fill
            // into two bands.
            Rectangle brushRec = Rectangle.Ceiling(rec);
            brushRec.Y -= 1;
            brushRec.Width = 1;
            brushRec.Height += 2;
            using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
            {
                ColorBlend mybl3 = new ColorBlend();
                mybl3.Colors = new Color[]{HSL.SetBrightness(baseColor, 0.96), 
										      HSL.SetBrightness(baseColor, 0.9), 
                                              HSL.SetBrightness(baseColor, 0.8), 
                                              HSL.SetBrightness(baseColor, 0.93)};
                mybl3.Positions = new float[] { 0.0f, 0.33f, 0.34f, 1f };
                r.InterpolationColors = mybl3;
                g.FillRectangle(r, rec);
            }
        }

        public static LinearGradientBrush CreateOffice2007Brush(Rectangle rec, Color baseColor)
        {
            // Same brush as FillRectangleOffice2007, but returned rather than used. Each call
            // creates a new brush, which the caller owns and must dispose.
            Rectangle brushRec = Rectangle.Ceiling(rec);
            brushRec.Y -= 1;
            brushRec.Width = 1;
            brushRec.Height += 2;
            LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f);
            ColorBlend mybl3 = new ColorBlend();
            mybl3.Colors = new Color[]{HSL.SetBrightness(baseColor, 0.96), 
										      HSL.SetBrightness(baseColor, 0.9), 
                                              HSL.SetBrightness(baseColor, 0.8), 
                                              HSL.SetBrightness(baseColor, 0.93)};
            mybl3.Positions = new float[] { 0.0f, 0.33f, 0.34f, 1f };
            r.InterpolationColors = mybl3;
            return r;
        }

        public static void FillGroupSelectionRectangleOffice2007(Graphics g, Rectangle rec, Int32 alpha)
        {
            // Four-stop blend from the theme's selected group colors, each with the caller's
            // alpha. The theme array must hold at least four colors, or indexing throws.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
            {
                ColorBlend br1 = new ColorBlend();
                br1.Colors = new Color[] { Color.FromArgb(alpha, ThemedColors.Office2007SelectedGroupColors[0]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007SelectedGroupColors[1]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007SelectedGroupColors[2]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007SelectedGroupColors[3]) };
                br1.Positions = new float[] { 0.0f, 0.33f, 0.34f, 1f };
                r.InterpolationColors = br1;
                g.FillRectangle(r, rec);
            }
        }

        public static void FillGroupSelectionRectangleOffice2007(Graphics g, Rectangle rec, Boolean focused)
        {
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            // Fills a rounded rectangle with the theme's selection blend. When not focused, the
            // disabled brush is painted over it to dim the selection.
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
                {
                    r.InterpolationColors = ThemedColors.Office2007GroupsSelectionBlend;
                    g.FillPath(r, path);
                }
                if (focused == false)
                {
                    g.FillPath(CBrushes.DisabledBrush, path);
                }
            }
            // A path stroked over (x,y,w,h) touches column x+w and row y+h, which lie one pixel
            // outside the fill, so the border path is built one pixel narrower and shorter to keep
            // its right and bottom edges on the filled area.
            rec.Height -= 1; rec.Width -= 1;
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(brushRec, ThemedColors.Office2007SelectedGroupBorderColors[0], ThemedColors.Office2007SelectedGroupBorderColors[1], LinearGradientMode.Vertical))
                {
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
        }

        public static void FillGroupSolidSelectionRectangleOffice2007(Graphics g, Rectangle rec, Boolean focused)
        {
            // Solid version of the focused selection: the first selected group color fills, the
            // disabled brush dims it when not focused, and the first border color outlines the 1
            // px smaller path.
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (SolidBrush r = new SolidBrush(ThemedColors.Office2007SelectedGroupColors[0]))
                {
                    g.FillPath(r, path);
                }
                if (focused == false)
                {
                    g.FillPath(CBrushes.DisabledBrush, path);
                }
            }
            rec.Height -= 1; rec.Width -= 1;
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (SolidBrush lBackBrush = new SolidBrush(ThemedColors.Office2007SelectedGroupBorderColors[0]))
                {
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
        }

        public static void FillGroupHighlightRectangleOffice2007(Graphics g, Rectangle rec)
        {
            // Rounded highlight filled with the theme highlight blend and outlined with a vertical
            // two-color border gradient on the 1 px smaller rectangle.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
                {
                    r.InterpolationColors = ThemedColors.Office2007GroupsHighlightBlend;
                    g.FillPath(r, path);
                }
            }
            rec.Height -= 1; rec.Width -= 1;
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(brushRec, ThemedColors.Office2007GroupHighlightBorderColors[0], ThemedColors.Office2007GroupHighlightBorderColors[1], LinearGradientMode.Vertical))
                {
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
        }

        public static void FillGroupHighlightPathOffice2007(Graphics g, GraphicsPath path)
        {
            // Path version of the group highlight fill, with no border. The brush covers the
            // path's bounds plus one pixel above and below.
            Rectangle r = Rectangle.Ceiling(path.GetBounds());
            r.Y -= 1;
            r.Width = 1;
            r.Height += 2;
            using (LinearGradientBrush br = new LinearGradientBrush(r, Color.White, Color.White, 90f))
            {
                br.InterpolationColors = ThemedColors.Office2007GroupsHighlightBlend;
                g.FillPath(br, path);
            }
        }

        public static void FillGroupHighlightRectangleOffice2007(Graphics g, Rectangle rec, Int32 alpha)
        {
            // Same four-stop layout as the alpha selection fill, built from the theme highlight
            // colors instead.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
            {
                ColorBlend br1 = new ColorBlend();
                br1.Colors = new Color[] { Color.FromArgb(alpha, ThemedColors.Office2007GroupHighlightColors[0]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007GroupHighlightColors[1]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007GroupHighlightColors[2]), 
                                               Color.FromArgb(alpha, ThemedColors.Office2007GroupHighlightColors[3]) };
                br1.Positions = new float[] { 0.0f, 0.33f, 0.34f, 1f };
                r.InterpolationColors = br1;
                g.FillRectangle(r, rec);
            }
        }

        public static void FillGroupRectangleOffice2007(Graphics g, Rectangle rec)
        {
            // Fill and border share one rounded path here, so the border is not pulled in by a
            // pixel as it is in the selection and highlight variants.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
                {
                    r.InterpolationColors = ThemedColors.Office2007GroupsBlend;
                    g.FillPath(r, path);
                }
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(brushRec, ThemedColors.Office2007GroupBorderColors[0], ThemedColors.Office2007GroupBorderColors[1], LinearGradientMode.Vertical))
                {
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the path shadowSize times in ControlDarkDark with a 1 px inset pen, moving by
        /// (xDelta, yDelta) before each draw. TranslateTransform compounds, so copy i is offset by
        /// (i+1) times the delta. A shadowSize of 0 or less draws nothing.
        /// </summary>
        public static void DrawShadow270Deg(Graphics g, GraphicsPath path, Int32 shadowSize, Single oppacityFactor, Single xDelta, Single yDelta)
        {
            Matrix m = g.Transform.Clone();
            using (Pen p = new Pen(Color.Black, 1.0f))
            {
                p.Alignment = PenAlignment.Inset;
                for (Int32 i = 0; i < shadowSize; i++)
                {
                    g.TranslateTransform(xDelta, yDelta);
                    // Alpha follows 1 + sin of an angle going from 180 toward 270 degrees, so it
                    // fades from oppacityFactor*100 toward 0. With shadowSize 4 and factor 0.5 the
                    // alphas are 50, 31, 15 and 4. A factor above 2.55 or below 0 gives an alpha
                    // outside 0 to 255, and Color.FromArgb throws.
                    p.Color = Color.FromArgb((Int32)Math.Round(oppacityFactor * 100 * (1 + Math.Sin((180f + 90f * i / shadowSize) * Math.PI / 180))), CColors.ControlDarkDark);
                    g.DrawPath(p, path);
                }
            }
            g.Transform = m;
        }
        /// <summary>
        /// Same fading shadow as DrawShadow270Deg, but each copy moves a fixed one pixel right and
        /// down.
        /// </summary>
        public static void DrawShadow235Deg(Graphics g, GraphicsPath path, Int32 shadowSize, Single oppacityFactor)
        {
            Matrix m = g.Transform.Clone();
            using (Pen p = new Pen(Color.Black, 1.0f))
            {
                p.Alignment = PenAlignment.Inset;
                for (Int32 i = 0; i < shadowSize; i++)
                {
                    g.TranslateTransform(1, 1);
                    p.Color = Color.FromArgb((Int32)Math.Round(oppacityFactor * 100 * (1 + Math.Sin((180f + 90f * i / shadowSize) * Math.PI / 180))), CColors.ControlDarkDark);
                    g.DrawPath(p, path);
                }
            }
            g.Transform = m;
        }
        #region Arrow drop down
        public static void DrawSimpleComboArrow(Graphics g, Rectangle rec, MouseStatus mousestat,
    Boolean isDroppedDown)
        {
            // Centers the 3 px tall arrow vertically and places its 6 px width one pixel in from
            // the right edge. For rec (0,0,20,15) the arrow starts at (13,6) and spans x 13 to 19,
            // y 6 to 9.
            Int32 ypoint = rec.Top + (rec.Height - 3) / 2;
            Int32 xpoint = rec.Right - _simpleArrowWidth - 1;
            Matrix m = g.Transform.Clone();
            g.TranslateTransform(xpoint, ypoint);
            Pen p;
            // Hover, pressed and dropped-down states all use the highlighted arrow pen. Only the
            // dropped-down state flips the arrow to point up.
            if (mousestat == MouseStatus.MouseOver || mousestat == MouseStatus.MouseDown
                || isDroppedDown)
            {
                p = CPens.ComboArrowMouseOver;
            }
            else
            {
                p = CPens.ComboArrowDefault;
            }
            g.DrawPath(p, isDroppedDown ? _simpleDroppedArrow : _simpleComboArrow);
            g.Transform = m;
        }
        #endregion Arrow drop down
        #region ListHeaderRecangle		
        public static void FillListHeaderRectangle(Graphics g, Rectangle rec)
        {
            // Uses the same theme group blend and border gradient as FillGroupRectangleOffice2007,
            // on a rounded rectangle with a 2 px corner diameter.
            Rectangle brushRec = new Rectangle(0, rec.Y - 1, 1, rec.Height + 2);
            using (GraphicsPath path = GetRoundRectangle(rec, 2))
            {
                using (LinearGradientBrush r = new LinearGradientBrush(brushRec, Color.White, Color.White, 90.0f))
                {
                    r.InterpolationColors = ThemedColors.Office2007GroupsBlend;
                    g.FillPath(r, path);
                }
                using (LinearGradientBrush lBackBrush = new LinearGradientBrush(brushRec, ThemedColors.Office2007GroupBorderColors[0], ThemedColors.Office2007GroupBorderColors[1], LinearGradientMode.Vertical))
                {
                    using (Pen p = new Pen(lBackBrush, 1f))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
        }
        #endregion ListHeaderRecangle

        #region Loading images
        public static Bitmap LoadImage(String fileName)
        {
            // A null name or a missing file throws. Any failure while decoding is logged and the
            // method returns null, so callers must handle a null result.
            PrismNullArgumentException.VerifyNotNull(fileName, "fileName");

            if (System.IO.File.Exists(fileName) == false)
            {
                throw new System.IO.FileNotFoundException(fileName);
            }
            Bitmap r = null;
            try
            {
                // Image.FromFile keeps the file locked until the image is disposed, so the pixels
                // are copied into a new Bitmap and the loaded image is disposed, which frees the
                // file. The true argument applies the file's embedded color management.
                using (Image img = Image.FromFile(fileName, true))
                {
                    r = new Bitmap(img);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.AppendException(ex, "CommonDrawingFunctions.LoadImage");
            }
            return r;
        }
        #endregion Loading images

        #region GetRoundRectangle (GraphicsPath)		
        /// <summary>
        /// Create GraphicsPath of rounded rectangle
        /// </summary>
        /// <param name="rec">Rectangle</param>
        /// <param name="diameter">Diameter of arc</param>
        /// <returns>GraphicsPath</returns>
        public static GraphicsPath GetRoundRectangleFloat(RectangleF rec, Int32 diameter)
        {
            // Returns an empty path for a zero or negative width or height, a plain rectangle for
            // diameter 0, and otherwise four corner arcs joined clockwise from the top-left. The
            // caller owns the path and must dispose it.
            GraphicsPath result = new GraphicsPath();
            if (rec.Height > 0 && rec.Width > 0)
            {
                if (diameter == 0)
                {
                    result.AddRectangle(rec);
                }
                else
                {
                    // One diameter-sized square is moved around the corners: top-left, top-right
                    // (X = Right - d), bottom-right (Y = Bottom - d), bottom-left. For rec
                    // (10,10,40,20) with d 6 the squares sit at (10,10), (44,10), (44,24) and
                    // (10,24); CloseFigure adds the left edge.
                    RectangleF r = new RectangleF(rec.X, rec.Y, diameter, diameter);
                    result.AddArc(r, 180, 90);
                    r.X = rec.Right - diameter;
                    result.AddArc(r, 270, 90);
                    r.Y = rec.Bottom - diameter;
                    result.AddArc(r, 0, 90);
                    r.X = rec.X;
                    result.AddArc(r, 90, 90);
                    result.CloseFigure();
                }
            }
            return result;
        }
        /// <summary>
        /// Create GraphicsPath of rounded rectangle
        /// </summary>
        /// <param name="rec">Rectangle</param>
        /// <param name="diameter">Diameter of arc</param>
        /// <returns>GraphicsPath</returns>
        public static GraphicsPath GetRoundRectangle(Rectangle rec, Int32 diameter)
        {
            // Integer-coordinate version of GetRoundRectangleFloat with the same empty,
            // zero-diameter and four-arc behavior.
            GraphicsPath result = new GraphicsPath();
            if (rec.Height > 0 && rec.Width > 0)
            {
                if (diameter == 0)
                {
                    result.AddRectangle(rec);
                }
                else
                {
                    Rectangle r = new Rectangle(rec.X, rec.Y, diameter, diameter);
                    result.AddArc(r, 180, 90);
                    r.X = rec.Right - diameter;
                    result.AddArc(r, 270, 90);
                    r.Y = rec.Bottom - diameter;
                    result.AddArc(r, 0, 90);
                    r.X = rec.X;
                    result.AddArc(r, 90, 90);
                    result.CloseFigure();
                }
            }
            return result;
        }

        public static GraphicsPath GetRoundRectangle(Rectangle rec, Int32 diameter, Boolean topLeftArc, Boolean topRightArc, Boolean bottomRightArc, Boolean bottomLeftArc)
        {
            GraphicsPath result = new GraphicsPath();
            if (rec.Height > 0 && rec.Width > 0)
            {
                if (diameter == 0)
                {
                    result.AddRectangle(rec);
                }
                else
                {
                    // The square's X and Y are moved before each corner is checked, so later arcs
                    // land in the right place even when earlier corners stay square.
                    Rectangle r = new Rectangle(rec.X, rec.Y, diameter, diameter);
                    if (topLeftArc)
                    {
                        result.AddArc(r, 180, 90);
                    }
                    else
                    {
                        // A square corner becomes two 1-pixel segments meeting at the exact corner
                        // point, so the figure keeps its sharp corner where an arc would otherwise
                        // round it.
                        result.AddLine(rec.X, rec.Y + 1, rec.X, rec.Y);
                        result.AddLine(rec.X, rec.Y, rec.X + 1, rec.Y);
                    }
                    r.X = rec.Right - diameter;
                    if (topRightArc)
                    {
                        result.AddArc(r, 270, 90);
                    }
                    else
                    {
                        result.AddLine(rec.Right - 1, rec.Y, rec.Right, rec.Y);
                        result.AddLine(rec.Right, rec.Y, rec.Right, rec.Y + 1);
                    }
                    r.Y = rec.Bottom - diameter;
                    if (bottomRightArc)
                    {
                        result.AddArc(r, 0, 90);
                    }
                    else
                    {
                        result.AddLine(rec.Right, rec.Bottom - 1, rec.Right, rec.Bottom);
                        result.AddLine(rec.Right, rec.Bottom, rec.Right - 1, rec.Bottom);
                    }
                    r.X = rec.X;
                    if (bottomLeftArc)
                    {
                        result.AddArc(r, 90, 90);
                    }
                    else
                    {
                        result.AddLine(rec.X + 1, rec.Bottom, rec.X, rec.Bottom);
                        result.AddLine(rec.X, rec.Bottom, rec.X, rec.Bottom - 1);
                    }
                    result.CloseFigure();
                }
            }
            return result;
        }
        /// <summary>
        /// Create GraphicsPath of rounded rectangle where some corners might be roundd and some are not
        /// </summary>
        /// <param name="rec">Rectangle</param>
        /// <param name="diameter">Diameter of arc</param>
        /// <param name="corners">Corners to round</param>
        /// <returns>GraphicsPath</returns>
        public static GraphicsPath GetRoundRectangle(Rectangle rec, Int32 diameter, Corners corners)
        {
            // Translates the Corners flags into the four booleans; a corner counts as rounded when
            // its flag is set.
            return GetRoundRectangle(rec, diameter,
                (corners & Corners.TopLeft) != Corners.None,
                (corners & Corners.TopRight) != Corners.None,
                (corners & Corners.BottomRight) != Corners.None,
                (corners & Corners.BottomLeft) != Corners.None);
        }
        #endregion GetRoundRectangle

        #region Window/PrismForm screenshot
        /// <summary>
        /// Get window exact bounds as Rectangle
        /// </summary>
        /// <param name="handle">Handle to window</param>
        /// <returns>Window exact bounds as Rectangle</returns>
        public static Rectangle GetWindowRectangle(IntPtr handle)
        {
            // The fields are zeroed because C# requires a struct passed by ref to be fully
            // assigned. The result converts the left, top, right and bottom edges into a location
            // and a size.
            RECT r;
            r.bottom = r.left = r.right = r.top = 0;
            Hwnds.GetWindowRect((int)handle, ref r);
            return new Rectangle(r.left, r.top, r.right - r.left, r.bottom - r.top);
        }
        /// <summary>
        /// Get window snapshot
        /// </summary>
        /// <param name="handle">Handle to window</param>
        /// <param name="size">The size of the destination window snapshot</param>
        /// <returns>Window snapshot</returns>
        public static Image CaptureImage(IntPtr handle, Size size)
        {
            // Renders the window into a new bitmap of the requested size by sending message 792 to
            // the window with the bitmap's device context in wParam. The caller owns and must
            // dispose the returned image.
            Image i = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(i);
            IntPtr dc = g.GetHdc();
            VWin32.SendMessage(handle, 792, (int)dc, IntPtr.Zero);
            // The device context is released before the Graphics is disposed; GDI+ requires
            // ReleaseHdc after GetHdc before the Graphics object is used or disposed.
            g.ReleaseHdc(dc);
            g.Dispose();
            return i;
        }
        #endregion Window/PrismForm screenshot

    }
}

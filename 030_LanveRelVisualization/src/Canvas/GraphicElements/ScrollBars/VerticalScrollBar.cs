/*
 * Draws and sizes a vertical scroll bar on the canvas. The constructor creates the up and down
 * arrows and a vertical face, and the width is held at 16 pixels so only the height can change.
 * Setting Height rebuilds the outline path, then resizes and repositions the face, with flags that
 * make nested resize calls return early. Mouse handling works on Y only: the pointer's offset from
 * the face is measured, and the stored offset is later subtracted to place the face while
 * dragging. The down button sits 14 pixels above the bottom edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using System.Resources;

namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
    public class VerticalScrollBar : ScrollBarBase
    {
        /// <summary>
        /// One brush is shared by every vertical bar. It is built on a 16x1 tile with a horizontal
        /// gradient, so the colour changes across the bar's width and repeats down its height.
        /// </summary>
        private static LinearGradientBrush _gradientbrush;

        static VerticalScrollBar()
        {
            _gradientbrush = new LinearGradientBrush(new Rectangle(0, 0, 16, 1), Color.White,
                Color.White, LinearGradientMode.Horizontal);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[] {Color.FromArgb(10, Color.Silver), 
                Color.FromArgb(30, CColors.ControlDark), Color.FromArgb(80, Color.White),
                Color.FromArgb(10, Color.Silver)};
            // The brighter stops sit at 0.4 and 0.5 of the 16-pixel width, which is about pixels 6
            // to 8, so the highlight runs down the middle of the body.
            cb.Positions = new float[] {0, 0.4f, 0.5f, 1f};
            _gradientbrush.InterpolationColors = cb;
        }

        public VerticalScrollBar(Canvas canvas, IScrollable ge) : base(canvas, ge)
        {
            oBackArrow = new ScrollBarArrow(this, ArrowType.Up);
            oForwardArrow = new ScrollBarArrow(this, ArrowType.Down);
            oFace = new VerticalScrollBarFace(this);
            Size = new Size(16, 1);
        }

        public override Size Size
        {
            get
            {
                return base.Size;
            }
            // Only the height of the new size is used. The width part is dropped because the bar's
            // width is fixed.
            set
            {
                Height = value.Height;
            }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            // The setter is left empty on purpose, so a layout that assigns a width cannot change
            // the 16-pixel bar.
            set
            {
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // This guard makes a height change that arrives while a resize is already running
                // return at once. Without it, RecalcGraphicsPath or the face updates could change
                // the height again and recurse.
                if (oIsResizing || oInternalResizing)
                {
                    return;
                }
                oIsResizing = true;
                // The width is forced back to 16 here, whatever size was requested.
                oSize = new Size(16, value);
                RecalcGraphicsPath();
                UpdateFaceSize();
                // The face position is updated after its size, because it depends on the new
                // height and the new face length.
                UpdateFacePosition(true);
                oIsResizing = false;
            }
        }

        protected override int GetMouseDistanceFromFacePosition(Point p)
        {
            return p.Y - oFace.GraphicPosition;
        }

        protected override int GetFacePositionFromMouse(Point p)
        {
            return p.Y - _mouseDistanceFromFacePosition;
        }

        protected override void DrawScrollbarBody(ExtendedGraphics eg, ScrollbarDef def)
        {
            eg.Graphics.FillRectangle(_gradientbrush, LocalRectangle);
        }

        protected override void TranslateBackFromForwardButton(Graphics g)
        {
            // This reverses TranslateToForwardButton and should be paired with it, so later
            // drawing goes back to the bar's own coordinates.
            g.TranslateTransform(0, -ForwardButtonLocation);
        }

        protected override void TranslateToForwardButton(Graphics g)
        {
            g.TranslateTransform(0, ForwardButtonLocation);
        }

        public override ScrollBarType ScrollbarType
        {
            get { return ScrollBarType.Vertical; }
        }

        #region Methods

        internal override bool IsOverScrollBar(Point p)
        {
            // A point counts as on the track when it lies above the down button and not on the
            // face. For example, with Height 100 the button starts at 86, so Y 90 is on the button
            // and Y 40 is on the track unless the face covers it.
            return p.Y < ForwardButtonLocation && !oFace.IsOver(p);
        }

        #endregion

        #region Properties

        internal override int ForwardButtonLocation
        {
            get
            {
                // The down button is 14 pixels tall and sits at the bottom edge. For example,
                // Height 120 puts the button at Y 106.
                return Height - 14;
            }
        }

        #endregion
    }
}

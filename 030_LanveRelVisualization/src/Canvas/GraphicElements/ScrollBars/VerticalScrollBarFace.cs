/*
 * Draws the draggable face of a vertical scroll bar: a shared grip image centred vertically, over
 * a fill of the face path made with a gradient 14 pixels wide. The face keeps its position
 * relative to the track start, ScrollBarBase._AbsFirstLocation. That value is added when the
 * graphics are moved for drawing and subtracted when a mouse point is turned into a face
 * coordinate. Setting Size sets a minimum length, decides whether the face is visible, and resets
 * its local bounds.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;

using Prism.Runtime.Common.Resources;

namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
    public class VerticalScrollBarFace : ScrollBarFaceBase
    {
        private static Image _grip;
        private static LinearGradientBrush _gradientbrush;

        static VerticalScrollBarFace()
        {
            // The grip image and the brush are loaded once and shared by every vertical face.
            _grip = ResourceExtractor.GetImage("Visualization.scrollbar_vertical_grip.png");

            _gradientbrush = new LinearGradientBrush(new Rectangle(0, 0, 14, 1), Color.White, Color.Black, LinearGradientMode.Horizontal);
            ColorBlend cb = new ColorBlend();
            cb.Colors = new Color[] { Color.FromArgb(80, Color.White), Color.FromArgb(60, Color.White), Color.FromArgb(30, Color.Silver), Color.FromArgb(10, Color.White) };
            cb.Positions = new float[] { 0f, 0.45f, 0.48f, 1f };
            _gradientbrush.InterpolationColors = cb;
        }

        internal VerticalScrollBarFace(VerticalScrollBar parent) : base(parent)
        {
        }

        protected override void DrawGrip(ExtendedGraphics eg)
        {
            Rectangle gripr = new Rectangle(Point.Empty, _grip.Size);
            // The grip is drawn at X 0 and centred on the face's height. For example, a face 60
            // pixels tall with an 8-pixel grip puts the grip at Y 26.
            Rectangle targetr = new Rectangle(0, (_localbounds.Height - _grip.Height) / 2, 
                _grip.Width, _grip.Height);
            eg.Graphics.DrawImage(_grip, targetr, gripr, GraphicsUnit.Pixel);
        }

        protected override void DrawGradient(ExtendedGraphics eg)
        {
            eg.Graphics.FillPath(_gradientbrush, _path);
        }

        protected override void TranslateToLocal(Graphics g)
        {
            g.TranslateTransform(0, oGraphicPosition + ScrollBarBase._AbsFirstLocation);
        }

        protected override int GetAppropriateCoordinate(Point p)
        {
            return p.Y - ScrollBarBase._AbsFirstLocation;
        }

        internal override int Size
        {
            get
            {
                return oSize;
            }
            set
            {
                // The face is never shorter than 18 pixels, so it can still be grabbed when the
                // content is very long.
                oSize = Math.Max(value, 18);
                // The face is shown only when the bar's height minus 28 is greater than the face
                // length. For example, with the bar 100 pixels tall, a 72-pixel face is hidden and
                // a 71-pixel face is shown.
                oVisible = oParent.Height - 28 > oSize;
                // The bounds are rebuilt at the origin, 14 pixels wide and as tall as the clamped
                // length. Where the face sits is handled by TranslateToLocal, not by these bounds.
                UpdateBounds(new Rectangle(0, 0, 14, oSize));
            }
        }
    }
}

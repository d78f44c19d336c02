/*
 * Draws in-cell data-formatting graphics with GDI+: bars, squares and circles whose size scales
 * linearly with a metadata Value and whose placement follows horizontal and vertical alignment.
 * Squares and circles share GetSymmetricBounds, which caps the side and positions the square. Each
 * is filled, overlaid with a faint white-to-transparent diagonal gradient, and outlined in a
 * darkened border. RenderDatabar sizes a bar along its orientation and fills it, adding a border
 * only when stretched.
 */
using System;
using System.Linq;
using System.Drawing;
using DFDrawing = LanveRel.InformationSourceManager.DataFormatting;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Dravovex;

namespace LanveRel.InformationSharing.Widgets.DataFormatting
{
    public static class Renderer
    {
        public const int SymmetricShapePadding = 4;
        public const int MinSymmetricShapeSize = 4;
        public const int DefaultMaxSymmetricShapeSize = 22;
        public const int MinBarValue = 4;
        public const int DefaultBarSize = 18;

        /// <summary>
        /// Returns the smallest cap below requestedSize, or requestedSize when none is smaller,
        /// which amounts to the minimum of all values. Limit(22, 30, 15) gives 15; Limit(22, 30,
        /// 40) gives 22; no caps gives requestedSize.
        /// </summary>
        private static int Limit(int requestedSize, params int[] max)
        {
            int[] maxes = max.Where(v => v < requestedSize).ToArray();
            if (maxes.Length == 0)
                return requestedSize;
            else
                return maxes.Min();
        }

        /// <summary>
        /// Returns a square whose side is padding plus ceil(cap * value), placed inside bounds
        /// shrunk by the padding.
        /// </summary>
        private static Rectangle GetSymmetricBounds(Rectangle bounds, DFDrawing.VAlign valign, DFDrawing.HAlign halign, double value)
        {
            // Cells under 8 pixels in either dimension get Rectangle.Empty; RenderCircle then
            // draws nothing, while RenderSquare passes the empty rectangle on to GDI+.
            if (bounds.Height < MinSymmetricShapeSize + SymmetricShapePadding || bounds.Width < MinSymmetricShapeSize + SymmetricShapePadding)
                return Rectangle.Empty;
            
            Rectangle innerBounds = bounds;
            // Inflating by -4 removes 4 pixels from every side, so a 40x30 cell gives a 32x22
            // inner area.
            innerBounds.Inflate(-SymmetricShapePadding, -SymmetricShapePadding);
            // The cap is 22, or less if the inner area is smaller; for 32x22 it stays 22.
            int maxWidth = Limit(DefaultMaxSymmetricShapeSize, innerBounds.Height, innerBounds.Width);
            // With Stretch on either axis the cap becomes the smaller inner dimension (both Limit
            // calls reduce to min of width and height), dropping the 22-pixel default.
            if (valign == DFDrawing.VAlign.Stretch)
                maxWidth = Limit(innerBounds.Height, innerBounds.Width);
            if (halign == DFDrawing.HAlign.Stretch)
                maxWidth = Limit(innerBounds.Width, innerBounds.Height);
            // Subtracts the padding because the width below adds it back, keeping the side within
            // the cap. The result is clamped at 0 for tiny cells, so even at value 0 the side is
            // 4.
            maxWidth -= SymmetricShapePadding;
            maxWidth = Math.Max(maxWidth, 0);

            // Trace for 32x22 inner and value 0.5: the cap 22 drops to 18, then 4 + ceil(9) gives
            // a 13x13 square.
            int width = SymmetricShapePadding + (int)Math.Ceiling(maxWidth * value);
            Rectangle squareBounds = new Rectangle(innerBounds.X, innerBounds.Y, width, width);
            // Left keeps the inner origin. Stretch centers like Center, using integer division:
            // for width 32 and side 13, X moves by 9.
            switch (halign)
            {
                case DFDrawing.HAlign.Right:
                    squareBounds.X = innerBounds.Right - squareBounds.Width;
                    break;
                case DFDrawing.HAlign.Left:
                    break;
                case DFDrawing.HAlign.Stretch:
                case DFDrawing.HAlign.Center:
                    squareBounds.X = innerBounds.X + (innerBounds.Width - squareBounds.Width) / 2;
                    break;
            }

            switch (valign)
            {
                case DFDrawing.VAlign.Top:
                    break;
                case DFDrawing.VAlign.Bottom:
                    squareBounds.Y = innerBounds.Bottom - squareBounds.Height;
                    break;
                case DFDrawing.VAlign.Center:
                case DFDrawing.VAlign.Stretch:
                    squareBounds.Y = innerBounds.Y + (innerBounds.Height - squareBounds.Height) / 2;
                    break;
            }

            return squareBounds;
        }

        /// <summary>
        /// A fully transparent data color draws nothing at all.
        /// </summary>
        public static void RenderDatabar(Graphics g, DFDrawing.DataBarMetadata dbar, Rectangle bounds, Color borderColor)
        {
            if (dbar.Color.A == 0)
                return;

            Color barColor = ColorTools.ConvertToGdi(dbar.Color);

            Rectangle barBounds = bounds;
            Rectangle linearBounds = bounds;
            Rectangle squareBounds = bounds;

            // Horizontal bars take width ceil(bounds.Width * Value), at least 4: width 100 at 0.37
            // gives 37, and at 0.01 gives 4. Full cell height is kept only under vertical Stretch;
            // other alignments use 18.
            if (dbar.Orientation == DFDrawing.Orientation.Horizontal)
            {
                int width = Math.Max(MinBarValue, (int)Math.Ceiling(bounds.Width * dbar.Value));
                barBounds.Width = width;
                linearBounds = barBounds;
                squareBounds = barBounds;

                linearBounds.Height = 1;
                squareBounds.Width = 1;

                // Left and Stretch keep the bar at the left edge. Center splits the leftover,
                // rounding left: (100 - 37) / 2 = 31.
                switch (dbar.HorizontalAlignment)
                {
                    case DFDrawing.HAlign.Right:
                        barBounds.X = bounds.Right - barBounds.Width;
                        break;
                    case DFDrawing.HAlign.Center:
                        barBounds.X = bounds.X + (bounds.Width - barBounds.Width) / 2;
                        break;
                    case DFDrawing.HAlign.Left:
                        break;
                    case DFDrawing.HAlign.Stretch:
                        break;
                }

                switch (dbar.VerticalAlignment)
                {
                    case DFDrawing.VAlign.Stretch:
                        break;
                    case DFDrawing.VAlign.Top:
                        barBounds.Height = DefaultBarSize;
                        barBounds.Y = bounds.Y;
                        break;
                    case DFDrawing.VAlign.Center:
                        barBounds.Height = DefaultBarSize;
                        barBounds.Y = bounds.Y + (bounds.Height - barBounds.Height) / 2;
                        break;
                    case DFDrawing.VAlign.Bottom:
                        barBounds.Height = DefaultBarSize;
                        barBounds.Y = bounds.Bottom - barBounds.Height;
                        break;
                }
            }
            else
            {
                int height = Math.Max(MinBarValue, (int)Math.Ceiling(bounds.Height * dbar.Value));
                barBounds.Height = height;
                linearBounds = barBounds;
                squareBounds = barBounds;

                linearBounds.Width = 1;
                squareBounds.Height = 1;
                // Top and Stretch leave the bar at the top edge; Bottom anchors it to the bottom.
                switch (dbar.VerticalAlignment)
                {
                    case DFDrawing.VAlign.Center:
                        barBounds.Y = bounds.Y + (bounds.Height - barBounds.Height) / 2;
                        break;
                    case DFDrawing.VAlign.Bottom:
                        barBounds.Y = bounds.Bottom - barBounds.Height;
                        break;
                    case DFDrawing.VAlign.Top:
                        break;
                    case DFDrawing.VAlign.Stretch:
                        break;
                }
                switch (dbar.HorizontalAlignment)
                {
                    case DFDrawing.HAlign.Right:
                        barBounds.Width = DefaultBarSize;
                        barBounds.X = bounds.Right - barBounds.Width;
                        break;
                    case DFDrawing.HAlign.Center:
                        barBounds.Width = DefaultBarSize;
                        barBounds.X = bounds.X + (bounds.Width - barBounds.Width) / 2;
                        break;
                    case DFDrawing.HAlign.Left:
                        barBounds.Width = DefaultBarSize;
                        barBounds.X = bounds.X;
                        break;
                    case DFDrawing.HAlign.Stretch:
                        break;
                }
            }
            var barBrush1 = Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(ColorTools.ConvertToGdi(dbar.Color));
            g.FillRectangle(barBrush1, barBounds);

            // A one-pixel border in the caller's color is drawn only when either alignment is
            // Stretch.
            if (dbar.HorizontalAlignment == DFDrawing.HAlign.Stretch || dbar.VerticalAlignment == DFDrawing.VAlign.Stretch)
                g.DrawRectangle(Prism.Runtime.Common.Drawing.CPens.GetPen(1, borderColor), barBounds);
        }

        /// <summary>
        /// Fills the square with the data color, adds a diagonal gradient from alpha-10 white to
        /// transparent, then outlines it at alpha 80 in the color darkened by ControlPaint.Dark
        /// with 0.15.
        /// </summary>
        public static void RenderSquare(Graphics g, DFDrawing.DataSquareMetadata dsquare, Rectangle bounds)
        {
            var symmetricBounds = GetSymmetricBounds(bounds, dsquare.VerticalAlignment, dsquare.HorizontalAlignment, dsquare.Value);

            Color backgroundColor = ColorTools.ConvertToGdi(dsquare.Color);
            Color borderColor = ControlPaint.Dark(backgroundColor, 0.15f);

            g.FillRectangle(Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(backgroundColor), symmetricBounds);
            // The gradient rectangle is one pixel larger on each side than the shape. The blend
            // reaches only 40% of the end color at 60% of the distance, so the start tint lingers.
            using (LinearGradientBrush blend = new LinearGradientBrush(new Rectangle(symmetricBounds.X - 1, symmetricBounds.Y - 1, symmetricBounds.Width + 2, symmetricBounds.Height + 2), Color.FromArgb(10, Color.White), Color.Transparent, LinearGradientMode.ForwardDiagonal))
            {
                blend.Blend.Positions = new float[] { 0, 0.6f, 1f };
                blend.Blend.Factors = new float[] { 0, 0.4f, 1f };
                g.FillRectangle(blend, symmetricBounds);
            }

            g.DrawRectangle(Prism.Runtime.Common.Drawing.CPens.GetPen(1, Color.FromArgb(80, borderColor)), symmetricBounds);
        }

        public static void RenderCircle(Graphics g, DFDrawing.DataCircleMetadata dcircle, Rectangle bounds)
        {
            var symmetricBounds = GetSymmetricBounds(bounds, dcircle.VerticalAlignment, dcircle.HorizontalAlignment, dcircle.Value);

            Color backgroundColor = ColorTools.ConvertToGdi(dcircle.Color);
            Color borderColor = ControlPaint.Dark(backgroundColor, 0.15f);

            // Stops for the empty rectangle GetSymmetricBounds returns for cells that are too
            // small.
            if (symmetricBounds.Width <= 0 || symmetricBounds.Height <= 0)
                return;
            g.FillEllipse(Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(backgroundColor), symmetricBounds);
            using (LinearGradientBrush blend = new LinearGradientBrush(new Rectangle(symmetricBounds.X - 1, symmetricBounds.Y - 1, symmetricBounds.Width + 2, symmetricBounds.Height + 2), Color.FromArgb(10, Color.White), Color.Transparent, LinearGradientMode.ForwardDiagonal))
            {
                blend.Blend.Positions = new float[] { 0, 0.6f, 1f };
                blend.Blend.Factors = new float[] { 0, 0.4f, 1f };
                g.FillEllipse(blend, symmetricBounds);
            }

            g.DrawEllipse(Prism.Runtime.Common.Drawing.CPens.GetPen(1, Color.FromArgb(80, borderColor)), symmetricBounds);
        }
    }
}

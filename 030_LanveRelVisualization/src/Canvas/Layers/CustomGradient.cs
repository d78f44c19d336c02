using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents custom gradient layer
    /// </summary>
    public class CustomGradient : GradientBase
    {
        /// <summary>
        /// Predefined color for gradient maintaining
        /// </summary>
        protected static Color cLightColor1 = Color.FromArgb(200, Color.White);
        /// <summary>
        /// Predefined color for gradient maintaining
        /// </summary>
        protected static Color cLightColor2 = Color.Transparent;
        /// <summary>
        /// Predefined color for gradient maintaining
        /// </summary>
        protected static Color cDarkColor1 = Color.Transparent;
        /// <summary>
        /// Predefined color for gradient maintaining
        /// </summary>
        protected static Color cDarkColor2 = Color.FromArgb(60, Color.FromArgb(108, 108, 108));
        /// <summary>
        /// Stores the allignment
        /// </summary>
        protected CustomGradientAllignment oAllignment;
        /// <summary>
        /// Stores the length of the gradient section
        /// </summary>
        protected int oLength;
        /// <summary>
        /// Stores the colors of the gradient
        /// </summary>
        protected Color[] oColors;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="owner">Sets the owner</param>
        /// <param name="allignment">Sets the allignment of the gradient</param>
        /// <param name="length">Length of the gradient section</param>
        /// <param name="color1">First color to use</param>
        /// <param name="color2">Second color to use</param>
        public CustomGradient(ILayersOwner owner, CustomGradientAllignment allignment, int length, Color color1, Color color2) : base(owner)
        {
            // Length is in pixels along the gradient axis and must be at least 1.
            if (length < 1)
            {
                throw (new ArgumentException("length must be a natural number!"));
            }
            oAllignment = allignment;
            oLength = length;
            switch (allignment)
            {
                case CustomGradientAllignment.Top:
                case CustomGradientAllignment.Left:
                    // The four colors pair with four blend positions: the band runs from color1 to
                    // color2, then a hard step to Color.Empty for the rest. Right and Bottom
                    // mirror this so the band sits at the far edge.
                    oColors = new Color[] { color1, color2, Color.Empty, Color.Empty };
                    break;
                case CustomGradientAllignment.Right:
                case CustomGradientAllignment.Bottom:
                    oColors = new Color[] { Color.Empty, Color.Empty, color2, color1 };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Predefined constructor
        /// </summary>
        /// <param name="owner">Owner to be passed</param>
        /// <param name="allignment">Sets the allignment</param>
        /// <param name="length">Sets the length</param>
        /// <param name="opposite">Specifies whether the predefined colors are used in reverse</param>
        public CustomGradient(ILayersOwner owner, CustomGradientAllignment allignment, int length, bool opposite) : base(owner)
        {
            if (length < 1)
            {
                throw (new ArgumentException("length must be a natural number!"));
            }
            oAllignment = allignment;
            oLength = length;
            Color tlc, trc, blc, brc;
            if (!opposite)
            {
                tlc = cLightColor1;
                trc = cLightColor2;
                blc = cDarkColor1;
                brc = cDarkColor2;
            }
            else
            {
                // The opposite flag uses the dark pair on the top and left and the light pair,
                // reversed, on the bottom and right.
                blc = cLightColor2;
                brc = cLightColor1;
                tlc = cDarkColor2;
                trc = cDarkColor1;
            }
            switch (allignment)
            {
                case CustomGradientAllignment.Top:
                case CustomGradientAllignment.Left:
                    oColors = new Color[] { tlc, trc, Color.Empty, Color.Empty };
                    break;
                case CustomGradientAllignment.Right:
                case CustomGradientAllignment.Bottom:
                    oColors = new Color[] { Color.Empty, Color.Empty, blc, brc };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recalculates the gradient brush for the current size
        /// </summary>
        protected override void RecalcGradient()
        {
            float angle = 0;
            float start = 0;
            float end = 0;
            float size = 0;
            // Together with the tiny step, this gives two almost equal positions, which makes a
            // sharp color edge instead of a fade.
            float dif = 0.0000000001f;
            float[] positions = new float[] { };
            switch (oAllignment)
            {
                case CustomGradientAllignment.Bottom:
                    // The band starts oLength pixels before the far edge. For example, height 100
                    // and length 20 give start 80, which becomes 0.8.
                    start = (float)(oSize.Height - oLength);
                    end = (float)(size = oSize.Height);
                    angle = 90;
                    // This works out to start divided by size. When start is 0 it evaluates to 0
                    // through infinity, and a zero size gives NaN.
                    start = 100 / (size / start) / 100;
                    end = 100 / (size / end) / 100;
                    positions = new float[] { 0, start - dif, start, 1 }; 
                    break;
                case CustomGradientAllignment.Top:
                    start = 0;
                    end = oLength;
                    size = oSize.Height;
                    angle = 90;
                    start = 100 / (size / start) / 100;
                    end = 100 / (size / end) / 100;
                    // For Top, length 20 on height 100 gives positions 0, 0.2, 0.2 plus the step,
                    // and 1.
                    positions = new float[] { 0, end, end + dif, 1 }; break;
                case CustomGradientAllignment.Left:
                    start = 0;
                    end = oLength;
                    size = oSize.Width;
                    angle = 0;
                    start = 100 / (size / start) / 100;
                    end = 100 / (size / end) / 100;
                    positions = new float[] { 0, end, end + dif, 1 }; 
                    break;
                case CustomGradientAllignment.Right:
                    start = (float)(oSize.Width - oLength);
                    angle = 0;
                    end = (float)(size = oSize.Width);
                    start = 100 / (size / start) / 100;
                    end = 100 / (size / end) / 100;
                    positions = new float[] { 0, start - dif, start, 1 };
                    break;
                default:
                    break;
            }
            // The rectangle must have a nonzero width and height, or the brush constructor throws.
            // The old brush is replaced without being disposed.
            LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(0, 0, oSize.Width, oSize.Height), Color.White, Color.White, angle);
            ColorBlend cb = new ColorBlend();
            cb.Colors = oColors;
            cb.Positions = positions;
            gradient.InterpolationColors = cb;
            oBrush = gradient;
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Canvas.Layers
{
    /// <summary>
    /// Represents Sin gradient layer
    /// </summary>
    public class SinGradient : GradientBase
    {
        /// <summary>
        /// Predefined positions
        /// </summary>
        protected static float[] cSinPositions = new float[] { 0, .1f, .2f, .3f, .4f, .5f, .6f, .7f, .8f, .9f, 1 };
        /// <summary>
        /// Predefined values for sin gradient
        /// </summary>
        protected static int[] cSinPosValues = new int[] { 0, 40, 79, 116, 150, 180, 206, 227, 242, 252, 255 };
        /// <summary>
        /// Predefined values for sin gradient
        /// </summary>
        protected static int[] cSinNegValues = new int[] { 0, 3, 13, 28, 49, 75, 105, 139, 176, 215, 255 };
        /// <summary>
        /// angle to be used
        /// </summary>
        protected float oAngle;
        /// <summary>
        /// Gradient positions
        /// </summary>
        protected float[] oPositions;
        /// <summary>
        /// Gradient colors
        /// </summary>
        protected Color[] oColors;

        /// <summary>
        /// Default consotructor
        /// </summary>
        /// <param name="owner">ILayersOwner object used as source of the size and path</param>
        /// <param name="type">Gradient type to be used</param>
        /// <param name="angle">Angle in degrees to be used</param>
        /// <param name="oppacity">Specifies the alpha channel value</param>
        public SinGradient(ILayersOwner owner, SinGradientType type, float angle, int oppacity) : base(owner)
        {
            // An opacity over 255 is not caught here; Color.FromArgb throws on it.
            if (oppacity < 0) 
            {
                throw (new ArgumentException("Alpha cannot have negative value!"));
            }
            oAngle = angle;
            int[] colValues = null;
            switch (type)
            {
                case SinGradientType.SinPos:
                    colValues = cSinPosValues;
                    break;
                case SinGradientType.SinNeg:
                    colValues = cSinNegValues;
                    break;
                default:
                    break;
            }
            if (colValues == null)
            {
                // Types other than SinPos and SinNeg are rejected.
                throw (new ApplicationException("Unsupported gradient type!"));
            }
            oColors = new Color[colValues.Length];
            // Each table value becomes an equal R, G and B grey, with the given opacity as alpha.
            for (int i = colValues.Length - 1; i > -1; i--)
            {
                oColors[i] = Color.FromArgb(oppacity, colValues[i], colValues[i], colValues[i]);
            }
            oPositions = cSinPositions;
        }
        /// <summary>
        /// Default consotructor
        /// </summary>
        /// <param name="owner">ILayersOwner object used as source of the size and path</param>
        /// <param name="type">Gradient type to be used</param>
        /// <param name="angle">Angle in degrees to be used</param>
        /// <param name="color1">Gradient starting color</param>
        /// <param name="color2">Gradient ending color</param>
        public SinGradient(ILayersOwner owner, SinGradientType type, float angle, Color color1, Color color2) : base(owner)
        {
            oAngle = angle;
            int m = 0;
            int n = 0;
            switch (type)
            {
                case SinGradientType.SinPos:
                    m = 0;
                    break;
                case SinGradientType.SinNeg:
                    m = 270;
                    n = 1;                    
                    break;
                default:
                    break;
            }
            oColors = new Color[11];
            int r = color2.R - color1.R;
            int g = color2.G - color1.G;
            int b = color2.B - color1.B;
            int a = color2.A - color1.A;
            double d;
            int R, G, B, A, i2;
            for (i2 = 0; i2 < 11; i2++)
            {
                // The steps run in 9 degree increments: 0 to 90 for SinPos, where the factor goes
                // from 0 to 1. For SinNeg it is 270 to 360 plus 1, so the factor also goes from 0
                // to 1 but climbs slowly at first.
                R = (i2 * 9) + m;
                d = n + Math.Sin((R * Math.PI) / 180);
                // The channels are not clamped; each factor stays between 0 and 1, so results stay
                // between the two colors.
                R = color1.R + (int)(Math.Round(r * d));
                G = color1.G + (int)(Math.Round(g * d));
                B = color1.B + (int)(Math.Round(b * d));
                A = color1.A + (int)(Math.Round(a * d));
                oColors[i2] = Color.FromArgb(A, R, G, B);
            }
            oPositions = cSinPositions;
        }

        /// <summary>
        /// Gets required gradient brush
        /// </summary>
        /// <param name="rec">Draw area bounds</param>
        /// <param name="color1">Gradient starting color</param>
        /// <param name="color2">Gradient ending color</param>
        /// <param name="angle">Degrees angle to draw at</param>
        /// <returns>Brush object</returns>
        public LinearGradientBrush GetBrush(Rectangle rec, Color color1, Color color2, float angle)
        {
            LinearGradientBrush gs = new LinearGradientBrush(rec, Color.White, Color.White, angle);
            Color[] s = new Color[11];
            int r = color2.R - color1.R;
            int g = color2.G - color1.G;
            int b = color2.B - color1.B;
            int a = color2.A - color1.A;
            int R, G, B, A, i2;
            double c;
            for (i2 = 0; i2 < 11; i2++)
            {
                R = (i2 * 9);
                // The factor is the sine, which goes from 0 to 1, so each channel stays
                // between color1 and color2.
                c = Math.Sin((R * Math.PI) / 180);
                R = color1.R + (int)(Math.Round(r * c));
                G = color1.G + (int)(Math.Round(g * c));
                B = color1.B + (int)(Math.Round(b * c));
                A = color1.A + (int)(Math.Round(a * c));
                s[i2] = Color.FromArgb(A, R, G, B);
            }
            ColorBlend cb = new ColorBlend();
            cb.Positions = oPositions;
            cb.Colors = s;
            gs.InterpolationColors = cb;
            return gs;
        }

        /// <summary>
        /// Recalculates the gradient brush for the current size
        /// </summary>
        protected override void RecalcGradient()
        {
            // A zero-size owner makes this constructor throw.
            LinearGradientBrush ls = new LinearGradientBrush(new Rectangle(new Point(0, 0), oSize), Color.White, Color.White, oAngle);
            ColorBlend cb = new ColorBlend();
            cb.Positions = cSinPositions;
            cb.Colors = oColors;
            ls.InterpolationColors = cb;
            oBrush = ls;
        }
    }
}

/*
 * Shared widget helpers: a builder that imitates a gradient along a shape's path with many small
 * filled rectangles, and a pair of converters between numbers and short strings with K or M
 * suffixes. The constants are tag strings for widget code. All members are static and keep no
 * state between calls.
 */
using System;
using Prodige.Drawing;
using System.Drawing;
using Prodige.Drawing.Styles;
using System.Windows.Forms;

namespace LanveRel.Visualization.Widgets
{
    public class Common
    {

        public const string SCALE_ITEM = "Scale Item";
        public const string ITEMS_TAG = "ItemSelection";
        public const string NEEDLE_TAG = "Needle_Tag";

        /// <summary>
        /// Splits the path length into 2-unit steps and places devision + 1 small rectangles along
        /// a clone of shape at evenly spaced fractions, in reverse order when oposite is true.
        /// Heights run linearly from start to end (negative heights become 0), colours run from
        /// firstColor to secondColor, and endSize receives the last height. Example: a path of
        /// length 100 gives 50 steps and 51 rectangles, and i = 25 sits at fraction 0.5 with height
        /// start + (end - start) / 2.
        /// </summary>
        public static Prodige.Drawing.ElementCollection AddGradiantToShap(Prodige.Drawing.Shape shape,System.Drawing.Color firstColor,System.Drawing.Color secondColor,float start,float end,out float endSize,bool oposite)
        {
            // Rectangles are positioned against this copy rather than against shape itself.
            Shape oclonedShape = (Shape)shape.Clone();
            ElementCollection rectCollection = new ElementCollection();
            Prodige.Drawing.Rectangle aRect = new Prodige.Drawing.Rectangle(0, 0, 2, 4);
            float pathLength = shape.PathInterpolator.Length;
            // Truncated to an int, so any leftover part of a step is dropped.
            int devision = (int)(pathLength / aRect.Width);
            float relativdivision = 1f / devision;
            float fA = (float)(secondColor.A - firstColor.A);
            float fR = (float)(secondColor.R - firstColor.R);
            float fG = (float)(secondColor.G - firstColor.G);
            float fB = (float)(secondColor.B - firstColor.B);
            endSize = 0;
            float value = ((end - start) / devision);
            for (int i = 0; i <= devision; i++)
            {
                float fPos;
                if (!oposite)
                {
                    fPos = (float)(i * relativdivision);
                    if (fPos < 0)
                        fPos = 0;
                    if (fPos > 1)
                        fPos = 1;
                }
                else
                {
                    fPos = (float)(1 - i * relativdivision);
                    if (fPos < 0)
                        fPos = 0;
                    if (fPos > 1)
                        fPos = 1;
                }
                
                Prodige.Drawing.Rectangle cloneRect = (Prodige.Drawing.Rectangle)aRect.Clone();
                cloneRect.TransformationReference = new Prodige.Drawing.TransformationReference(TransformationReferenceType.PathRelative);
                cloneRect.Height = start + value * i > 0 ? start + value * i : 0;
                if(i == devision)
                {
                    endSize = cloneRect.Height;
                }

                cloneRect.Visible = true;
                rectCollection.Add(cloneRect);
                cloneRect.PathRelativeMove(oclonedShape, fPos, true);
                // Each channel moves by i times its difference over devision; at i = devision it
                // equals the second colour exactly.
                int A = Math.Abs(firstColor.A + (int)(i * fA / devision));
                int R = Math.Abs(firstColor.R + (int)(i * fR / devision));
                int G = Math.Abs(firstColor.G + (int)(i * fG / devision));
                int B = Math.Abs(firstColor.B + (int)(i * fB / devision));
                Color aColor = Color.FromArgb(A, R, G, B);
                Prodige.Drawing.Styles.SolidFill aFill = new SolidFill(aColor);
                cloneRect.Fill = aFill;
                cloneRect.DrawAction = ShapeDrawAction.Fill;
            }
            return rectCollection;
        }

        /// <summary>
        /// Values from 1000 upward are shown in thousands and from 1000000 upward in millions, for
        /// example 1500 gives "1.5K" and 2500000 gives "2.5M"; smaller and negative values print
        /// unchanged, formatted in the current culture.
        /// </summary>
        public static string GetMultiplierReperesentation(float val)
        {
            string rVal = "";
            if (val>=1000 && val<1000000)
            {
                rVal = ((float)(val / 1000f)).ToString()+"K";
            }
            else if (val >= 1000000)
            {
                rVal = ((float)(val / 1000000f)).ToString() + "M";
            }
            else
            {
                rVal = val.ToString();
            }
            return rVal;
        }

        public static float GetValueFromMultiplierReperesentation(string val)
        {
            double rVal=-1;
            double multiplier = 1;
            string text;
            // IndexOf > 0 requires at least one character before the suffix, so a bare "K" falls
            // through and fails to parse; Replace removes every K.
            if (val.IndexOf("K")>0)
            {
                text = val.Replace("K", "");
                multiplier = 1000;
            }
            else if (val.IndexOf("M") > 0)
            {
                text = val.Replace("M", "");
                multiplier = 1000000;
            }
            else
                text = val;

            // When parsing fails, TryParse sets rVal to 0, so unreadable text returns 0, not -1.
            // Example: "1.5K" gives 1.5 times 1000 = 1500.
            double.TryParse(text, System.Globalization.NumberStyles.Float, null, out rVal);
            return (float)(rVal * multiplier);
        }
    }
}

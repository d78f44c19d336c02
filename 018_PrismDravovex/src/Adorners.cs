/*
 * Helpers for WPF geometry. One method fetches the adorner layer above a visual and checks that
 * one was found. The rest are rectangle helpers: a zero rectangle and a very large one, centering,
 * moving edges to whole numbers (inward, outward or nearest), the union of two rectangles, growing
 * or shrinking by a pixel amount, and converting to and from System.Drawing types. Every method is
 * static and none of them share state.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Shapes;


using Prism.Dravovex;
using Prism.Dravovex.Managers.Content;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex
{
    public static class Adorners
    {
        public static AdornerLayer GetAdornerLayer(Visual visual)
        {
            // WPF returns null here when no ancestor of the visual supplies an adorner layer, and
            // that is the case the check below guards.
            AdornerLayer val = AdornerLayer.GetAdornerLayer(visual);

            PrismNullArgumentException.VerifyNotNull(val, "AdornerLayer");

            return val;
        }
    }

    public static class Rects
    {
        public static Rect Empty
        {
            get
            {
                // A new all-zero rectangle is built on each call. This is not Rect.Empty; IsEmpty
                // below tests for exactly this value.
                return new System.Windows.Rect(0, 0, 0, 0);

            }
        }

        public static Rect Large
        {
            get
            {
                // Spans from -400000 to 400000 on both axes.
                return new System.Windows.Rect(-400000, -400000, 800000, 800000);

            }
        }

        public static bool IsEmpty(Rect r)
        {
            // A zero-size rectangle at (5,5) is not empty by this test, and neither is WPF's own
            // Rect.Empty. Only the all-zero value matches.
            return (r.X == 0 && r.Y == 0 && r.Width == 0 && r.Height == 0);
        }


        public static Rect Center(double px, double py, double pw, double ph, double cx, double cy, double cw, double ch)
        {

            // Centers a child of size cw by ch inside the parent, for example parent (0,0,100,50)
            // with a 40x20 child gives (30,15,40,20).
            return new Rect(px + (pw - cw) / 2, py + (ph - ch) / 2, cw, ch);
        }

        public static Rect Center(Rect parent, Rect child)
        {
            return new Rect(parent.X + (parent.Width - child.Width) / 2, parent.Y + (parent.Height - child.Height) / 2, child.Width, child.Height);
        }


        public static Rect Min(Rect r)
        {
            // Right and bottom are saved before X and Y move, so the width is measured from the
            // new left edge. Left and top round up and the far edges round down, so the result
            // lies inside the original: X 1.2 with right 6.7 gives X 2 and width floor(4.7)=4,
            // right edge 6.
            double right = r.Right;
            double bottom = r.Bottom;

            r.X = Math.Ceiling(r.X);
            r.Y = Math.Ceiling(r.Y);

            r.Width = Math.Floor(right - r.Left);
            r.Height = Math.Floor(bottom - r.Top);

            return r;
        }

        public static Rect Max(Rect r)
        {
            double right = r.Right;
            double bottom = r.Bottom;

            // This grows outward to whole numbers and covers the original: X 1.2 with right 6.7
            // gives X 1 and width ceil(5.7)=6, right edge 7.
            r.X = Math.Floor(r.X);
            r.Y = Math.Floor(r.Y);

            r.Width = Math.Ceiling(right - r.Left);
            r.Height = Math.Ceiling(bottom - r.Top);

            return r;
        }

        /// <summary>
        /// Rounds off all the edges of the given rectangle.
        /// </summary>
        public static Rect Round(Rect r)
        {
            // The far edges are saved first so the width is rounded relative to the new, rounded
            // left edge.
            double right = r.Right;
            double bottom = r.Bottom;

            r.X = Math.Round(r.X);
            r.Y = Math.Round(r.Y);

            r.Width = Math.Round(right - r.Left);
            r.Height = Math.Round(bottom - r.Top);

            return r;
        }


        /// <summary>
        /// Returns the smallest rectangle that holds both rectangles.
        /// </summary>
        public static Rect Max(Rect r1, Rect r2)
        {
            // Example: (0,0,10,10) and (5,5,10,10) give (0,0,15,15).
            double t = Math.Min(r1.Top, r2.Top);
            double l = Math.Min(r1.Left, r2.Left);
            double r = Math.Max(r1.Right, r2.Right);
            double b = Math.Max(r1.Bottom, r2.Bottom);

            return new Rect(l,
                            t,
                            r - l,
                            b - t);
        }


        public static Rect ZoomByPixels(this Rect r, double v)
        {
            // A positive v grows the rectangle and a negative v shrinks it, with v/2 going to each
            // side. If the shrink is as large as the width or height, the rectangle is returned
            // unchanged so the size never reaches zero or below. Example: (10,10,20,20) with v=4
            // gives (8,8,24,24), while v=-20 gives the input back.
            if (r.Width <= (v * -1) || r.Height <= (v * -1))
                return r;

            double d = (v * -1) / 2;

            return new Rect(r.X + d,
                     r.Y + d,
                     r.Width + v,
                     r.Height + v);
        }


        public static Rect Convert(System.Drawing.Rectangle rect)
        {
            return new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        public static System.Drawing.RectangleF Convert(Rect rect)
        {
            // Casting to float loses precision for large or finely fractional coordinates.
            return new System.Drawing.RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
    }
}

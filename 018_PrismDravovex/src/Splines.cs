/*
 * Builds a PathGeometry that approximates a smooth curve through a point list. CreateSpline picks
 * four neighbouring points and two tensions for each span, and Segment samples a cubic between the
 * middle two, appending points to one PolyLineSegment. Neighbours wrap around the list ends,
 * though the figure stays open.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Prism.Dravovex
{
	public static class Splines
	{



		internal static PathGeometry CreateSpline(PointCollection pts, double tension, DoubleCollection tensions, double tolerance)
		{
			// Create the spline geometry

			if (pts == null || pts.Count < 1) return null;

			PolyLineSegment lsegment = new PolyLineSegment();

			PathFigure figure = new PathFigure();
			figure.IsClosed = false;
			figure.IsFilled = false;
			figure.StartPoint = pts[0];
			figure.Segments.Add(lsegment);

			PathGeometry geometry = new PathGeometry();
			geometry.Figures.Add(figure);

			// Less then two points => no geometry data

			if (pts.Count < 2) return geometry;

			// Two points => straight line

			if (pts.Count == 2)
			{
				Segment(lsegment.Points, pts[0], pts[0], pts[1], pts[1], tension, tension, tolerance);
			} else {

				bool useTensions = tensions != null && tensions.Count > 0;

				for (int i = 0; i < pts.Count; i++)
				{
					// Tensions are read cyclically, T1 for point i and T2 for i + 1, so a shorter
					// list repeats.
					double T1 = useTensions ? tensions[i % tensions.Count] : tension;
					double T2 = useTensions ? tensions[(i + 1) % tensions.Count] : tension;

					// Spans run from pts[i] to pts[i + 1], and the last point starts none; the
					// first and next-to-last spans borrow neighbours from the other end, so three
					// points give spans 0–1 and 1–2.
					if (i == 0)
					{
						Segment(lsegment.Points, pts[pts.Count - 1], pts[0], pts[1], pts[2], T1, T2, tolerance);
					}

					else if (i == pts.Count - 2)
					{
						Segment(lsegment.Points, pts[i - 1], pts[i], pts[i + 1], pts[0], T1, T2, tolerance);
					}

					else if (i != pts.Count - 1)
					{
						Segment(lsegment.Points, pts[i - 1], pts[i], pts[i + 1], pts[i + 2], T1, T2, tolerance);
					}
				}
			}

			// Return Geometry

			return geometry;
		}

		private static void Segment(PointCollection points, Point pt0, Point pt1, Point pt2, Point pt3, double T1, double T2, double tolerance)
		{
			// Calculate coefficients

			double xa = T1 * (pt2.X - pt0.X);
			double ya = T1 * (pt2.Y - pt0.Y);

			double xb = T2 * (pt3.X - pt1.X);
			double yb = T2 * (pt3.Y - pt1.Y);

			// The cubic passes through pt1 at t = 0 and pt2 at t = 1, because A + C + E + G
			// reduces to pt2.
			double A = xa + xb + (pt1.X + pt1.X) - (pt2.X + pt2.X);
			double B = ya + yb + (pt1.Y + pt1.Y) - (pt2.Y + pt2.Y);

			double C = (-xa - xa - xb - pt1.X - pt1.X - pt1.X + pt2.X + pt2.X + pt2.X);
			double D = (-ya - ya - yb - pt1.Y - pt1.Y - pt1.Y + pt2.Y + pt2.Y + pt2.Y);

			double E = xa;
			double F = ya;

			double G = pt1.X;
			double H = pt1.Y;

			//Per image size calculate final path resolution
			int ires = (int)((Math.Abs(pt1.X - pt2.X) + Math.Abs(pt1.Y - pt2.Y)) / tolerance);

			//Calculate the polynomial for current image resolution
			for (int i = 1; i < ires; i++)
			{
				double t = ((double)i / (double)(ires - 1));
				double lx = (A * t * t * t + C * t * t + E * t + G);
				double ly = (B * t * t * t + D * t * t + F * t + H);

				points.Add(new Point(lx, ly));
			}
		}
	}

}

/*
 * Stores Point values in the inherited list and turns them into the two parallel arrays a
 * GraphicsPath takes for a chain of cubic Bezier segments. GetBezierPoints and GetBezierTypes
 * compute the same length, so their entries line up index for index.
 */
using System.Drawing;
using System.Collections;
using Prism.Runtime.Common.Collections;
using System.Drawing.Drawing2D;
using PointType = System.Drawing.Drawing2D.PathPointType;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>
	/// Summary description for Points.
	/// </summary>
	public class Points : Prism.Runtime.Common.Collections.CollectionBase
	{
		#region Constructors
		public Points()
		{
			list = new System.Collections.ArrayList();
		}

		#endregion Constructors

		#region Indexer
		public Point this[int index]
		{
			get
			{
				return (Point)this.BGetElementAt(index);
			}
			set
			{
				this.BSetElementAt(index, (object)value);
			}
		}
		#endregion

		#region Interface Implementation
		public Point[] ToPointArray()
		{
            return (Point[])list.ToArray(typeof(Point));
		}

		public bool IsEmpty
		{
			get
			{
				return this.list.Count == 0;
			}
		}

		public bool Contains(Point point)
		{
			return this.BContains(point);
		}

		public void Add(Point point)
		{
			this.BAdd(point);
		}

		public void Remove(Point point)
		{
			this.BRemove(point);
		}

		public void RemoveAt(int index)
		{
			this.BRemoveAt(index);
		}

		public Point[] GetBezierPoints()
		{
			if (list.Count == 0)
			{
				return new Point[0];
			}

            int a = list.Count;
            // An even count is padded by one. Length then gains one entry per two points, so 3
            // points give 4, 5 give 7 and 2 give 4.
            int b = (list.Count % 2) != 0 ? 0 : 1;
            int length = (a + b);
            length += (length/2);

			Point[] arrPoints = new Point[length];

			// Create an clone list
			ArrayList lstTemp = list.Clone() as ArrayList;

			if (lstTemp.Count%2 == 0)
			{
                // Repeating the last point makes the count odd, so the final segment gets an end
                // point.
                lstTemp.Add(list[list.Count - 1]);
			}

            arrPoints[0] = (Point)list[0];
			// Each pass fills one three-entry segment. iAddend steps back so each segment starts
			// on the previous end point. For 5 points: p0, p0 p1 p2, p2 p3 p4.
			for (int i = 0; i < length - 1; i = i + 3)
			{
				int iAddend = i/3;
				arrPoints[i + 1] = (Point)lstTemp[i - iAddend];
				arrPoints[i + 2] = (Point)lstTemp[i + 1 - iAddend];
				arrPoints[i + 3] = (Point)lstTemp[i + 2 - iAddend];

			}

			return arrPoints;
		}

		public byte[] GetBezierTypes()
		{
			if (list.Count == 0)
			{
				return new byte[0];
			}

			int a = list.Count;
            int b = (list.Count % 2) != 0 ? 0 : 1;

			// make sure the curve section end with in point, or there will be extra 2 vertex points.
			int length = (a + b);
			// Must equal the length from GetBezierPoints.
			length += (length/2);

			byte[] arrPointTypes = new byte[length];

			arrPointTypes[0] = (byte)PointType.Start;
			for (int i = 1; i < length; ++i)
			{
				arrPointTypes[i] = (byte)PointType.Bezier;
			}

			return arrPointTypes;

		}
		#endregion

	}
}

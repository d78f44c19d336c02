/*
 * Holds a list of rectangular cell ranges, each a pair of points, and converts it to and from a
 * string. Ranges are separated by '#', and each range is written "x1,y1;x2,y2", so
 * "0,0;2,3#1,1;4,5" parses into two ranges and serializes back to the same text.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanveRel.InformationSharing
{
	/// <summary>
	/// Summary description for PivotRanges.
	/// </summary>
	public class PivotRanges
	{
		ArrayList ranges;
		
		public PivotRanges()
		{
			ranges = new ArrayList();
		}

		/// <summary>
		/// Keeps the given list itself, not a copy, so later changes to either are shared.
		/// </summary>
		public PivotRanges(ArrayList ranges)
		{
			this.ranges = ranges;
		}

		/// <param name="str">A string of values, separated by the '#' sign, each node contains the ranges for each level.</param>
		public PivotRanges(string str)
		{
			string temp = "#"; char[] ch = temp.ToCharArray();
			// An empty string yields no ranges, where Split would have returned one empty part
			// that Range could not parse.
			string[] rngs = str.Length == 0 ? new string[0] : str.Split(ch);
			ranges = new ArrayList();
			Range rng;
			for (int i= 0; i<rngs.Length; i++)
			{
				rng = new Range(rngs[i]);
				ranges.Add(rng);
			}
		}

		public ArrayList Ranges
		{
			get
			{
				return ranges;
			}
		}

		public string Serialize()
		{
			string temp = "#";
			string str = "";
			for (int i = 0; i < ranges.Count; i++)
			{
				// Every element must be a Range or the cast throws; the separator goes between
				// items only.
				if (i != ranges.Count-1) str += ((Range)(ranges[i])).Serialize() + temp;
				else str += ((Range)(ranges[i])).Serialize();
			}
			return str;
		}

		public void AddRange(Range rng)
		{
			ranges.Add(rng);
		}
	}

	public class Range
	{
		Point topLeft;
		Point buttomRight;

		public Range(Point a, Point b)
		{
			topLeft = a ;
			buttomRight = b;
		}

		/// <summary>
		/// Expects "x1,y1;x2,y2"; a missing ';' or ',' throws IndexOutOfRangeException, non-numeric
		/// parts make int.Parse throw, and text after the second ';' or ',' is ignored.
		/// </summary>
		public Range(string rng)
		{
			string temp1 = ";";char[] ch1 = temp1.ToCharArray();
			string temp2 = ",";char[] ch2 = temp2.ToCharArray();
			string[] coor1 = new string[2];
			string[] coor2 = new string[2];
			coor1[0] = rng.Split(ch1)[0].Split(ch2)[0];
			coor2[0] = rng.Split(ch1)[1].Split(ch2)[0];
			coor1[1] = rng.Split(ch1)[0].Split(ch2)[1];
			coor2[1] = rng.Split(ch1)[1].Split(ch2)[1];
			topLeft = new Point(int.Parse(coor1[0]), int.Parse(coor1[1]));
			buttomRight = new Point(int.Parse(coor2[0]), int.Parse(coor2[1]));
		}

		public Point TopLeft
		{
			get
			{
				return topLeft;
			}
		}

		public Point ButtomRight
		{
			get
			{
				return buttomRight;
			}
		}

		public string Serialize()
		{
			return topLeft.X.ToString() + "," + topLeft.Y.ToString()+ ";" +buttomRight.X.ToString() + "," + buttomRight.Y.ToString();
		}

	}
}

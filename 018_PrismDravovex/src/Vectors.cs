/*
 * Static Vector constants and helpers: component-wise rounding, deltas and Euclidean length, and
 * NaN and near-zero tests built on one 0.00001 threshold.
 */
using System;
using System.Windows;

using System.Windows.Media.Animation;

namespace Prism.Dravovex
{
	public class Vectors
	{
		#region EmptyVector

		/// <summary>
		/// Empty Vector
		/// </summary>
		public static readonly Vector Empty = new Vector(0, 0);

		/// <summary>
		/// Min 
		/// </summary>
		public static readonly Vector Min = new Vector(double.MinValue, double.MinValue);

		/// <summary>
		/// Nan 
		/// </summary>
		public static readonly Vector NanVector = new Vector(double.NaN, double.NaN);

		public static Vector Floor(Vector p)
		{
			// Components pass through int, so results are whole numbers.
			return new Vector((int)Math.Floor(p.X), (int)Math.Floor(p.Y));
		}

		public static Vector Ceil(Vector p)
		{
			return new Vector((int)Math.Ceiling(p.X), (int)Math.Ceiling(p.Y));
		}

		public static Vector Round(Vector p)
		{
			// Math.Round rounds halves to even by default: 2.5 becomes 2 and 3.5 becomes 4.
			return new Vector((int)Math.Round(p.X), (int)Math.Round(p.Y));
		}

		#region Vector Utility

		public static double GetXDelta(Vector a, Vector b)
		{
			return a.X - b.X;
		}

		public static double GetYDelta(Vector a, Vector b)
		{
			return a.Y - b.Y;
		}

		public static double GetPitagorasDelta(Vector a, Vector b)
		{
			// Euclidean distance: (0,0) and (3,4) give 5.
			double dx = Math.Abs(a.X - b.X);
			double dy = Math.Abs(a.Y - b.Y);
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public static double GetPitagorasDelta(Vector v)
		{
			return Math.Sqrt(v.X * v.X + v.Y * v.Y);
		}

		public static bool IsNan(Vector v)
		{
			return double.IsNaN(v.X) || double.IsNaN(v.Y);
		}

		/// <summary>
		/// Vector epsilon
		/// </summary>

		public static bool IsEmvy(double value)
		{
			// Strict bound: a component of exactly 0.00001 is not treated as empty.
			return Math.Abs(value) < 0.00001;
		}

		public static bool IsEmvy(Vector v)
		{
			return IsEmvy(v.X) && IsEmvy(v.Y);
		}

		/// <summary>
		/// Test of either member is empty
		/// </summary>
		public static bool IsEitherEmvy(Vector v)
		{
			return IsEmvy(v.X) || IsEmvy(v.Y);
		}

		public static bool IsEitherNonEmvy(Vector v)
		{
			// True only when both components are non-empty; for example, (5, 0) gives false.
			return !IsEitherEmvy(v);
		}

		#endregion Vector Utility

		#endregion EmptyVector


	}
}

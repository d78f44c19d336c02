namespace Prism.Dravovex
{
	using System.Windows;

	/// <summary>
	/// Color conversion utility
	/// </summary>
	public struct HSV
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Prism.Dravovex.HSV"/> struct.
		/// </summary>
		/// <param name="a">A.</param>
		/// <param name="h">H.</param>
		/// <param name="s">S.</param>
		/// <param name="v">V.</param>
		public HSV(byte a, double h, double s, double v)
		{
			A = a;
			H = h;
			S = s;
			V = v;
		}

		/// <summary>
		/// The H.
		/// </summary>
		public double H;

		/// <summary>
		/// The S.
		/// </summary>
		public double S;

		/// <summary>
		/// The V.
		/// </summary>
		public double V;

		/// <summary>
		/// The A.
		/// </summary>
		public byte A;
	}
}

namespace LanveRel.GridServices 
{
	/// <summary>
	/// Structure to hold the X, Y, Width, and Height of a fixed section of the layout. This is based on the row and column header section.	
	/// </summary>
	public struct FixedRange
	{
		/// <summary>
		/// Position and size, in grid units, of a header area that stays fixed while the rest of
		/// the layout moves.
		/// </summary>
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public FixedRange(int x, int y, int width, int height)
		{
			this.X = x;
			this.Y = y;
			this.Width = width;
			this.Height = height;
		}
	}
}

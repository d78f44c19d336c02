namespace Prism.Runtime.Common.Office.Excel
{
    /// <summary>
    /// A cell block as 1-based column (Left) and row (Top) with its width and height in cells.
    /// </summary>
    public struct ExcelRectangle
    {
        public ExcelRectangle(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public int Left;
        public int Top;
        public int Width;
        public int Height;

        public int Right { get { return Left + Width - 1; } }
        public int Bottom { get { return Top + Height - 1; } }
    }
}

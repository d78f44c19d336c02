using System.Drawing;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Represents the coordinates of a rectangle. Inspired by System.Drawing.Rectangle
    /// </summary>
    /// 
    public class RangeRectangle
    {
        /// <summary>
        /// Right and Bottom are exclusive edges: x = 2 and width = 3 give Right = 5.
        /// </summary>
        private int width;

        private int height;

        private int x;

        private int y;
        /// <summary>
        /// Initializes a new instance of the RangeRectangle class with the specified location and size.
        /// </summary>
        /// <param name="x">The X-coordinate of the upper left corner of the rectangle</param>
        /// <param name="y">The Y-coordinate of the upper left corner of the rectangle</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the new rectangle</param>
        public RangeRectangle(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Gets or sets the x-coordinate of the left edge of the RangeRectangle structure.
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; }
        }
        /// <summary>
        /// Gets or sets the y-coordinate of the top edge of the RangeRectangle structure.
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; }
        }
        /// <summary>
        /// Gets the coordinate that is the sum of the Y and Height property values
        /// </summary>
        public int Bottom
        {
            // Derived on every read, so setting Y or Height moves Bottom.
            get { return y + height; }
        }
        /// <summary>
        /// Gets the x-coordinate of the left edge of the RangeRectangle structure.
        /// </summary>
        public int Left
        {
            get { return x; }
        }
        /// <summary>
        /// Gets the coordinate that is the sum of the X and Widthe property values
        /// </summary>
        public int Right
        {
            // Derived on every read, so setting X or Width moves Right.
            get { return x + width; }
        }
        /// <summary>
        /// Gets the y-coordinate of the top edge of the RangeRectangle structure.
        /// </summary>
        public int Top
        {
            get { return y; }
        }
        /// <summary>
        /// Gets or sets the width of the rectangular region defined by a RangeRectangle structure
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        /// <summary>
        /// Gets or sets the height of the rectangular region defined by a RangeRectangle structure
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }
    }
}

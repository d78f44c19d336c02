// Stand-in for WPF's geometry values (WindowsBase, System.Windows): Point, Vector, Size and Rect,
// with the arithmetic and tests the parts use.
namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static Point Add(Point point, Vector vector)
        {
            return new Point(point.X + vector.X, point.Y + vector.Y);
        }

        public static Vector operator -(Point a, Point b)
        {
            return new Vector(a.X - b.X, a.Y - b.Y);
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public bool Equals(Point value)
        {
            return X.Equals(value.X) && Y.Equals(value.Y);
        }

        public override bool Equals(object o)
        {
            return o is Point && Equals((Point)o);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public override string ToString()
        {
            // Always joins the coordinates with a comma, unlike WPF, whose ToString uses a
            // semicolon when the current culture's decimal separator is a comma. In such a
            // culture, "1,5,2" here cannot be split back into 1.5 and 2.
            return X + "," + Y;
        }
    }

    public struct Vector
    {
        public Vector(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }

        public static Vector operator +(Vector a, Vector b)
        {
            return new Vector(a.X + b.X, a.Y + b.Y);
        }

        public static Vector operator *(Vector v, double scalar)
        {
            return new Vector(v.X * scalar, v.Y * scalar);
        }

        public override string ToString()
        {
            // Always separated by a comma, unlike WPF, which uses a semicolon under a culture with
            // a comma decimal separator.
            return X + "," + Y;
        }
    }

    // An empty size has negative infinite sides; a size is never otherwise negative.
    public struct Size
    {
        double _width, _height;

        public Size(double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and Height must be non-negative.");
            _width = width;
            _height = height;
        }

        public static Size Empty
        {
            get
            {
                var s = new Size();
                s._width = s._height = double.NegativeInfinity;
                return s;
            }
        }

        public bool IsEmpty
        {
            get { return _width < 0; }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if (IsEmpty) throw new InvalidOperationException("Cannot modify the Empty size.");
                if (value < 0) throw new ArgumentException("Width must be non-negative.");
                _width = value;
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (IsEmpty) throw new InvalidOperationException("Cannot modify the Empty size.");
                if (value < 0) throw new ArgumentException("Height must be non-negative.");
                _height = value;
            }
        }

        public override string ToString()
        {
            // Always separated by a comma, unlike WPF, which uses a semicolon under a culture with
            // a comma decimal separator; an empty size gives "Empty" in both.
            return IsEmpty ? "Empty" : _width + "," + _height;
        }
    }

    // An empty rectangle sits at positive infinity with negative infinite sides.
    public struct Rect
    {
        double _x, _y, _width, _height;

        public Rect(double x, double y, double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and Height must be non-negative.");
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public Rect(Point location, Size size)
        {
            if (size.IsEmpty)
            {
                this = Empty;
                return;
            }
            _x = location.X;
            _y = location.Y;
            _width = size.Width;
            _height = size.Height;
        }

        public Rect(Point point1, Point point2)
        {
            _x = Math.Min(point1.X, point2.X);
            _y = Math.Min(point1.Y, point2.Y);
            _width = Math.Abs(point2.X - point1.X);
            _height = Math.Abs(point2.Y - point1.Y);
        }

        public Rect(Size size)
            : this(new Point(), size)
        {
        }

        public static Rect Empty
        {
            get
            {
                var r = new Rect();
                r._x = r._y = double.PositiveInfinity;
                r._width = r._height = double.NegativeInfinity;
                return r;
            }
        }

        public bool IsEmpty
        {
            get { return _width < 0; }
        }

        public double X
        {
            get { return _x; }
            set { NotEmpty(); _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { NotEmpty(); _y = value; }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                NotEmpty();
                if (value < 0) throw new ArgumentException("Width must be non-negative.");
                _width = value;
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                NotEmpty();
                if (value < 0) throw new ArgumentException("Height must be non-negative.");
                _height = value;
            }
        }

        public Point Location
        {
            get { return new Point(_x, _y); }
        }

        public Size Size
        {
            get { return IsEmpty ? Size.Empty : new Size(_width, _height); }
            set
            {
                if (value.IsEmpty)
                {
                    this = Empty;
                    return;
                }
                NotEmpty();
                _width = value.Width;
                _height = value.Height;
            }
        }

        public double Left { get { return _x; } }
        public double Top { get { return _y; } }
        public double Right { get { return IsEmpty ? double.NegativeInfinity : _x + _width; } }
        public double Bottom { get { return IsEmpty ? double.NegativeInfinity : _y + _height; } }

        public bool Contains(Point point)
        {
            return !IsEmpty && point.X >= _x && point.X <= _x + _width && point.Y >= _y && point.Y <= _y + _height;
        }

        public bool Contains(Rect rect)
        {
            return !IsEmpty && !rect.IsEmpty && rect._x >= _x && rect._y >= _y && rect.Right <= Right && rect.Bottom <= Bottom;
        }

        public bool IntersectsWith(Rect rect)
        {
            return !IsEmpty && !rect.IsEmpty && rect.Left <= Right && rect.Right >= Left && rect.Top <= Bottom && rect.Bottom >= Top;
        }

        // Grows each side outwards by the amounts (shrinks for negative ones); a rectangle shrunk
        // past nothing becomes empty.
        public void Inflate(double width, double height)
        {
            NotEmpty();
            _x -= width;
            _y -= height;
            _width += 2 * width;
            _height += 2 * height;
            if (_width < 0 || _height < 0)
                this = Empty;
        }

        public static Rect Offset(Rect rect, double offsetX, double offsetY)
        {
            rect.NotEmpty();
            rect._x += offsetX;
            rect._y += offsetY;
            return rect;
        }

        public bool Equals(Rect value)
        {
            if (IsEmpty || value.IsEmpty)
                return IsEmpty == value.IsEmpty;
            return _x.Equals(value._x) && _y.Equals(value._y) && _width.Equals(value._width) && _height.Equals(value._height);
        }

        public override bool Equals(object o)
        {
            return o is Rect && Equals((Rect)o);
        }

        public override int GetHashCode()
        {
            return IsEmpty ? 0 : _x.GetHashCode() ^ _y.GetHashCode() ^ _width.GetHashCode() ^ _height.GetHashCode();
        }

        public override string ToString()
        {
            // Always separated by commas, unlike WPF, which uses semicolons under a culture with a
            // comma decimal separator; an empty rectangle gives "Empty" in both.
            return IsEmpty ? "Empty" : _x + "," + _y + "," + _width + "," + _height;
        }

        void NotEmpty()
        {
            if (IsEmpty)
                throw new InvalidOperationException("Cannot modify the Empty rectangle.");
        }
    }

    public struct Int32Rect
    {
        public Int32Rect(int x, int y, int width, int height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Int32Rect Empty
        {
            get { return new Int32Rect(); }
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

using System;
using System.Text;
using System.Xml;
using System.Drawing;
using System.IO;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Win32;
using Win32GDI = Prism.Runtime.Common.Win32.Win32GDI;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Page size of a canvas in its own unit (inch, millimetre or pixel) plus a cached pixel
	/// rectangle at screen DPI. Instances are immutable except through UpdatePageRectangle, which
	/// works only in AutoSize mode.
	/// </summary>
	public class PageSizeSettings
	{
		#region Constants

		/// <summary>
		/// Letter paper in inches
		/// </summary>
		internal static readonly System.Drawing.Size _Letter = new System.Drawing.Size(9, 11);

		/// <summary>
		/// Ledger paper in inches
		/// </summary>
		internal static readonly System.Drawing.Size _Ledger = new System.Drawing.Size(11, 17);

		/// <summary>
		/// B4 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _B4 = new System.Drawing.Size(250, 353);

		/// <summary>
		/// B5 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _B5 = new System.Drawing.Size(176, 250);

		/// <summary>
		/// A1 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _A1 = new System.Drawing.Size(594, 841);

		/// <summary>
		/// A2 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _A2 = new System.Drawing.Size(420, 594);

		/// <summary>
		/// A3 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _A3 = new System.Drawing.Size(297, 420);

		/// <summary>
		/// A4 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _A4 = new System.Drawing.Size(210, 297);

		/// <summary>
		/// A5 paper in millimetre
		/// </summary>
		internal static readonly System.Drawing.Size _A5 = new System.Drawing.Size(148, 210);

		/// <summary>
		/// Predefined screen sizes
		/// </summary>
		internal static readonly System.Drawing.Size _640x480 = new System.Drawing.Size(640, 480);

		/// <summary>
		/// Predefined screen size
		/// </summary>
		internal static readonly System.Drawing.Size _800x600 = new System.Drawing.Size(800, 600);

		/// <summary>
		/// Predefined screen size
		/// </summary>
		internal static readonly System.Drawing.Size _1024x768 = new System.Drawing.Size(1024, 768);

		/// <summary>
		/// Predefined screen size
		/// </summary>
		internal static readonly System.Drawing.Size _1280x1024 = new System.Drawing.Size(1280, 1024);

		/// <summary>
		/// _Letter is stored as 9x11 because Size holds only integers; RecalcPixelsRectangle
		/// detects that exact size and substitutes 8.5 for the width.
		/// </summary>
		public static readonly PageSizeSettings Letter = new PageSizeSettings(System.Drawing.GraphicsUnit.Inch, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(System.Drawing.Point.Empty, _Letter), "Letter (8.5x11 inch)");
		public static readonly PageSizeSettings Ledger = new PageSizeSettings(System.Drawing.GraphicsUnit.Inch, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(System.Drawing.Point.Empty, _Ledger), "Ledger (11x17  inch)");
		public static readonly PageSizeSettings A5 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _A5.Width, _A5.Height), "A5 (148x210 mm)");
		public static readonly PageSizeSettings A4 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _A4.Width, _A4.Height), "A4 (210x297 mm)");
		public static readonly PageSizeSettings A3 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _A3.Width, _A3.Height), "A3 (297x420 mm)");
		public static readonly PageSizeSettings A2 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _A2.Width, _A2.Height), "A2 (420x594 mm)");
		public static readonly PageSizeSettings A1 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _A1.Width, _A1.Height), "A1 (594x841 mm)");
		public static readonly PageSizeSettings B4 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _B4.Width, _B4.Height), "B4 (250x353 mm)");
		public static readonly PageSizeSettings B5 = new PageSizeSettings(System.Drawing.GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new System.Drawing.Rectangle(0, 0, _B5.Width, _B5.Height), "B5 (176x250 mm)");

		/// <summary>
		/// Screen sizes are Landscape, so RecalcPixelsRectangle keeps the larger side as width:
		/// 640x480 stays 640 wide.
		/// </summary>
		public static readonly PageSizeSettings r640x480 = new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rectangle(0, 0, _640x480.Width, _640x480.Height), "640x480");
		public static readonly PageSizeSettings r800x600 = new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rectangle(0, 0, _800x600.Width, _800x600.Height), "800x600");
		public static readonly PageSizeSettings r1024x768 = new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rectangle(0, 0, _1024x768.Width, _1024x768.Height), "1024x768");
		public static readonly PageSizeSettings r1280x1024 = new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rectangle(0, 0, _1280x1024.Width, _1280x1024.Height), "1280x1024");

		#endregion Constants

		#region Fields
		/// <summary>
		/// Caption is replaced with "Auto-size" in AutoSize mode and rebuilt as "WxH" for Custom
		/// pages on every recalculation.
		/// </summary>
		private string _caption;
		private System.Drawing.GraphicsUnit _unit;
		private PageOrientation _orientation;
		private PageSizeType _type;
		/// <summary>
		/// Rectangle in SizeUnits. For AutoSize it is in pixels and its location may be negative.
		/// </summary>
		private System.Drawing.Rectangle _pageRectangle;
		/// <summary>
		/// Derived from _pageRectangle by RecalcPixelsRectangle. It must be recalculated whenever
		/// the rectangle, unit, type or orientation changes.
		/// </summary>
		private System.Drawing.Rectangle _rectangleInPixels;
		#endregion Fields

		#region Static

		/// <summary>
		/// Convert inches of canvas units to pixels
		/// </summary>
		/// <param name="inches">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static float PixelsInHundInch(float inches, int dpi)
		{
			// Input is in hundredths of an inch: 850 at 96 dpi gives 8.5 * 96 = 816 pixels.
			return ((float) inches / 100f) * dpi;
		}

		/// <summary>
		/// Convert inches of canvas units to pixels and cast to unit
		/// </summary>
		/// <param name="inches">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static int PixelsInHundInchRound(float inches, int dpi)
		{
			// Rounds up, not to nearest: 1 hundredth at 96 dpi gives 0.96, which becomes 1.
			return (int) System.Math.Ceiling((float)inches / 100f * dpi);
		}

		/// <summary>
		/// Convert size of canvas units to pixels
		/// </summary>
		/// <param name="size">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.SizeF PixelsInHundInch(System.Drawing.SizeF size, int dpi)
		{
			return new System.Drawing.SizeF(PageSizeSettings.PixelsInHundInch(size.Width, dpi), PageSizeSettings.PixelsInHundInch(size.Height, dpi));
		}

		/// <summary>
		/// Convert size of canvas units to pixels and round to unit
		/// </summary>
		/// <param name="size">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Size PixelsInHundInchRound(System.Drawing.SizeF size, int dpi)
		{
			return System.Drawing.Size.Ceiling(PageSizeSettings.PixelsInHundInch(size, dpi));
		}

		/// <summary>
		/// Convert point of canvas units to pixels
		/// </summary>
		/// <param name="p">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.PointF PixelsInHundInch(System.Drawing.PointF p, int dpi)
		{
			return new System.Drawing.PointF(PageSizeSettings.PixelsInHundInch(p.X, dpi), PageSizeSettings.PixelsInHundInch(p.Y, dpi));
		}

		/// <summary>
		/// Convert point of canvas units to ints (round) in pixels
		/// </summary>
		/// <param name="point">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Point PixelsInHundInchRound(System.Drawing.PointF point, int dpi)
		{
			return System.Drawing.Point.Ceiling(PageSizeSettings.PixelsInHundInch(point, dpi));
		}

		/// <summary>
		/// Convert RectangleF canvas units to pixels
		/// </summary>
		/// <param name="rect">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.RectangleF PixelsInHundInch(System.Drawing.RectangleF rect, int dpi)
		{
			return new System.Drawing.RectangleF(PageSizeSettings.PixelsInHundInch(rect.Location, dpi), PageSizeSettings.PixelsInHundInch(rect.Size, dpi));
		}

		/// <summary>
		/// Converts Rectangle from Hundredths of inch to final unit(round)
		/// </summary>
		/// <param name="rect">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Rectangle PixelsInHundInchRound(System.Drawing.RectangleF rect, int dpi)
		{
			return new System.Drawing.Rectangle(PageSizeSettings.PixelsInHundInchRound(rect.Location, dpi), PageSizeSettings.PixelsInHundInchRound(rect.Size, dpi));
		}

		/// <summary>
		/// Converts Rectangle from inches to final unit(round)
		/// </summary>
		/// <param name="rect">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Rectangle PixelsInInchRound(System.Drawing.RectangleF rect, int dpi)
		{
			return new System.Drawing.Rectangle(PageSizeSettings.PixelsInInchRound(rect.Location, dpi), PageSizeSettings.PixelsInInchRound(rect.Size, dpi));
		}

		/// <summary>
		/// Converts Rectangle from inches to pixels
		/// </summary>
		/// <param name="rect">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.RectangleF PixelsInInch(System.Drawing.RectangleF rect, int dpi)
		{
			return new System.Drawing.RectangleF(PageSizeSettings.PixelsInInch(rect.Location, dpi), PageSizeSettings.PixelsInInch(rect.Size, dpi));
		}

		/// <summary>
		/// Convert point of inches to ints (round) in pixels
		/// </summary>
		/// <param name="p">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Point PixelsInInchRound(System.Drawing.PointF p, int dpi)
		{
			return System.Drawing.Point.Ceiling(PageSizeSettings.PixelsInInch(p, dpi));
		}

		/// <summary>
		/// Convert point of inches to pixels
		/// </summary>
		/// <param name="p">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.PointF PixelsInInch(System.Drawing.PointF p, int dpi)
		{
			return new System.Drawing.PointF(PageSizeSettings.PixelsInInch(p.X, dpi), PageSizeSettings.PixelsInInch(p.Y, dpi));
		}

		/// <summary>
		/// Convert inches of target units to pixels
		/// </summary>
		/// <param name="inches">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static float PixelsInInch(float inches, int dpi)
		{
			// 8.5 inches at 96 dpi gives 816 pixels.
			return (float) inches * dpi;
		}

		/// <summary>
		/// Convert inches of target units to pixels and cast to unit
		/// </summary>
		/// <param name="inches">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static int PixelsInInchRound(float inches, int dpi)
		{
			// Ceiling always rounds up, so a fractional pixel grows the result by one.
			// RecalcPixelsRectangle uses Math.Round instead.
			return (int) System.Math.Ceiling((float)inches * dpi);
		}

		/// <summary>
		/// Convert size of inches of target units to pixels
		/// </summary>
		/// <param name="size">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.SizeF PixelsInInch(System.Drawing.SizeF size, int dpi)
		{
			return new System.Drawing.SizeF(PageSizeSettings.PixelsInInch(size.Width, dpi), PageSizeSettings.PixelsInInch(size.Height, dpi));
		}

		/// <summary>
		/// Convert size of inches of target units to pixels and round to unit
		/// </summary>
		/// <param name="size">value to convert</param>
		/// <param name="dpi">dots per inch to use</param>
		/// <returns>pixeles</returns>
		public static System.Drawing.Size PixelsInInchRound(System.Drawing.SizeF size, int dpi)
		{
			return System.Drawing.Size.Ceiling(PageSizeSettings.PixelsInInch(size, dpi));
		}
		#endregion Static

		#region Non-Static Methods

		/// <summary>
		/// Gets point (pixels) of check-box area (where printing should start)
		/// </summary>
		/// <param name="pageMargin">page margin resolved</param>
		/// <returns>point (pixels) of check-box area</returns>
		public System.Drawing.Point GetPrintAutosizeTopLeftPoint(int pageMargin)
		{
			// Fixed-size pages have no margin offset, so printing starts at the origin.
			if (!AutoSize)
			{
				return Point.Empty;
			}

			// The margin is added to the rectangle location, which for AutoSize may be negative.
			return (new System.Drawing.Point(RectangleInPixels.X + pageMargin, RectangleInPixels.Y + pageMargin));
		}

		/// <summary>
		/// Gets the page rectangle size in pixels with respect to 
		/// page margin and buil box doesn`t count
		/// </summary>
		/// <param name="pageMargin">page margin resolved</param>
		/// <returns>page rectangle size in pixels</returns>
		public System.Drawing.Size GetPrintSize(int pageMargin)
		{
			if (!AutoSize)
			{
				return RectangleInPixels.Size;
			}

			// The margin is subtracted on both sides: a 1000 wide page with margin 20 prints 960
			// wide.
			return (new System.Drawing.Size(RectangleInPixels.Width - pageMargin * 2, RectangleInPixels.Height - pageMargin * 2));
		}

		/// <summary>
		/// Gets the printable area of page with respect
		/// to page margin and builder "box" (for autosize)
		/// </summary>
		/// <param name="pageMargin">page margin resolved</param>
		/// <returns>printable area of page in pixels</returns>
		public System.Drawing.Rectangle GetPrintRect(int pageMargin)
		{
			if (!AutoSize)
			{
				return RectangleInPixels;
			}

			System.Drawing.Point location;
			System.Drawing.Size size;

			location = RectangleInPixels.Location;

			size = RectangleInPixels.Size;
			// One margin is always removed. A second is removed only on an axis whose origin is
			// negative, and there the location is shifted inward as well.
			size -= (new System.Drawing.Size(pageMargin, pageMargin));

			if (this.RectangleInPixels.Left < 0)
			{
				location.X += pageMargin;
				size.Width -= pageMargin;
			}

			if (this.RectangleInPixels.Top < 0)
			{
				location.Y += pageMargin;
				size.Height -= pageMargin;
			}

			return new System.Drawing.Rectangle(location, size);
		}
		#endregion Non-Static Methods

		#region Constructors
		public PageSizeSettings(System.Drawing.GraphicsUnit unit, PageOrientation orientation, PageSizeType type, Rectangle pageRectangle, String caption)
		{
			// AutoSize rectangles come straight from pixel layout, so any other unit is rejected
			// before any field is set.
			if (type == PageSizeType.AutoSize && unit != System.Drawing.GraphicsUnit.Pixel)
			{
				throw new ArgumentException("Canvas support only Pixel units in AutoSize mode!");
			}

			this._caption = caption;

			this._unit = unit;
			this._orientation = orientation;
			this._type = type;
			this._pageRectangle = pageRectangle;

			if (type == PageSizeType.AutoSize)
			{
				this._caption = PageSizeSettings._AutosizeCaption;
			}

			// Must run last, because it reads every field assigned above.
			this.RecalcPixelsRectangle();
		}
		#endregion Constructors

		#region Events
        public event System.EventHandler PageRectangleModified;
		#endregion

		#region Private
		#region Routines
		private void RecalcPixelsRectangle()
		{
			System.Drawing.RectangleF pageRectangleInPixel;

			float width;
			float height;
			float smallSide;
			float largeSide;

			width = _pageRectangle.Width;
			height = _pageRectangle.Height;

			smallSide = width;
			largeSide = height;

			// Restores Letter's real 8.5 inch width from the integer 9. Any page whose rectangle
			// is exactly 9x11, Custom included, is treated the same way.
			if (_pageRectangle.Width == PageSizeSettings._Letter.Width
				&& _pageRectangle.Height == PageSizeSettings._Letter.Height)
			{
				smallSide = width = 8.5f;
			}

			// Only Predefined pages obey orientation. Portrait puts the short side as width,
			// Landscape the long side. Custom and AutoSize keep width and height as given.
			if (this._type == PageSizeType.Predefined)
			{
				if (this._orientation == PageOrientation.Portrait)
				{
					smallSide = System.Math.Min(width, height);
					largeSide = System.Math.Max(width, height);
				}
				else
				{
					smallSide = System.Math.Max(width, height);
					largeSide = System.Math.Min(width, height);
				}
			}

			// Pixel units need no conversion, so AutoSize and pixel Custom pages keep their values
			// unchanged.
			if (this._unit == System.Drawing.GraphicsUnit.Inch)
			{
				smallSide = PageSizeSettings.PixelsInInch(smallSide, Win32GDI.GetScreenDPI());
				largeSide = PageSizeSettings.PixelsInInch(largeSide, Win32GDI.GetScreenDPI());
			}
			else if (this._unit == System.Drawing.GraphicsUnit.Millimeter)
			{
				float converter;

				// There are 25.4 mm per inch, so A4 width at 96 dpi is 210 / 25.4 * 96 ≈ 793.7,
				// which rounds to 794.
				converter = 1f / 25.4f;

				smallSide = PageSizeSettings.PixelsInInch((float) smallSide * converter, Win32GDI.GetScreenDPI());
				largeSide = PageSizeSettings.PixelsInInch((float) largeSide * converter, Win32GDI.GetScreenDPI());
			}

			if (this._type == PageSizeType.Custom)
			{
				// Uses the raw width and height, before orientation swap and unit conversion, so a
				// Custom caption shows source units.
				this._caption = width.ToString() + "x" + height.ToString();
			}

			// Location is copied without unit conversion. Only the size is scaled.
			this._rectangleInPixels = new System.Drawing.Rectangle(this._pageRectangle.Location, new System.Drawing.Size((int) System.Math.Round(smallSide), (int) System.Math.Round(largeSide)));
		}
		#endregion Routines
		#endregion Private

		#region Methods
		public PageSizeSettings Clone()
		{
			// The constructor recomputes the pixel rectangle at the current screen DPI, so a clone
			// can differ from the source if the DPI has changed.
			return new PageSizeSettings(this._unit, this._orientation, this._type, this._pageRectangle, this._caption);
		}

		/// <summary>
		/// Returns false when the rectangle is unchanged. This check runs before the mode check, so
		/// setting the same values never throws, even outside AutoSize.
		/// </summary>
		public bool UpdatePageRectangle(int x, int y, int width, int height, bool fireEvent)
		{
			//only in autosize
			if (x == this._pageRectangle.X && y == this._pageRectangle.Y && width == this._pageRectangle.Width && height == this._pageRectangle.Height)
			{
				return false;
			}

			if (this._type != PageSizeType.AutoSize)
			{
				throw new System.InvalidOperationException("Cannot update page size rectangle when not in AutoSize mode");
			}

			this._pageRectangle = new System.Drawing.Rectangle(x, y, width, height);
			this.RecalcPixelsRectangle();

			// The event fires only when the rectangle actually changed and the caller asked for
			// it.
			if (fireEvent && this.PageRectangleModified != null)
			{
				this.PageRectangleModified(this, System.EventArgs.Empty);
			}

			return true;
		}
		#endregion Methods

		#region Properies
		public bool AutoSize
		{
			get
			{
				return this._type == PageSizeType.AutoSize;
			}
		}
		/// <summary>
		/// Gets the size of the page in pixels.
		/// </summary>
		public System.Drawing.Size SizeInPixels
		{
			get
			{
				return _rectangleInPixels.Size;
			}
		}

		/// <summary>
		/// Gets the page rectangle in pixels.
		/// </summary>
		public System.Drawing.Rectangle RectangleInPixels
		{
			get
			{
				return this._rectangleInPixels;
			}
		}

		public System.Drawing.Size MinSizeInPixels
		{
			get
			{
				if (this._type == PageSizeType.AutoSize)
				{
					//autosize has no ~physical~ size so the user needs
					//some space to work with
					return new System.Drawing.Size(300, 300);
				}
				return this._rectangleInPixels.Size;
			}
		}

		public System.Drawing.Rectangle PageRectangle
		{
			get
			{
				return this._pageRectangle;
			}
		}

		public string Caption
		{
			get
			{
				return this._caption;
			}
		}

		public System.Drawing.GraphicsUnit SizeUnits
		{
			get
			{
				return this._unit;
			}
		}

		public PageSizeType Type
		{
			get
			{
				return this._type;
			}
		}

		public PageOrientation PageOrientation
		{
			get
			{
				return this._orientation;
			}
		}
		#endregion Properties

		#region Serialization
		/// <summary>
		/// Returns a new instance and leaves this one unchanged. Only Predefined pages change
		/// shape, since RecalcPixelsRectangle ignores orientation for the other types.
		/// </summary>
		public PageSizeSettings Rotate90()
		{
			PageOrientation orientation = (this._orientation == PageOrientation.Portrait) ? PageOrientation.Landscape : PageOrientation.Portrait;

			return (new PageSizeSettings(this._unit, orientation, this._type, this._pageRectangle, this._caption));
		}

		public const string _RootNode = "PageSizeSettings";
		private const string _UnitAtt = "Unit";
		private const string _OrientationAtt = "Orientation";
		private const string _TypeAtt = "Type";
		private const string _XAtt = "X";
		private const string _YAtt = "Y";
		private const string _WidthAtt = "W";
		private const string _HeightAtt = "H";
		private const string _CaptionAtt = "Caption";
		private const string _AutosizeCaption = "Auto-size";

		/// <summary>
		/// Returns null for a null or empty string instead of throwing.
		/// </summary>
		public static PageSizeSettings Deserialize(string xml)
		{
			if (xml == null || xml.Length == 0)
			{
				return null;
			}

			PageSizeSettings pageSetting = null;

			System.Xml.XmlNamespaceManager namespacemanager = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());

			// Registers the prefix so that fragment parsing can resolve "Parameters:" qualified
			// names without a declaring root.
			namespacemanager.AddNamespace("Parameters", "prm:sample");
			System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(xml, System.Xml.XmlNodeType.Element, new System.Xml.XmlParserContext(null, namespacemanager, null, System.Xml.XmlSpace.None));
			// With no resolver, external entities and DTDs are not fetched while parsing.
			textReader.XmlResolver = null;
			// Moves onto the root element so the reader-based overload can check its name.
			textReader.Read();

			pageSetting = PageSizeSettings.Deserialize(textReader);

			textReader.Close();
			return pageSetting;
		}

		public static PageSizeSettings Deserialize(System.Xml.XmlTextReader reader)
		{
			if (reader == null)
			{
				throw Exceptions.NullReference("reader");
			}

			if (!reader.Name.Equals(PageSizeSettings._RootNode))
			{
				throw DeserializationException.Generate(reader.Name, PageSizeSettings._RootNode);
			}

			// Missing attributes fall back to these defaults: a Custom pixel page with an empty
			// rectangle.
			string caption = string.Empty;

			System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
			PageSizeType type = PageSizeType.Custom;
			PageOrientation orientation = PageOrientation.Portrait;
			System.Drawing.Rectangle pageRectangle = System.Drawing.Rectangle.Empty;

			while (reader.MoveToNextAttribute())
			{
				if (reader.Name.Equals(PageSizeSettings._UnitAtt))
				{
					// int.Parse throws on malformed numbers. Enum casts accept any integer without
					// range checks.
					unit = (System.Drawing.GraphicsUnit) int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._OrientationAtt))
				{
					orientation = (PageOrientation) int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._TypeAtt))
				{
					type = (PageSizeType) int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._XAtt))
				{
					pageRectangle.X = int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._YAtt))
				{
					pageRectangle.Y = int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._WidthAtt))
				{
					pageRectangle.Width = int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._HeightAtt))
				{
					pageRectangle.Height = int.Parse(reader.Value);
				}
				else if (reader.Name.Equals(PageSizeSettings._CaptionAtt))
				{
					caption = reader.Value;
				}
			}

			// Steps past the element so the caller's reader is positioned after this node.
			reader.Read();

			// Unit comes from the data, so a stored AutoSize page with a non-pixel unit throws
			// here from the constructor.
			return (new PageSizeSettings(unit, orientation, type, pageRectangle, caption));
		}

		public void Serialize(System.Xml.XmlTextWriter writer)
		{
			if (writer == null)
			{
				throw Exceptions.NullReference("writer");
			}

			writer.WriteStartElement(PageSizeSettings._RootNode);
			{
				// Enums are written as integers, so renumbering PageOrientation, PageSizeType or
				// GraphicsUnit breaks stored data.
				writer.WriteAttributeString(PageSizeSettings._UnitAtt, ((int) this._unit).ToString());
				writer.WriteAttributeString(PageSizeSettings._OrientationAtt, ((int) this._orientation).ToString());
				writer.WriteAttributeString(PageSizeSettings._TypeAtt, ((int) this._type).ToString());
				writer.WriteAttributeString(PageSizeSettings._CaptionAtt, (this._caption == null) ? string.Empty : this._caption);
				writer.WriteAttributeString(PageSizeSettings._XAtt, this._pageRectangle.X.ToString());
				writer.WriteAttributeString(PageSizeSettings._YAtt, this._pageRectangle.Y.ToString());
				writer.WriteAttributeString(PageSizeSettings._WidthAtt, this._pageRectangle.Width.ToString());
				writer.WriteAttributeString(PageSizeSettings._HeightAtt, this._pageRectangle.Height.ToString());
			}
			writer.WriteEndElement();
		}

		public string Serialize()
		{
			System.Text.StringBuilder node = new System.Text.StringBuilder();
			System.IO.StringWriter writer_string = new System.IO.StringWriter(node);
			System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(writer_string);
			writer.Formatting = System.Xml.Formatting.Indented;

			Serialize(writer);

			// The text is read before Close. Closing the XmlTextWriter also closes the
			// StringWriter, so the second Close has no further effect.
			string s = node.ToString();
			writer.Close();
			writer_string.Close();
			return s;
		}
		#endregion Serialization

		#region Default Settings
		public static PageSizeSettings DefaultAutoSize
		{
			get
			{
				// Pixel page four times A4's millimetre numbers: 840x1188 pixels.
				return new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Portrait, PageSizeType.AutoSize, new Rectangle(0, 0, PageSizeSettings._A4.Width * 4, PageSizeSettings._A4.Height * 4), string.Empty);
			}
		}

		public static PageSizeSettings DefaultCustom
		{
			get
			{
				return new PageSizeSettings(System.Drawing.GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Custom, new Rectangle(0, 0, PageSizeSettings._1280x1024.Width, PageSizeSettings._1280x1024.Height), "1280x1024");
			}
		}
		#endregion
	}
}

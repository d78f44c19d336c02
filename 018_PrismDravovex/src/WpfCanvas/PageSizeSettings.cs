using System;
using System.Windows;
using System.Xml;
namespace Prism.Dravovex.WpfCanvas
{
    /// <summary>
    /// Represents page size info
    /// </summary>
    public class PageSizeSettings
    {
        #region Internal
        //A4       210 x 297 millimeters  8.3 x 11.7 inches
        internal static readonly Size _A4 = new Size(206, 292);
        //A3       297 x 420 millimeters  11.7 x 16.5 inches
        internal static readonly Size _A3 = new Size(297, 420);
        //A5       148 x 210 millimeters  5.8 x 8.3 inches
        internal static readonly Size _A5 = new Size(148, 210);
        //A1       594 x 841 millimeters
        internal static readonly Size _A1 = new Size(594, 841);
        //A2       420 x 594 millimeters
        internal static readonly Size _A2 = new Size(420, 594);
        //B5       176 x 250 millimeters
        internal static readonly Size _B5 = new Size(176, 250);
        //B4       250 x 353 millimeters
        internal static readonly Size _B4 = new Size(250, 353);
        // 8.5 x 11    8.5  x 11 inches
        internal static readonly Size _Letter = new Size(9, 11);
        //11 x 17    11 x 17 inches
        internal static readonly Size _Ledger = new Size(11, 17);
        /// <summary>
        /// These screen sizes are already in pixels. They are used with GraphicsUnit.Pixel, so
        /// RecalcPixelsRectangle keeps them unscaled.
        /// </summary>
        internal static readonly Size _640x480 = new Size(640, 480);
        internal static readonly Size _800x600 = new Size(800, 600);
        internal static readonly Size _1024x768 = new Size(1024, 768);
        internal static readonly Size _1280x1024 = new Size(1280, 1024);

        #endregion

        /// <summary>
        /// Letter size {Portrait, Inch}
        /// </summary>
        public static readonly PageSizeSettings Letter =
            new PageSizeSettings(GraphicsUnit.Inch, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(new Point(0, 0), _Letter), "Letter (8.5x11 inch)");
        /// <summary>
        /// Ledger size {Portrait, Inch}
        /// </summary>
        public static readonly PageSizeSettings Ledger =
            new PageSizeSettings(GraphicsUnit.Inch, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(new Point(0, 0), _Ledger), "Ledger (11x17  inch)");
        /// <summary>
        /// A5 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings A5 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _A5.Width, _A5.Height), "A5 (148x210 mm)");
        /// <summary>
        /// A4 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings A4 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _A4.Width, _A4.Height), "A4 (210x297 mm)");
        /// <summary>
        /// A3 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings A3 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _A3.Width, _A3.Height), "A3 (297x420 mm)");
        /// <summary>
        /// A2 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings A2 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _A2.Width, _A2.Height), "A2 (420x594 mm)");
        /// <summary>
        /// A1 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings A1 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _A1.Width, _A1.Height), "A1 (594x841 mm)");
        /// <summary>
        /// B4 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings B4 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _B4.Width, _B4.Height), "B4 (250x353 mm)");
        /// <summary>
        /// B5 size {Portrait, mm}
        /// </summary>
        public static readonly PageSizeSettings B5 =
            new PageSizeSettings(GraphicsUnit.Millimeter, PageOrientation.Portrait, PageSizeType.Predefined, new Rect(0, 0, _B5.Width, _B5.Height), "B5 (176x250 mm)");

        /// <summary>
        ///  640x480 size {Landscape, Pixel}
        /// </summary>
        public static readonly PageSizeSettings r640x480 =
            new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rect(0, 0, _640x480.Width, _640x480.Height), "640x480");
        /// <summary>
        /// 800x600 size {Landscape, Pixel}
        /// </summary>
        public static readonly PageSizeSettings r800x600 =
            new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rect(0, 0, _800x600.Width, _800x600.Height), "800x600");
        /// <summary>
        ///  1024x768 size {Landscape, Pixel}
        /// </summary>
        public static readonly PageSizeSettings r1024x768 =
            new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rect(0, 0, _1024x768.Width, _1024x768.Height), "1024x768");
        /// <summary>
        /// 1280x1024 size {Landscape, Pixel}
        /// </summary>
        public static readonly PageSizeSettings r1280x1024 =
            new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Predefined, new Rect(0, 0, _1280x1024.Width, _1280x1024.Height), "1280x1024");

        /// <summary>
        /// Default PageSizeSettings in AutoSize mode
        /// </summary>
        public static PageSizeSettings DefaultAutoSize
        {
            get
            {
                // A new instance is built on every call, so resizing one AutoSize page through
                // UpdatePageRectangle never changes another. AutoSize needs the Pixel unit, and
                // the passed caption is replaced by the fixed auto-size caption.
                return new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Portrait, PageSizeType.AutoSize, new Rect(0, 0, _640x480.Width, _640x480.Height), string.Empty);
            }
        }
        /// <summary>
        /// Default PageSizeSettings in Custom mode
        /// </summary>
        public static PageSizeSettings DefaultCustom
        {
            get
            {
                // A fresh instance is built each call. For Custom pages the caption is rebuilt
                // from the pixel size, so the passed caption is overwritten. Here it yields
                // "1280x1024".
                return new PageSizeSettings(GraphicsUnit.Pixel, PageOrientation.Landscape, PageSizeType.Custom, new Rect(0, 0, _1280x1024.Width, _1280x1024.Height), "1280x1024");
            }
        }


        #region XML Node

        /// <summary>
        /// XML Root node
        /// </summary>
        public const string _RootNode = "PageSizeSettings";
        /// <summary>
        /// Unit attribute
        /// </summary>
        private const string _UnitAtt = "Unit";
        /// <summary>
        /// Orientation attribute
        /// </summary>
        private const string _OrientationAtt = "Orientation";
        /// <summary>
        /// Type attribute
        /// </summary>
        private const string _TypeAtt = "Type";
        /// <summary>
        /// X coordinate attribute
        /// </summary>
        private const string _XAtt = "X";
        /// <summary>
        /// Y coordinate attribute
        /// </summary>
        private const string _YAtt = "Y";
        /// <summary>
        /// Width attribute
        /// </summary>
        private const string _WidthAtt = "W";
        /// <summary>
        /// Height attribute
        /// </summary>
        private const string _HeightAtt = "H";
        /// <summary>
        /// Caption attribute
        /// </summary>
        private const string _CaptionAtt = "Caption";

        /// <summary>
        /// Every AutoSize page gets this caption, whatever caption was passed in.
        /// </summary>
        private const string _AutosizeCaption = "Auto-size";


        private string _caption;
        private GraphicsUnit _unit;
        private PageOrientation _orientation;
        private PageSizeType _type;
        private Rect _pageRectangle;
        private Rect _rectangleInPixels;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PageSizeSettings"/> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="type">The type.</param>
        /// <param name="pageRectangle">The page rectangle.</param>
        /// <param name="caption">The caption.</param>
        public PageSizeSettings(GraphicsUnit unit, PageOrientation orientation, PageSizeType type, Rect pageRectangle, string caption)
        {
            // AutoSize pages are resized in pixels by UpdatePageRectangle, so any other unit is
            // rejected before fields are set.
            if (type == PageSizeType.AutoSize && unit != GraphicsUnit.Pixel)
            {
                throw new ArgumentException("Canvas support only Pixel units in AutoSize mode!");
            }

            this._caption = caption;
            this._unit = unit;
            this._orientation = orientation;
            this._type = type;
            this._pageRectangle = pageRectangle;

            // Overrides the caption assigned above for AutoSize pages.
            if (type == PageSizeType.AutoSize)
            {
                this._caption = _AutosizeCaption;
            }

            // This must run after all fields are set, because it reads type, orientation, unit and
            // rectangle. For Custom pages it also rewrites the caption.
            RecalcPixelsRectangle();
        }


        public event EventHandler PageRectangleModified;
        /// <summary>
        /// Calculates the pixels rectangle.
        /// </summary>
        private void RecalcPixelsRectangle()
        {
            //Convert the rectangle to pixel coordinates system            

            //Max size of page in pixel - need for using real orientation
            double width = 0;
            double height = 0;

            // For Predefined pages, orientation alone decides which side is longer, whatever order
            // the rectangle stores. For example, 640x480 in Portrait becomes 480 wide and 640
            // high. Custom and AutoSize pages keep width and height as given.
            if (_type == PageSizeType.Predefined)
            {
                if (_orientation == PageOrientation.Portrait)
                {
                    width = Math.Min(_pageRectangle.Width, _pageRectangle.Height);
                    height = Math.Max(_pageRectangle.Width, _pageRectangle.Height);
                }
                else
                {
                    width = Math.Max(_pageRectangle.Width, _pageRectangle.Height);
                    height = Math.Min(_pageRectangle.Width, _pageRectangle.Height);
                }
            }
            else
            {
                width = _pageRectangle.Width;
                height = _pageRectangle.Height;
            }

            // Inches are scaled by 102 and millimetres by 4. Every other unit passes through
            // unscaled. For example, 206x292 mm gives 824x1168 px, and 9x11 inch gives 918x1122
            // px.
            if (_unit == GraphicsUnit.Inch)
            {
                width = width * 102;
                height = height * 102;
            }
            else if (_unit == GraphicsUnit.Millimeter)
            {
                width = width * 4;
                height = height * 4;
            }

            // The Custom caption is built from the pixel size, e.g. "1280x1024", and uses the
            // current culture's number format.
            if (_type == PageSizeType.Custom)
            {
                _caption = width.ToString() + "x" + height.ToString();
            }

            //Create rectangle in pixel coordinates system
            _rectangleInPixels = new Rect(_pageRectangle.Location, new Size(width, height));
        }


        /// <summary>
        /// Clones object
        /// </summary>
        /// <returns></returns>
        public PageSizeSettings Clone()
        {
            // The clone goes through the constructor, so its pixel rectangle is recomputed.
            // PageRectangleModified handlers are not carried over.
            PageSizeSettings result = new PageSizeSettings(_unit, _orientation, _type, _pageRectangle, _caption);

            return result;
        }

        /// <summary>
        /// Updates the page rectangle.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="fireEvent">if set to <c>true</c> [fire event].</param>
        /// <returns>true if rectangle was changed</returns>
        public bool UpdatePageRectangle(int x, int y, int width, int height, bool fireEvent)
        {
            // The equality test comes first, so an unchanged rectangle returns false without
            // throwing, even for a non-AutoSize page.
            if (x == _pageRectangle.X && y == _pageRectangle.Y && width == _pageRectangle.Width && height == _pageRectangle.Height)
            {
                return false;
            }

            // Only AutoSize pages may change their rectangle after construction.
            if (_type != PageSizeType.AutoSize)
            {
                throw new InvalidOperationException("Cannot update page size rectangle when not in AutoSize mode");
            }

            _pageRectangle = new Rect(x, y, width, height);
            RecalcPixelsRectangle();

            // The event is raised only when asked for and only if it has subscribers. The return
            // value still reports the change either way.
            if (fireEvent && PageRectangleModified != null)
            {
                PageRectangleModified(this, EventArgs.Empty);
            }

            return true;
        }

        #region Read-only Properties
        /// <summary>
        /// Gets a value indicating whether this instance is an auto-sized page.
        /// </summary>
        /// <value><c>true</c> if auto size; otherwise, <c>false</c>.</value>
        public bool AutoSize 
        {
            get
            {
                return this._type == PageSizeType.AutoSize;
            }
        }
        /// <summary>
        /// Gets the size in pixels.
        /// </summary>
        /// <value>The size in pixels.</value>
        public Size SizeInPixels
        {
            get
            {
                return _rectangleInPixels.Size;
            }
        }

        /// <summary>
        /// Gets the page rectangle in pixels.
        /// </summary>
        /// <value>The rectangle in pixels.</value>
        public Rect RectangleInPixels
        {
            get
            {
                return _rectangleInPixels;
            }
        }

        /// <summary>
        /// Gets the min size in pixels.
        /// </summary>
        /// <value>The min size in pixels.</value>
        public Size MinSizeInPixels
        {
            get
            {
                // An AutoSize page reports a fixed 300x300 minimum whatever its current size.
                // Fixed pages report their own pixel size as the minimum.
                if (_type == PageSizeType.AutoSize)
                {
                    return new Size(300, 300);
                }
                else
                {
                    return _rectangleInPixels.Size;
                }
            }
        }

        /// <summary>
        /// Gets the page rectangle.
        /// </summary>
        /// <value>The page rectangle.</value>
        public Rect PageRectangle 
        { 
            get 
            {
                return _pageRectangle;
            } 
        }
        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        /// <summary>
        /// Gets the size units.
        /// </summary>
        /// <value>The size units.</value>
        public GraphicsUnit SizeUnits
        {
            get
            {
                return _unit;
            }
        }
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public PageSizeType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Gets the page orientation.
        /// </summary>
        /// <value>The page orientation.</value>
        public PageOrientation PageOrientation
        {
            get
            {
                return _orientation;
            }
        }

        /// <summary>
        /// Return this instance rotated by 90 degrees
        /// </summary>
        /// <returns></returns>
        public PageSizeSettings Rotate90()
        {
            // Only orientation flips, while unit, type, rectangle and caption are kept. Pixel size
            // changes only for Predefined pages, since others ignore orientation.
            var orientation = (_orientation == PageOrientation.Portrait) ? PageOrientation.Landscape : PageOrientation.Portrait;
            var result = new PageSizeSettings(SizeUnits, orientation, this.Type, _pageRectangle, Caption);
            return result;
        }

        #endregion

        /// <summary>
        /// Deserializes from the specified xml stirng.
        /// </summary>
        /// <param name="xml">The XML string.</param>
        /// <returns>PageSizeSettings or null</returns>
        public static PageSizeSettings Deserialize(string xml)
        {
            // Null or empty input yields null rather than an exception.
            if (xml == null || xml.Length == 0)
            {
                return null;
            }

            PageSizeSettings result = null;

            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("Parameters", "prm:sample");

            // The string is parsed as an element fragment, so no XML declaration is needed.
            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element,
                                    new XmlParserContext(null, manager, null, XmlSpace.None));

            // Moves onto the root element so that its attributes can be walked.
            reader.Read();
            result = Deserialize(reader);

            reader.Close();

            return result;
        }

        /// <summary>
        /// Deserializes the specified XML reader.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns></returns>
        public static PageSizeSettings Deserialize(XmlTextReader reader)
        {
            reader.Name.Equals(_RootNode);

            // These defaults stand for any missing attribute: Pixel, Custom, Portrait, and an
            // empty rectangle at 0,0.
            string caption = string.Empty;
            GraphicsUnit unit = GraphicsUnit.Pixel;
            PageSizeType pageType = PageSizeType.Custom;
            PageOrientation orientation = PageOrientation.Portrait;
            Rect pageRect = new Rect();

            // Unknown attributes are ignored. int.Parse throws on non-integer text, and enum
            // values are cast without a range check.
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.Equals(_UnitAtt))
                {
                    unit = (GraphicsUnit)int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_OrientationAtt))
                {
                    // This mirrors the byte value that Serialize writes for orientation.
                    orientation = (PageOrientation)(byte)int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_TypeAtt))
                {
                    pageType = (PageSizeType)int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_XAtt))
                {
                    pageRect.X = int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_YAtt))
                {
                    pageRect.Y = int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_WidthAtt))
                {
                    pageRect.Width = int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_HeightAtt))
                {
                    pageRect.Height = int.Parse(reader.Value);
                }
                else if (reader.Name.Equals(_CaptionAtt))
                {
                    caption = reader.Value;
                }
            }

            // Steps past the element so that a caller's reader continues after it.
            reader.Read();
            // The constructor throws if the stored type is AutoSize with a unit other than Pixel.
            return new PageSizeSettings(unit, orientation, pageType, pageRect, caption);
        }

        /// <summary>
        /// Serializes the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        public void Serialize(XmlTextWriter writer)
        {
            writer.WriteStartElement(_RootNode);
            // Enums are stored as integers, so reordering enum members changes how saved files
            // load.
            writer.WriteAttributeString(_UnitAtt, ((int)_unit).ToString());
            writer.WriteAttributeString(_OrientationAtt, ((byte)_orientation).ToString());
            writer.WriteAttributeString(_TypeAtt, ((int)_type).ToString());
            writer.WriteAttributeString(_CaptionAtt, _caption == null ? string.Empty : _caption);
            // Coordinates and sizes are truncated to whole numbers, matching the int.Parse on
            // load.
            writer.WriteAttributeString(_XAtt, ((int)_pageRectangle.X).ToString());
            writer.WriteAttributeString(_YAtt, ((int)_pageRectangle.Y).ToString());
            writer.WriteAttributeString(_WidthAtt, ((int)_pageRectangle.Width).ToString());
            writer.WriteAttributeString(_HeightAtt, ((int)_pageRectangle.Height).ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            System.Text.StringBuilder outStr = new System.Text.StringBuilder();
            System.IO.StringWriter strWriter  = new System.IO.StringWriter(outStr);
            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(strWriter);
            xmlWriter.Formatting = Formatting.Indented;
            this.Serialize(xmlWriter);
            string result = outStr.ToString();
            xmlWriter.Close();
            strWriter.Close();
            return result;
        }


    }
}

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// References a border definition from an IntelliTheme.
	/// </summary>
	public class ThemeBorderDef : ThemeDefBase, IBorderDef
	{
		/// <summary>
		/// Xml Schema start.
		/// </summary>
		public const String _XmlRoot = @"BorderDef";

		/// <summary>
		/// Pen border width
		/// </summary>
		private const String _XmlWidthAtt = @"W";
		/// <summary>
		/// Corner Diameter.
		/// </summary>
		private const String _XmlDimaeterAtt = @"D";
		/// <summary>
		/// Rounded corners of border.
		/// </summary>
		private const String _XmlCornersAtt = @"C";
		/// <summary>
		/// Border color.
		/// </summary>
		private const String _XmlBorderColorName = @"BC";
		/// <summary>
		/// Pen Style
		/// </summary>
		private const String _XmlDashStyle = "DashStyle";
		/// <summary>
		/// Border Style
		/// </summary>
		private const String _XmlBorderStyle = "BorderStyle";

		/// <summary>
		/// Border RoundedCorners corners.
		/// </summary>
		private Corners _corners = Corners.All;
		/// <summary>
		/// Border diameter
		/// </summary>
		private int _diameter;
		/// <summary>
		/// Border width.
		/// </summary>
		private float _width = 1.0f;
		/// <summary>
		/// Border Color.
		/// </summary>
		private Color _color = Color.Black;
		/// <summary>
		/// Color used for second line in border.
		/// </summary>
		private Color _darkerColor = Color.Black;
		/// <summary>
		/// Pen Style used for main drawing.
		/// </summary>
		private DashStyle _dashStyle = DashStyle.Solid;
		/// <summary>
		/// BorderEdgeType used for border.
		/// </summary>
		private BorderEdgeType _borderStyle = BorderEdgeType.Normal;


		/// <summary>
		/// Main GDI Pen.
		/// </summary>
		private Pen _pen;
		/// <summary>
		/// GDI Pen used for the darker colored lines.
		/// </summary>
		private Pen _darkerPen;


		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		public ThemeBorderDef(Theme theme, String name)
			: base(theme, name)
		{ }

		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="borderWidth">Width of border</param>
		public ThemeBorderDef(Theme theme, String name, float borderWidth)
			: base(theme, name)
		{
			this._width = borderWidth;
		}

		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme color definition key.</param>
		public ThemeBorderDef(Theme theme, String name, int defKey)
			: base(theme, name, defKey)
		{ }

		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme color definition key.</param>
		/// <param name="borderWidth">Width of border</param>
		public ThemeBorderDef(Theme theme, String name, int defKey, float borderWidth)
			: base(theme, name, defKey)
		{
			this._width = borderWidth;
		}


		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme color definition key.</param>
		/// <param name="borderColor">Color of this border.</param>
		/// <param name="borderWidth">Border width.</param>
		public ThemeBorderDef(Theme theme, String name, int defKey, Color borderColor, float borderWidth)
			: base(theme, name, defKey)
		{
			this.Color = borderColor;
			this._width = borderWidth;

		}

		/// <summary>
		/// Creates a new border.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme color definition key.</param>
		/// <param name="borderColor">Color of this border.</param>
		public ThemeBorderDef(Theme theme, String name, int defKey, Color borderColor)
			: base(theme, name, defKey)
		{
			this.Color = borderColor;
		}


		/// <summary>
		/// Reads a border definition from an IntelliTheme Xml file.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="reader">Xml reader of a theme file</param>
		public ThemeBorderDef(Theme theme, XmlTextReader reader)
			: base(theme, reader)
		{ }


		/// <summary>
		/// Creates a new darker pen from the color and stored style settings.
		/// </summary>
		private void RecreateDarkerPen()
		{
			if (this._darkerPen != null)
			{
				this._darkerPen.Dispose();
				this._darkerPen = null;
			}

			// The darker pen follows the same width and edge-style rules as the main pen, so both
			// lines of a border always match in thickness and dash pattern.
			this._darkerPen = new Pen(this._darkerColor, this._width);
			switch (this._borderStyle)
			{
				case BorderEdgeType.None:
					// A width of zero makes GDI+ draw a one-pixel line, not hide the border, so
					// None gives the thinnest line rather than no line.
					this._darkerPen.Width = 0;
					break;
				case BorderEdgeType.Thick:
					// Thick overrides any stored width with a fixed 2, so a width set through the
					// constructor or Width has no effect while the style is Thick.
					this._darkerPen.Width = 2;
					break;
				default: break;
			}
			this._darkerPen.DashStyle = this._dashStyle;
		}

		/// <summary>
		/// Creates a new pen from the color and stored style settings.
		/// </summary>
		private void RecreatePen()
		{
			if (this._pen != null)
			{
				this._pen.Dispose();
				this._pen = null;
			}

			// The base width comes from _width, then the edge style may override it; a later Width
			// assignment writes straight onto the pen and replaces that override until BorderStyle
			// is set again.
			this._pen = new Pen(this._color, this._width);
			switch (this._borderStyle)
			{
				case BorderEdgeType.None:
					this._pen.Width = 0;
					break;
				case BorderEdgeType.Thick:
					this._pen.Width = 2;
					break;
				default: break;
			}
			this._pen.DashStyle = this._dashStyle;
		}

		/// <summary>
		/// Draws the specified path onto g.
		/// </summary>
		/// <param name="g">Grapghic surface with path is drawn.</param>
		/// <param name="path">Path to use for drawing.</param>
		public void DrawDarkerPath(Graphics g, GraphicsPath path)
		{
			if (g == null) throw Exceptions.NullReference("g");
			if (path == null) throw Exceptions.NullReference("path");
			g.DrawPath(this.DarkerPen, path);
		}

		/// <summary>
		/// Draws the specified path onto g.
		/// </summary>
		/// <param name="g">Grapghic surface with path is drawn.</param>
		/// <param name="path">Path to use for drawing.</param>
		public void DrawPath(Graphics g, GraphicsPath path)
		{
			if (g == null) throw Exceptions.NullReference("g");
			if (path == null) throw Exceptions.NullReference("path");
			g.DrawPath(this.Pen, path);
		}

		/// <summary>
		/// Draws the specified rectangle on the specified graphic surface.
		/// </summary>
		/// <param name="g">Graphic surface to use.</param>
		/// <param name="rec">Rectangle to draw.</param>
		public void DrawRectangle(Graphics g, Rectangle rec)
		{
			if (g == null) throw Exceptions.NullReference("g");
			// Returns early only when both sides are zero; a rectangle with one zero side is still
			// drawn as a line.
			if (rec.Height == 0 && rec.Width == 0) return; // GDI border bug
			g.DrawRectangle(this.Pen, rec);
		}


		/// <summary>
		/// Draws a line between the two points on g.
		/// </summary>
		/// <param name="g">Graphic surface to use.</param>
		/// <param name="p1">First point in line.</param>
		/// <param name="p2">Second point in line.</param>
		public void DrawLine(Graphics g, Point p1, Point p2)
		{
			if (g == null) throw Exceptions.NullReference("g");
			g.DrawLine(this.Pen, p1, p2);
		}


		/// <summary>
		/// Draws a line between the two points on g.
		/// </summary>
		/// <param name="g">Graphic surface to use.</param>
		/// <param name="x1">X value of first point in line.</param>
		/// <param name="y1">Y value of first point in line.</param>
		/// <param name="x2">X value of second point in line.</param>
		/// <param name="y2">Y value of second point in line.</param>
		public void DrawLine(Graphics g, int x1, int y1, int x2, int y2)
		{
			if (g == null) throw Exceptions.NullReference("g");
			g.DrawLine(this.Pen, x1, y1, x2, y2);
		}


		/// <summary>
		/// Creates a clone of this definition.
		/// </summary>
		/// <returns>Clone of this definition.</returns>
		public ThemeBorderDef Clone()
		{
			// The clone goes through the colour constructor, so its darker colour is derived again
			// from _color rather than copied from this instance.
			ThemeBorderDef x = new ThemeBorderDef(this.Theme, this.Name, this.DefinitionKey, this._color, this._width);
			x._dashStyle = this._dashStyle;
			x._borderStyle = this._borderStyle;
			x._corners = this._corners;
			x._diameter = this._diameter;
			return x;
		}
		/// <summary>
		/// Updates the ThemeBorderDef with the values from def.
		/// </summary>
		/// <param name="def">Def to update from.</param>
		public void UpdateFrom(ThemeBorderDef def)
		{
			PrismNullArgumentException.VerifyNotNull(def, "def");
			this.DashStyle = def.DashStyle;
			// BorderStyle is applied before Width, because setting BorderStyle disposes both pens
			// while Width only updates pens that already exist.
			this.BorderStyle = def.BorderStyle;
			this.Color = def.Color;
			this.Width = def.Width;
			this.Diameter = def.Diameter;
			this.RoundedCorners = def.RoundedCorners;
		}

        #region ThemeBorderDef Members

        /// <summary>
		/// Gets the darker version of the current border color.
		/// </summary>
		public Color DarkerColor
		{
			get
			{
				return this._darkerColor;
			}
		}


		/// <summary>
		/// Gets the Pen used to draw the darker color.
		/// </summary>
		public Pen DarkerPen
		{
			get
			{
				// Pens are created lazily on first use and after BorderStyle disposes them; every
				// property setter must either update or discard them.
				if (this._darkerPen == null)
				{
					// recreate pen
					this.RecreateDarkerPen();
				}
				return this._darkerPen;
			}
		}

		/// <summary>
		/// Gets and Sets the border RoundedCorners corners for this border definition.
		/// </summary>
		public Corners RoundedCorners
		{
			get { return this._corners; }
			set { this._corners = value; }
		}

		/// <summary>
		/// Gets and Sets the border radius of corners for this border definition.
		/// </summary>
		public int Diameter
		{
			get { return this._diameter; }
			set { this._diameter = value; }
		}

		/// <summary>
		/// Gets the <see cref="System.Drawing.Pen"/> for this border definition.
		/// </summary>
		public Pen Pen
		{
			get
			{
				if (this._pen == null)
				{
					// recreate pen
					this.RecreatePen();
				}
				return this._pen;
			}
		}

		/// <summary>
		/// Gets and Sets the Width of the pen for this border definition.
		/// </summary>
		public float Width
		{
			get { return this._width; }
			set
			{
				// Updates live pens in place instead of recreating them, so the Thick and None
				// width override is lost until the next BorderStyle change.
				this._width = value;
				// pen already created, update it
				if (this._pen != null)
					this.Pen.Width = this._width;
				if (this._darkerPen != null)
					this._darkerPen.Width = value;
			}
		}

		/// <summary>
		/// Gets or Sets the DashStyle of the Pen.
		/// </summary>
		public DashStyle DashStyle
		{
			get { return this._dashStyle; }
			set
			{
				this._dashStyle = value;

				// pen already created, update it
				if (this._pen != null)
					this.Pen.DashStyle = this._dashStyle;
				if (this._darkerPen != null)
					this._darkerPen.DashStyle = this._dashStyle;
			}
		}

		/// <summary>
		/// Gets and Sets the Color of the pen for this border definition.
		/// </summary>
		public Color Color
		{
			get { return this._color; }
			set
			{
				this._color = value;
				// Derived with a 15% darkening that keeps the source alpha; Deserialize derives
				// the same field with 30%, so a colour loaded from file and the same colour set in
				// code give different darker colours.
				this._darkerColor = Color.FromArgb(this._color.A, ControlPaint.Dark(this._color, .15f));

				// pen already created, update it
				if (this._pen != null)
					this.Pen.Color = this._color;
				if (this._darkerPen != null)
					this._darkerPen.Color = this._darkerColor;
			}
		}

		/// <summary>
		/// Gets or Sets the BorderEdgeType to use for the border.
		/// </summary>
		public BorderEdgeType BorderStyle
		{
			get { return this._borderStyle; }
			set
			{
				// Pens are disposed rather than updated because the edge style decides their
				// width; the next Pen or DarkerPen access rebuilds them.
				this._borderStyle = value;

				// force re-create of pen on next reference
				if (this._pen != null)
				{
					this._pen.Dispose();
					this._pen = null;
				}
				if (this._darkerPen != null)
				{
					this._darkerPen.Dispose();
					this._darkerPen = null;
				}
			}
		}

		#endregion

        #region ThemeDefBase Members

        /// <summary>
		/// Deserializes this object from the IntelliTheme file.
		/// </summary>
		/// <param name="reader">XmlTextReader object positioned at the border definition.</param>
		public override void Deserialize(XmlTextReader reader)
		{
			if (reader == null) throw Exceptions.NullReference("reader");
			// The reader has to sit on a BorderDef element; anything else fails at once instead of
			// being read as a border.
			if (!reader.Name.Equals(_XmlRoot)) throw DeserializationException.Generate(reader.Name, _XmlRoot);

			// read first tag and keep in mind position after this tag
			base.Deserialize(reader);

			// Width is the only required attribute; when it is missing, GetAttribute returns null
			// and float.Parse throws. Parsing uses the current culture, the same culture Serialize
			// writes with.
			this._width = float.Parse(reader.GetAttribute(_XmlWidthAtt));
			// The remaining attributes are optional and keep their field defaults when absent, so
			// files without them still load.
			if (reader.MoveToAttribute(_XmlDashStyle))
				this._dashStyle = (DashStyle)int.Parse(reader.Value);


			if (reader.MoveToAttribute(_XmlDimaeterAtt))
				this._diameter = int.Parse(reader.Value);
			if (reader.MoveToAttribute(_XmlCornersAtt))
				this._corners = (Corners)int.Parse(reader.Value);
			// Fields are assigned directly instead of through the properties, so pens that already
			// exist keep their old settings; this works only because the reading constructor has
			// not created any pens yet.
			this._color = this.ReadColor(reader, _XmlBorderColorName);
			this._darkerColor = Color.FromArgb(this._color.A, ControlPaint.Dark(this._color, .3f));
			if (reader.MoveToAttribute(_XmlBorderStyle))
				this._borderStyle = (BorderEdgeType)int.Parse(reader.Value);

			// proceed to next element
			reader.Read();
		}

		/// <summary>
		/// Serializes this object to the specified XmlTextWriter object.
		/// </summary>
		/// <param name="writer">XmlTextWriter object used to serialize this object.</param>
		public override void Serialize(XmlTextWriter writer)
		{
			if (writer == null) throw Exceptions.NullReference("writer");
			writer.WriteStartElement(_XmlRoot);
			base.Serialize(writer);

			// Enums are written as their integer values, so renumbering DashStyle, BorderEdgeType
			// or Corners changes what existing theme files mean.
			writer.WriteAttributeString(_XmlWidthAtt, this._width.ToString());
			writer.WriteAttributeString(_XmlDashStyle, ((int)this._dashStyle).ToString());
			writer.WriteAttributeString(_XmlBorderStyle, ((int)this._borderStyle).ToString());

			writer.WriteAttributeString(_XmlDimaeterAtt, this._diameter.ToString());
			writer.WriteAttributeString(_XmlCornersAtt, ((int)this._corners).ToString());

			this.WriteColor(writer, _XmlBorderColorName, this._color);

			writer.WriteEndElement();
		}

		#endregion

        #region ThemeDefBaseProtected Members

        /// <summary>
        /// Gets a value identifying this type.
        /// </summary>
        /// <value>This theme definition type.</value>
        public override ThemeDefTypes ThemeDef
        {
            get { return ThemeDefTypes.BorderDef; }
        }

		#endregion
	}
}

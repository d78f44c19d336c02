using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Xml;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// Stores and provides color definitions from an IntelliTheme.
	/// </summary>
	public class ThemeColorDef : ThemeDefBase, IColorDef
	{
        /// <summary>
		/// XmlIntelliTheme Schema for a color definition.
		/// </summary>
		public const String _XmlRoot = @"ColorDef";
		/// <summary>
		/// Color2 Xml Schema attribute.
		/// </summary>
		private const String _XmlC2ColorAtt = @"C2";
		/// <summary>
		/// Color1 Xml Schema attribute.
		/// </summary>
		private const String _XmlC1ColorAtt = @"C1";
		/// <summary>
		/// Color Xml Schema attribute.
		/// </summary>
		private const String _XmlColorAtt = @"C";
		/// <summary>
		/// Angle Xml Schema attribute.
		/// </summary>
		private const String _XmlAngleAtt = @"Angle";
		/// <summary>
		/// Focus Xml Schema attribute.
		/// </summary>
		private const String _XmlFocusAtt = @"Focus";
		/// <summary>
		/// Scale Xml Schema attribute.
		/// </summary>
		private const String _XmlScaleAtt = @"Scale";

		/// <summary>
		/// GDI+ Brush
		/// </summary>
		private LinearGradientBrush _brush;

		/// <summary>
		/// Rectangle the current brush was created for.
		/// </summary>
		private Rectangle _brushRec;

		/// <summary>
		/// color 1 used to define this color.
		/// </summary>
		private Color _c1 = Color.Empty;
		/// <summary>
		/// color 2 used to define this color.
		/// </summary>
		private Color _c2 = Color.Empty;
		/// <summary>
		/// For non-gradient colors, represents the color.
		/// </summary>
		private Color _color = Color.Empty;


		/// <summary>
		/// Angle
		/// </summary>
		private int _angle = 90;

		/// <summary>
		/// Focus
		/// </summary>
		private float _linearFocus = 1f;

		/// <summary>
		/// Scale
		/// </summary>
		private float _linearScale = 1f;


		#region Constructors

		/// <summary>
		/// Creates a new color definition.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		public ThemeColorDef(Theme theme, String name)
			: base(theme, name)
		{
		}


		/// <summary>
		/// Creates a new color definition.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme definition key.</param>
		/// <param name="source">Color to set as the color for this definition.</param>
		public ThemeColorDef(Theme theme, String name, int defKey, HSL source)
			: base(theme, name, defKey)
		{
			// set color
			UpdateColors(this, source);
		}

		/// <summary>
		/// Creates a new color definition.
		/// </summary>
		/// <param name="theme">Parent theme.</param>
		/// <param name="name">Definition name.</param>
		/// <param name="defKey">Theme definition key.</param>
		/// <param name="source">Color to set as the color for this definition.</param>
		public ThemeColorDef(Theme theme, String name, int defKey, Color source)
			: this(theme, name, defKey, HSL.RGB_to_HSL(source))
		{ }


		/// <summary>
		/// Reads a color definition from an IntelliTheme Xml file.
		/// </summary>
		/// <param name="theme">Parent theme as definition reference.</param>
		/// <param name="reader">Xml reader of a theme file</param>
		public ThemeColorDef(Theme theme, XmlTextReader reader)
			: base(theme, reader)
		{ }


		/// <summary>
		/// Copy constructor for easy cloning.
		/// </summary>
		/// <param name="def">Def to clone definition name and key from.</param>
		public ThemeColorDef(ThemeColorDef def)
			: base(def.Theme, def.Name, def.DefinitionKey)
		{
		}

		#endregion

		#region Internal Methods
		/// <summary>
		/// Updates all the internal colors based on the specified source color.
		/// </summary>
		/// <param name="def">Color def to update.</param>
		/// <param name="source">Source color to use.</param>
		private static void UpdateColors(ThemeColorDef def, HSL source)
		{
			UpdateColors(def, source, HSL.HSL_to_RGB(source));
		}

		/// <summary>
		/// Updates all the internal colors based on the specified source color.
		/// </summary>
		/// <param name="def">Color def to update.</param>
		/// <param name="source">Source color to use.</param>
		/// <param name="sourceColor">RGB Color source.</param>
		private static void UpdateColors(ThemeColorDef def, HSL source, Color sourceColor)
		{
			//  generate temp colors
			def._c1 = def._c2 = def._color = sourceColor;

			// reset brush
			if (def._brush != null)
			{
				def._brush.Dispose();
				def._brush = null;
			}
		}

		/// <summary>
		/// Updates all the internal colors based on the specified source color.
		/// </summary>
		/// <param name="color">Color to use.</param>
		private static void UpdateColors(ThemeColorDef def, Color color)
		{
			UpdateColors(def, HSL.RGB_to_HSL(color), color);
		}

		/// <summary>
		/// Recalc. GDI Brush.
		/// </summary>
		private static void RecalcBrush(ThemeColorDef def)
		{
			// delete old brush
			if (def._brush != null)
			{
				def._brush.Dispose();
				def._brush = null;
			}

			// created if valid rectangle size
			if (def._brushRec.Height > 0 && def._brushRec.Width > 0)
			{
				// The rectangle sets where the gradient starts and ends, so the brush is only
				// valid for fills inside the rectangle it was built for.
				def._brush = new LinearGradientBrush(def._brushRec, def._c1, def._c2, (float)def._angle);
				// Focus and scale are kept within 0 to 1 by their setters, as
				// SetBlendTriangularShape requires.
				def._brush.SetBlendTriangularShape(def._linearFocus, def._linearScale);
			}
		}
		#endregion


		#region ThemeColorDef Members
		/// <summary>
		/// Returns true if the definition is a linear blend used gradients.
		/// </summary>
		public bool IsGradient
		{
			// A definition counts as solid whenever both colours are equal; setting C1 and C2 to
			// the same value makes it a solid fill again.
			get { return !(CColors.Equals(this._c1, this._c2)); }
		}

		/// <summary>
		/// Gets or sets the focus (where the center of the color blend lies) of this definition. A range of [0,1].
		/// </summary>
		public float LinearFocus
		{
			get { return this._linearFocus; }
			set
			{
				// force brush re-create
				if (this._brush != null)
				{
					this._brush.Dispose();
					this._brush = null;
				}
				// Out-of-range input is clamped rather than rejected, for example 1.5 becomes 1
				// and -0.2 becomes 0.
				this._linearFocus = Math.Min(1.0f, Math.Max(value, 0.0f));
			}
		}

		/// <summary>
		/// 	Gets or sets the scale (amount of the brush used in the blend) for this definition.
		/// </summary>
		public float LinearScale
		{
			get { return this._linearScale; }
			set
			{
				// force brush re-create
				if (this._brush != null)
				{
					this._brush.Dispose();
					this._brush = null;
				}
				this._linearScale = Math.Min(1.0f, Math.Max(value, 0.0f));
			}
		}


		#region Drawing Helper Methods
		/// <summary>
		/// Fills the given region with this ColorDef brush. The bouding box of the region is used for area to fill.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="g">Graphic surface to draw onto.</param>
		/// <param name="r">The region to fill.</param>
		public static void FillRegion(ThemeColorDef def, Graphics g, Region r)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			if (g == null)
				throw Exceptions.NullReference("g");
			if (r == null)
				throw Exceptions.NullReference("r");

			// calc. rec
			RectangleF recF = r.GetBounds(g);
			// Floor on the origin and Ceiling on the size cover the whole float bounds: X 2.4 and
			// width 3.2 give X 2 and width 4. The far edge can then fall one pixel short, and the
			// one-pixel padding in GenerateBrush covers that.
			int y = (int)Math.Floor(recF.Y);
			int x = (int)Math.Floor(recF.X);
			int h = (int)Math.Ceiling(recF.Height);
			int w = (int)Math.Ceiling(recF.Width);

			// call advanced method
			ThemeColorDef.FillRegion(def, g, r, new Rectangle(x, y, w, h));
		}


		/// <summary>
		/// Fills the given region with this ColorDef brush.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="g">Graphic surface to draw onto.</param>
		/// <param name="r">Region to fill.</param>
		/// <param name="bounds">Bounding box of the region.</param>
		public static void FillRegion(ThemeColorDef def, Graphics g, Region r, Rectangle bounds)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			if (g == null)
				throw Exceptions.NullReference("g");
			if (r == null)
				throw Exceptions.NullReference("r");


			// The shared cached brush is reused, so the same definition must not be filled from
			// two threads at once.
			if (!ThemeColorDef.GenerateBrush(def, bounds))
				return;

			DrawingTools.FillRegion(g, def._brush, r);
		}
		
		/// <summary>
		/// Fills the specified path with this color definition.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="g">Graphic surface to draw onto.</param>
		/// <param name="path"><see cref="GraphicsPath"/> to draw.</param>
		public static void FillPath(ThemeColorDef def, Graphics g, GraphicsPath path)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			if (g == null)
				throw Exceptions.NullReference("g");
			if (path == null)
				throw Exceptions.NullReference("path");

			// calc. rec
			RectangleF recF = path.GetBounds();
			int y = (int)Math.Floor(recF.Y);
			int x = (int)Math.Floor(recF.X);
			int h = (int)Math.Ceiling(recF.Height);
			int w = (int)Math.Ceiling(recF.Width);

			if (!ThemeColorDef.GenerateBrush(def, new Rectangle(x, y, w, h)))
				return;

			// draw onto surface
			g.FillPath(def._brush, path);
		}


		/// <summary>
		/// Fills the supplied rectangle with the color defined in this color definition.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="g">Graphic surface to draw onto.</param>
		/// <param name="rec">Rectangle to fill with color.</param>
		public static void FillRectangle(ThemeColorDef def, Graphics g, Rectangle rec)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			if (g == null)
				throw Exceptions.NullReference("g");

			if (!ThemeColorDef.GenerateBrush(def, rec))
				return;

			// draw color on surface
			g.FillRectangle(def._brush, rec);
		}


		/// <summary>
		/// Creates a <see cref="LinearGradientBrush"/> from the ThemeColorDef.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="rec">Rectangle to fill with color.</param>
		/// <param name="alpha">Alpha value used for the brush.</param>
		/// <returns>New <see cref="LinearGradientBrush"/> instance from the color definition.</returns>
		public static LinearGradientBrush CreateBrush(ThemeColorDef def, Rectangle rec, int alpha)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			LinearGradientBrush b = new LinearGradientBrush(rec,
															Color.FromArgb(alpha, def._c1),
															Color.FromArgb(alpha, def._c2),
															(float)def._angle);
			// The alpha overload always uses a focus and scale of 1 and ignores the stored blend;
			// the caller owns and must dispose the returned brush.
			b.SetBlendTriangularShape(1.0f, 1.0f);
			return b;
		}

		/// <summary>
		/// Creates a <see cref="LinearGradientBrush"/> from the ThemeColorDef.
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="rec">Rectangle to fill with color.</param>
		/// <returns>New <see cref="LinearGradientBrush"/> instance from the color definition.</returns>
		public static LinearGradientBrush CreateBrush(ThemeColorDef def, Rectangle rec)
		{
			if (def == null)
				throw Exceptions.NullReference("def");
			LinearGradientBrush b = new LinearGradientBrush(rec,
															def._c1,
															def._c2,
															(float)def._angle);
			b.SetBlendTriangularShape(def._linearFocus, def._linearScale);
			return b;
		}

		/// <summary>
		/// Generates <see cref="Brush"/>
		/// </summary>
		/// <param name="def">ColorDef to use.</param>
		/// <param name="rec">Rec of Brush needed.</param>
		/// <returns><see cref="true"/> if brush is valid. Brush may be <see cref="false"/> if rec is not valid.</returns>
		public static Boolean GenerateBrush(ThemeColorDef def, Rectangle rec)
		{
			if (def == null) throw Exceptions.NullReference("def");

			// fill size by one to make sure edges are calculated correctly
			rec.X -= 1;
			rec.Y -= 1;
			rec.Height += 2;
			rec.Width += 2;


			// re-create brush if necessary
			if (def._brush == null ||
				rec.X != def._brushRec.X ||
				rec.Y != def._brushRec.Y ||
				rec.Width != def._brushRec.Width ||
				rec.Height != def._brushRec.Height)
			{
				def._brushRec = rec;
				ThemeColorDef.RecalcBrush(def);
			}
			// Returns false for an empty or negative rectangle, which the fill methods treat as
			// nothing to draw.
			return def._brush != null;
		}
		#endregion

		/// <summary>
		/// Creates a clone of this definition.
		/// </summary>
		/// <returns>Clone of this definition.</returns>
		public ThemeColorDef Clone()
		{
			ThemeColorDef def = new ThemeColorDef(this.Theme,
												  this.Name,
												  this.DefinitionKey,
												  this.MainColor);
			// Setting C1 and C2 clears the main colour set by the constructor, so it is copied
			// back from the source afterwards.
			def.C1 = this.C1;
			def.C2 = this.C2;
			def._color = this._color;
			def.Angle = this.Angle;
			def.LinearFocus = this.LinearFocus;
			def.LinearScale = this.LinearScale;
			return def;
		}
		/// <summary>
		/// Updates the ThemeColorDef with the values from def.
		/// </summary>
		/// <param name="def">Def to update from.</param>
		public void UpdateFrom(ThemeColorDef def)
		{
			PrismNullArgumentException.VerifyNotNull(def, "def");
			this.C1 = def.C1;
			this.C2 = def.C2;
			this.LinearFocus = def.LinearFocus;
			this.LinearScale = def.LinearScale;
			this.Angle = def.Angle;
		}
		#endregion
		#region ThemeColorDef Properties

		/// <summary>
		/// Gets the GDI+ <see cref="Brush"/> for this Color Definition.
		/// </summary>
		public Brush Brush
		{
			get
			{
				// Before any fill has set a brush rectangle, the rectangle is empty and
				// RecalcBrush creates nothing, so this getter can return null.
				if (this._brush == null)
				{
					// create brush
					RecalcBrush(this);
				}
				return this._brush;
			}
		}

		/// <summary>
		/// Gets and Sets the angle at which to render this definition. This property has significance only when using a
		/// linear gradient color, which combines Color1 and Color2.
		/// </summary>
		public int Angle
		{
			get { return this._angle; }
			set
			{
				this._angle = value;
				//force re-create of brush
				if (this._brush != null)
				{
					this._brush.Dispose();
					this._brush = null;
				}
			}
		}

		/// <summary>
		/// Gets and Sets the second color of a definition. This color is one of two colors used to create
		/// a gradient for this color definition.
		/// </summary>
		public Color C2
		{
			get { return this._c2; }
			set
			{
				// Any change to a single gradient colour invalidates the solid main colour, which
				// keeps MainColor empty for every definition set up as a gradient.
				this._color = Color.Empty;
				this._c2 = value;
				//force re-create of brush
				if (this._brush != null)
				{
					this._brush.Dispose();
					this._brush = null;
				}

			}
		}

		/// <summary>
		/// Gets and Sets the first color of a definition. This color is one of two colors used to create
		/// a gradient for this color definition.
		/// </summary>
		public Color C1
		{
			get { return this._c1; }
			set
			{
				this._c1 = value;
				this._color = Color.Empty;
				//force re-create of brush
				if (this._brush != null)
				{
					this._brush.Dispose();
					this._brush = null;
				}

			}
		}

		/// <summary>
		/// Gets or sets the main color of this color def. If this def is not a gradient, this is the color used.
		/// If this def is a gradient, this color is not used, and the color returned is not defined.
		/// </summary>
		public Color MainColor
		{
			get { return this._color; }
			set
			{
				// UpdateColors sets C1 and C2 to this colour as well, so assigning MainColor
				// always turns the definition into a solid colour.
				this._color = value;
				//reset colors
				ThemeColorDef.UpdateColors(this, this._color);
			}
		}

		#endregion

		#region ThemeDefBase Members

		/// <summary>
		/// Deserializes this object from the IntelliTheme file.
		/// </summary>
		/// <param name="reader">XmlTextReader object positioned at the body color definition.</param>
		public override void Deserialize(XmlTextReader reader)
		{
			if (reader == null) throw Exceptions.NullReference("reader");
			if (!reader.Name.Equals(_XmlRoot)) throw DeserializationException.Generate(reader.Name, _XmlRoot);

			base.Deserialize(reader); // def root

			this._color = ReadColor(reader, _XmlColorAtt); // head color
			this._c1 = ReadColor(reader, _XmlC1ColorAtt); // color 1
			this._c2 = ReadColor(reader, _XmlC2ColorAtt); // color 2

			// Angle is written straight to the field while focus and scale go through their
			// setters, so values read from file are clamped to 0 to 1.
			if (reader.MoveToAttribute(_XmlAngleAtt))
				this._angle = int.Parse(reader.Value);
			if (reader.MoveToAttribute(_XmlFocusAtt))
				this.LinearFocus = float.Parse(reader.Value);
			if (reader.MoveToAttribute(_XmlScaleAtt))
				this.LinearScale = float.Parse(reader.Value);

			// When either gradient colour is missing, the definition is rebuilt as a solid fill of
			// the main colour, and both C1 and C2 are overwritten.
			if (CColors.Equals(this._c1, Color.Empty) ||
				CColors.Equals(this._c2, Color.Empty))
			{
				ThemeColorDef.UpdateColors(this, this._color);
			}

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
			writer.WriteStartElement(_XmlRoot); // header tag color definition

			base.Serialize(writer);

			this.WriteColor(writer, _XmlColorAtt, this._color); // head color
			this.WriteColor(writer, _XmlC1ColorAtt, this._c1); // color 1
			this.WriteColor(writer, _XmlC2ColorAtt, this._c2); // color 2
			writer.WriteAttributeString(_XmlAngleAtt, this._angle.ToString()); // angle
			writer.WriteAttributeString(_XmlFocusAtt, this._linearFocus.ToString()); // focus
			writer.WriteAttributeString(_XmlScaleAtt, this._linearScale.ToString()); // scale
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
            get { return ThemeDefTypes.BodyColorDef; }
        }

		#endregion
	}
}

/*
 * Holds one named theme font definition: font name, size, style, text color and horizontal
 * alignment. It builds a GDI+ Font and SolidBrush from those values on demand and caches them.
 * Changing the name, size or style drops the cached Font so the next read rebuilds it. Changing
 * the color recolors any existing brush in place. The values round-trip through a single XML
 * element whose attributes Serialize writes and Deserialize reads back under the same short names,
 * and base-class data goes on the same element.
 */
using System;
using Prism.Runtime.Base;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.Common.Properties;
using Prism.Runtime.Common.Serialization;
using System.Xml;

namespace Prism.Runtime.AES.IntelliTheme
{
	public class ThemeFontDef : ThemeDefBase, IFontDef
	{
		/// <summary>
		/// Element name checked by Deserialize and written by Serialize; both use the literal
		/// "FontDef", which must stay equal to this value.
		/// </summary>
		public const string _XmlRoot = "FontDef";

		/// <summary>
		/// Attribute names are short to keep the XML compact; Serialize and Deserialize repeat
		/// these exact strings as literals.
		/// </summary>
		private const string _XmlTextAlignAtt = "TA";

		private const string _XmlSizeAtt = "S";

		private const string _XmlColorAtt = "FC";

		private const string _XmlFontStyleAtt = "Style";

		private const string _XmlFontNameAtt = "F";

		private Color _color = Color.Black;

		/// <summary>
		/// Cached font built lazily by RecreateFont; null means it must be rebuilt on the next Font
		/// read.
		/// </summary>
		private System.Drawing.Font _font;

		private string _fontName = Theme._DefaultFont.Name;

		private System.Drawing.FontStyle _fontStyle;

		/// <summary>
		/// Default point size when neither a constructor nor Deserialize supplies one.
		/// </summary>
		private float _size = 8.25f;

		private System.Windows.Forms.HorizontalAlignment _textAlign;

		/// <summary>
		/// Lazily created brush in the current color; the Color setter keeps it in sync.
		/// </summary>
		private SolidBrush _brush;

		public Brush Brush
		{
			// The first read creates the brush; later reads return the same instance, so callers
			// share one brush.
			get
			{
				if (_brush == null)
				{
					RecreateBrush();
				}
				return this._brush;
			}
		}

		public System.Windows.Forms.HorizontalAlignment TextAlign
		{
			get
			{
				return this._textAlign;
			}
			set
			{
				this._textAlign = value;
			}
		}

		public System.Drawing.Font Font
		{
			get
			{
				// A null cache, set by any of the name, size or style setters, triggers a rebuild
				// here.
				if (this._font == null)
				{
					RecreateFont();
				}
				return this._font;
			}
			// Only the size, name and style are copied from the given font; the object itself is
			// not kept, and each of the three setters clears the cache.
			set
			{
				if (value == null)
				{
					throw Exceptions.NullReference("font");
				}
				this.FontSize = value.Size;
				this.FontName = value.Name;
				this.FontStyle = value.Style;
			}
		}

		public Color Color
		{
			get
			{
				return this._color;
			}
			set
			{
				this._color = value;
				// Recolors the existing brush rather than replacing it, so a brush already handed
				// out by Brush shows the new color.
				if (this._brush != null)
				{
					this._brush.Color = this.Color;
				}
			}
		}

		public FontStyle FontStyle
		{
			get
			{
				return this._fontStyle;
			}
			set
			{
				this._fontStyle = value;
				// Dropping the cached font is enough; the Font getter rebuilds it with the new
				// style on its next read.
				if (this._font != null)
				{
					this._font = null;
				}
			}
		}

		public string FontName
		{
			get
			{
				return this._fontName;
			}
			set
			{
				this._fontName = value;
				if (this._font != null)
				{
					this._font = null;
				}
			}
		}

		public float FontSize
		{
			get
			{
				return this._size;
			}
			set
			{
				this._size = value;
				if (this._font != null)
				{
					this._font = null;
				}
			}
		}

        /// <summary>
        /// The reader must be positioned on a FontDef element. TA is optional and keeps the current
        /// alignment when absent. F, Style, S and FC are read unconditionally, and int.Parse and
        /// float.Parse throw when their attribute is missing or malformed.
        /// </summary>
        public override void Deserialize(XmlTextReader reader)
        {
            if (reader == null)
            {
                throw Exceptions.NullReference("reader");
            }
            if (!reader.Name.Equals("FontDef"))
            {
                throw DeserializationException.Generate(reader.Name, "FontDef");
            }
            base.Deserialize(reader);
            // MoveToAttribute leaves the reader on the TA attribute; the GetAttribute calls below
            // still find the other attributes by name.
            if (reader.MoveToAttribute("TA"))
            {
                this._textAlign = (System.Windows.Forms.HorizontalAlignment)int.Parse(reader.Value);
            }
            this._fontName = reader.GetAttribute("F");
            this._fontStyle = (System.Drawing.FontStyle)int.Parse(reader.GetAttribute("Style"));
            this._size = float.Parse(reader.GetAttribute("S"));
            this._color = ReadColor(reader, "FC");
            // Advances past the FontDef element so the caller continues at the following node.
            reader.Read();
        }

		public ThemeFontDef(Theme theme, string name) : base(theme, name)
		{
		}

		public ThemeFontDef(Theme theme, string name, int defKey) : base(theme, name, defKey)
		{
		}

		public ThemeFontDef(Theme theme, string name, int defKey, string fontName) : base(theme, name, defKey)
		{
			this._fontName = fontName;
		}

		public ThemeFontDef(Theme theme, string name, int defKey, string fontName, float size) : base(theme, name, defKey)
		{
			this._fontName = fontName;
			this._size = size;
		}

		public ThemeFontDef(Theme theme, string name, int defKey, string fontName, float size, FontStyle style) : base(theme, name, defKey)
		{
			this._fontName = fontName;
			this._size = size;
			this._fontStyle = style;
		}

		public ThemeFontDef(Theme theme, string name, int defKey, string fontName, float size, FontStyle style, Color color) : base(theme, name, defKey)
		{
			this._fontName = fontName;
			this._size = size;
			this._fontStyle = style;
			this._color = color;
		}

		public ThemeFontDef(Theme theme, string name, int defKey, System.Drawing.Font font) : base(theme, name, defKey)
		{
			this._fontName = font.Name;
			this._size = font.Size;
			this._fontStyle = font.Style;
		}

		public ThemeFontDef(Theme theme, string name, int defKey, System.Drawing.Font font, Color color) : base(theme, name, defKey)
		{
			this._fontName = font.Name;
			this._size = font.Size;
			this._fontStyle = font.Style;
			this._color = color;
		}

		public ThemeFontDef(Theme theme, XmlTextReader reader) : base(theme, reader)
		{
		}

		/// <summary>
		/// If the stored name, size or style cannot produce a font, the exception is swallowed and
		/// a fixed 9-point regular font is used instead, so Font never returns null.
		/// </summary>
		private void RecreateFont()
		{
			if (this._font != null)
			{
				this._font = null;
			}
			try
			{
				this._font = new System.Drawing.Font(this._fontName, this._size, this._fontStyle);
			}
			catch (Exception)
			{
				this._font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular);
			}
		}

		/// <summary>
		/// Disposes the previous brush before creating a new one in the current color.
		/// </summary>
		private void RecreateBrush()
		{
			if (this._brush != null)
			{
				this._brush.Dispose();
				this._brush = null;
			}
			this._brush = new SolidBrush(this._color);
		}

		public ThemeFontDef Clone()
		{
			// Reads this.Font, which may build the font first. If that build fell back, the clone
			// gets the fallback name, size and style instead of the stored ones.
			return new ThemeFontDef(base.Theme, this.Name, this.DefinitionKey, this.Font, this._color);
		}

		/// <summary>
		/// Maps the three known alignments; any other value leaves TextAlign unchanged.
		/// </summary>
		public void SetHAlign(Prism.Runtime.Base.TextAlignment t_align)
		{
			if (t_align == Prism.Runtime.Base.TextAlignment.Left)
			{
				this.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
				return;
			}
			if (t_align == Prism.Runtime.Base.TextAlignment.Right)
			{
				this.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
				return;
			}
			if (t_align == Prism.Runtime.Base.TextAlignment.Center)
			{
				this.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			}
		}

        public override void Serialize(XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw Exceptions.NullReference("writer");
            }
            // The base class writes its attributes onto the same FontDef element because it is
            // called between the start and end tags.
            writer.WriteStartElement("FontDef");
            base.Serialize(writer);
            writer.WriteAttributeString("F", this._fontName);
            // Style and alignment are stored as their integer enum values, which Deserialize casts
            // back.
            writer.WriteAttributeString("Style", ((int)this._fontStyle).ToString());
            writer.WriteAttributeString("S", this._size.ToString());
            writer.WriteAttributeString("TA", ((int)this._textAlign).ToString());
            WriteColor(writer, "FC", this._color);
            writer.WriteEndElement();
        }

        public override ThemeDefTypes ThemeDef
		{
			get
			{
				return ThemeDefTypes.FontDef;
			}
		}
	}
}

/*
 * Builds System.Drawing fonts that differ from a given font in one respect (bold, italic,
 * underline, size or family name) while keeping to styles the target family supports. The bold,
 * italic and underline setters flip one style bit and check it against the font's own family. If
 * the family lacks the result, they give back the original font instance unchanged. Otherwise
 * they, like SetSize and SetName, go through the name-based CreateFont. That overload passes the
 * requested style through ModifyStyle, which drops unsupported bits and, if needed, falls back to
 * a single style the family does support.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Drawing
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class FontModifier
	{
		protected FontModifier()
		{
		}

		/// <summary>
		/// Returns sourceStyle untouched when the family supports it. Otherwise it strips
		/// Underline, Bold and Italic one at a time, each only if the family lacks that style on
		/// its own, then falls back to one whole style.
		/// </summary>
		private static FontStyle ModifyStyle(FontFamily ff, FontStyle sourceStyle)
		{
			if (ff.IsStyleAvailable(sourceStyle))
				return sourceStyle;

			if (sourceStyle == FontStyle.Regular &&
				!ff.IsStyleAvailable(FontStyle.Regular))
			{
				// A family with no Regular face starts from all three decorations and lets the
				// checks below remove the ones it cannot draw.
				sourceStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;

			}

			// Remove unsupported goodies
			if ((sourceStyle & FontStyle.Underline) != 0 &&
				!ff.IsStyleAvailable(FontStyle.Underline))
			{
				sourceStyle &= ~FontStyle.Underline;
			}

			if ((sourceStyle & FontStyle.Bold) != 0 &&
				!ff.IsStyleAvailable(FontStyle.Bold))
			{
				sourceStyle &= ~FontStyle.Bold;
			}

			if ((sourceStyle & FontStyle.Italic) != 0 &&
				!ff.IsStyleAvailable(FontStyle.Italic))
			{
				sourceStyle &= ~FontStyle.Italic;
			}

			// Keep knocking out goodies until something works.
			if (!ff.IsStyleAvailable(sourceStyle))
			{
				// Fallback order is Italic, Bold, Regular, Underline, Strikeout; if none is
				// available the stripped style is returned as it is.
				if(ff.IsStyleAvailable(FontStyle.Italic))
					sourceStyle = FontStyle.Italic;
				else if(ff.IsStyleAvailable(FontStyle.Bold))
					sourceStyle = FontStyle.Bold;
				else if(ff.IsStyleAvailable(FontStyle.Regular))
					sourceStyle = FontStyle.Regular;
				else if(ff.IsStyleAvailable(FontStyle.Underline))
					sourceStyle = FontStyle.Underline;
				else if(ff.IsStyleAvailable(FontStyle.Strikeout))
					sourceStyle = FontStyle.Strikeout;
			}
			return sourceStyle;
		}

        public static Font CreateFont(FontFamily ffamily, float size, FontStyle style)
        {
            FontStyle validStyle = ModifyStyle(ffamily, style);
            return new Font(ffamily, size, validStyle);
        }

		private static Font CreateFont(string name, float size, FontStyle style)
		{
			FontFamily	ff = new FontFamily(name);

			FontStyle validStyle = ModifyStyle(ff, style);

			return new Font(ff, size, validStyle);
		}

		public static Font SetBold(Font font, bool styleValue)
		{
			PrismNullArgumentException.VerifyNotNull(font, "font");

			FontStyle	style = font.Style;

			if (styleValue)
				style |= FontStyle.Bold;
			else
				style &= ~FontStyle.Bold;

			// The original instance comes back, not a new font, so a requested change the family
			// cannot show is silently ignored.
			if (!font.FontFamily.IsStyleAvailable(style))
				return font;

			return CreateFont(font.Name, font.Size, style);
		}

		public static Font SetItalic(Font font, bool styleValue)
		{
			PrismNullArgumentException.VerifyNotNull(font, "font");

			FontStyle	style = font.Style;

			if (styleValue)
				style |= FontStyle.Italic;
			else
				style &= ~FontStyle.Italic;

			if (!font.FontFamily.IsStyleAvailable(style))
				return font;

			return CreateFont(font.Name, font.Size, style);
		}

		public static Font SetUnderline(Font font, bool styleValue)
		{
			PrismNullArgumentException.VerifyNotNull(font, "font");

			FontStyle	style = font.Style;

			if (styleValue)
				style |= FontStyle.Underline;
			else
				style &= ~FontStyle.Underline;

			if (!font.FontFamily.IsStyleAvailable(style))
				return font;

			return CreateFont(font.Name, font.Size, style);
		}

		public static Font SetSize(Font font, float newSize)
		{
			PrismNullArgumentException.VerifyNotNull(font, "font");

			// Sizes below 1 are raised to 1, so 0 or -5 both give a 1-point font.
			newSize = Math.Max(1.0f, newSize);

			return CreateFont(font.Name, newSize, font.Style);
		}

		public static Font SetName(Font font, string newName)
		{
			PrismNullArgumentException.VerifyNotNull(font, "font");
			// The new family gets the old size and style, which ModifyStyle then trims to what
			// that family offers.
			PrismNullArgumentException.VerifyNotNull(newName, "newName");

			return CreateFont(newName, font.Size, font.Style);
		}
	}
}

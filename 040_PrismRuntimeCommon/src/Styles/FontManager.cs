/*
 * Builds new Font objects from an existing one, changing the family name, the size or a single
 * style flag, and merges style flags. The given Font is left as it is, and the caller owns each
 * returned Font.
 */
using System;
using System.Reflection;

using System.Drawing;

namespace Prism.Runtime.Common.Styles
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class FontManager
	{
		protected FontManager()
		{ }

		public static Font ChangeFontName(Font font, string name)
		{
			return new Font(name, font.Size, font.Style);
		}
		
		/// <summary>
		/// Handles only Bold, Italic or Underline passed alone. A true flag sets that bit and false
		/// clears it, keeping the other style bits. Regular, Strikeout or combined flags return
		/// null.
		/// </summary>
		public static Font ChangeFontStyle(Font font, FontStyle fontStyle, bool flag)
		{
			if (fontStyle.Equals(FontStyle.Bold))
			{
				if (flag)
				{
					return new Font(font, font.Style | FontStyle.Bold);
				}
				else
				{
					return new Font(font, font.Style & ~FontStyle.Bold);
				}
			}
			else if (fontStyle.Equals(FontStyle.Italic))
			{
				if (flag)
				{
					return new Font(font, font.Style | FontStyle.Italic);
				}
				else
				{
					return new Font(font, font.Style & ~FontStyle.Italic);
				}
			}
			else if (fontStyle.Equals(FontStyle.Underline))
			{
				if (flag)
				{
					return new Font(font, font.Style | FontStyle.Underline);
				}
				else
				{
					return new Font(font, font.Style & ~FontStyle.Underline);
				}
			}
			return null;
		}

		/// <summary>
		/// Bitwise OR of both styles; for example, Bold with Italic gives Bold | Italic.
		/// </summary>
		public static FontStyle MergeFontStyles(FontStyle style1, FontStyle style2)
		{
			FontStyle fs = style2;
			fs |= style1;
			return fs;
		}

		public static Font ChangeFontSize(Font font, float size)
		{
			return new Font(font.FontFamily.Name, size, font.Style);
		}
	}
}

/*
 * Holds the theme entries for the digital number indicator under a fixed key: a border color, a
 * fill color and a value font, which DigitalNumber.SetTheme reads back by the same string keys.
 * UpdateDefinition recolors these entries from a theme origin color.
 */
namespace LanveRel.Visualization.Widgets.Indicators.Other
{
	using System.Xml;
	using System.Drawing;

    public class DigitalNumberDefenition : Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition
	{
		/// <summary>
		/// Registers the three entries under oBorder, oFill and oValuesFont, and starts the font at
		/// the theme's default large font.
		/// </summary>
		public DigitalNumberDefenition(Prism.Runtime.AES.IntelliTheme.Theme theme)
			: base(theme, Key)
		{
            //add def
			Definitions.Add(new Prism.Runtime.AES.IntelliTheme.ThemeBorderDef(theme, oBorder));
			Prism.Runtime.AES.IntelliTheme.ThemeColorDef td = new Prism.Runtime.AES.IntelliTheme.ThemeColorDef(theme, oFill);
			Definitions.Add(td);
		 
            Prism.Runtime.AES.IntelliTheme.ThemeFontDef tdf = new Prism.Runtime.AES.IntelliTheme.ThemeFontDef(theme, oValuesFont);
            Definitions.Add(tdf);
            tdf.Font = Prism.Runtime.AES.IntelliTheme.Theme._DefaultLargeFont;
             
		}

		/// <summary>
		/// Adds no entries here; Definitions is filled by the base constructor from the reader.
		/// </summary>
		public DigitalNumberDefenition(Prism.Runtime.AES.IntelliTheme.Theme theme, XmlTextReader reader)
			: base(theme, Key, reader)
		{
		}

		public override void UpdateDefinition(Color origin)
		{
            // A white or blended origin makes the fill and border transparent and uses the theme's
            // dark foreground for the text. Any other origin uses the origin color for fill and
            // border, and CColors.BlackOrWhite(origin) for the text.
            if (Prism.Runtime.Common.Drawing.CColors.IsWhiteOrBlended(origin))
			{
				((Prism.Runtime.AES.IntelliTheme.ThemeColorDef)(Definitions[oFill])).MainColor = Color.Transparent;
				((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)(Definitions[oBorder])).Color = Color.Transparent;
				((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)(Definitions[oValuesFont])).Color = Prism.Runtime.AES.IntelliTheme.Theme.WhiteTheme_DarkForeground;			 
			}
			else
			{
				((Prism.Runtime.AES.IntelliTheme.ThemeColorDef)(Definitions[oFill])).MainColor = origin;
				((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)(Definitions[oBorder])).Color = origin;
				((Prism.Runtime.AES.IntelliTheme.ThemeFontDef)(Definitions[oValuesFont])).Color = Prism.Runtime.Common.Drawing.CColors.BlackOrWhite(origin);
				 
			}
		}

        /// <summary>
        /// These strings index Definitions and must match the lookups in DigitalNumber.SetTheme.
        /// </summary>
        public const string Key = "DigitalNumberDefenition";
		public const string oBorder = "Border";
        public const string oValuesFont = "ValuesFont";
        public const string oFill = "fill";
        private const float oMinLevel = 0.83f, oMaxSaturation = 0.37f; 
	}
}

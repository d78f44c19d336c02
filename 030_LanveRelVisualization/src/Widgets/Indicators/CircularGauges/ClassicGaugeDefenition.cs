/*
 * Builds the theme definition for a classic circular gauge, made of six named sub-definitions: a
 * border, a fill color, two fonts, a needle color and an inner circle color. One constructor
 * creates all six with defaults. The other lets the base load from XML, then adds only the entries
 * still missing, so that UpdateDefinition can look each key up. UpdateDefinition recolors the
 * entries from one origin color, either with fixed white-theme colors or with the origin plus a
 * derived needle color.
 */
using System;
using System.Drawing;
using System.Xml;

using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;


using LanveRel.Visualization.Widgets.Indicators.Other;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    public class ClassicGaugeDefenition : CustomThemeDefinition
    {
        public const string Key = "ClassicGaugeDefenition";

        private RoundNumber oRoundNumber = new RoundNumber();
        /// <summary>
        /// Keys under which each sub-definition is stored and later read back through
        /// Definitions[...]; the fill key is lowercase, unlike the others.
        /// </summary>
        public const string oBorder = "Border";
        public const string oValuesFont = "ValuesFont";
        public const string oMultiplierFont = "MultiplierFont";
        public const string oNeedleColor = "NeedleColor";
        public const string oInnerCircleColor = "InnerCircle";
        public const string oFill = "fill";

        private const float oMinLevel = 0.83f;
        private const float oMaxSaturation = 0.37f;


        /// <summary>
        /// Creates every sub-definition fresh, each tied to the given theme.
        /// </summary>
        public ClassicGaugeDefenition(Theme theme)
            : base(theme, Key)
        {
            ThemeBorderDef borderDef = new ThemeBorderDef(theme, oBorder);
            Definitions.Add(borderDef);

            ThemeColorDef fillDef = new ThemeColorDef(theme, oFill);
            Definitions.Add(fillDef);

            ThemeFontDef valuesFontDef = new ThemeFontDef(theme, oValuesFont);
            Definitions.Add(valuesFontDef);

            ThemeFontDef multiplierFontDef = new ThemeFontDef(theme, oMultiplierFont);
            Definitions.Add(multiplierFontDef);

            ThemeColorDef needleColorDef = new ThemeColorDef(theme, oNeedleColor);
            Definitions.Add(needleColorDef);

            ThemeColorDef innerCircleColorDef = new ThemeColorDef(theme, oInnerCircleColor);
            Definitions.Add(innerCircleColorDef);
        }

        /// <summary>
        /// The base constructor reads the XML first, so entries found there keep their loaded
        /// values; each of the six keys the loaded set lacks then gets a default entry, and a
        /// partial file still ends up with all six.
        /// </summary>
        public ClassicGaugeDefenition(Theme theme, XmlTextReader reader) : base(theme, Key, reader)
        {
            if (!Definitions.Contains(oBorder))
            {
                ThemeBorderDef borderDef = new ThemeBorderDef(theme, oBorder);
                Definitions.Add(borderDef);
            }
            
            if (!Definitions.Contains(oFill))
            {
                ThemeColorDef fillDef = new ThemeColorDef(theme, oFill);
                Definitions.Add(fillDef);
            }
            if (!Definitions.Contains(oValuesFont))
            {
                ThemeFontDef valuesFontDef = new ThemeFontDef(theme, oValuesFont);
                Definitions.Add(valuesFontDef);
            }
            if (!Definitions.Contains(oMultiplierFont))
            {
                ThemeFontDef multiplierFontDef = new ThemeFontDef(theme, oMultiplierFont);
                Definitions.Add(multiplierFontDef);
            }
            if (!Definitions.Contains(oNeedleColor))
            {
                ThemeColorDef needleColorDef = new ThemeColorDef(theme, oNeedleColor);
                Definitions.Add(needleColorDef);
            }
            if (!Definitions.Contains(oInnerCircleColor))
            {
                ThemeColorDef InnerCircle = new ThemeColorDef(theme, oInnerCircleColor);
                Definitions.Add(InnerCircle);
            }
        }

        /// <summary>
        /// Обновляет список Definitions на основе переданного цвета
        /// </summary>
        /// <param name="origin">Основной цвет</param>
        public override void UpdateDefinition(Color origin)
        {
            // A white or blended origin sets all six entries from fixed white-theme colors. Any
            // other origin sets only the inner circle, border and needle, and both fonts and the
            // fill keep whatever they held before. If an entry is missing or of another type, the
            // as cast gives null and the assignment throws.
            if (CColors.IsWhiteOrBlended(origin))
            {
                (Definitions[oValuesFont] as ThemeFontDef).Color = Theme.WhiteTheme_DefaultForeground;
                (Definitions[oMultiplierFont] as ThemeFontDef).Color = Theme.WhiteTheme_DefaultForeground;
                (Definitions[oFill] as ThemeColorDef).MainColor = Theme.WhiteTheme_PanelBackground;
                (Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = Theme.WhiteTheme_ButtonBorder;
                (Definitions[oBorder] as ThemeBorderDef).Color = Theme.WhiteTheme_ButtonBorder;
                (Definitions[oNeedleColor] as ThemeColorDef).MainColor = Theme.WhiteTheme_ButtonBackground;
            }
            else
            {
                (Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = origin;
                (Definitions[oBorder] as ThemeBorderDef).Color = origin;
                (Definitions[oNeedleColor] as ThemeColorDef).MainColor = GetComplementColor(origin);

            }
        }

        /// <summary>
        /// Inverts only red and green, and alpha and blue pass through unchanged; for example, ARGB
        /// (255, 200, 50, 100) becomes (255, 55, 205, 100).
        /// </summary>
        public static Color GetComplementColor(Color original)
        {
            return Color.FromArgb(original.A,255 - original.R, 255 - original.G, original.B);
        }
    }
}

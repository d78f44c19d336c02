/*
 * Builds and maintains the theme settings for a classic linear gauge: a border, a fill color, two
 * fonts, a needle color and an inner circle color, each stored in Definitions under one of the
 * string constants below. One constructor creates all six entries with defaults. The other passes
 * the XML reader to the base constructor, then adds only the entries not already present, so every
 * key exists afterwards. UpdateDefinition later recolors three of these entries from a single
 * origin color.
 */
using System.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Widgets.Indicators.LinearGauges
{
    public class ClassicLinearDefenition : CustomThemeDefinition
    {
        #region Constructors

        /// <summary>
        /// Registers a fresh default entry for each of the six keys, with the border, fill, fonts,
        /// needle and inner circle each wrapped in its own definition type.
        /// </summary>
        public ClassicLinearDefenition(Theme theme)
            : base(theme, Key)
        {
            ThemeBorderDef border = new ThemeBorderDef(theme, oBorder);
            Definitions.Add(border);
            ThemeColorDef fill = new ThemeColorDef(theme, oFill);
            Definitions.Add(fill);
            ThemeFontDef valuesFont = new ThemeFontDef(theme, oValuesFont);
            Definitions.Add(valuesFont);
            ThemeFontDef multiplierFont = new ThemeFontDef(theme, oMultiplierFont);
            Definitions.Add(multiplierFont);
            ThemeColorDef needleColor = new ThemeColorDef(theme, oNeedleColor);
            Definitions.Add(needleColor);
            ThemeColorDef innerCircle = new ThemeColorDef(theme, oInnerCircleColor);
            Definitions.Add(innerCircle);
        }

        /// <summary>
        /// Each check runs after the base constructor has finished with the reader, so entries it
        /// already added are kept and a duplicate is never added.
        /// </summary>
        public ClassicLinearDefenition(Theme theme, System.Xml.XmlTextReader reader)
            : base(theme, Key, reader)
        {
            if (!Definitions.Contains(oBorder))
            {
                ThemeBorderDef border = new ThemeBorderDef(theme, oBorder);
                Definitions.Add(border);
            }

            if (!Definitions.Contains(oFill))
            {
                ThemeColorDef fill = new ThemeColorDef(theme, oFill);
                Definitions.Add(fill);
            }

            if (!Definitions.Contains(oValuesFont))
            {
                ThemeFontDef valuesFont = new ThemeFontDef(theme, oValuesFont);
                Definitions.Add(valuesFont);
            }

            if (!Definitions.Contains(oMultiplierFont))
            {
                ThemeFontDef multiplierFont = new ThemeFontDef(theme, oMultiplierFont);
                Definitions.Add(multiplierFont);
            }

            if (!Definitions.Contains(oNeedleColor))
            {
                ThemeColorDef needleColor = new ThemeColorDef(theme, oNeedleColor);
                Definitions.Add(needleColor);
            }

            if (!Definitions.Contains(oInnerCircleColor))
            {
                ThemeColorDef innerCircle = new ThemeColorDef(theme, oInnerCircleColor);
                Definitions.Add(innerCircle);
            }
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Passed to both base constructors as this definition's identifier.
        /// </summary>
        public const string Key = "ClassicLinearDefenition";

        public const string oBorder = "Border"; // Border
        public const string oValuesFont = "ValuesFont"; // Font
        public const string oMultiplierFont = "MultiplierFont"; // Font
        public const string oNeedleColor = "NeedleColor"; // Fill
        public const string oInnerCircleColor = "InnerCircle"; // Fill
        public const string oFill = "fill"; // Fill

        #endregion

        #region Private Fields

        private const float oMinLevel = 0.83f;
        private const float oMaxSaturation = 0.37f;

        #endregion

        #region Public Members

        /// <summary>
        /// Only the inner circle, border and needle change here; fill and both fonts keep their
        /// values. The casts rely on those entries being of the types both constructors create.
        /// </summary>
        public override void UpdateDefinition(Color origin)
        {
            // White or blended origins take fixed white-theme colors. Any other origin is used
            // directly for the border and inner circle, and the needle gets its complement so it
            // stands out against them.
            if (CColors.IsWhiteOrBlended(origin))
            {
                (Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = Theme.WhiteTheme_PanelBackground;
                (Definitions[oBorder] as ThemeBorderDef).Color = Theme.WhiteTheme_DefaultBorder;
                (Definitions[oNeedleColor] as ThemeColorDef).MainColor = Theme.WhiteTheme_ButtonBackground;
            }
            else
            {
                (Definitions[oInnerCircleColor] as ThemeColorDef).MainColor = origin;
                (Definitions[oBorder] as ThemeBorderDef).Color = origin;
                (Definitions[oNeedleColor] as ThemeColorDef).MainColor = GetComplementColor(origin);
            }
        }

        #endregion

        #region Public helpers
        
        /// <summary>
        /// Inverts only red and green and keeps alpha and blue, so (255, 200, 50, 10) becomes (255,
        /// 55, 205, 10).
        /// </summary>
        public static Color GetComplementColor(Color original)
        {
            return Color.FromArgb(original.A, 255 - original.R, 255 - original.G, original.B);
        }

        #endregion
    }
}

/*
 * Supplies theme settings for the round number indicator: the first constructor creates border,
 * fill, values-font and inner-circle definitions seeded from the look of a fresh RoundNumber, the
 * second restores them from XML, and UpdateDefinition recolors them from a theme's origin color.
 * The string constants are the keys by which UpdateDefinition finds each definition again, so they
 * must match the names given at construction.
 */
using System.Drawing;
using System.Xml;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    public class RoundNumberDefenition : CustomThemeDefinition
    {
        public new const string Key = "RoundNumberDefenition";

        public const string oBorder = "Border";

        public const string oValuesFont = "ValuesFont";

        public const string oInnerCircleColor = "InnerCircle";

        public const string oFill = "fill";

        private const float oMinLevel = 0.83f;
        private const float oMaxSaturation = 0.37f;

        /// <summary>
        /// Default indicator built only to read its initial border, font and face colors as seed
        /// values.
        /// </summary>
        private LanveRel.Visualization.Widgets.Indicators.Other.RoundNumber oRoundNumber = new LanveRel.Visualization.Widgets.Indicators.Other.RoundNumber();

        public RoundNumberDefenition(Theme theme)
            : base(theme, Key)
        {
            ThemeBorderDef oThemeBorderDef = new ThemeBorderDef(theme, RoundNumberDefenition.oBorder);
            this.Definitions.Add(oThemeBorderDef);
            oThemeBorderDef.Color = oRoundNumber.BorderColor;

            ThemeColorDef oThemeFillDef = new ThemeColorDef(theme, RoundNumberDefenition.oFill);
            this.Definitions.Add(oThemeFillDef);
            // Fill and inner circle both start from the end color of the Face style's path
            // gradient.
            oThemeFillDef.MainColor = ((Prodige.Drawing.Styles.GradientFill)(oRoundNumber.Styles["Face"].Fill as Prodige.Drawing.Styles.PathGradientFill)).EndColor;

            ThemeFontDef oValuesFontDef = new ThemeFontDef(theme, RoundNumberDefenition.oValuesFont);
            this.Definitions.Add(oValuesFontDef);
            oValuesFontDef.Font = oRoundNumber.IndicatorFont;
            oValuesFontDef.Color = oRoundNumber.IndicatorFontColor;

            ThemeColorDef oInnerCircleColorDef = new ThemeColorDef(theme, RoundNumberDefenition.oInnerCircleColor);
            Definitions.Add(oInnerCircleColorDef);
            oInnerCircleColorDef.MainColor = ((Prodige.Drawing.Styles.GradientFill)(oRoundNumber.Styles["Face"].Fill as Prodige.Drawing.Styles.PathGradientFill)).EndColor;
        }

        public RoundNumberDefenition(Theme theme, XmlTextReader reader)
            : base(theme, Key, reader) { }

        /// <summary>
        /// A white or blended origin maps font, fill and border to the fixed white-theme colors;
        /// any other origin becomes the fill and border color and leaves the font color as it was.
        /// The inner circle color is not changed in either branch.
        /// </summary>
        public override void UpdateDefinition(Color origin)
        {
            if (CColors.IsWhiteOrBlended(origin))
            {
                (Definitions[RoundNumberDefenition.oValuesFont] as ThemeFontDef).Color = Theme.WhiteTheme_DefaultForeground;
                (Definitions[RoundNumberDefenition.oFill] as ThemeColorDef).MainColor = Theme.WhiteTheme_PanelBackground;
                (Definitions[RoundNumberDefenition.oBorder] as ThemeBorderDef).Color = Theme.WhiteTheme_ButtonBorder;
            }
            else
            {
                (Definitions[RoundNumberDefenition.oFill] as ThemeColorDef).MainColor = origin;
                (Definitions[RoundNumberDefenition.oBorder] as ThemeBorderDef).Color = origin;
            }
        }
    }
}

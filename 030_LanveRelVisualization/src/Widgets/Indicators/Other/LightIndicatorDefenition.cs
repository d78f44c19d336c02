/*
 * Theme definition for the light indicator that seeds its Border, fill and InnerCircle entries
 * from a fresh Light's styles and resets the fill and Border entries from a single origin color.
 */
using System.Xml;
using System.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prodige.Drawing.Styles;
using Prism.Runtime.Common.Drawing;
namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    public class LightIndicatorDefenition : CustomThemeDefinition
    {
        public const string Key = "LightIndicatorDefenition";

        public LightIndicatorDefenition(Theme theme)
            : base(theme, Key)
        {
            // oLight is created by its field initializer, which runs before this constructor body,
            // so its Rim and Face styles are ready to read here.
            ThemeBorderDef oBorder = new ThemeBorderDef(theme, LightIndicatorDefenition.oBorder);
            this.Definitions.Add(oBorder);
            oBorder.Color = oLight.BorderColor;


            ThemeColorDef oFill = new ThemeColorDef(theme, LightIndicatorDefenition.oFill);
            this.Definitions.Add(oFill);
                // Both fill entries start from the Face gradient's end color, not the lamp color.
                Color thelColor= ((PathGradientFill)this.oLight.Styles["Face"].Fill).EndColor;
            oFill.MainColor = thelColor;

            ThemeColorDef oInnerFill = new ThemeColorDef(theme, LightIndicatorDefenition.oInnerCircleColor);
            this.Definitions.Add(oInnerFill);
            thelColor = ((PathGradientFill)this.oLight.Styles["Face"].Fill).EndColor;
            oInnerFill.MainColor = thelColor;

        }

        public LightIndicatorDefenition(Theme theme, XmlTextReader reader)
            : base(theme, Key, reader)
        {

        }
        public override void UpdateDefinition(System.Drawing.Color origin)
        {
            // White or blended origins switch to the white theme's panel and border colors; any
            // other origin becomes both fill and border. InnerCircle is left as it was.
            if(CColors.IsWhiteOrBlended(origin))
            {
                ((ThemeColorDef)this.Definitions[oFill]).MainColor = Theme.WhiteTheme_PanelBackground;
                ((ThemeBorderDef)this.Definitions[oBorder]).Color = Theme.WhiteTheme_ButtonBorder;
            }
            else
            {
                ((ThemeColorDef)this.Definitions[oFill]).MainColor = origin;
                ((ThemeBorderDef)this.Definitions[oBorder]).Color = origin;
            }
        }
        Light oLight = new Light();
        public const string oBorder = "Border";
        public const string oInnerCircleColor = "InnerCircle";
        public const string oFill = "fill";
    }
}

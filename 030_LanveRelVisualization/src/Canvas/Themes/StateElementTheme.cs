/*
 * A theme section for state elements, holding a border and a fill colour in Definitions under the
 * names "border" and "fill". The first constructor adds both entries. The XML constructor adds no
 * defaults, so the entries come only from what the reader supplies. UpdateDefinition derives both
 * colours from one origin colour.
 */
using System.Drawing;

using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

using System.Xml;

namespace LanveRel.Visualization.Canvas.Themes
{
    public class StateElementTheme : CustomThemeDefinition
    {
        private static readonly Color _LightColor = Color.FromArgb(167, 167, 167);
        private static readonly Color _DarkColor = Color.FromArgb(76, 76, 76);
        public const string Key = "StateElementTheme";
        public const string _Border = "border";
        public const string _Fill = "fill";

        public StateElementTheme(Theme theme) : base(theme, Key)
        {
            // The border entry is created with 0 as its third argument.
            Definitions.Add(new ThemeBorderDef(theme, _Border, 0));
            Definitions.Add(new ThemeColorDef(theme, _Fill));
        }

        public StateElementTheme(Theme theme, XmlTextReader reader) : base(theme, Key, reader)
        {
        }

        public ThemeBorderDef Border
        {
            get
            {
                // The as-cast gives null if the stored entry is not a ThemeBorderDef.
                return this.Definitions[_Border] as ThemeBorderDef;
            }
        }

        public ThemeColorDef Fill
        {
            get
            {
                return this.Definitions[_Fill] as ThemeColorDef;
            }
        }

        public override void UpdateDefinition(Color origin)
        {
            HSL hsl = HSL.RGB_to_HSL(origin);
            // The fill is taken from the origin after a saturation limit of 0.45 and a brightness
            // limit of 0.9.
            hsl.RestrictMaxSaturation(0.45, false);
            hsl.RestrictMinBrightness(0.9);
            this.Fill.MainColor = HSL.HSL_to_RGB(hsl);

            // The same HSL object is reused, so the border keeps the fill's saturation and
            // brightness changes and then gets a further brightness limit of 0.4.
            hsl.RestrictMaxBrightness(0.4);
            this.Border.Color = HSL.HSL_to_RGB(hsl);
        }
    }
}

/*
 * Keeps the body color, text font and border definitions for one grid part, chosen by key, and
 * recolors them from a single origin color. UpdateDefinition first derives a border color slightly
 * darker than the origin. It then picks body, border and text colors by key: the header takes
 * white-theme values or a lightness-shifted body, while column and row fields get a white body
 * with dark gray text. Body, Text and Border must be non-null before UpdateDefinition runs,
 * because it writes through them directly.
 */
using LanveRel.Visualization.SIGrid;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;

using System.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    #region GridThemeElement

    internal class GridThemeElement : IThemeElement
    {
        /// <summary>
        /// Stores the concrete theme definitions in interface-typed fields, so the setters below
        /// may later swap in any IColorDef, IFontDef or IBorderDef.
        /// </summary>
        public GridThemeElement(GridThemeElementNames key, ThemeColorDef body, ThemeFontDef text, ThemeBorderDef border)
        {
            this.key = key;
            this.body = body;
            this.text = text;
            this.border = border;
        }

        protected GridThemeElementNames key;

        protected IColorDef body;
        public IColorDef Body
        {
            get { return body; }
            set { body = value; }
        }

        protected IFontDef text;
        public IFontDef Text
        {
            get { return text; }
            set { text = value; }
        }

        protected IBorderDef border;
        public IBorderDef Border
        {
            get { return border; }
            set { border = value; }
        }

        public void UpdateDefinition(Color origin)
        {

            // The border is the origin with lightness lowered by 0.05 in HSL space, for example L
            // 0.60 becomes 0.55, while hue and saturation are kept.
            HSL _borderBase = HSL.RGB_to_HSL(origin);
            _borderBase.L -= 0.05;
            Color _color = HSL.HSL_to_RGB(_borderBase);
            
            if (key == GridThemeElementNames.HeaderRowColumn)
            {
                if (CColors.IsWhiteOrBlended(origin))
                {
                    Body.MainColor = Theme.WhiteTheme_PanelBackground;
                    Border.Color = Color.Transparent;
                    Text.Color = Theme.WhiteTheme_HeaderForeground;
                }
                else
                {
                    HSL _bodyBase = HSL.RGB_to_HSL(origin);
                    // The header body moves away from the origin's tone: a light origin gets 0.1
                    // lighter and any other gets 0.1 darker, so L 0.70 gives 0.80 and L 0.30 gives
                    // 0.20.
                    if (CColors.IsLight(origin))
                        _bodyBase.L = _bodyBase.L + 0.1;
                    else
                        _bodyBase.L = _bodyBase.L - 0.1;

                    Body.MainColor = HSL.HSL_to_RGB(_bodyBase);
                    Border.Color = _color;
                    // Text color is chosen from the computed body color and not from the origin,
                    // so it stays readable after the lightness shift.
                    Text.Color = CColors.IsDark(Body.MainColor) ? Color.White : Color.FromArgb(88, 88, 88);
                }
            }
            // Each key is checked with its own if, so a key that matches none of the three leaves
            // every definition unchanged.
            if (key == GridThemeElementNames.ColumnField)
            {
                Body.MainColor = Color.White;
                Border.Color = _color;
                Text.Color = Color.FromArgb(44, 44, 44);
            }

            if (key == GridThemeElementNames.RowField)
            {
                Body.MainColor = Color.White;
                Border.Color = _color; 
                Text.Color = Color.FromArgb(44, 44, 44);
            }

        }
    }

    #endregion
}

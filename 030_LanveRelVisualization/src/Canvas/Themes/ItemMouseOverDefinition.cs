/*
 * Supplies the mouse-over look for canvas items: a pale fill and a slightly darker border, both
 * derived from one theme base color. UpdateDefinition computes the two colors in HSL space and
 * leaves alone any entry the theme overrides. The drawing methods then paint with those colors,
 * filling before stroking.
 */
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;


namespace LanveRel.Visualization.Canvas.Themes
{
    public class ItemMouseOverDefinition : CustomThemeDefinition
    {
        #region Constructors
        public ItemMouseOverDefinition(Theme theme)
            : base(theme, Key)
        {
            Definitions.Add(new ThemeBorderDef(theme, _Border      ));
            Definitions.Add(new ThemeColorDef (theme, _Fill        ));
        }
        public ItemMouseOverDefinition(Theme theme, XmlTextReader reader)
            : base(theme, Key, reader)
        { }
        #endregion
        #region Custom members specific to buttons on mouse over definition

        public const string Key = "ItemMouseOverDefinition";

        public const string _Border       = "border"    ;
        public const string _Fill         = "fill"      ;

        public ThemeBorderDef Border
        {
            get{ return       Definitions[_Border       ] as ThemeBorderDef;}
        }
        public ThemeColorDef Fill
        {
            get{ return       Definitions[_Fill         ] as ThemeColorDef ;}
        }

        /// <summary>
        /// Lower bound on the fill's lightness.
        /// </summary>
        private const float _MinLevel       = 0.96F;
        private const float _MaxSaturation  = 0.17F    ;


        #endregion

        #region Drawing actions
        public void DrawBorder(Graphics g, GraphicsPath path)
        { Border.DrawPath(g, path); }

        public void FillBody(Graphics g, GraphicsPath path)
        {
            // The brush area is the path bounds grown by one unit on each side and made integral
            // with Rectangle.Ceiling, so a path with fractional bounds is still fully spanned by
            // the brush.
            RectangleF bounds = path.GetBounds();
            bounds.Inflate(1.0F, 1.0F);
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(bounds)))
                { g.FillPath(brush, path); }
        }
        public void FillBody(Graphics g, Rectangle rec)
        {
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(rec)))
            { g.FillRectangle(brush, rec); }
        }
        /// <summary>
        /// Same as the path overload above, but the alpha is passed on to the brush.
        /// </summary>
        public void FillBody(Graphics g, GraphicsPath path,int alpha)
        {
            RectangleF bounds = path.GetBounds();
            bounds.Inflate(1.0F, 1.0F);
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(bounds), alpha))
            { g.FillPath(brush, path); }
        }


        public void Draw(Graphics g, GraphicsPath path)
        {
            // The border is stroked after the fill so the fill cannot cover it.
            FillBody  (g, path);
            DrawBorder(g, path);
        }
        #endregion


        #region CustomThemeDefinition members

        public override void UpdateDefinition(System.Drawing.Color origin)
        {
            // Example: a strongly saturated blue has its saturation capped to 0.17 and its
            // lightness raised to at least 0.96 before it becomes the fill.
            HSL hsl = HSL.RGB_to_HSL(origin);
            hsl.RestrictMaxSaturation(_MaxSaturation, false);
            hsl.RestrictMinBrightness(_MinLevel);


            if (!IsOverriden(_Fill))
            {
                Fill.MainColor = HSL.HSL_to_RGB(hsl);
            }
            // The border keeps hue and saturation but has its lightness lowered by _MaxSaturation,
            // 0.17, so a fill at 0.96 gives a border at 0.79. The border is derived from the
            // adjusted color even when the fill is overridden.
            hsl.L -= _MaxSaturation;
            if (!IsOverriden(_Border))
            {
                Border.Color = HSL.HSL_to_RGB(hsl);
            }
        }
        #endregion
    }
}

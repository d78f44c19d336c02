/*
 * Supplies the selection look for canvas items in the same way as the mouse-over definition, but
 * with stronger color: the fill keeps more saturation and can be darker. The border is derived
 * from the fill color by lowering its lightness. Overloads that take an alpha pass it to the brush
 * for see-through fills.
 */
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas.Common;


namespace LanveRel.Visualization.Canvas.Themes
{
    public class ItemSelectionDefinition : CustomThemeDefinition
    {
        #region Constructors
        public ItemSelectionDefinition(Theme theme)
            : base(theme, Key)
        {
            Definitions.Add(new ThemeBorderDef(theme, _Border));
            Definitions.Add(new ThemeColorDef (theme, _Fill  ));
        }
        public ItemSelectionDefinition(Theme theme, XmlTextReader reader)
            : base(theme, Key, reader)
        { }
        #endregion
        #region Custom members specific to buttons on mouse over definition

        public const string Key        = "ItemSelectionDefinition";

        public const string _Border    = "border"    ;
        public const string _Fill      = "fill"      ; 

        public ThemeBorderDef Border
        {
            get { return Definitions[_Border] as ThemeBorderDef; }
        }
        public ThemeColorDef Fill
        {
            get { return Definitions[_Fill  ] as ThemeColorDef; }
        }

        /// <summary>
        /// The lower lightness bound and saturation cap used when deriving the fill.
        /// </summary>
        private const float _MinLevel       = 0.81F;
        private const float _MaxSaturation  = 0.37F;


        #endregion

        #region Drawing actions
        public void DrawBorder(Graphics g, GraphicsPath path)
        { Border.DrawPath(g, path); }
        public void FillBody(Graphics g, GraphicsPath path, int alpha)
        {
            // The bounds are grown by one unit and made integral with Rectangle.Ceiling so the
            // brush spans the whole path.
            RectangleF bounds = path.GetBounds();
            bounds.Inflate(1.0F, 1.0F);
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(bounds), alpha))
            { g.FillPath(brush, path); }
        }
        /// <summary>
        /// The rectangle itself is the brush area, with no inflation.
        /// </summary>
        public void FillBody(Graphics g, Rectangle rec, int alpha)
        {
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(rec), alpha))
            { g.FillRectangle(brush, rec); }
        }

        public void FillBody(Graphics g, GraphicsPath path)
        {
            RectangleF bounds = path.GetBounds();
            bounds.Inflate(1.0F, 1.0F);
            using (Brush brush = ThemeColorDef.CreateBrush(Fill, Rectangle.Ceiling(bounds)))
            { g.FillPath(brush, path); }
        }

        /// <summary>
        /// Uses the overload without alpha.
        /// </summary>
        public void Draw(Graphics g, GraphicsPath path)
        {
            FillBody  (g, path);
            DrawBorder(g, path);
        }
        #endregion


        #region CustomThemeDefinition members

        public override void UpdateDefinition(System.Drawing.Color origin)
        {
            // The saturation is capped at 0.37 and the lightness is restricted using _MinLevel,
            // 0.81, together with 0.93, before the fill is set.
            HSL hsl = HSL.RGB_to_HSL(origin);
            hsl.RestrictMaxSaturation(_MaxSaturation, false);
            hsl.RestrictBrightnessToBright(_MinLevel, 0.93F);

            if (!IsOverriden(_Fill))
            {
                Fill.MainColor = HSL.HSL_to_RGB(hsl);
            }
            // The border is 0.17 darker than the fill, so a fill lightness of 0.85 gives a border
            // at 0.68. The border is derived from the adjusted color even when the fill is
            // overridden.
            hsl.L -= 0.17F;
            if (!IsOverriden(_Border))
            {
                Border.Color = HSL.HSL_to_RGB(hsl);
            }
        }
        #endregion
    }
}

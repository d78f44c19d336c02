/*
 * Draws highlight rings around focused and selected canvas elements and takes its colors from a
 * theme base color. Each drawing entry point builds a rounded rectangle a few pixels larger than
 * the element and XORs it with the element's own path to get the ring between them. It then shifts
 * the graphics to the element's position and hands these shapes to an overload that paints them.
 * The colors come from three named entries that UpdateDefinition recolors, so the name lookups in
 * the properties must match the keys added in the constructor.
 */
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;

namespace LanveRel.Visualization.Canvas.Themes
{
    public class FocusedWidgetTheme : CustomThemeDefinition
    {
        #region Constructors
        /// <summary>
        /// Registers the two border entries and the fill entry under the name constants;
        /// InnerBorder, OuterBorder and Fill find them by the same strings, so a mismatch makes
        /// those properties return null.
        /// </summary>
        public FocusedWidgetTheme(Theme theme)
            : base(theme, Key)
        {
            Definitions.Add(new ThemeBorderDef(theme, _DarkBorder, 0));
            Definitions.Add(new ThemeBorderDef(theme, _LightBorder, 0));

            Definitions.Add(new ThemeColorDef(theme, _Fill));
        }
        /// <summary>
        /// Loads the entries from theme XML through the base constructor; nothing is added here.
        /// </summary>
        public FocusedWidgetTheme(Theme theme, XmlTextReader reader)
            : base(theme, Key, reader)
        { }
        #endregion
        #region Custom members specific to FocusedWidgetTheme definition

        private static readonly Color _LightColor = Color.FromArgb(167, 167, 167);
        private static readonly Color _DarkColor  = Color.FromArgb(76, 76, 76);

        /// <summary>
        /// Name passed to the base constructor to identify this definition within the theme.
        /// </summary>
        public const string Key = "FocusedWidget";

        public const string _LightBorder = "light border";
        public const string _DarkBorder  = "dark border";
        public const string _Fill        = "fill";

        public ThemeBorderDef InnerBorder
        { get{ return       Definitions[_LightBorder  ] as ThemeBorderDef;} }
        public ThemeBorderDef OuterBorder
        { get{ return       Definitions[_DarkBorder  ] as ThemeBorderDef;} }
        public ThemeColorDef Fill
        { get{ return       Definitions[_Fill        ] as ThemeColorDef; } }
        #endregion

        #region Drawing actions
        public void DrawFocusedElement(ExtendedGraphics eg, MovableGraphicElement element)
        {
            // The element's path is in element-local coordinates, so the rectangle starts at -3
            // and measures Width+6 by Height+6, which leaves a 3-pixel margin on every side, with
            // 4 as the corner argument.
            using (GraphicsPath gpInner = element.GraphicsPath)
            using (GraphicsPath roundRectPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(-3, -3, element.Width + 6, element.Height + 6), 4))
            using (Region tempRegion = new Region(roundRectPath))
            {
                // XOR keeps only the area covered by exactly one shape, which is the ring between
                // the element outline and the rounded rectangle.
                tempRegion.Xor(gpInner);

                // Moves the origin so the local paths land at the element's canvas position; the
                // reset that follows sets eg.OriginTransformation instead of undoing the
                // translation, so any transform set before the call is replaced.
                eg.Graphics.TranslateTransform(element.X, element.Y);
                DrawFocusedElement(eg, tempRegion, gpInner, roundRectPath, element.IsScaling);
                eg.Graphics.Transform = eg.OriginTransformation;
            }
        }
        public void DrawFocusedElement(ExtendedGraphics eg, Region  region, 
            GraphicsPath innerPath, GraphicsPath outerPath, bool isScaling)
        {
            // While the element is being scaled, only the element outline is stroked in the fill
            // color, and the ring fill and both border strokes are skipped.
            if (isScaling == true)
            {
                eg.Graphics.DrawPath(CPens.GetPen(0, Fill.MainColor), innerPath);
            }
            else
            {
                // The ring is filled first so that the border strokes drawn next stay on top of
                // it.
                DrawingTools.FillRegion(eg.Graphics, CBrushes.GetSolidBrush(Fill.MainColor), region);
                eg.Graphics.DrawPath(OuterBorder.Pen, innerPath);
                eg.Graphics.DrawPath(InnerBorder.Pen, outerPath);
            }
        }
        /// <summary>
        /// Draws a visual marker that enhances the element when it's selected.
        /// </summary>
        public void DrawSelectedElement(ExtendedGraphics eg, MovableGraphicElement element)
        {
            // Same as the focus version but with a 2-pixel margin (start at -2, size Width+4 by
            // Height+4), so the selection ring is one pixel narrower on each side.
            using (GraphicsPath gpInner = element.GraphicsPath)
            using (GraphicsPath roundRectPath = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(-2, -2, element.Width + 4, element.Height + 4), 4))
            using (Region tempRegion = new Region(roundRectPath))
            {
                tempRegion.Xor(gpInner);

                eg.Graphics.TranslateTransform(element.X, element.Y);
                DrawSelectedElement(eg, tempRegion, gpInner, roundRectPath);
                eg.Graphics.Transform = eg.OriginTransformation;
            }
        }
        public void DrawSelectedElement(ExtendedGraphics eg, Region  region, 
                           GraphicsPath innerPath, GraphicsPath outerPath)
        {
            // Fill first, then one border on each edge of the ring.
            DrawingTools.FillRegion(eg.Graphics, CBrushes.GetSolidBrush(Fill.MainColor), region);
            eg.Graphics.DrawPath(InnerBorder.Pen, innerPath);
            eg.Graphics.DrawPath(OuterBorder.Pen, outerPath);
        }
        #endregion

        #region CustomThemeDefinition members

        /// <summary>
        /// Example: origin (200, 40, 40) has R above 120, so the fill becomes (76, 76, 76) and both
        /// borders (167, 167, 167); origin (100, 100, 100) has no channel above 120 and gets the
        /// light fill with dark borders. Both borders always receive the same color here.
        /// </summary>
        public override void UpdateDefinition(System.Drawing.Color origin)
        {
            Color inner = _LightColor;
            Color outer = _DarkColor;

            // One channel above 120 is enough to treat the origin as light; the channels are not
            // weighed together.
            if (origin.R > 120 || origin.G > 120 || origin.B > 120)
            {
                inner = _DarkColor;
                outer = _LightColor;
            }

            InnerBorder.Color       = outer;
            OuterBorder.Color       = outer;
            Fill.MainColor          = inner;
        }
        #endregion
    }
}

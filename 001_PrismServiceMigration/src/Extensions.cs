/*
 * Copies a theme font definition onto a dynamic style object as CSS-like properties. ToCss creates
 * a new style object and passes it to ApplyToStyle. Besides the family, point size and bold,
 * italic and underline flags, this overload also writes text alignment and color.
 */
using System;
using Prism.Runtime.AES.IntelliTheme;
using System.Drawing;
using System.Dynamic;
using boolean = System.Boolean;
using number = System.Double;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager;


namespace Prism.Service.Migration
{
    public static partial class extensions
    {
        #region StyleFuncs

        internal static dynamic ApplyToStyle(this ThemeFontDef font, object style)
        {
            // A null definition leaves the style unchanged and returns it.
            if (font == null)
                return style;

            dobject.Set(style, "fontFamily", font.FontName);
            dobject.Set(style, "fontSize", font.FontSize.ToString(Culture.Invariant) + "pt");
            // TextAlign goes through HAligns to a horizontal alignment value, and that value's
            // enum name is lowercased to give the CSS keyword.
            dobject.Set(style, "text-align", HAligns.ToHorizontalAlignment(font.TextAlign).ToString().ToLower());
            // The color is written as a web color string in the HashRGBA mode, so the alpha
            // channel is part of the value.
            dobject.Set(style, "color", font.Color.ToWebColor(WebColorTransparentMode.HashRGBA));
            if ((font.FontStyle & FontStyle.Bold) != 0)
                dobject.Set(style, "font-weight", "bold");
            if ((font.FontStyle & FontStyle.Italic) != 0)
                dobject.Set(style, "font-style", "italic");
            if ((font.FontStyle & FontStyle.Underline) != 0)
                dobject.Set(style, "text-decoration", "underline");
            return style;
        }

        internal static dynamic ToCss(this ThemeFontDef font)
        {
            return ApplyToStyle(font, newd.Activate().style());
        }

        #endregion
    }
}

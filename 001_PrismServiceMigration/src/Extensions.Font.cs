/*
 * Copies a System.Drawing Font onto a dynamic style object as CSS-like properties: the family, the
 * point size, and a weight, style or decoration entry for each of the bold, italic and underline
 * flags that is set. ToCss creates a new style object and fills it through ApplyToStyle, which
 * returns the same object it was given.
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

        internal static dynamic ApplyToStyle(this Font font, object style)
        {
            // A null font leaves the style unchanged and returns it.
            if (font == null)
                return style;

            dobject.Set(style, "fontFamily", font.Name);
            // The size is formatted with the invariant culture, so 9.75 always becomes "9.75pt"
            // and never "9,75pt".
            dobject.Set(style, "fontSize", font.Size.ToString(Culture.Invariant) + "pt");
            if ((font.Style & FontStyle.Bold) != 0)
                dobject.Set(style, "font-weight", "bold");
            if ((font.Style & FontStyle.Italic) != 0)
                dobject.Set(style, "font-style", "italic");
            if ((font.Style & FontStyle.Underline) != 0)
                dobject.Set(style, "text-decoration", "underline");
            return style;
        }

        internal static dynamic ToCss(this Font font)
        {
            return ApplyToStyle(font, newd.Activate().style());
        }

        #endregion
    }
}

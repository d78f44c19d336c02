/*
 * Extension helpers that turn a DataBoundStyle into rendering values: masked text, GDI brushes and
 * a font. Each one tolerates a null style by falling back to the caller's default or a plain
 * conversion. Each reads only the style properties it needs through TryGetValue.
 */
using System;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Common.Drawing;
using System.Drawing;
using Prism.Dravovex;

namespace LanveRel.InformationSharing.CanvasViews
{
    public static class DataboundExtensions
    {

        /// <summary>
        /// Returns null only when both arguments are null. A numeric mask wins over a date-time
        /// mask, so a style holding both formats o with the numeric one. Without a style or mask,
        /// o.ToString() is used, and a null o gives null.
        /// </summary>
        public static string TryMask(this DataBoundStyle style, object o)
        {
            if (style == null && o == null)
            {
                return null;
            }

            if (style != null)
            {
                Mask mask;

                if (style.TryGetValue<Mask>(StyleProperties.NumericMaskProperty, out mask))
                {
                    return mask.ApplyOn(o);
                }

                if (style.TryGetValue<Mask>(StyleProperties.DateTimeMaskProperty, out mask))
                {
                    return mask.ApplyOn(o);
                }
            }

            return o != null ? o.ToString() : null;
        }

        public static Image TryGetImage(this DataBoundStyle style)
        {
            return null;
        }

        /// <summary>
        /// Uses defaultColor unless the style carries a WPF foreground color, which is converted to
        /// a GDI color before a solid brush is fetched from CBrushes.
        /// </summary>
        public static Brush TryGetForegroundBrush(this DataBoundStyle style, Color defaultColor)
        {
            Color c = defaultColor;
            System.Windows.Media.Color mainColor;

            if (style != null && style.TryGetValue<System.Windows.Media.Color>(StyleProperties.ForegroundColorProperty, out mainColor))
            {
                c = ColorTools.ConvertToGdi(mainColor);
            }

            return CBrushes.GetSolidBrush(c);
        }

        /// <summary>
        /// Same as the foreground version, but reads the background color property.
        /// </summary>
        public static Brush TryGetBackgroundBrush(this DataBoundStyle style, Color defaultColor)
        {
            Color c = defaultColor;
            System.Windows.Media.Color bkgColor;

            if (style != null && style.TryGetValue<System.Windows.Media.Color>(StyleProperties.BackgroundColorProperty, out bkgColor))
            {
                c = ColorTools.ConvertToGdi(bkgColor);
            }

            return CBrushes.GetSolidBrush(c);
        }

        /// <summary>
        /// Builds a font if any of size, family or text style is present in the style; a size
        /// or family not found is taken from the default font, and a text style not found stays Normal.
        /// </summary>
        public static Font TryGetFont(this DataBoundStyle style, Font defaultFont)
        {
            if (style == null)
            {
                return defaultFont;
            }

            float fontSize = 0;
            String family = null;
            TextStyle textStyle = TextStyle.Regular;

            // Whether a size was found is tracked separately because a float has no null to mark a
            // missing value; family is checked against null instead.
            bool hasSize = style.TryGetValue<float>(StyleProperties.FontSizeProperty, out fontSize);
            bool getData = hasSize;
            getData |= style.TryGetValue<string>(StyleProperties.FontFamilyNameProperty, out family);
            getData |= style.TryGetValue<TextStyle>(StyleProperties.TextStyleProperty, out textStyle);

            // Example: a style with only a family set and a 10-point default font yields that
            // family at size 10.
            if (getData)
            {
                if (!hasSize && defaultFont != null)
                {
                    fontSize = defaultFont.Size;
                }

                if (family == null && defaultFont != null)
                {
                    family = defaultFont.Name;
                }

                return GdiFontService.GetFont(family, fontSize, textStyle.ToFontStyle());
            }

            return defaultFont;
        }
    }
}

/*
 * Extension methods that convert the alignment and font style enums of System.Drawing and Windows
 * Forms into the library's VAlign, HAlign and TextStyle. A ContentAlignment is split into its row
 * (vertical) and its column (horizontal). For example, MiddleRight gives VAlign.Center from
 * ToVerticalAlignment and HAlign.Right from ToHorizontalAlignment.
 */
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public static class VAligns 
    {
        public static VAlign ToVerticalAlignment(this ContentAlignment style)
        {
                        // The switch groups the nine ContentAlignment values by row. Any other
                        // value, such as an integer cast to the enum, falls to Stretch.
                        switch (style)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    {
                        return VAlign.Top;
                    }
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    {
                        return VAlign.Center;
                    }
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    {
                        return VAlign.Bottom;
                    }
                default:
                    {
                        return VAlign.Stretch;
                    }
            }
        }
    }
    
    public static class HAligns
    {
        public static HAlign ToHorizontalAlignment(this HorizontalAlignment style)
        {
            // Only Center and Right are matched, so Left and any unknown value both give
            // HAlign.Left.
            switch (style)
            {
                case HorizontalAlignment.Center:
                    {
                        return HAlign.Center;
                    }
                case HorizontalAlignment.Right:
                    {
                        return HAlign.Right;
                    }
                default:
                    {
                        return HAlign.Left;
                    }
            }
        }

        public static HAlign ToHorizontalAlignment(this TextAlignment style)
        {
            // Center and Right are matched; every other value, including unknown ones, maps to
            // Left.
            switch (style)
            {
                case TextAlignment.Center:
                    {
                        return HAlign.Center;
                    }
                case TextAlignment.Right:
                    {
                        return HAlign.Right;
                    }
                default:
                    {
                        return HAlign.Left;
                    }
            }
        }


        public static HAlign ToHorizontalAlignment(this ContentAlignment style)
        {
            // Groups the nine ContentAlignment values by column. A value outside them gives
            // Stretch, matching ToVerticalAlignment.
            switch (style)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft: 
                    {
                        return HAlign.Left;
                    }
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    {
                        return HAlign.Center;
                    }
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    {
                        return HAlign.Right;
                    }
                default:
                    {
                        return HAlign.Stretch;
                    }
            }
        }
    }

    public static class TextStyles
    {
        public static TextStyle ToTextStyle(this FontStyle style)
        {
            // A plain cast by underlying number with no value-by-value mapping. FontStyle.Bold (1)
            // becomes the TextStyle whose value is 1, and combined flags pass through bit for bit.
            return (TextStyle) style;
        }

        public static FontStyle ToFontStyle(this TextStyle style)
        {
            // The reverse cast, by the same underlying number.
            return (FontStyle) style;
        }
    }
}

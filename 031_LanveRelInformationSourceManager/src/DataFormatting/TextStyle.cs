/*
 * Flags for text styles; e.g. Bold|Italic = 3, and Regular is 0.
 */
using System;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    [Flags]
    public enum TextStyle { Regular = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, Strikeout = 0x8 }
}

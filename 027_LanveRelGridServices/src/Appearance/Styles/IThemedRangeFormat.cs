/*
 * A range format tied to a grid theme element name, whose look can come from a theme element or
 * one colour.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;

#endregion


#region Prism Enterprise Drawing Assembly

using Prism.Runtime.Common.Drawing.Theme;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance.Styles
{
    public interface IThemedRangeFormat : IRangeFormat
    {
        GridThemeElementNames ThemeKey { get; }

        void ApplyThemeColor(Color color);
        void ApplyTheme(IThemeElement element);
    }
}

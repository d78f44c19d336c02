/*
 * Defines bit values marking which visual parts of an indicator are selected, plus aliases for
 * those bits, the theme kinds, and an element interface that carries a theme.
 */
namespace LanveRel.Visualization.Widgets
{
    /// <summary>
    /// Each part has its own bit, so parts combine with bitwise OR; for example, Needle | Scale
    /// gives 0x40 | 0x100 = 0x140.
    /// </summary>
    public enum SelectedElements
    {
        None = 0,
        Background = 0x02,
        Border = 0x04,
        InnerBorder = 0x08,
        ValuesFont = 0x10,
        MultiplierFont = 0x20,
        Needle = 0x40,
        CenterCircle = 0x80,
        Scale = 0x100,
        HeaderFont = 0x200,
        Header = 0x400,
        Caption = 0x800,
        Text = 0x1000,
        ScaleForeColor = 0x8000,
        // marks that a selection is shown at all, combined with the selected parts
        SelectionsOn = 0x10000,
        /// <summary>
        /// 0xFFFF covers the low sixteen bits, so it includes every part but not SelectionsOn at
        /// 0x10000.
        /// </summary>
        All = 0xFFFF,
        // Other names callers use.
        MinMax = Scale,
        BorderColor = Border,
        AllElements = All,
        Defaults = None,
        Base = Background,
        ScaleBackground = Background,
        CenterBack = CenterCircle,
        MultiplierBackground = Background,
        Indicator = Needle,
        IndicatorText = ValuesFont,
        IndicatorValues = ValuesFont,
        Value = ValuesFont,
        Values = ValuesFont,
        Multiplier = MultiplierFont,
        MultiplierText = MultiplierFont,
        ScaleText = Scale,
        TrafficLightRange = Scale,
        Days = Text,
        Others = Caption

    }


    public enum ThemeType
    {
        None = 0,
        Prism = 1
    }
}

namespace LanveRel.Visualization.Widgets.IndicatorInterfaces
{
    public interface IIndicatorElement
    {
        #region properties
        ThemeType Theme { get; set; }
        #endregion

    }

}

using LanveRel.Visualization.Canvas.Themes;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using System.Drawing;

namespace LanveRel.Visualization.Widgets.IndicatorInterfaces
{
    /// <summary>
    /// Basic contract shared by all indicators: values, theme, selection, error state and redraw
    /// requests.
    /// </summary>
    public interface IIndicator
    {
        #region properties

        string Caption { get; }
        string Name { get; }

        IIndicatorElement[] IndicatorElements { get; }
        /// <summary>
        /// Values can be read and written, but TextValues below can only be written.
        /// </summary>
        double[] Values { get; set; }
        string[] TextValues { set; }
        void SetThemeType(ThemeType theme);
        void SetTheme(CustomThemeDefinition customDef);
        void ClearSelections();
        /// <summary>
        /// Sets the colour used to highlight the parts named in SelectedElements.
        /// </summary>
        void SetThemeSelectionColor(ItemSelectionDefinition itemSelectionDefinition);
        float MinScale { get; set; }
        float MaxScale { get; set; }

        bool LightIndicator { get; set; }
        bool Animation { get; set; }

        void UpdateView();
        Color BackColor { get; set; }
        Color BorderColor { get; set; }
        bool ShowBackHighlight { get; set; }
        Color IndicatorFontColor { get; set; }
        Font IndicatorFont { get; set; }
        /// <summary>
        /// Repaint the widget, typically during needle movement
        /// </summary>
        void RepaintIndicator();

        /// <summary>
        /// Takes the pointer position and returns a flag, so the caller can tell whether the click
        /// was handled.
        /// </summary>
        bool OnMouseUp(int x, int y);

        /// <summary>
        /// When serializing the indicator is best to not take the values from the adapter. Instead just draw as the values could be null.
        /// </summary>
        bool OnSerialization { get; set; }

        bool ErrorState { get; set; }

        /// <summary>
        /// Holds SelectedElements flags, which may be combined, and ClearSelections resets them.
        /// </summary>
        SelectedElements SelectedElements { get; set; }

        /// <summary>
        /// Horizontal Alignment of text
        /// </summary>
        TextAlignment AlignText { get; set; }
        #endregion
    }
}

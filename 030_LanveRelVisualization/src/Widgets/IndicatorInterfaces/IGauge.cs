/*
 * Extends the indicator contract with gauge settings: scale bounds and tick spacing, needle and
 * scale colors and fonts, range areas, threshold display and a value multiplier. Implementers must
 * also redraw elements and reset needles when asked.
 */
namespace LanveRel.Visualization.Widgets.IndicatorInterfaces
{
    public interface IGauge : IIndicator
    {
        #region properties

        float MinPin { get; set; }
        float MaxPin { get; set; }
        float MajorScale { get; set; }
        float MinorScale { get; set; }
        float MarkerPoint { get; set; }
        System.Collections.ArrayList CommonNeedleElements { get; set; }
        bool NumericsPlacmentInside { get; set; }
        bool RangeAreasPlacmentInside { get; set; }
        float MinRange { get; set; }
        float MaxRange { get; set; }
        float Multiplier { get; set; }
        System.Drawing.Color MultiplierFontColor { get; set; }
        System.Drawing.Font MultiplierFont { get; set; }
        System.Drawing.Color NiddleColor { get; set; }
        System.Drawing.Color CenterColor { get; set; }
        System.Drawing.Color ScaleBackColor { get; set; }
        System.Drawing.Color ScaleForeColor { get; set; }
        System.Drawing.Font ScaleFont { get; set; }
        bool UpdateElementDisplay();
        void ResetAllNeedles();
        /// <summary>
        /// Each RangeArea shades its Min to Max span from StartColor to EndColor.
        /// </summary>
        LanveRel.Visualization.Widgets.RangeArea[] Areas { get; set; }
        bool ShowThreshold { get; set; }
        float StartThresholdIncreament { get; set; }
        float EndThresholdIncreament { get; set; }
        /// <summary>
        /// This is write-only, so callers can assign a mask but cannot read it back through this
        /// interface.
        /// </summary>
        Prism.Runtime.Common.ValueMasks.IValueMask ValueMask { set; }
        #endregion
    }
}

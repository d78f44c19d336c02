/*
 * Renders a single KPI measure as a PNG gauge image into a response stream. Render loads the
 * widget's stored query result and JSON settings, falling back to a synchronous query when either
 * is missing. It then reads the gauge style and layout size, builds a gauge control and hands it
 * to Transformations.ApplyStyle, which maps the style, value, number mask and thresholds onto that
 * control. ApplyStyle may switch the thread culture to the mask's culture and reports this through
 * an out flag, so Render restores the saved cultures after the bitmap is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using ComponentArt.Web.Visualization.Gauges;
using TextStyle = ComponentArt.Web.Visualization.Gauges.TextStyle;
using Newtonsoft.Json;
using LanveRel.IntelliAppServices.Data;
// (namespace LanveRel.IntelliAppServices.Data.Interfaces is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Data.Interfaces;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Common;
using Prism.Service;
using Prism.Service.Widgets;
using Prism.Web.Server;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Imaging;

namespace Maestro.Server {
    /// <summary>
    /// Widget renderer that produces image/png output for KPI widgets; it keeps no instance state,
    /// so each Render call works only on what it loads for the given token and widget id.
    /// </summary>
    public class KpiQueryResultRenderer : IWidgetQueryResultRenderer {

        /// <summary>
        /// Writes the PNG to outputStream and returns a result that carries only the content type.
        /// The request argument is not read here. Stored data is looked up by token and widget id,
        /// and dashboardID is used only when that data has to be recomputed.
        /// </summary>
        public WidgetQueryResultRendererResult Render(System.IO.Stream outputStream, string token, string dashboardID, string widgetdid, obj request) {
            var result = new WidgetQueryResultRendererResult();


            // Item1 holds the query result and Item2 the widget settings as a JSON string; if
            // either of them comes back null, both are replaced below.
            var res = Prism.Service.ServiceStorage.GetWidgetData(token, widgetdid);
            dobject keyvaluepayload = JsonExtensions.JsonToDynamic((string)res.Item2);
            dynamic queryResult = res.Item1;
            if (keyvaluepayload == null || queryResult == null) {
                // Fallback path: the result is demanded synchronously for the dashboard, and the
                // settings JSON is read from the widget's additional info instead of the stored
                // payload.
                queryResult = IxvizaHelpers.DemandResultSync(dashboardID, token, widgetdid);
                keyvaluepayload = JsonExtensions.JsonToDynamic(
                    (string)Prism.Service.ServiceStorage.GetWidgetAdditionalInfo(token, widgetdid)
                );
            }

            // Only the first LightMeasureItem of an array result is drawn; an empty array or any
            // other result type leaves data null, which ApplyStyle turns into an empty measure.
            LightMeasureItem data = null;
            if (queryResult is LightMeasureItem[]) {
                data = ((LightMeasureItem[])queryResult).FirstOrDefault();
            }

            // The current cultures are saved before styling because ApplyStyle may replace them
            // with a number mask's culture; they are put back after rendering only when it reports
            // that it did.
            var oldculture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var oldUIculture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            bool cultureoverriden = false;

            // Both sizes stay Unit.Empty, whose Value is 0, when the layout gives no size, and the
            // bitmap is later created from these values.
            Unit height = Unit.Empty;
            Unit width = Unit.Empty;


            // The gauge style is deserialized from the settings' style entry; ApplyStyle later
            // changes this PrismGauge in place, including its colors and threshold bounds.
            PrismGauge pGauge = PrismGauge.Deserialize(dobject.GetString(keyvaluepayload, "style"));

            dynamic layout = dobject.Get(keyvaluepayload, "layout");
            if (!dobject.IsNullObject(layout)) {
                // Lower-case width is read only when lower-case height is also present; otherwise
                // an upper-case Width is used. Values are parsed with the invariant culture, so
                // e.g. "300px" becomes a 300-pixel Unit regardless of the thread culture.
                if (dobject.HasProperty(layout, "width") && dobject.HasProperty(layout, "height")) {
                    width = new Unit(Convert.ToString(dobject.Get(layout, "width"), Culture.Invariant), Culture.Invariant);
                }
                else if (dobject.HasProperty(layout, "Width")) {
                    width = new Unit(Convert.ToString(dobject.Get(layout, "Width"), Culture.Invariant), Culture.Invariant);
                }


                // Height is read independently of width, preferring the lower-case key over the
                // upper-case one.
                if (dobject.HasProperty(layout, "height"))
                    height = new Unit(Convert.ToString(dobject.Get(layout, "height"), Culture.Invariant), Culture.Invariant);
                else if (dobject.HasProperty(layout, "Height"))
                    height = new Unit(Convert.ToString(dobject.Get(layout, "Height"), Culture.Invariant), Culture.Invariant);


                // Only checked when a layout exists. A visible title's pixel height is subtracted
                // from the gauge height: layout height 300px with a title height of "40px" gives a
                // 260-pixel gauge. A title height without a px suffix, or one that is not an
                // integer, leaves the height as is.
                dynamic titlestyle = dobject.Get(keyvaluepayload, "titleStyle") as dobject;
                if (!dobject.IsNullObject(titlestyle)) {
                    if (dobject.GetBool(titlestyle, "visible") == true) {
                        string titleheightstr = dobject.GetString(titlestyle, "height");
                        int titleheight;
                        if (
                            titleheightstr != null &&
                            titleheightstr.EndsWith("px") &&
                            Int32.TryParse(titleheightstr.Remove(titleheightstr.Length - 2), out titleheight)
                            ) {
                            height = new Unit(height.Value - titleheight, UnitType.Pixel);
                        }

                    }
                }
            }

            // The content type is fixed to PNG because the image is saved with ImageFormat.Png
            // below.
            result.ContentType = "image/png";
            // GaugeEx is used through the base Gauge type; saving the image to disk is turned off
            // because the bitmap is produced in memory.
            Gauge gauge = new GaugeEx();
            gauge.SaveImageOnDisk = false;
            gauge.BackColor = Color.Transparent;
            gauge.ControlStyle.BackColor = Color.Transparent;
            gauge.Width = width;
            gauge.Height = height;

            // Styling must run before RenderBitmap, because it sets the kind, palettes, texts,
            // ranges and value the bitmap is drawn from; it may also change the thread culture.
            KpiQueryResultRenderer.Transformations.ApplyStyle(gauge, pGauge, data, out cultureoverriden);
            // The bitmap is encoded into a memory stream first and copied afterwards, so nothing
            // reaches outputStream if encoding throws.
            using (var ms = new MemoryStream()) {

                // The pixel size is the Unit value truncated to int; the rendered image is
                // disposed right after it is encoded.
                using (var cut = gauge.RenderBitmap((int)gauge.Width.Value, (int)gauge.Height.Value)) {
                    cut.Save(ms, ImageFormat.Png);
                    ms.Flush();
                }
                // Rewinding is required because CopyTo starts at the current position, which is at
                // the end after Save; without it nothing would be copied.
                ms.Position = 0;
                ms.CopyTo(outputStream);
            }
            // Restores the cultures saved before styling, only when ApplyStyle switched them.
            if (cultureoverriden == true) {
                System.Threading.Thread.CurrentThread.CurrentCulture = oldculture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = oldUIculture;
            }
            return result;
        }

        /// <summary>
        /// Static helpers that translate a PrismGauge style and one measure into settings on the
        /// gauge control.
        /// </summary>
        internal static class Transformations {

            /// <summary>
            /// Builds the lookup from each power of ten between 1 and 10^18 to the suffix shown
            /// beside a scaled value, e.g. 1000 maps to x1k and 1 maps to an empty string. Lookups
            /// succeed only for these exact values, and ApplyMultiplier relies on this to reject
            /// any other multiplier.
            /// </summary>
            static Transformations() {

                var multipliers = new[]{
                    new { v = (long)1, s = "" },
                    new { v = (long)1e+1, s = "x10" },
                    new { v = (long)1e+2, s = "x100"},
                    new { v = (long)1e+3, s = "x1k"},
                    new { v = (long)1e+4, s = "x10k"},
                    new { v = (long)1e+5, s = "x100k"},
                    new { v = (long)1e+6, s = "x1m"},
                    new { v = (long)1e+7, s = "x10m"},
                    new { v = (long)1e+8, s = "x100m"},
                    new { v = (long)1e+9, s = "x1b"},
                    new { v = (long)1e+10, s = "x10b"},
                    new { v = (long)1e+11, s = "x100b"},
                    new { v = (long)1e+12, s = "x1t"},
                    new { v = (long)1e+13, s = "x10t"},
                    new { v = (long)1e+14, s = "x100t"},
                    new { v = (long)1e+15, s = "x1quad"},
                    new { v = (long)1e+16, s = "x10quad"},
                    new { v = (long)1e+17, s = "x100quad"},
                    new { v = (long)1e+18, s = "x1quin"}
                };
                multiplierstext = multipliers.ToDictionary(o => o.v, o => o.s);
            }

            /// <summary>
            /// Filled once by the static constructor and only read afterwards.
            /// </summary>
            static readonly Dictionary<long, string> multiplierstext;

            /// <summary>
            /// Styles the gauge in a fixed order: color fixes on pGauge, base properties,
            /// kind-specific skin, palette and text setup, an early exit when there is no value,
            /// then number format, multiplier, value text, thresholds, visibility and scale font
            /// size. Later steps rely on earlier ones; for example, the threshold step colors the
            /// palette created in the kind step. cultureoverriden is set true only when the mask's
            /// culture is applied to the thread.
            /// </summary>
            public static void ApplyStyle(Gauge gauge, PrismGauge pGauge, LightMeasureItem queryResult, out bool cultureoverriden) {
                cultureoverriden = false;
                if (queryResult == null)
                    queryResult = new LightMeasureItem();

                // Text drawn in the fore color would vanish against a background of the same
                // color, so in that case the fore color is inverted.
                if (Prism.Runtime.Common.Drawing.CColors.Equals(pGauge.ForeColor, pGauge.BackColor))
                    pGauge.ForeColor = Prism.Runtime.Common.Drawing.CColors.InvertColor(pGauge.ForeColor);

                // tramsparency
                if (pGauge.BackColor.A < 255)
                    pGauge.BackColor = Color.Transparent;
                // As with the back color, a border with any alpha below 255, e.g. 128, is made
                // fully transparent rather than partly see-through.
                if (pGauge.BorderColor.A < 255)
                    pGauge.BorderColor = Color.Transparent;


                // Min and max come straight from the style; when thresholds are drawn, the main
                // scale is widened later instead of these values.
                gauge.MaxValue = pGauge.MaxValue;
                gauge.MinValue = pGauge.MinValue;
                gauge.BackColor = Color.Transparent;
                // GetKind maps the style's kind to the control's kind, defaulting to Donut4.
                gauge.GaugeKind = Transformations.GetKind(pGauge);
                gauge.ThemeName = pGauge.Theme;
                gauge.MainScale.ScaleLayout.Position = 65;


                GaugePalette palette = null;
                // Full, half- and quarter-donut kinds share this branch. RadialMini and Number are
                // circular too, but they skip the scale text styles and tick markers and get their
                // scale, range and pointer hidden instead.
                if (Transformations.IsCircular(pGauge) || Transformations.IsHalfCircular(pGauge) || Transformations.IsQuarterCircular(pGauge)) {
                    gauge.MainAnnotation.ScaleAnnotationStyleName = "Default";
                    if (!Transformations.IsNumeric(pGauge) && pGauge.Kind != PrismGaugeKind.Number) {
                        gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MainText, pGauge));
                        gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MeasureText, pGauge));
                        gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MeasureBoldText, pGauge));
                        gauge.Theme.TextStyleName = PrismTextStyles.MainText.ToString();
                        gauge.Skin.ScaleAnnotationStyle.TextStyleName = PrismTextStyles.MainText.ToString();
                    }

                    // The palette is registered under its type name and the theme selects it by
                    // that same name, so the two names must match.
                    palette = Transformations.GetPalette(PrismIndicatorPaletteTypes.GaugePalette, pGauge);
                    gauge.Palettes.Add(palette);
                    gauge.Theme.PaletteName = PrismIndicatorPaletteTypes.GaugePalette.ToString();
                    // Both branches use the theme for background and frame and no cover; a back
                    // color that is not white, on a palette whose background is neither white nor
                    // transparent, is also written to the palette's background base color.
                    if (pGauge.BackColor.Name == "ffffffff" || pGauge.BackColor == Color.White || palette.BackgroundBaseColor == Color.Transparent || palette.BackgroundBaseColor == Color.White) {
                        gauge.Skin.CoverName = "None";
                        gauge.Skin.BackgroundName = pGauge.Theme;
                        gauge.Skin.FrameName = pGauge.Theme;
                    } else {
                        gauge.Skin.CoverName = "None";
                        gauge.Skin.BackgroundName = pGauge.Theme;
                        gauge.Skin.FrameName = pGauge.Theme;
                        palette.BackgroundBaseColor = pGauge.BackColor;
                    }


                    gauge.BackColor = Color.Transparent;
                    if (!Transformations.IsNumeric(pGauge) && pGauge.Kind != PrismGaugeKind.Number) {
                        // A named marker style takes the frame color for major ticks.
                        var majorttick = gauge.MarkerStyles.AddNewMember("PrismMajorTickMarkerStyle");
                        majorttick.LineColor = palette.FrameBaseColor;
                        gauge.MainRange.MajorTickMarks.MarkerStyleName = majorttick.Name;
                        gauge.MainRange.MajorTickMarks.MarkerStyleName = "Circle";
                        gauge.MainRange.MajorTickMarks.Size = new Size2D(2f, 2f);
                        gauge.MainRange.MajorTickMarks.Offset = 0;

                        gauge.MainRange.MinorTickMarks.MarkerStyleName = "Rectangle";
                    } else {
                        gauge.MainRange.MajorTickMarks.Visible = false;
                        gauge.MainRange.MinorTickMarks.Visible = false;
                        gauge.MainRange.MainAnnotation.Visible = false;
                        gauge.MainRange.StripVisible = false;
                        gauge.MainScale.Visible = false;
                        gauge.MainPointer.Visible = false;
                        gauge.MainRange.RangeLayout.EndWidth = 0;
                        gauge.MainRange.RangeLayout.StartWidth = 0;
                        gauge.MainRange.RangeLayout.SideKind = RangeSideKind.None;
                    }
                }
                // linear colors
                else if (Transformations.IsLinear(pGauge)) {
                    // Bullet graphs get only the main and measure text styles; the bold measure
                    // style is not added here.
                    gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MainText, pGauge));
                    gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MeasureText, pGauge));

                    // The linear palette takes its major tick and frame colors from the border
                    // color, as set in GetPalette.
                    palette = Transformations.GetPalette(PrismIndicatorPaletteTypes.LinearPalette, pGauge);
                    gauge.Palettes.Add(palette);
                    gauge.BackColor = Color.Transparent;
                    if (pGauge.BackColor.Name == "ffffffff" || pGauge.BackColor == Color.White || palette.BackgroundBaseColor == Color.Transparent || palette.BackgroundBaseColor == Color.White) {
                        gauge.Skin.CoverName = "None";
                        gauge.Skin.BackgroundName = pGauge.Theme;
                        gauge.Skin.FrameName = pGauge.Theme;
                    } else {
                        gauge.Skin.CoverName = "None";
                        gauge.Skin.BackgroundName = pGauge.Theme;
                        gauge.Skin.FrameName = pGauge.Theme;
                        palette.BackgroundBaseColor = pGauge.BackColor;
                    }

                    gauge.Theme.TextStyleName = PrismTextStyles.MainText.ToString();
                    gauge.Theme.PaletteName = PrismIndicatorPaletteTypes.LinearPalette.ToString();
                    gauge.Skin.ScaleAnnotationStyle.TextStyleName = PrismTextStyles.MainText.ToString();
                    gauge.Skin.ScaleAnnotationStyle.LabelOrientation = LabelOrientation.Radial;

                    // Major tick marks use the added marker style and are limited to 0 through
                    // 100, independent of the gauge's MinValue and MaxValue.
                    var majorttick = gauge.MarkerStyles.AddNewMember("PrismMajorTickMarkerStyle");
                    majorttick.LineColor = palette.FrameBaseColor;
                    gauge.MainRange.MajorTickMarks.MarkerStyleName = majorttick.Name;
                    gauge.MainRange.MajorTickMarks.Size = new Size2D(2f, 2f);
                    gauge.MainRange.MajorTickMarks.Offset = 0;
                    gauge.MainRange.MajorTickMarks.MinValue = 0;
                    gauge.MainRange.MajorTickMarks.MaxValue = 100;

                    gauge.MainRange.MinorTickMarks.MarkerStyleName = "Rectangle";

                    // The pointer is a chevron bar whose width narrows from 1 at the start to 0.1
                    // at the end.
                    gauge.MainPointer.Visible = true;
                    var pointer = gauge.PointerStyles[gauge.MainPointer.StyleName];
                    pointer.MarkerStyleKind = MarkerStyleKind.Chevron;
                    pointer.MarkerOffset = -6;
                    pointer.BarEndWidth = .1;
                    pointer.BarStartWidth = 1;
                }

                // Numeric kinds (Numeric and RadialMini) run this after the kind branch, so for
                // RadialMini it overrides the circular skin with a bordered numeric display in the
                // style's colors and no background, cover or frame.
                if (Transformations.IsNumeric(pGauge)) {
                    gauge.MainAnnotation.ScaleAnnotationStyleName = "Default";
                    gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MainText, pGauge));
                    gauge.TextStyles.Add(Transformations.GetTextStyle(PrismTextStyles.MeasureText, pGauge));

                    gauge.Palettes.Add(Transformations.GetPalette(PrismIndicatorPaletteTypes.GaugePalette, pGauge));
                    gauge.Theme.TextStyleName = PrismTextStyles.MainText.ToString();
                    gauge.Theme.PaletteName = PrismIndicatorPaletteTypes.GaugePalette.ToString();
                    gauge.Skin.ScaleAnnotationStyle.TextStyleName = PrismTextStyles.MainText.ToString();
                    // Enum.Parse converts by member name, so NumericSkin needs a
                    // NumericDisplayKind member of the same name or this throws.
                    gauge.Skin.NumericDisplayKind = (NumericDisplayKind)Enum.Parse(typeof(NumericDisplayKind), pGauge.NumericSkin.ToString());
                    gauge.BorderColor = pGauge.BorderColor;
                    gauge.BorderStyle = BorderStyle.Solid;
                    gauge.ForeColor = pGauge.ForeColor;
                    gauge.BackColor = pGauge.BackColor;
                    gauge.Skin.BackgroundName = string.Empty;
                    gauge.Skin.CoverName = string.Empty;
                    gauge.Skin.FrameName = string.Empty;
                }

                // For RadialMini and Number the main range, scale and pointer are hidden, each one
                // checked for null first.
                if (Transformations.IsCircular(pGauge)) {
                    if (pGauge.Kind == PrismGaugeKind.Number || pGauge.Kind == PrismGaugeKind.RadialMini) {
                        if (gauge.MainRange != null) gauge.MainRange.Visible = false;
                        if (gauge.MainScale != null) gauge.MainScale.Visible = false;
                        if (gauge.MainPointer != null) gauge.MainPointer.Visible = false;
                    }
                }


                // set no data or faults
                if (!queryResult.HasValue) {
                    // Without a value the gauge shows only its skin, with value 0; returning here
                    // skips formatting, multipliers, value text and thresholds.
                    gauge.MainScale.Visible = false;
                    gauge.MainRange.Visible = false;
                    gauge.MainPointer.Visible = false;
                    gauge.MainAnnotation.Visible = false;
                    gauge.Value = 0;
                    return;
                }

                // A missing value counts as 0. originalValue keeps the unscaled number for the
                // value text and the Number thresholds, while value may be divided by a multiplier
                // below.
                double value = queryResult.Value ?? 0;
                double originalValue = value;


                //Determine format
                NumericMask valuemask = null;
                // When the measure carries a number mask, its mask string formats both the numeric
                // display and the first annotation of the first range, if the gauge has one.
                if (queryResult.Style != null &&
                    queryResult.Style.TryGetValue<NumericMask>(StyleProperties.NumericMaskProperty, out valuemask)) {
                    gauge.Skin.NumericFormattingString = valuemask.MaskString;
                    // The mask's culture is put on the thread only when its LCID differs, so the
                    // control formats numbers in that culture; Render restores the old cultures
                    // after drawing.
                    if (valuemask.Culture != null && Thread.CurrentThread.CurrentCulture.LCID != valuemask.LCID) {
                        Thread.CurrentThread.CurrentCulture = valuemask.Culture;
                        Thread.CurrentThread.CurrentUICulture = valuemask.Culture;
                        cultureoverriden = true;
                    }

                    if (gauge.Scales.Count > 0 && gauge.Scales[0].Ranges.Count > 0 && gauge.Scales[0].Ranges[0].Annotations.Count > 0) {
                        gauge.Scales[0].Ranges[0].Annotations[0].Format = valuemask.MaskString;
                    }
                }

                // Apply Multipliers
                long Multipler = 1;
                // Only circular and linear kinds that are not numeric are scaled. Number counts as
                // circular here, so its value is scaled but no multiplier text is added for it.
                if (Transformations.IsCircular(pGauge) || Transformations.IsLinear(pGauge)) {
                    if (!Transformations.IsNumeric(pGauge)) {
                        // A value counts as a percentage when the mask's style is Percentage or
                        // its mask string contains a p in either case; percentages are not
                        // rescaled.
                        var ispercentile = (valuemask != null && (valuemask.NumberStyle == NumberStyle.Percentage || valuemask.MaskString.IndexOf("p", StringComparison.OrdinalIgnoreCase) > -1)) ? true : false;
                        string multipliertext = "";
                        // On success, value holds the scaled number and multipliertext the suffix:
                        // 2500 on a 0 to 100 gauge becomes 25 with x100. A false result leaves
                        // value unscaled and resets the multiplier to 1.
                        if (Transformations.ApplyMultiplier(pGauge, ispercentile, ref value, out multipliertext, out Multipler)) {
                            // add annotation
                            if (pGauge.Kind != PrismGaugeKind.Number) {
                                if (!string.IsNullOrWhiteSpace(multipliertext)) {
                                    // The suffix is drawn as an annotation in the measure text
                                    // style at relative position (50, 40), with a smaller font
                                    // than the text style's own.
                                    var multipliermsg = gauge.TextAnnotations.AddNewMember("Multiplier");
                                    multipliermsg.TextStyleName = PrismTextStyles.MeasureText.ToString();
                                    multipliermsg.RelativeLocation = new Point2D(50, 40);
                                    multipliermsg.Text = multipliertext;
                                    multipliermsg.TextStyle.FontSizePerc = 8;
                                    multipliermsg.Visible = true;
                                }
                            }
                        } else {
                            Multipler = 1;
                        }
                    }
                }


                // add the actual value on the gauge
                if (pGauge.Kind != PrismGaugeKind.Number) {
                    // Every kind except Number gets a CurrentValue annotation at (50, 60). Without
                    // a mask, values strictly between -1 and 1 show the unscaled number with two
                    // decimals, e.g. 0.4567 gives 0.46. Other values show the possibly scaled
                    // value in the default number format, e.g. 2500 scaled to 25 gives 25.00 under
                    // en-US, next to the x100 suffix.
                    var measureMessage = gauge.TextAnnotations.AddNewMember("CurrentValue");
                    measureMessage.TextStyleName = PrismTextStyles.MeasureText.ToString();
                    measureMessage.RelativeLocation = new Point2D(50, 60);
                    measureMessage.TextStyle.FontSizePerc = 5;



                    // With a mask, the text uses the unscaled originalValue. A fraction whose mask
                    // has no positive decimal places is given 2, and this changes the mask object
                    // itself.
                    if (valuemask != null) {
                        if (originalValue < 1 && originalValue > -1) {
                            if (valuemask.DecimalPlaces == null || valuemask.DecimalPlaces <= 0) {
                                valuemask.DecimalPlaces = 2;
                            }
                        }

                        measureMessage.Text = valuemask.ApplyOn(originalValue);
                    } else {
                        if (originalValue < 1 && originalValue > -1)
                            measureMessage.Text = originalValue.ToString("n2");
                        else
                            measureMessage.Text = value.ToString("n");
                    }
                }

                // Threshold coloring happens only when it is enabled and at least one threshold
                // exists.
                if (pGauge.ShowThreshold) {
                    if (pGauge.Thresholds != null && pGauge.Thresholds.Count > 0) {
                        // For Number, the first threshold whose inclusive range holds the unscaled
                        // value sets the palette background. On a shared boundary, e.g. 50 with
                        // ranges 0-50 and 50-100, the earlier threshold wins; no match leaves the
                        // background unchanged.
                        if (pGauge.Kind == PrismGaugeKind.Number) {
                            var threshold = pGauge.Thresholds.FirstOrDefault(t => originalValue >= t.StartValue && originalValue <= t.EndValue);
                            if (threshold != null && palette != null) {
                                palette.BackgroundBaseColor = threshold.StartColor;
                            }
                        } else {
                            // set trheshoulds
                            var thresholdColor = new int[pGauge.Thresholds.Count];
                            // Each threshold becomes a colored strip range on the main scale,
                            // named by its index. The first threshold's start and the last one's
                            // end are stretched to include the scaled value, so ranges 0-50 and
                            // 50-100 with value 120 end at 120. With a single threshold only its
                            // start is stretched, because the first-index case is checked first.
                            int i = 0;
                            foreach (var threshold in pGauge.Thresholds) {
                                if (i == 0) {
                                    threshold.StartValue = (float)Math.Min(threshold.StartValue, value);
                                } else if (i == thresholdColor.Length - 1) {
                                    threshold.EndValue = (float)Math.Max(threshold.EndValue, value);
                                }

                                var maintickrange = gauge.MainScale.Ranges.AddNewMember((i++).ToString());
                                maintickrange.MajorTickMarks.Visible = false;
                                maintickrange.MinorTickMarks.Visible = false;
                                maintickrange.MinValue = (float)threshold.StartValue;
                                maintickrange.MaxValue = (float)threshold.EndValue;
                                maintickrange.Color = threshold.StartColor;
                                maintickrange.StartWidth = 4;
                                maintickrange.EndWidth = 4;
                                maintickrange.RangeLayout.Offset = -1;
                                maintickrange.StripVisible = true;

                            }

                            // The scale is widened the same way, so a value outside the style's
                            // bounds still lands on the scale.
                            gauge.MainScale.MinValue = Math.Min(pGauge.MinValue, value);
                            gauge.MainScale.MaxValue = Math.Max(pGauge.MaxValue, value);


                            // Circular and linear kinds get a main range width of 4 at both ends,
                            // the same width as the threshold strips.
                            if (Transformations.IsCircular(pGauge) || Transformations.IsLinear(pGauge)) {
                                var startWidth = pGauge.StartThresholdIncrement;
                                var endWidth = pGauge.EndThresholdIncrement;
                                gauge.MainRange.StartWidth = 4;
                                gauge.MainRange.EndWidth = 4;
                            }
                        }
                    }
                }

                // The control receives the scaled value; for kinds that are neither numeric nor
                // Number, the scale, range and pointer are shown again here.
                gauge.Value = value;
                if (!Transformations.IsNumeric(pGauge) && pGauge.Kind != PrismGaugeKind.Number) {
                    gauge.MainScale.Visible = true;
                    gauge.MainRange.Visible = true;
                    gauge.MainPointer.Visible = true;
                }

                // The scale label font shrinks as the longest formatted bound grows. The mask is
                // set to 0 decimals for this measurement. Without a mask the default number format
                // is used: a max of 100 gives 100.00 under en-US, length 6, so the size is 2.2.
                // TextStyles[0] is the MainText style added first by the kind step.
                if (pGauge.Kind != PrismGaugeKind.Number) {
                    gauge.MainAnnotation.Visible = true;

                    // calculate the size of the scale font to fit in
                    int maxlength = 0;
                    if (valuemask != null) {
                        valuemask.DecimalPlaces = 0;
                        maxlength = Math.Max(valuemask.ApplyOn(gauge.MainScale.MaxValue).Length, valuemask.ApplyOn(gauge.MainScale.MinValue).Length);
                    } else {
                        double dvalue = gauge.MainScale.MaxValue;
                        maxlength = Math.Max(dvalue.ToString("n").Length, gauge.MainScale.MinValue.ToString("n").Length);
                    }

                    if (maxlength > 7) {
                        gauge.TextStyles[0].FontSizePerc = 2;
                    } else if (maxlength > 5) {
                        gauge.TextStyles[0].FontSizePerc = 2.2;
                    } else if (maxlength == 5) {
                        gauge.TextStyles[0].FontSizePerc = 2.6;
                    } else if (maxlength == 4) {
                        gauge.TextStyles[0].FontSizePerc = 3.2;
                    } else {
                        gauge.TextStyles[0].FontSizePerc = 4.3;
                    }


                }
            }

            /// <summary>
            /// Scales doubleValue by a power of ten so it fits the gauge's range and outputs the
            /// suffix to show. Returns true when the value was scaled, or when a percentage is kept
            /// as is. Every false return leaves doubleValue unchanged.
            /// </summary>
            static bool ApplyMultiplier(PrismGauge pgauge, bool ispercentile, ref double doubleValue, out string multiplierText, out long multipler) {
                multiplierText = string.Empty;
                multipler = 1;

                var actual = doubleValue;
                // Below the minimum, the divisor comes from the digit count of the integer part:
                // -12345 with minimum 0 gives 5 digits, factor 4, multiplier 10000, text x10k and
                // value -1.2345.
                if (actual < pgauge.MinValue) {
                    int factor = ((long)actual).ToString(Culture.Invariant).Trim('-').Length - 1;
                    multipler = (long)Math.Pow(10, factor);

                    if (!multiplierstext.TryGetValue(multipler, out multiplierText)) {
                        multiplierText = "?";
                        return false;
                    }
                    doubleValue = (doubleValue / multipler);
                    return true;
                }


                // Percentages are never rescaled and report success with an empty suffix, which
                // the caller does not draw.
                if (ispercentile) {
                    multipler = 1;
                    return true;
                }

                // calculate multiplier for decimals
                if (actual > -1 && actual < 1) {
                    // Fractions between -1 and 1 are shown in hundredths: 0.45 becomes 45 with the
                    // text /100, while the multiplier stays 1.
                    multipler = 1;
                    doubleValue = doubleValue * 100;
                    multiplierText = "/100";
                    return true;
                }

                // calculate multipler
                int itr = 0;
                // Tries multipliers 1, 10, 100 and so on until the value falls between MinValue
                // and MaxValue scaled by the multiplier. For example, 2500 on 0 to 100 fails at 1
                // and 10 and fits at 100 (0 to 10000), giving x100 and 25. A value already in
                // range stops at 1, so the method returns false with no suffix.
                while (true) {
                    var cmin = pgauge.MinValue * multipler;
                    var cmax = pgauge.MaxValue * multipler;

                    if (actual >= cmin && actual <= cmax) {
                        if (!multiplierstext.TryGetValue(multipler, out multiplierText)) {
                            multiplierText = "?";
                            return false;
                        }

                        break;
                    }

                    // Gives up with multiplier 1 and no text once more steps have run than the
                    // table has entries.
                    if (itr > multiplierstext.Count) {
                        multipler = 1;
                        multiplierText = "";
                        return false;
                    }
                    multipler = multipler * 10;
                    ++itr;
                }

                doubleValue = (doubleValue / multipler);
                return multipler != 1;
            }
            /// <summary>
            /// Builds a text style named after the enum value, so themes and annotations can select
            /// it by that name. MainText gets size and color only for circular or linear kinds,
            /// with shadow and outline only on circular ones. Both measure styles use size 4 and
            /// differ only in weight.
            /// </summary>
            private static TextStyle GetTextStyle(PrismTextStyles textStyle, PrismGauge pgauge) {
                var templateLabelTextStyle = new TextStyle(textStyle.ToString());
                if (textStyle == PrismTextStyles.MainText) {
                    if (IsCircular(pgauge)) {
                        templateLabelTextStyle.FontSizePerc = 5;
                        templateLabelTextStyle.FontStyle = System.Drawing.FontStyle.Regular;
                        templateLabelTextStyle.FontColor = pgauge.ForeColor;
                        templateLabelTextStyle.DrawShadow = true;
                        templateLabelTextStyle.DrawOutline = true;
                    } else if (IsLinear(pgauge)) {
                        templateLabelTextStyle.FontSizePerc = 5;
                        templateLabelTextStyle.FontStyle = System.Drawing.FontStyle.Regular;
                        templateLabelTextStyle.FontColor = pgauge.ForeColor;
                        templateLabelTextStyle.DrawShadow = false;
                        templateLabelTextStyle.DrawOutline = false;
                    }
                } else if (textStyle == PrismTextStyles.MeasureText) {
                    templateLabelTextStyle.FontSizePerc = 4;
                    templateLabelTextStyle.FontStyle = System.Drawing.FontStyle.Regular;
                    templateLabelTextStyle.FontColor = pgauge.ForeColor;
                    templateLabelTextStyle.DrawShadow = false;
                    templateLabelTextStyle.DrawOutline = false;
                } else if (textStyle == PrismTextStyles.MeasureBoldText) {
                    templateLabelTextStyle.FontSizePerc = 4;
                    templateLabelTextStyle.FontStyle = System.Drawing.FontStyle.Bold;
                    templateLabelTextStyle.FontColor = pgauge.ForeColor;
                    templateLabelTextStyle.DrawShadow = false;
                    templateLabelTextStyle.DrawOutline = false;
                }
                return templateLabelTextStyle;
            }
            /// <summary>
            /// Creates a palette named after its type and colors its parts from the style. The
            /// linear palette colors major ticks with the border color; the gauge palette uses the
            /// theme color and also sets the hub to the frame color. Any other type gets only its
            /// name.
            /// </summary>
            private static GaugePalette GetPalette(PrismIndicatorPaletteTypes indicatorType, PrismGauge pGauge) {
                var palette = new GaugePalette(indicatorType.ToString());
                if (indicatorType == PrismIndicatorPaletteTypes.LinearPalette) {
                    palette.MajorTickmarkBaseColor = pGauge.BorderColor;
                    palette.MinorTickmarkBaseColor = pGauge.ThemeColor;
                    palette.FrameBaseColor = pGauge.BorderColor;
                    palette.BackgroundBaseColor = pGauge.BackColor;
                    palette.NumericColor = pGauge.ForeColor;
                    palette.AnnotationBaseColor = pGauge.ForeColor;
                    palette.PointerBaseColor = pGauge.ForeColor;
                } else if (indicatorType == PrismIndicatorPaletteTypes.GaugePalette) {
                    palette.MajorTickmarkBaseColor = pGauge.ThemeColor;
                    palette.MinorTickmarkBaseColor = pGauge.ThemeColor;
                    palette.FrameBaseColor = pGauge.BorderColor;
                    palette.BackgroundBaseColor = pGauge.BackColor;
                    palette.NumericColor = pGauge.ForeColor;
                    palette.AnnotationBaseColor = pGauge.ForeColor;
                    palette.PointerBaseColor = pGauge.ForeColor;
                    palette.HubBaseColor = palette.FrameBaseColor;
                }

                return palette;
            }
            /// <summary>
            /// RadialMini uses Donut4, Number uses the bitwise combination of two odometer kinds,
            /// and any other kind uses the member with the same name. A name the control lacks
            /// keeps the Donut4 default, because the parse error is swallowed.
            /// </summary>
            private static GaugeKind GetKind(PrismGauge gauge) {
                GaugeKind kind = GaugeKind.Donut4;
                if (gauge.Kind == PrismGaugeKind.RadialMini) {
                    kind = GaugeKind.Donut4;
                } else if (gauge.Kind == PrismGaugeKind.Number) {
                    kind = (GaugeKind.Odometer3 | GaugeKind.Odometer5);
                } else {
                    try {
                        kind = (GaugeKind)Enum.Parse(typeof(GaugeKind), gauge.Kind.ToString());
                    } catch { }
                }
                return kind;
            }
            /// <summary>
            /// Numeric and RadialMini are drawn with the numeric display skin.
            /// </summary>
            private static bool IsNumeric(PrismGauge gauge) {
                return
                    gauge.Kind == PrismGaugeKind.Numeric ||
                    gauge.Kind == PrismGaugeKind.RadialMini;
            }
            /// <summary>
            /// Kinds handled as round gauges; the list includes RadialMini and Number, so both also
            /// take the circular paths in ApplyStyle.
            /// </summary>
            private static bool IsCircular(PrismGauge gauge) {
                switch (gauge.Kind) {
                    case PrismGaugeKind.DonutGauge4:
                    case PrismGaugeKind.HalfDonutWithLeftPanel1:
                    case PrismGaugeKind.HalfDonutWithLeftPanel2:
                    case PrismGaugeKind.HalfDonutWithRightPanel1:
                    case PrismGaugeKind.HalfDonutWithRightPanel2:
                    case PrismGaugeKind.QuarterDonutGauge1:
                    case PrismGaugeKind.QuarterDonutGauge2:
                    case PrismGaugeKind.QuarterDonutGauge3:
                    case PrismGaugeKind.QuarterDonutGauge4:
                    case PrismGaugeKind.QuarterDonutGauge5:
                    case PrismGaugeKind.QuarterDonutGauge6:
                    case PrismGaugeKind.QuarterDonutGauge7:
                    case PrismGaugeKind.QuarterDonutGauge8:
                    case PrismGaugeKind.RadialMini:
                    case PrismGaugeKind.Number:
                        return true;
                }
                return false;
            }
            private static bool IsFullCircular(PrismGauge gauge) {
                switch (gauge.Kind) {
                    case PrismGaugeKind.DonutGauge4:
                    case PrismGaugeKind.RadialMini:
                        return true;
                }
                return false;
            }
            /// <summary>
            /// The four half-donut kinds, which are also listed in IsCircular.
            /// </summary>
            private static bool IsHalfCircular(PrismGauge gauge) {
                switch (gauge.Kind) {
                    case PrismGaugeKind.HalfDonutWithLeftPanel1:
                    case PrismGaugeKind.HalfDonutWithLeftPanel2:
                    case PrismGaugeKind.HalfDonutWithRightPanel1:
                    case PrismGaugeKind.HalfDonutWithRightPanel2:
                        return true;
                }
                return false;
            }
            /// <summary>
            /// The eight quarter-donut kinds, which are also listed in IsCircular.
            /// </summary>
            private static bool IsQuarterCircular(PrismGauge gauge) {
                switch (gauge.Kind) {
                    case PrismGaugeKind.QuarterDonutGauge1:
                    case PrismGaugeKind.QuarterDonutGauge2:
                    case PrismGaugeKind.QuarterDonutGauge3:
                    case PrismGaugeKind.QuarterDonutGauge4:
                    case PrismGaugeKind.QuarterDonutGauge5:
                    case PrismGaugeKind.QuarterDonutGauge6:
                    case PrismGaugeKind.QuarterDonutGauge7:
                    case PrismGaugeKind.QuarterDonutGauge8:
                        return true;
                }
                return false;
            }
            /// <summary>
            /// Horizontal and vertical bullet graphs take the linear path.
            /// </summary>
            private static bool IsLinear(PrismGauge gauge) {
                switch (gauge.Kind) {
                    case PrismGaugeKind.BulletGraph:
                    case PrismGaugeKind.VerticalBulletGraph:
                        return true;
                }
                return false;
            }


        }
    }
}

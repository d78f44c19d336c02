/*
 * Converts a desktop indicator document into a service measure document by overriding the base
 * migrator's hooks for title style, options, data and style. ConvertData puts the query's first
 * parameter in the measures panel and, when assigned, the second parameter's items in the BG
 * panel. ConvertStyle reads the first MeasureItem back from the measures panel to attach a number
 * format, so the format is added only if that panel already holds one when ConvertStyle runs.
 * ConvertOptions and ConvertStyle both call ConvertType, so the border width, indicatorType option
 * and service type string come from the same mapping.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;


using System.Xml.Linq;

using Prism.Service.Widgets;

using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.Documents;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;

using Prism.Runtime.Base;
using Prism.Runtime.AES;
using LanveRel.Visualization.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Common.ValueMasks;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Service.Widgets;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common;


namespace Prism.Service.Migration
{
    public class IndicatorMigrator : WidgetMigratorBase<IndicatorDocument, MeasureDocument>
    {
        protected override void SetTitleStyle(IndicatorDocument desktopWidget, MeasureDocument serviceWidget)
        {
            // The body color is cleared first, so the base title styling works on a theme whose
            // body is transparent.
            desktopWidget.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Body].MainColor = System.Drawing.Color.Transparent;
            base.SetTitleStyle(desktopWidget, serviceWidget);
        }

        protected override object ConvertOptions(IndicatorDocument desktopWidget, MeasureDocument serviceWidget, object options)
        {
            // Builds the panel style from the indicator's back color (default transparency mode)
            // and font color (ARGB hex), then adds border, font and alignment keys to it one by
            // one.
            object style = ((dynamic)newd.Activate()).panel(new { backgroundColor = desktopWidget.IndicatorElement.BackColor.ToWebColorHexString(WebColorTransparentMode.Default), color = desktopWidget.IndicatorElement.IndicatorFontColor.ToWebColorHexString(WebColorTransparentMode.ARGBHex) });

            dobject.Set(style, "border-style", "solid");
            // The border color is written without its alpha channel, unlike the two colors above.
            dobject.Set(style, "border-color", desktopWidget.IndicatorElement.BorderColor.ToWebColorHexString(WebColorTransparentMode.HexOmitAlpha));

            string widgetType;
            // Only the kind is used here; it decides the border width and the indicatorType
            // option, and the type string is ignored.
            PrismGaugeKind kind = ConvertType(desktopWidget, out widgetType);

            // RoundedNumeric gets a 6px border and NumericLegacy a 1px one; the Circle kind gets
            // no border-width key at all.
            if (kind == PrismGaugeKind.RoundedNumeric)
            {
                dobject.Set(style, "border-width", "6px");
            }
            else if (kind == PrismGaugeKind.NumericLegacy)
            {
                dobject.Set(style, "border-width", "1px");
            }

            desktopWidget.IndicatorElement.IndicatorFont.ApplyToStyle(style);

          
            dobject.Set(style, "text-align", desktopWidget.IndicatorElement.AlignText.ToHorizontalAlignment().ToString().ToLower());

            // The option holds the lower-cased kind name, for example RoundedNumeric becomes
            // "roundednumeric".
            dobject.Set(options, "indicatorType", kind.ToString().ToLower());
            dobject.Set(options, "style", style);

            // The base implementation receives the options with indicatorType and style already
            // set.
            return base.ConvertOptions(desktopWidget, serviceWidget, options);
        }

        protected override void ConvertData(IndicatorDocument desktopWidget, MeasureDocument serviceWidget)
        {
            //Add the measure
            var measure = desktopWidget.Query as MeasuredValue;
            // A query that is not a MeasuredValue leaves the measure document's panels unchanged.
            if(measure == null)
            {
                return;
            }

            // Parameter 0 is always added as the measure; parameter 1 is optional and feeds the BG
            // panel only when assigned.
            serviceWidget.Data.Panels.Get<MeasuresPanel>().Add(measure.Parameters[0].Value.AsIAssignable);

            if ((desktopWidget.Query as MeasuredValue).Parameters[1].IsAssigned)
            {
                // OfType keeps only the IAssignable elements of the parameter value and drops any
                // others.
                serviceWidget.Data.Panels.Get<BgPanel>().AddRange((desktopWidget.Query as MeasuredValue).Parameters[1].Value.OfType<IAssignable>());
            }
       }

        protected override void ConvertStyle(IndicatorDocument desktopWidget, MeasureDocument serviceWidget)
        {
            // Gathers colors, kind, scale, value and thresholds into one object that is serialized
            // into the service widget's Style at the end.
            PrismGauge details = new PrismGauge();

            details.BackColor = desktopWidget.IndicatorElement.BackColor;
            details.ForeColor = desktopWidget.IndicatorElement.IndicatorFontColor;
            details.BorderColor = desktopWidget.IndicatorElement.BorderColor;
            details.ThemeColor = desktopWidget.Theme.Origin;

            string widgetType;
            PrismGaugeKind kind = ConvertType(desktopWidget, out widgetType);

            // The type string comes from ConvertType, for example Rounded gives "kpi/roundnumber";
            // an appearance type that matches no case leaves it null.
            serviceWidget.Type = widgetType;
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Gauge;

            details.Kind = kind;

            // A gauge element takes its scale, multiplier and thresholds from IGauge; a non-gauge
            // element goes to the plain-number branch below.
            if (desktopWidget.IndicatorElement is IGauge && kind != PrismGaugeKind.Numeric)
            {
                details.Theme = "Arctic White";

                var gauge = desktopWidget.IndicatorElement as IGauge;
                details.MinValue = Convert.ToDouble(gauge.MinScale);
                details.MaxValue = Convert.ToDouble(gauge.MaxScale);

                // Only the first value is used; an empty array leaves Value at its default.
                if (gauge.Values.Length > 0)
                {
                    details.Value = gauge.Values[0];
                }

                details.Multiplier = Convert.ToDouble(gauge.Multiplier);

                details.ShowThreshold = gauge.ShowThreshold;

                // Increments, auto-range values and areas are copied only when thresholds are
                // shown; otherwise the threshold list stays as created.
                if (gauge.ShowThreshold)
                {
                    details.StartThresholdIncrement = Convert.ToDouble(gauge.StartThresholdIncreament);
                    details.EndThresholdIncrement = Convert.ToDouble(gauge.EndThresholdIncreament);

                    details.ThresholdAutoRangeValues = desktopWidget.ThresholdAutoRangeValues;

                    var ex = new XElement(IndicatorAttributes.ThresholdsV4.ToString());

                    // Each range area becomes one threshold, in the order of gauge.Areas, with its
                    // colors copied and its Min and Max converted to doubles.
                    foreach (RangeArea t in gauge.Areas)
                    {
                        var threshold = new PrismGaugeThreshold();
                        threshold.StartColor = t.StartColor;
                        threshold.EndColor = t.EndColor;
                        threshold.StartValue = Convert.ToDouble(t.Min);
                        threshold.EndValue = Convert.ToDouble(t.Max);

                        details.Thresholds.Add(threshold);
                    }
                }
            }
            else  // we have a number indicator
            {
                // A number indicator uses the legacy skin, no thresholds and a fixed multiplier of
                // 1.
                details.NumericSkin = PrismNumericGaugeSkin.Legacy;
                details.MinValue = Convert.ToDouble(desktopWidget.IndicatorElement.MinScale);
                details.MaxValue = Convert.ToDouble(desktopWidget.IndicatorElement.MaxScale);
                details.ShowThreshold = false;
                details.Multiplier = 1;

                if (desktopWidget.IndicatorElement.Values.Length > 0)
                {
                    details.Value = desktopWidget.IndicatorElement.Values[0];
                }
            }

            //Apply Format

            var item = serviceWidget.Data.Panels.Get<MeasuresPanel>().Items.OfType<MeasureItem>().FirstOrDefault();

            // No format is added when the measures panel holds no MeasureItem.
            if (item != null)
            {
                // Starts from an "n" mask in the current culture; without a NumberMask on the
                // widget, it is added with only these defaults.
                var numfm = new NumericMask("n");
                numfm.LCID = System.Culture.Current.LCID;

                var mask = desktopWidget.GetCurrentValueMask() as NumberMask;

                if (mask != null)
                {
                    switch (mask.Category)
                    {
                        case MaskCategory.Currency:
                            numfm.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Currency;
                       
                            var symbol = mask.CultureInfo.NumberFormat.CurrencySymbol;

                            // For a symbol other than "$", the LCID comes from the first culture
                            // in GetCultures order with the same currency symbol, and the current
                            // culture's LCID stays if none matches; "$" uses the en-US culture
                            // instead.
                            if (symbol != "$")
                            {
                                foreach (var culture in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures))
                                {
                                    if (culture.NumberFormat.CurrencySymbol == symbol)
                                    {
                                        numfm.LCID = culture.LCID;   //try to use a culture that has the same currency symbol
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                numfm.Culture = System.CultureCache.Get("en-US");
                            }

                            break;
                        case MaskCategory.Percentage:
                            numfm.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Percentage;
                            break;
                        case MaskCategory.BasicInput:
                            numfm.NumberStyle = LanveRel.InformationSourceManager.DataFormatting.NumberStyle.Numeric;
                            break;
                    }

                    // Decimal places and thousand separators are copied for every mask category,
                    // including those the switch does not match, which keep the mask's default
                    // number style.
                    numfm.DecimalPlaces = mask.DecimalPlaces;
                    numfm.ShowCommaSeparators = mask.UseTousandSeperators;

                }

                item.Formats.Add(new NumericMaskFormat(numfm));
            }

            // The format goes on the measure item, not into details, so the serialized style does
            // not carry it.
            serviceWidget.Style = PrismGauge.Serialize(details);

        }

        /// <summary>
        /// Circle and Half map to Circle with "kpi/roundscale", Rounded to RoundedNumeric with
        /// "kpi/roundnumber", and Generic and TrafficLight to NumericLegacy with "kpi/number"; any
        /// other value keeps NumericLegacy with a null type string.
        /// </summary>
        static PrismGaugeKind ConvertType(IndicatorDocument desktopWidget, out string widgettype)
        {
            PrismGaugeKind kind = PrismGaugeKind.NumericLegacy;
            widgettype = null;

            switch ((PrismIndicatorTypes)desktopWidget.AppearanceType)
            {
                case PrismIndicatorTypes.Circle:
                    kind = PrismGaugeKind.Circle;
                    widgettype = "kpi/roundscale";
                    break;
                case PrismIndicatorTypes.Generic:
                    kind = PrismGaugeKind.NumericLegacy;
                    widgettype = "kpi/number";
                    break;
                case PrismIndicatorTypes.Rounded:
                    kind = PrismGaugeKind.RoundedNumeric;
                    widgettype = "kpi/roundnumber";
                    break;
                case PrismIndicatorTypes.TrafficLight:
                    kind = PrismGaugeKind.NumericLegacy;
                    widgettype = "kpi/number";
                    break;
                // Half maps to the same circle scale as Circle.
                case PrismIndicatorTypes.Half:
                    kind = PrismGaugeKind.Circle;
                    widgettype = "kpi/roundscale";
                    break;
            }


            return kind;
        }
    }
}

/*
 * Reads serialized widget documents on top of the V2 reader, adding the attributes and XML child
 * elements that belong to WidgetDocumentX. SetAttributes lets the base class run first, then
 * copies WidgetType, wt and ShowTitle onto the document. DeserializeCustomNodes reads optional
 * Style, TitleStyle and Options elements, in that order only, then moves any legacy Style JSON
 * into Options. For panels and labels the style is nested under an options "style" key; measures
 * instead get an indicator block built from a gauge parsed out of Style.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml;

using Prism.Service.Widgets;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Widgets;
using LanveRel.InformationSharing.Serialization;

using LanveRel.RepositoryServices;

using Newtonsoft.Json;


namespace Prism.Service
{
    public class WidgetXDocumentReader : WidgetDocumentV2Reader
    {
        public WidgetXDocumentReader(string ssid, IContext parent) : base(ssid, parent)
        {
        }

        public WidgetXDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment env) : base(ssid, env)
        {
        }

        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);

            // The cast throws InvalidCastException if the reader was handed any other document
            // type.
            WidgetDocumentX widgetx = (WidgetDocumentX)doc;

            if (atts.ContainsKey("WidgetType"))
            {
                // The value must be an integer string or int.Parse throws; the enum cast does not
                // check that the number is a defined member, so "3" becomes (WidgetType)3 either
                // way.
                widgetx.WidgetTypeTEMPSUPPORT = (WidgetType)int.Parse(atts["WidgetType"]);
            }

            // for old measure array indicators, the style attribute is reserved for the widget's "title" line style
            // We should use wt instead
            if (atts.ContainsKey("wt"))
            {
                widgetx.Type = atts["wt"];
            }

            if (atts.ContainsKey("ShowTitle"))
            {
                // Only the exact string "1" gives true; "true" or "0" both give false.
                widgetx.ShowTitle = atts["ShowTitle"] == "1";
            }
        }

        protected override void DeserializeCustomNodes(XmlTextReader reader, ElementDocument document)
        {
            // Each element is checked only once, so an element that comes out of order is not read
            // here.
            WidgetDocumentX widgetx = (WidgetDocumentX)document;

            // default new theme per widget to null until we have an indication that one exists
            widgetx.Theme = null;

            if (reader.Name.Equals("WidgetDocumentX.Style"))
            {
                // Moves onto the element's text node, whose Value is the stored string; the later
                // reads step past the end tag onto the next node.
                reader.Read();
                widgetx.Style = reader.Value;
                reader.Read(); // throw out end tag
                reader.Read();
            }

            if (reader.Name.Equals("WidgetDocumentX.TitleStyle"))
            {
                reader.Read();
                widgetx.TitleStyle = reader.Value;
                reader.Read(); // throw out end tag
                reader.Read();
            }

            if (reader.Name.Equals("WidgetDocumentX.Options"))
            {
                reader.Read();
                widgetx.Options = reader.Value;

                // Conversion only happens when a legacy style was found.
                if (widgetx.Style != null)
                {
                    // convert range widgets to the new style
                    if (widgetx is PanelDocument || widgetx is LabelDocument)
                    {
                        // Parsed options that are null fall back to a fresh default options object
                        // below.
                        dynamic style = JsonExtensions.JsonToDynamic(widgetx.Options);

                        // null entries in options default to empty options
                        if (dobject.IsNullObject(style))
                        {
                            style = newd.Activate().options();
                        }

                        // add new style to options
                        var ostyle = JsonExtensions.JsonToDynamic(widgetx.Style);

                        // The legacy style JSON is nested under the "style" key, and Style is then
                        // cleared so the value is kept only in Options.
                        style.style = ostyle;

                        widgetx.Options = ((dobject)style).ToJson();

                        widgetx.Style = null;
                    }
                    else if (widgetx is MeasureDocument)
                    {
                        // Measures keep Style, because the helper parses the gauge from it.
                        SupportCrappyOldIndicatorsSerialization(widgetx);
                    }
                }

                // The first read lands on the end tag and the second moves past it.
                reader.Read();
                reader.Read(); // throw out end tag
            }
            else
            {
                // do some upgrading to old measures

                if (widgetx is MeasureDocument)
                {
                    // Measures are handled even when there is no Options element, and the return
                    // skips the panel and label branch.
                    SupportCrappyOldIndicatorsSerialization(widgetx);
                    return;
                }
                else
                {
                    if (widgetx.Style != null)
                    {
                        // convert range widgets to the new style
                        if (widgetx is PanelDocument || widgetx is LabelDocument)
                        {
                            // With no Options element there is nothing to parse, so default
                            // options are the starting point.
                            dynamic style = newd.Activate().options();

                            // add new style to options
                            var ostyle = JsonExtensions.JsonToDynamic(widgetx.Style);

                            style.style = ostyle;

                            widgetx.Options = ((dobject)style).ToJson();

                            widgetx.Style = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns early when options already carry indicatorType, so reading a document that was
        /// converted before leaves it unchanged.
        /// </summary>
        private void SupportCrappyOldIndicatorsSerialization(WidgetDocumentX widgetx)
        {
            object options = null;

            // null entries in options default to empty options
            if (string.IsNullOrEmpty(widgetx.Options))
            {
                options = newd.Activate().options();
            }
            else
            {
                options = JsonExtensions.JsonToDynamic(widgetx.Options);
            }

            if (dobject.HasProperty(options, "indicatorType"))
            {
                return;
            }

            PrismGauge prismGauge = PrismGauge.Deserialize(widgetx.Style);

            // Each colour gets its own transparency mode: None for the background, Inherit for the
            // text and Transparent for the border.
            dynamic style = newd.Activate().style(new
            {
                backgroundColor = prismGauge.BackColor.ToWebColorHexString(WebColorTransparentMode.None),
                color = prismGauge.ForeColor.ToWebColorHexString(WebColorTransparentMode.Inherit)
            });

            dobject.Set(style, "border-style", "solid");
            dobject.Set(style, "border-color", prismGauge.BorderColor.ToWebColorHexString(WebColorTransparentMode.Transparent));
            dobject.Set(style, "text-align", "right");
            dobject.Set(style, "font-weight", "bold");

            // RoundNumber gets a 6px border, Numeric gets 1px, and any other kind gets no
            // border-width.
            if (prismGauge.Kind == PrismGaugeKind.RoundNumber)
            {
                dobject.Set(style, "border-width", "6px");
            }
            else if (prismGauge.Kind == PrismGaugeKind.Numeric)
            {
                dobject.Set(style, "border-width", "1px");
            }

            // The kind name is lowercased, so RoundNumber becomes "roundnumber".
            dobject.Set(options, "indicatorType", prismGauge.Kind.ToString().ToLower());
            dobject.Set(options, "style", style);

            // Options is rewritten as JSON, but Style is left as it was.
            widgetx.Options = ((dobject)options).ToJson();
        }
    }
}

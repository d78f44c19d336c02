/*
 * Turns a DateTimeDocument into XML. serializeObject calls BeginDataSerialization first and
 * EndDataSerialization last. Between them it writes the required values, the custom data and, if
 * enabled, the history. serializeRequiredValues writes the base values and the widget, then one
 * DateTimeReader element holding appearance, an optional data block, gauge scale, ranges, areas,
 * formatting and selected dates. SerializeData switches the data block on or off. GetAttributes
 * adds scope settings to the attributes that the base class collects.
 */
namespace LanveRel.InformationSharing.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using LanveRel.InformationSharing.Documents;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Base;
    using Prism.Libraries.QuestionComposition.Serialization;

    /// <summary>
    /// Writes DateTimeDocuments
    /// </summary>
    public class DateTimeDocumentWriter : ElementWithHeaderDocumentWriter
    {
        /// <summary>
        /// The tag for the DateTimeReader
        /// </summary>
        public const string DATETIME_TAG = "DateTimeReader";

        /// <summary>
        /// Element name for the selected-members block, written inside the data-source section.
        /// </summary>
        public const string SELECTED_MEMBERS = "SelectedMembers";

        /// <summary>
        /// Backing field for SerializeData. It starts as true, so the data block is written unless
        /// a caller turns it off before serialization.
        /// </summary>
        private bool oSerializeData = true;

        /// <summary>
        /// Always passes true for history, so documents written through this constructor include
        /// their history. The root element name is set here because the base writer uses
        /// StartElement.
        /// </summary>
        public DateTimeDocumentWriter(string ssid, DateTimeDocument document)
            : base(ssid, document, true)
        {
            StartElement = "DateTimeDocument";
        }

        /// <summary>
        /// Same as the two-argument constructor, except that the caller decides whether the history
        /// is written.
        /// </summary>
        public DateTimeDocumentWriter(string ssid, DateTimeDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "DateTimeDocument";
        }

        /// <summary>
        /// The finally block makes EndDataSerialization run even when a write throws, so the
        /// Begin/End pair stays balanced.
        /// </summary>
        protected override void serializeObject(XmlTextWriter xtw)
        {
            BeginDataSerialization();
            try
            {
                serializeRequiredValues(xtw);
                SerializeCustomData(xtw);
                // History is written last, after the required values and the custom data, and only
                // when the flag given to the constructor was true.
                if (ShouldSerializeHistory)
                    serializeHistory(xtw);
            }
            finally
            {
                EndDataSerialization();
            }
        }

        /// <summary>
        /// Serializes all the required by the DateTimeDocument values.
        /// </summary>
        /// <param name="xtw">The XmlTextWriter used to serialize the values.</param>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            // The base values go first, so they come before the widget output and the
            // DateTimeReader element.
            base.serializeRequiredValues(xtw);
            // ObjectToWrite must be a DateTimeDocument. Otherwise the as-cast gives null and the
            // first member access throws.
            DateTimeDocument oDocument = ObjectToWrite as DateTimeDocument;
            LanveRel.IntelliAppServices.Serialization.WidgetSerializator.Serialize(oDocument, xtw);
            // Opens the DateTimeReader element. Everything written from here up to its matching
            // WriteEndElement at the end of the method is nested inside it.
            xtw.WriteStartElement(DATETIME_TAG);
            xtw.WriteElementString("AppearanceType", oDocument.AppearanceType.ToString());
            if (SerializeData)
            {
                // Assumes IndicatorElement is a DateTimeGauge. The month is written as its tick
                // count in decimal, which keeps the full DateTime precision.
                xtw.WriteElementString("CurrentMonth", (((oDocument.IndicatorElement as LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge)
                    .CurrentMonth.Ticks)).ToString());

                var x = oDocument.ValueScopes.GetEnumerator();
                
                SerializationContext oContext = null;
                // The whole data-source section is written only when a data source document is
                // attached. Otherwise oContext stays null but is never used.
                if (oDocument.DataSourceDocument != null)
                {
                    // The DID comes from the data source after it is cast to ApplicationDocument.
                    xtw.WriteElementString("DataSourceDiD", ((Prism.Runtime.AES.Documents.ApplicationDocument)
                        oDocument.DataSourceDocument).DID);
                    oContext = SerializationContext;
                    // Each optional part here is skipped entirely when its value is null, so
                    // readers must treat the element as optional.
                    if (oDocument.MeasuredValue != null)
                    {
                        xtw.WriteStartElement("MeasuredValue");
                        AddSerializedXmlString(oDocument.MeasuredValue.Serialize(oContext,
                            SerializationType.Server), xtw);
                        xtw.WriteEndElement();
                    }
                    if (oDocument.CurrentTimeSlicer != null)
                    {
                        xtw.WriteStartElement("CurrentTimeSlicer");
                        AddSerializedXmlString(oDocument.CurrentTimeSlicer.Serialize(oContext,
                            SerializationType.Server), xtw);
                        xtw.WriteEndElement();
                    }
                    if (oDocument.FilteredSet != null)
                    {
                        // The FilteredSet element is written whenever the set is non-null. It only
                        // gets content when a time slicer also exists; otherwise it stays empty.
                        xtw.WriteStartElement("FilteredSet");
                        if (oDocument.CurrentTimeSlicer != null)
                        {
                            // Copies every member in FilteredSet into the first parameter of a new
                            // MemberSlicer. The slicer is written as ClientToServer, unlike the
                            // Server type used for its sibling elements.
                            MemberSlicer oSlicer = new MemberSlicer();
                            foreach (var item in oDocument.FilteredSet)
                            {
                                IMember oMember = item.Value;
                                oSlicer.Parameters[0].Value.Append(oMember);
                            }
                            Prism.Libraries.QuestionComposition.Serialization.SlicerWriter oWriter =
                                new Libraries.QuestionComposition.Serialization.SlicerWriter();
                            oWriter.Write(oSlicer, xtw, SerializationContext, SerializationType.ClientToServer);
                        }
                        xtw.WriteEndElement();
                    }

                    if (oDocument.QueryElement != null)
                    {
                        xtw.WriteStartElement("QueryElementRowSlicer");
                        Query oQuery = oDocument.QueryElement as Query;
                        // Only the first slicer of the first row is kept. With no rows or no
                        // slicers, the element is written empty.
                        if (oQuery.Rows.Count > 0 && oQuery.Rows[0].Slicers.Count > 0)
                        {                            
                            AddSerializedXmlString(oQuery.Rows[0].Slicers[0].Serialize(oContext,
                                SerializationType.Server), xtw);
                        }
                        xtw.WriteEndElement();
                    }

                    // This element is always written inside the data-source section. It has
                    // content only when both the gauge's SelectedDates and the document's
                    // SelectedMembers are non-null.
                    xtw.WriteStartElement(SELECTED_MEMBERS);
                    if ((oDocument.IndicatorElement as LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge).SelectedDates != null &&
                        oDocument.SelectedMembers != null)
                    {
                        Prism.Libraries.QuestionComposition.Serialization.AssignableCollectionWriter oCollectionWriter =
                            new Libraries.QuestionComposition.Serialization.AssignableCollectionWriter();
                        AddSerializedXmlString(oCollectionWriter.Write(oDocument.SelectedMembers,
                            SerializationContext, SerializationType.ClientToServer), xtw);
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("DateTimeWidgetInputs");
                    // The inputs serialize themselves, using this writer's SSID.
                    oDocument.Inputs.Serialize(SSID, xtw);
                    xtw.WriteEndElement();
                }

                // TimeValueCollection is written whenever SerializeData is true, even when there
                // is no data source document.
                xtw.WriteStartElement("TimeValueCollection");
                AddSerializedXmlString(oDocument.TimeValueCollection.Serialize(), xtw);
                xtw.WriteEndElement();
            }

            // Scale values and everything after them are written whether or not SerializeData is
            // set.
            xtw.WriteElementString("MinValue", oDocument.IndicatorElement.MinScale.ToString());
            xtw.WriteElementString("MaxValue", oDocument.IndicatorElement.MaxScale.ToString());

            // Indicators that don't implement IGauge get fixed defaults: RangeFrom -1, RangeTo -1
            // and Multiplier 1.
            if (oDocument.IndicatorElement is LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
            {
                xtw.WriteElementString("RangeFrom", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).MinRange.ToString());
            }
            else
            {
                xtw.WriteElementString("RangeFrom", "-1");
            }

            if (oDocument.IndicatorElement is LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
            {
                xtw.WriteElementString("RangeTo", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).MaxRange.ToString());
            }
            else
            {
                xtw.WriteElementString("RangeTo", "-1");
            }

            if (oDocument.IndicatorElement is LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
            {
                xtw.WriteElementString("Multiplier", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).Multiplier.ToString());
            }
            else
            {
                xtw.WriteElementString("Multiplier", "1");
            }

            // From here on the indicator is cast to IGauge without a type check, so this section
            // needs an IGauge indicator.
            xtw.WriteStartElement("Ranges");
            // The count comes before the ranges. For example, three areas give RangesCount 3
            // followed by three Range elements in array order.
            xtw.WriteElementString("RangesCount",
                (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).Areas.Length.ToString());
            for (int i = 0; i < (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
                                                                          .Areas.Length; i++)
            {
                xtw.WriteStartElement("Range");
                xtw.WriteElementString("StartRange", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
                                                                                       .Areas[i].Min.ToString());
                xtw.WriteElementString("EndRange", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)
                                                                                       .Areas[i].Max.ToString());
                // Colors go through AssignColor with the name "Color", the same way as the
                // formatting colors below.
                xtw.WriteElementString("StartColor", Prism.Runtime.Base.CommonFunctions
                    .AssignColor("Color", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).Areas[i].StartColor));
                xtw.WriteElementString("EndColor", Prism.Runtime.Base.CommonFunctions
                    .AssignColor("Color", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).Areas[i].EndColor));
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();

            // The enum is stored as its integer value rather than its name.
            xtw.WriteElementString("RangesNumericType", ((int)oDocument.RangesNumericType).ToString());

            xtw.WriteElementString("ShowThreshold", (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge).ShowThreshold.ToString());

            xtw.WriteElementString("ThresholdAutoRangeValues", oDocument.ThresholdAutoRangeValues.ToString());
            // The text position enum is also stored as an integer, under the element name
            // DayTextPosition.
            xtw.WriteElementString("DayTextPosition", ((int)oDocument.TextPos).ToString());
            xtw.WriteElementString("ShowBars", oDocument.ShowBars.ToString());

            xtw.WriteStartElement("FormatingData");
            xtw.WriteElementString("BackColor", Prism.Runtime.Base.CommonFunctions
                    .AssignColor("Color", oDocument.IndicatorElement.BackColor));
            xtw.WriteElementString("BorderColor", Prism.Runtime.Base.CommonFunctions
                    .AssignColor("Color", oDocument.IndicatorElement.BorderColor));
            xtw.WriteElementString("FontColor", Prism.Runtime.Base.CommonFunctions
                    .AssignColor("Color", oDocument.IndicatorElement.IndicatorFontColor));
            xtw.WriteElementString("ValuesFont", Prism.Runtime.Base.CommonFunctions
                    .AssignFont("Font", oDocument.IndicatorElement.IndicatorFont));
            xtw.WriteEndElement();

            // The selected dates become attributes, not child elements. For example, two dates
            // give SelectedDate0 and SelectedDate1, each holding a tick count. SelectedDates must
            // not be null here.
            xtw.WriteStartElement("SelectedDates");
            DateTime[] aoSelectedDates = (oDocument.IndicatorElement as LanveRel.Visualization.Widgets.CommonElements.DateTimeGauge).SelectedDates;
            for (int i = 0; i < aoSelectedDates.Length; i++)
            {
                xtw.WriteAttributeString("SelectedDate" + i.ToString(), aoSelectedDates[i].Ticks.ToString());
            }
            xtw.WriteEndElement();

            // Closes the DateTimeReader element opened before the data block.
            xtw.WriteEndElement();
        }

        /// <summary>
        /// Adds to the attributes collected by the base class. Dictionary.Add throws if the base
        /// has already added either key.
        /// </summary>
        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            DateTimeDocument oDocument = ObjectToWrite as DateTimeDocument;
            attributes.Add("ScopeBinding", ((int)oDocument.ScopeBinding).ToString());
            // The bool is written as "1" or "0", while the other bools in this writer use ToString
            // and come out as "True" or "False".
            attributes.Add("IsInScopeHierarchy", oDocument.IsInScopeHierarchy ? "1" : "0");
        }

        /// <summary>
        /// Controls whether serializeRequiredValues writes the data block, including the month,
        /// data-source details and TimeValueCollection. Set it before serialization starts.
        /// </summary>
        public bool SerializeData
        {
            get { return oSerializeData; }
            set { oSerializeData = value; }
        }
    }
}

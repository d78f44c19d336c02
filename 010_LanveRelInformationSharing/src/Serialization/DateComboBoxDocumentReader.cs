/*
 * Rebuilds a date combo document from its XML element in two passes. DeserializeRequiredValues
 * walks the child elements in a fixed order and stores each parsed piece in the shared values
 * dictionary under string keys, opening data deserialization when a data source id is present.
 * ReadElement then creates the document and marks it as initializing. SetDocumentValues copies
 * those entries onto the document before inputs, theme, custom nodes and history are read. Each
 * step leaves the reader where the next one expects to start, so element order and the matching
 * key names between the two passes must be kept.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.WidgetInput;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Environment = Prism.Runtime.AES.Host.Environment;

#endregion

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// This class reads a date combo box document.
    /// </summary>
    public class DateComboBoxDocumentReader : ElementDocumentReader
    {
        #region Constructors

        public DateComboBoxDocumentReader(string ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument)
        {
        }

        public DateComboBoxDocumentReader(string ssid, Environment environment, IContext parentDocument,
                                          bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        public DateComboBoxDocumentReader(string ssid, Environment environment)
            : base(ssid, environment)
        {
        }

        #endregion Constructors

        #region Instance Methods

        public override void ReadElement(XmlTextReader reader)
        {
            // Any other element name leaves the reader untouched and creates nothing.
            if (reader.Name.Equals("DateComboBoxDocument"))
            {
                DateComboDocument doc = null;
                try
                {
                    // Must run first: it moves the reader past the required elements and fills
                    // values, which every later step reads.
                    DeserializeRequiredValues(reader);

                    if (parentDocument == null)
                    {
                        doc = new DateComboDocument(environment, (string)values["did"]);
                    }
                    else
                    {
                        // With a parent, the document is created under it; the 'as' cast passes
                        // null when the parent is not a PageDocument.
                        doc = new DateComboDocument(parentDocument as PageDocument,
                                                    (string)values["did"]);
                    }

                    doc.IsInitializing = true;
                    doc.OnSerialization = true;

                    // objectToRead has to be set before SetDocumentValues, which casts it back to
                    // a DateComboDocument.
                    objectToRead = newDocument = doc;

                    if (values.ContainsKey("DataSourceDID"))
                    {
                        doc.DataSourceDID = (string)values["DataSourceDID"];
                    }

                    WidgetSerializator.SetWidgetData(values, doc);

                    // Inputs are read from wherever DeserializeRequiredValues left the reader, so
                    // this call must follow it.
                    WidgetInputs inputs = WidgetInputs.Deserialize(SSID, objectToRead as IWidget, reader);

                    AssignableDictionary memberSelections = null;

                    if (values.ContainsKey("SelectedMembers"))
                    {
                        memberSelections = values["SelectedMembers"] as AssignableDictionary;
                    }

                    doc.Inputs = inputs;

                    SetDocumentValues();

                    // memberSelections stays null when no SelectedMembers content was read, for
                    // example when the document has no data source.
                    doc.InitFromDeserialization(inputs, memberSelections);

                    // A Theme element is optional at this point; when it is absent, a theme is
                    // built from the document itself.
                    if (reader.Name.Equals("Theme"))
                    {
                        doc.Theme = new Theme(environment, reader);
                        doc.Theme.Host = doc;
                    }
                    else // Assuming that this is derived from a template.
                    {
                        doc.Theme = new Theme(doc);
                    }

                    DeserializeCustomNodes(reader, doc);

                    if (IsDeserializeHistory)
                    {
                        DeserializeHistory(reader);
                    }

                    ReadAfter(reader, "DateComboBoxDocument", XmlNodeType.EndElement);
                }
                finally
                {
                    // The flags are cleared and data deserialization is ended even when reading
                    // throws, so a partly read document is not left marked as initializing.
                    if (doc != null)
                    {
                        doc.IsInitializing = false;
                        doc.OnSerialization = false;
                    }

                    EndDataDeserialization();
                }
            }
        }

        /// <summary>
        /// Sets the element to the last valid value, either the child element or the last selected member.
        /// </summary>
        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();

            DateComboDocument doc = objectToRead as DateComboDocument;

            // DeserializeRequiredValues stores this as an int; the cast works because a boxed int
            // can be unboxed straight to an enum with that underlying type.
            if (values.ContainsKey("DateComboType"))
            {
                doc.SetComboType((DateComboType)values["DateComboType"]);
            }

            // The table is keyed by the year of each collection's first entry; Hashtable.Add
            // throws if two collections start in the same year.
            doc.AllTimeValueCollection = new Hashtable();

            // The single unnumbered key comes from the older one-collection layout.
            if (values.ContainsKey("TimeValueCollection"))
            {
                doc.oTimeValueCollection = (TimeValueCollection)values["TimeValueCollection"];

                if (doc.oTimeValueCollection.Count > 0)
                {
                    doc.AllTimeValueCollection.Add(doc.oTimeValueCollection[0].DateTime.Year, doc.oTimeValueCollection);
                }
            }

            // Numbered keys are read from 0 upward, and the loop stops at the first gap. Example:
            // TimeValueCollection0 starting in 2022 and TimeValueCollection1 starting in 2023 give
            // table keys 2022 and 2023, and oTimeValueCollection ends as the 2023 collection. An
            // empty collection still becomes oTimeValueCollection but is not added to the table.
            for (int i = 0; values.ContainsKey("TimeValueCollection" + i.ToString()); i++)
            {
                TimeValueCollection timeCollection = (TimeValueCollection)values["TimeValueCollection" + i.ToString()];
                doc.oTimeValueCollection = timeCollection;

                if (timeCollection.Count > 0)
                {
                    doc.AllTimeValueCollection.Add(timeCollection[0].DateTime.Year, timeCollection);
                }
            }

            if (values.ContainsKey("CurrentTimeSet"))
            {
                doc.CurrentTimeSet = (ISet)values["CurrentTimeSet"];
            }

            if (values.ContainsKey("FilteredMembers"))
            {
                MemberSlicer slicer = values["FilteredMembers"] as MemberSlicer;

                var members = slicer.Members;

                // Members are keyed by the tick count of their date, so a lookup needs the exact
                // DateTime.
                Dictionary<long, IMember> fset = new Dictionary<long, IMember>();

                for (int i = 0; i < members.Count; i++)
                {
                    // Two members with the same key make Add throw.
                    fset.Add(members[i].DateTimeInfo.AsDateTime.Ticks, members[i]);
                }

                doc.FilteredSet = fset;
            }

            if (values.ContainsKey("DateTime:SelectedDatesAttributeCount"))
            {
                // The array length is the attribute count of the SelectedDates element, and each
                // slot reads the matching numbered key.
                DateTime[] dates = new DateTime[(int)values["DateTime:SelectedDatesAttributeCount"]];

                for (int i = 0; i < dates.Length; i++)
                {
                    dates[i] = ((DateTime)values["DateTimeCombo:SelectedDate" + i.ToString()]);
                }

                doc.SelectedDates = dates;
                // FirstSelectedDate is read only after SelectedDates has been assigned the
                // restored array.
                doc.CurrentMonth = doc.FirstSelectedDate;
            }

            if (values.ContainsKey("HasSelection"))
            {
                // The value was stored as raw element text; Boolean.Parse accepts "True" or
                // "False" in any case and throws on anything else.
                doc.HasSelection = Boolean.Parse(values["HasSelection"].ToString());
            }

            if (values.ContainsKey("DateTime:AutoRangeEnabled"))
            {
                doc.IsAutoDates = (bool)values["DateTime:AutoRangeEnabled"];
            }

            if (values.ContainsKey("DateTime:DatePeriodType"))
            {
                // The value is stored as an int by int.Parse, unboxed to int and then converted to
                // DatePeriod.
                doc.AutoPeriod = (DatePeriod)(int)values["DateTime:DatePeriodType"];
            }

            if (values.ContainsKey("DateTime:DatePeriodUnits"))
            {
                doc.PeriodUnits = (int)values["DateTime:DatePeriodUnits"];
            }
        }

        /// <summary>
        /// Deserializes the required values for the document.
        /// </summary>
        /// <param name="reader"></param>
        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // Each simple element takes three reads: into its text, onto its end tag, and onto the
            // next element. Example: DateComboType with text 2 stores the int 2 and leaves the
            // reader on the DataSourceDID start tag.
            if (reader.Name.Equals("DateComboType"))
            {
                reader.Read();
                values.Add("DateComboType", int.Parse(reader.Value));
                reader.Read();
                reader.Read();
            }

            string dataSourceDID = null;

            // An empty element, or one with empty text, leaves dataSourceDID null, and that skips
            // the whole data-source block below.
            if (reader.Name.Equals("DataSourceDID") && reader.IsEmptyElement == false)
            {
                reader.Read();
                if (reader.Value.Equals(string.Empty) == false)
                {
                    dataSourceDID = reader.Value;
                    // Opens data deserialization for this source; ReadElement ends it in its
                    // finally block.
                    BeginDataDeserialization(dataSourceDID);
                    values.Add("DataSourceDID", dataSourceDID);
                }
                reader.Read();
            }

            // Moves past the DataSourceDID element to the widget data.
            reader.Read();
            WidgetSerializator.Deserialize(reader, values);

            // Every element below is read only when a data source id was found, matching the
            // writer, which writes them only in that case.
            if (dataSourceDID != null)
            {
                // The data source's session and name configure the set, slicer and assignable
                // readers below.
                DataSourceDocument dsDocument =
                    InformationSourceManagerDocument.GetManager().GetDataSource(dataSourceDID);

                if (!reader.IsEmptyElement)
                {
                    // A lone TimeValueCollection here is the older layout and is stored under the
                    // unnumbered key; otherwise the TimeValueCollections wrapper is walked.
                    if (reader.Name.Equals("TimeValueCollection") == true)
                    {
                        reader.Read();
                        values.Add("TimeValueCollection", new TimeValueCollection(reader.ReadOuterXml()));
                    }
                    else
                    {
                        reader.Read();

                        int i = 0;

                        // Each pass reads one child's serialized content with ReadOuterXml and
                        // stores it under TimeValueCollection0, then 1, and so on, until the
                        // wrapper's end tag is reached.
                        while (! (reader.Name.Equals("TimeValueCollections") && reader.NodeType == XmlNodeType.EndElement))
                        {
                            reader.Read();

                            values.Add("TimeValueCollection" + i++.ToString(), new TimeValueCollection(reader.ReadOuterXml()));

                            reader.Read();
                        }
                    }
                }
                else
                {
                    reader.Read();
                }

                reader.Read();

                if (!reader.IsEmptyElement)
                {
                    // Steps into the CurrentTimeSet wrapper when still on it, so SetReader starts
                    // on the Set element.
                    if (reader.Name != "Set")
                    {
                        reader.Read();
                    }

                    SetReader timeSetReader = new SetReader(dsDocument.Parent.UalSession, dsDocument.DataSource.Name);
                    values.Add("CurrentTimeSet", timeSetReader.Read(reader, SerializationContext));
                }
                else
                {
                    reader.Read();
                }

                reader.Read();

                // FilteredMembers is read only for documents at or above this version. CompareTo
                // returns -1 only for older ones: 0.80.1700 gives 1 and is read, while 0.79.0
                // gives -1 and is skipped.
                Version v1 = new Version(0, 80, 1618);

                if (DocumentVersion.CompareTo(v1) > -1)
                {
                    if (reader.Name != "Slicer")
                    {
                        reader.Read();
                    }

                    // An empty FilteredMembers element, which the writer produces when there is no
                    // current time set, leaves the reader on SelectedMembers, so no slicer is
                    // read.
                    if (!reader.Name.Equals("SelectedMembers"))
                    {
                        SlicerReader slicerReader = new SlicerReader(dsDocument.Parent.UalSession, dsDocument.DataSource.Name);
                        values.Add("FilteredMembers", slicerReader.Read(reader, SerializationContext));
                        reader.Read();
                    }
                }

                // The assignable collection read here becomes the memberSelections that
                // ReadElement hands to InitFromDeserialization.
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    AssignableCollectionReader assignableReader = new AssignableCollectionReader(dsDocument.Parent.UalSession, dsDocument.DataSource.Name);
                    values.Add("SelectedMembers", assignableReader.Read(reader, SerializationContext));
                }

                reader.Read();

                // These trailing elements are optional, and each is guarded by name and node type
                // so that documents lacking them still load; each one consumes its start tag, text
                // and end tag.
                if (reader.Name.Equals("HasSelection") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("HasSelection", reader.Value);
                    reader.Read();
                    reader.Read();
                }

                if (reader.Name.Equals("SelectedDates") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Each attribute of SelectedDates holds one date as a tick count, matching the
                    // writer's Ticks.ToString output.
                    int numSelected = reader.AttributeCount;
                    values.Add("DateTime:SelectedDatesAttributeCount", numSelected);

                    for (int i = 0; i < numSelected; i++)
                    {
                        string val = reader.GetAttribute(i);
                        double doubleVal;
                        // The value is parsed as a double with the current culture and truncated
                        // to long ticks; a value that does not parse gets no key.
                        if (Double.TryParse(val, NumberStyles.Float, null, out doubleVal))
                        {
                            values.Add("DateTimeCombo:SelectedDate" + i.ToString(), new DateTime((long)doubleVal));
                        }
                    }
                    reader.Read();
                }

                if (reader.Name.Equals("AutoRangeEnabled") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:AutoRangeEnabled", bool.Parse(reader.Value));
                    reader.Read();
                    reader.Read();
                }

                if (reader.Name.Equals("DatePeriodType") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:DatePeriodType", int.Parse(reader.Value));
                    reader.Read();
                    reader.Read();
                }

                if (reader.Name.Equals("DatePeriodUnits") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:DatePeriodUnits", int.Parse(reader.Value));
                    reader.Read();
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Sets any specific attributes for this document type.
        /// </summary>
        /// <param name="atts"></param>
        /// <param name="doc"></param>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);
            DateComboDocument document = (DateComboDocument)doc;

            if (atts.ContainsKey("IsInScopeHierarchy"))
            {
                // Only the exact string "1" counts as true; any other value sets false.
                document.IsInScopeHierarchy = atts["IsInScopeHierarchy"] == "1";
            }

            // The older boolean attribute maps to AffectsScope or None; when both attributes are
            // present, the ScopeBinding attribute applied next overrides it.
            if (atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
            {
                document.ScopeBinding = atts["IsSelectionAppliedToScopeHierarchy"] == "1"
                                            ? ScopeBindings.AffectsScope
                                            : ScopeBindings.None;
            }

            if (atts.ContainsKey("ScopeBinding"))
            {
                // The numeric text is cast straight to the enum, since the writer emits
                // ScopeBinding with the "D" format.
                document.ScopeBinding = (ScopeBindings)int.Parse(atts["ScopeBinding"]);
            }

            if (atts.ContainsKey("tooltip"))
            {
                document.Tooltip = atts["tooltip"];
            }
        }

        #endregion Instance Methods
    }
}

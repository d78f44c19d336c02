/*
 * Reads a date-time widget document from XML and rebuilds it. The work runs in two phases.
 * DeserializeRequiredValues walks the child elements and stores each one in the inherited values
 * store, mostly under keys that start with "DateTime:". SetDocumentValues then applies those
 * values to newDocument: its indicator element, gauge ranges, display settings and a query built
 * from the stored slicers. ReadElement creates a new DateTimeDocument and runs both phases, while
 * SetDummyDocValues runs the same two phases on a document the caller already has. The
 * ShouldSetDocumentValues flag limits which values are read and applied, and a data source id must
 * be read before any element that needs a data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Drawing;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Gauge = LanveRel.Visualization.Widgets.CommonElements.Gauge;
using LanveRel.Visualization.Widgets;
using Prism.Runtime.Base;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.WidgetInput;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Class that implements the DocumentReaderBase class and supports the deserialization of all the widgets that
    /// are based on the DateTimeDocument.
    /// </summary>
    public class DateTimeDocumentReader : ElementWithHeaderDocumentReader
    {

        /// <summary>
        /// End-element name that stops the element loop in DeserializeRequiredValues; child
        /// elements after it are left for the caller to read.
        /// </summary>
        public const string DATETIME_TAG = "DateTimeReader";

        /// <summary>
        /// Creates a new <see cref="LanveRel.InformationSharing.Serialization.DateTimeDocumentReader"/> to deserialize a
        /// <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/> that has no parent document.
        /// </summary>
        /// <param name="ssid">The id of the session where the document will belong.</param>
        /// <param name="environment">An <see cref="Prism.Runtime.AES.Host.Environment"/> object that has references to important
        /// components of the session</param>
        /// <param name="parentDocument">The parent document of the <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/>
        /// that is going to be serialized.</param>
        public DateTimeDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true) { }
        /// <summary>
        /// Creates a new <see cref="LanveRel.InformationSharing.Serialization.DateTimeDocumentReader"/> to deserialize a
        /// <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/>
        /// Enables the caller to specify if the <see cref="Prism.Runtime.AES.Serialization.IDocumentReader"/> should serialize the history of the
        /// <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/>
        /// </summary>
        /// <param name="ssid">The id of the session where the document will belong.</param>
        /// <param name="environment">An <see cref="Prism.Runtime.AES.Host.Environment"/> object that has references to important
        /// components of the session</param>
        /// <param name="parentDocument">The parent document of the <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/>
        /// that is going to be serialized.</param>
        /// <param name="shouldSerializeHistoy">A <see cref="System.Boolean"/> flag that defines if the history of the
        /// <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/> shuold be serialized.</param>
        public DateTimeDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument,
            bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy) { }
        /// <summary>
        /// Creates a new <see cref="LanveRel.InformationSharing.Serialization.DateTimeDocumentReader"/> to deserialize a
        /// <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/> that has no parent document and has no history
        /// information.
        /// </summary>
        /// <param name="ssid">The id of the session where the document will belong.</param>
        /// <param name="environment">An <see cref="Prism.Runtime.AES.Host.Environment"/> object that has references to important
        /// components of the session</param>
        public DateTimeDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment) { }

        /// <summary>
        /// When false, SetDocumentValues skips the base values, the appearance type, the widget
        /// inputs and the time value collection, and DeserializeRequiredValues does not store
        /// AppearanceType at all.
        /// </summary>
        private bool oShouldSetDocumentValues = true;
        public bool ShouldSetDocumentValues
        {
            get { return oShouldSetDocumentValues; }
            set { oShouldSetDocumentValues = value; }
        }
        private bool oSerializeData = true;
        public bool SerializeData
        {
            get { return oSerializeData; }
            set { oSerializeData = value; }
        }

        /// <summary>
        /// Deserialize an element of the <see cref="LanveRel.InformationSharing.Documents.DateTimeDocument"/> based on its tag and its current
        /// information which is stored in the <see cref="System.Xml.XmlReader"/> object.
        /// </summary>
        /// <param name="reader">The information to deserialize</param>
        public override void ReadElement(XmlTextReader reader)
        {
            // Starts as null so the finally block can tell whether construction got far enough to
            // need IsInitializing cleared.
            DateTimeDocument doc = null;
            // Only an element named DateTimeDocument is handled; a reader on any other element is
            // left untouched.
            if (reader.Name.Equals("DateTimeDocument"))
            {
                try
                {
                    // All values are read before the document is built, because the constructor
                    // needs the "did" value from the store.
                    this.DeserializeRequiredValues(reader);
                    // With no parent, the document is tied to the environment; otherwise the
                    // parent is cast to SheetDocument, and a parent of another type passes null.
                    if (parentDocument == null)
                    {
                        doc = new DateTimeDocument(environment, values["did"] as string);
                    }
                    else
                    {
                        doc = new DateTimeDocument(parentDocument as SheetDocument, values["did"] as string);
                    }
                    // The same object becomes both the object being read and newDocument, which is
                    // the document SetDocumentValues writes to.
                    newDocument = (IDocument)(base.ObjectToRead = doc);
                    // Held true for the whole read and cleared in the finally block, so the
                    // document is never left in the initializing state after an exception.
                    doc.IsInitializing = true;
                    // Stays null when no SelectedMembers element was read, and is passed to
                    // InitFromDeserialization as null in that case.
                    AssignableDictionary array = null;
                    if (values.ContainsKey("SelectedMembers"))
                    {
                        array = values["SelectedMembers"] as AssignableDictionary;
                    }
                    if (doc.Inputs != null)
                    {
                        doc.InitFromDeserialization(doc.Inputs, array);
                    }

                    // Values are applied before custom nodes and history are read. The reader is
                    // then advanced to the DateTimeDocument end element so that the next read
                    // starts after this document.
                    this.SetDocumentValues();
                    this.DeserializeCustomNodes(reader, doc);

                    if (base.IsDeserializeHistory)
                    {
                        this.DeserializeHistory(reader);
                    }
                    base.ReadAfter(reader, "DateTimeDocument", XmlNodeType.EndElement);
                }
                finally
                {
                    // Matches BeginDataDeserialization, which DeserializeRequiredValues calls when
                    // it finds a DataSourceDiD element. It runs on every exit path, including
                    // failures.
                    base.EndDataDeserialization();
                    if (doc != null) doc.IsInitializing = false;
                }
            }
        }

        /// <summary>
        /// Sets the values of the document that cannot be set from
        /// the deserialization process. This method is used by some of the
        /// specific deserializers so they can set values that they need AFTER 
        /// the deserialization process
        /// </summary>
        /// <param name="doc">The docment to be serialized</param>
        /// <param name="xtr">The xml text reader that holds the document information</param>
        internal void SetDummyDocValues(IDocument doc, XmlTextReader xtr)
        {
            // The caller's document takes the place of a newly built one. SetDocumentValues casts
            // it to DateTimeDocument and dereferences the result, so it must be of that type.
            newDocument = doc;
            try
            {
                // Runs the same read-then-apply sequence as ReadElement, without building a
                // document, reading custom nodes or reading history.
                DeserializeRequiredValues(xtr);
                SetDocumentValues();
            }
            finally
            {
                EndDataDeserialization();
            }
        }

        /// <summary>
        /// Each branch below handles the start of one element. In most branches reader.Read() moves
        /// onto the text node, so reader.Value is the element's content. Branches that call
        /// ReadOuterXml take in the whole element instead.
        /// </summary>
        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            // Base values are read first, then the widget data. The loop after them reads the
            // date-time specific elements until the DateTimeReader end tag appears or the reader
            // runs out of input.
            base.DeserializeRequiredValues(reader);
            WidgetSerializator.Deserialize(reader, values);
            while (reader.Read())
            {
                if (reader.Name.Equals(DATETIME_TAG) && reader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }

                // Stored only when ShouldSetDocumentValues is true. SetDocumentValues reads this
                // key under the same condition, so the two checks must stay in step.
                if (reader.Name.Equals("AppearanceType") && reader.NodeType != XmlNodeType.EndElement
                    && ShouldSetDocumentValues)
                {//If the document values are being set, they can be overridden by this function(SetDocuemntValues)
                    //If they are not set, then DateTdocuemnt-based widgets won't get their appearance type set.
                    reader.Read();
                    values.Add("DateTime:AppearanceType", int.Parse(reader.Value));
                }
                else if (reader.Name.Equals("CurrentMonth") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // Newer documents store the month as a tick count. Documents at or below this
                    // version store it as text, and text that cannot be parsed falls back to the
                    // current time.
                    Version oldVersion = new Version("0.80.1241");
                    // CompareTo returns a positive number only when DocumentVersion is strictly
                    // later. For example, 0.80.1242 reads ticks, while 0.80.1241 itself takes the
                    // text branch.
                    if (base.DocumentVersion.CompareTo(oldVersion) > 0)
                    {
                        values.Add("DateTime:CurrentMonth", new DateTime(long.Parse(reader.Value)));
                    }
                    else
                    {
                        DateTime dtTemp;
                        if (DateTime.TryParse(reader.Value, out dtTemp))
                        {
                            values.Add("DateTime:CurrentMonth", dtTemp);
                        }
                        else values.Add("DateTime:CurrentMonth", DateTime.Now);

                    }
                }
                else if (reader.Name.Equals("DataSourceDiD") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    string did = reader.Value;
                    // Starts data deserialization for this source. The matching
                    // EndDataDeserialization call is made by ReadElement or SetDummyDocValues.
                    this.BeginDataDeserialization(did);
                    values.Add("DateTime:DataSourceDiD", did);
                }
                else if (reader.Name.Equals("MeasuredValue") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // Looks up the data source by the DataSourceDiD value stored earlier, so
                    // DataSourceDiD must come before MeasuredValue in the XML. The MeasuredValue
                    // is then parsed from the element's outer XML in that source's session.
                    DataSourceDocument docDataSource = environment.RDT.GetDocument(values["DateTime:DataSourceDiD"].ToString())
                        as DataSourceDocument;
                    // ReadOuterXml takes in the whole element and leaves the reader on the node
                    // after it, so the loop's next Read moves one node further.
                    string myString = reader.ReadOuterXml();
                    values.Add("DateTime:MeasuredValue", MeasuredValue.CreateFromXmlString(myString,
                        docDataSource.Parent.UalSession, SerializationContext, docDataSource.DataSource.Name));
                }
                else if (reader.Name.Equals("CurrentTimeSlicer") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // This lookup goes through the information source manager. The branch also
                    // depends on DataSourceDiD having been read first.
                    DataSourceDocument docDataSource = InformationSourceManagerDocument.GetManager().GetDataSource(
                        (string)values["DateTime:DataSourceDiD"]);
                    SlicerReader sliceReader = new SlicerReader(docDataSource.Parent.UalSession, docDataSource.DataSource.Name);

                    values.Add("DateTime:CurrentTimeSlicer", sliceReader.Read(reader.ReadOuterXml(), SerializationContext));
                }
                else if (reader.Name.Equals("FilteredSet") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // The reader may already be positioned on the Slicer element. In that case it
                    // is not advanced, and the reader itself, not a string, is passed to
                    // SlicerReader.Read.
                    DataSourceDocument docDataSource = InformationSourceManagerDocument.GetManager().GetDataSource(
                        (string)values["DateTime:DataSourceDiD"]);
                    //If we did not read the element to serialize, reend read the element.
                    if (reader.Name != "Slicer")
                        reader.Read();
                    SlicerReader sliceReader = new SlicerReader(docDataSource.Parent.UalSession, docDataSource.DataSource.Name);
                    values.Add("DateTime:FilteredSet", sliceReader.Read(reader, SerializationContext));
                }
                else if (reader.Name.Equals("QueryElementRowSlicer") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    DataSourceDocument docDataSource = InformationSourceManagerDocument.GetManager().GetDataSource(
                       (string)values["DateTime:DataSourceDiD"]);
                    SlicerReader sliceReader = new SlicerReader(docDataSource.Parent.UalSession, docDataSource.DataSource.Name);

                    // The row slicer is stored here, and SetDocumentValues later turns it into the
                    // rows of the document's query.
                    values.Add("DateTime:QueryElementRowSlicer", sliceReader.Read(reader.ReadOuterXml(), SerializationContext));
                }
                else if (reader.Name.Equals("SelectedMembers") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Only an AssignableDictionary child is read. Any other child leaves
                    // SelectedMembers unset, and ReadElement then passes null to
                    // InitFromDeserialization.
                    reader.Read();
                    DataSourceDocument docSource = InformationSourceManagerDocument.GetManager().GetDataSource(
                        (string)values["DateTime:DataSourceDiD"]);
                    AssignableCollectionReader acr = new AssignableCollectionReader(docSource.Parent.UalSession, docSource.DataSource.Name);
                    if (reader.Name.Equals("AssignableDictionary"))
                        values.Add("SelectedMembers", acr.Read(reader, this.SerializationContext));
                }
                else if (reader.Name.Equals("DateTimeWidgetInputs") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Stored as raw XML and parsed only in SetDocumentValues, after the document
                    // exists, because WidgetInputs.Deserialize needs the document.
                    values.Add("DateTime:WidgetInputsData", reader.ReadOuterXml());
                }
                else if (reader.Name.Equals("TimeValueCollection") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // The collection is built from the element's full outer XML.
                    values.Add("DateTime:TimeValueCollection", new TimeValueCollection(reader.ReadOuterXml()));
                }
                else if (reader.Name.Equals("MinValue") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // float.Parse without a format provider uses the current culture, and the same
                    // holds for the other numeric fields below.
                    values.Add("DateTime:MinValue", float.Parse(reader.Value));
                }
                else if (reader.Name.Equals("MaxValue") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:MaxValue", float.Parse(reader.Value));
                }
                else if (reader.Name.Equals("RangeFrom") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:RangeFrom", float.Parse(reader.Value));
                }
                else if (reader.Name.Equals("RangeTo") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:RangeTo", float.Parse(reader.Value));
                }
                else if (reader.Name.Equals("Multiplier") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:Multiplier", float.Parse(reader.Value));
                }
                else if (reader.Name.Equals("RangesCount") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // The count gives how many Range wrappers follow. Values from each wrapper are
                    // stored under keys ending in its index, so a count of 2 yields StartRange0,
                    // EndRange0, StartColor0, EndColor0 and then the same four keys ending in 1.
                    int count = int.Parse(reader.Value);
                    values.Add("DateTime:RangesCount", count);
                    for (int i = 0; i < count; i++)
                    {
                        //Read the elements of the RANGE wrapper.
                        while (!(reader.Name.Equals("Range") && reader.NodeType == XmlNodeType.EndElement))
                        {
                            // Reads node by node through one Range wrapper until its end tag.
                            // Children with other names are skipped.
                            reader.Read();
                            if (reader.Name.Equals("StartRange") && reader.NodeType != XmlNodeType.EndElement)
                            {
                                reader.Read();
                                // These indexed keys are read back without a presence check when
                                // SetDocumentValues builds the gauge's Areas array.
                                values.Add("DateTime:StartRange" + i, float.Parse(reader.Value));
                            }
                            else if (reader.Name.Equals("EndRange") && reader.NodeType != XmlNodeType.EndElement)
                            {
                                reader.Read();
                                values.Add("DateTime:EndRange" + i, float.Parse(reader.Value));
                            }
                            else if (reader.Name.Equals("StartColor") && reader.NodeType != XmlNodeType.EndElement)
                            {
                                reader.Read();
                                values.Add("DateTime:StartColor" + i, 
                                    CommonFunctions.GetColorFromReader(reader.Value));
                            }
                            else if (reader.Name.Equals("EndColor") && reader.NodeType != XmlNodeType.EndElement)
                            {
                                reader.Read();
                                values.Add("DateTime:EndColor" + i, CommonFunctions.GetColorFromReader(reader.Value));
                            }
                        }
                        //Read the end range.
                        reader.Read();
                    }
                }
                else if (reader.Name.Equals("RangesNumericType") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:RangesNumericType", int.Parse(reader.Value));
                }
                else if (reader.Name.Equals("ShowThreshold") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:ShowThreshold", bool.Parse(reader.Value));
                }
                else if (reader.Name.Equals("ThresholdAutoRangeValues") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:ThresholdAutoRangeValues", bool.Parse(reader.Value));
                }
                else if (reader.Name.Equals("DayTextPosition") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:DayTextPosition", int.Parse(reader.Value));
                }
                else if (reader.Name.Equals("ShowBars") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:ShowBars", bool.Parse(reader.Value));
                }
                else if (reader.Name.Equals("BackColor") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:BackColor", CommonFunctions.GetColorFromReader(reader.Value));
                }
                else if (reader.Name.Equals("BorderColor") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:BorderColor", CommonFunctions.GetColorFromReader(reader.Value));
                }
                else if (reader.Name.Equals("FontColor") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:FontColor", CommonFunctions.GetColorFromReader(reader.Value));
                }
                else if (reader.Name.Equals("ValuesFont") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("DateTime:ValuesFont", CommonFunctions.GetFontFromReader(reader.Value));
                }
                else if (reader.Name.Equals("SelectedDates") 
                    && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Each attribute of SelectedDates holds one date as a tick count. The stored
                    // count is the number of attributes, and an attribute that does not parse as a
                    // float gets no SelectedDate entry for its index.
                    int attsCount = reader.AttributeCount;
                    values.Add("DateTime:SelectedDatesAttributeCount", attsCount);
                    for (int i = 0; i < attsCount; i++)
                    {
                       string aux = reader.GetAttribute(i);
                        double auxAtt;
                        // Parsed as a double and then truncated to long before becoming DateTime
                        // ticks.
                        if (double.TryParse(aux, System.Globalization.NumberStyles.Float, null, out auxAtt))
                            values.Add("DateTime:SelectedDate" + i, new DateTime((long)auxAtt));
                    }

                }
            }
        }

        /// <summary>
        /// Applies the values collected by DeserializeRequiredValues to newDocument, which must be
        /// a DateTimeDocument.
        /// </summary>
        protected override void SetDocumentValues()
        {
            // The base values are applied only when the flag is set.
            if (this.ShouldSetDocumentValues)
            {
                base.SetDocumentValues();
            }
            DateTimeDocument doc = newDocument as DateTimeDocument;
            WidgetSerializator.SetWidgetData(values, doc);
            // The data source id is copied only when present and non-empty, and the same test
            // guards the data section further down.
            if (values.ContainsKey("DateTime:DataSourceDiD") &&
                values["DateTime:DataSourceDiD"] != null
                && values["DateTime:DataSourceDiD"].ToString().Length > 0)
            {
                doc.DataSourceDID = values["DateTime:DataSourceDiD"] as string;
            }
            if (this.ShouldSetDocumentValues)
            {
                // Needs AppearanceType to have been stored, which DeserializeRequiredValues does
                // only under this same flag.
                doc.SetAppearanceType(int.Parse(values["DateTime:AppearanceType"].ToString()), false);
            }
            // The scale bounds are optional and are left unchanged when absent.
            if (values.ContainsKey("DateTime:MaxValue"))
                doc.IndicatorElement.MaxScale = float.Parse(values["DateTime:MaxValue"].ToString());
            if (values.ContainsKey("DateTime:MinValue"))
                doc.IndicatorElement.MinScale = float.Parse(values["DateTime:MinValue"].ToString());

            // The indicator element is assumed to be a DateTimeGauge whenever a month was read.
            if (values.ContainsKey("DateTime:CurrentMonth"))
            {
                (doc.IndicatorElement as DateTimeGauge).CurrentMonth = (DateTime)values["DateTime:CurrentMonth"];
            }

            //Set the ranges.
            if (doc.IndicatorElement is IGauge)
            {
                (doc.IndicatorElement as IGauge).MinRange = float.Parse(values["DateTime:RangeFrom"].ToString());
                (doc.IndicatorElement as IGauge).MaxRange = float.Parse(values["DateTime:RangeTo"].ToString());
                (doc.IndicatorElement as IGauge).Multiplier = float.Parse(values["DateTime:Multiplier"].ToString());
                // When the indicator element is a gauge, RangeFrom, RangeTo, Multiplier,
                // RangesCount and every indexed range key are read without presence checks, so the
                // XML must have supplied them all. Areas is replaced by a new array of exactly
                // RangesCount entries.
                int count = (int)values["DateTime:RangesCount"];
                (doc.IndicatorElement as IGauge).Areas = new RangeArea[count];
                for (int i = 0; i < count; i++)
                {
                    RangeArea area = new RangeArea();
                    // The values are unboxed straight to float and Color, matching the types that
                    // DeserializeRequiredValues stored.
                    area.Min = (float)values["DateTime:StartRange" + i];
                    area.Max = (float)values["DateTime:EndRange" + i];
                    area.StartColor = (Color)values["DateTime:StartColor" + i];
                    area.EndColor = (Color)values["DateTime:EndColor" + i];
                    (doc.IndicatorElement as IGauge).Areas[i] = area;
                }
                // The stored value is a boxed int, so it must be unboxed to int before the
                // conversion to the enum.
                doc.RangesNumericType = (NumericType)(int)values["DateTime:RangesNumericType"];
                (doc.IndicatorElement as IGauge).ShowThreshold = (bool)values["DateTime:ShowThreshold"];
                // Once every range property is set, the gauge's view and display are refreshed.
                doc.ThresholdAutoRangeValues = (bool)values["DateTime:ThresholdAutoRangeValues"];
                (doc.IndicatorElement as IGauge).UpdateView();
                (doc.IndicatorElement as IGauge).UpdateElementDisplay();
            }

            #region Set Data

            // The data section runs only when a non-empty data source id was read. Inside it, each
            // optional value that is absent is set to null on the document, so no earlier value
            // survives the read.
            if (values.ContainsKey("DateTime:DataSourceDiD") && values["DateTime:DataSourceDiD"] != null
                && values["DateTime:DataSourceDiD"].ToString().Length > 0)
            {
                if (values.ContainsKey("DateTime:MeasuredValue"))
                {
                    doc.MeasuredValue = values["DateTime:MeasuredValue"] as MeasuredValue;
                }
                else
                {
                    doc.MeasuredValue = null;
                }

                if (values.ContainsKey("DateTime:CurrentTimeSlicer"))
                {
                    doc.CurrentTimeSlicer = values["DateTime:CurrentTimeSlicer"] as ISlicer;
                }
                else
                {
                    doc.CurrentTimeSlicer = null;
                }
                if (values.ContainsKey("DateTime:FilteredSet"))
                {
                    // Each member is keyed by its date in ticks. Dictionary.Add throws on a
                    // repeated key, so two members on the same date cannot both be added.
                    MemberSlicer slicer = values["DateTime:FilteredSet"] as MemberSlicer;
                    MemberReadOnlyCollection mems = slicer.Members;
                    doc.FilteredSet = new Dictionary<long, IMember>();
                    for (int i = 0; i < mems.Count; i++)
                    {
                        doc.FilteredSet.Add(mems[i].DateTimeInfo.AsDateTime.Ticks, mems[i]);
                    }
                }

                if (values.ContainsKey("DateTime:QueryElementRowSlicer"))
                {
                    // Builds the document's query over the data source. The stored row slicer
                    // forms a single row section.
                    InformationSourceManagerDocument iManager = InformationSourceManagerDocument.GetManager();
                    Query qElem = new Query(iManager.GetDataSource(values["DateTime:DataSourceDiD"].ToString()).
                        DataSource);
                    QuerySection qSec = new QuerySection();
                    qSec.Slicers.Add(values["DateTime:QueryElementRowSlicer"] as ISlicer);
                    qElem.Rows.Add(qSec);
                    // Without a measured value, the dynamic and the static input slicers go to
                    // the scope, as the document builds its own query.
                    if (doc.MeasuredValue == null)
                    {
                        // With no measured value, every dynamic input slicer and the static input
                        // collection are added to the query scope.
                        if (doc.Inputs[PanelType.WidgetInputs].DynamicInput.HasData)
                        {
                            SlicerCollection col = doc.Inputs[PanelType.WidgetInputs].DynamicInput.Data.SlicerCollection;
                            for (int i = 0; i < col.Count; i++)
                            {
                                qSec = new QuerySection();
                                qSec.Slicers.Add(col[i]);
                                qElem.Scope.AddRange(qSec.Slicers);
                            }
                        }
                        if (doc.Inputs[PanelType.WidgetInputs].StaticInput.HasData)
                        {
                            SlicerCollection col = doc.Inputs[PanelType.WidgetInputs].StaticInput.Data.SlicerCollection;
                            qElem.Scope.Add(col);
                        }

                    }
                    else
                    {
                        // With a measured value, only the dynamic input collection goes to the
                        // scope. A column section holds a member slicer filled from the measured
                        // value's first parameter.
                        qSec = new QuerySection();
                        if (doc.Inputs[PanelType.WidgetInputs].DynamicInput.HasData)
                        {
                            SlicerCollection col = doc.Inputs[PanelType.WidgetInputs].DynamicInput.Data.SlicerCollection;
                            qElem.Scope.Add(col);

                        }
                        qSec = new QuerySection();
                        MemberSlicer slicer = new MemberSlicer();
                        slicer.Parameters["Members Of The Same Dimension"].Value.Append(doc.MeasuredValue.Parameters[0].Value.AsIAssignable);
                        qSec.Slicers.Add(slicer);
                        qElem.Columns.Add(qSec);
                        // The measured value's second parameter is added to the scope only when it
                        // exists and has a value.
                        if (doc.MeasuredValue.Parameters[1] != null && doc.MeasuredValue.Parameters[1].Value.AsIAssignable != null)
                        {
                            qElem.Scope.Add(doc.MeasuredValue.Parameters[1].Value.AsCollection);
                        }
                    }
                    // When no row slicer was read, the query is cleared to null.
                    doc.QueryElement = qElem;
                }
                else
                {
                    doc.QueryElement = null;
                }
                if (this.ShouldSetDocumentValues &&
                    values.ContainsKey("DateTime:WidgetInputsData"))
                {
                    // Rebuilds the widget inputs from the stored XML. The two Read calls advance
                    // the new reader before WidgetInputs.Deserialize consumes it, and the reader
                    // is closed afterwards.
                    XmlTextReader readInp = CommonFunctions.GetNewReader(values["DateTime:WidgetInputsData"].ToString());
                    readInp.Read();
                    readInp.Read();
                    doc.Inputs = WidgetInputs.Deserialize(base.SSID, doc, readInp);
                    readInp.Close();
                    // The data source id is assigned again after Inputs is replaced.
                    doc.DataSourceDID = (string)values["DateTime:DataSourceDiD"];
                }
            }

            #endregion

            //Set the diplay settings
            doc.TextPos = (TextPosition)(int)values["DateTime:DayTextPosition"];
            // DayTextPosition, ShowBars, BackColor, FontColor and ValuesFont are read without
            // presence checks, so these elements are required. BorderColor is optional.
            doc.ShowBars = (bool)values["DateTime:ShowBars"];
            doc.IndicatorElement.BackColor = (Color)values["DateTime:BackColor"];
            if (values.ContainsKey("DateTime:BorderColor"))
                doc.IndicatorElement.BorderColor = (Color)values["DateTime:BorderColor"];
            doc.IndicatorElement.IndicatorFontColor = (Color)values["DateTime:FontColor"];
            doc.IndicatorElement.IndicatorFont = (Font)values["DateTime:ValuesFont"];

            if (values.ContainsKey("DateTime:SelectedDatesAttributeCount"))
            {
                // One slot is made for each attribute counted, and each slot expects a
                // SelectedDate entry with the same index.
                DateTime[] dates = new DateTime[(int)values["DateTime:SelectedDatesAttributeCount"]];
                for (int i = 0; i < dates.Length; i++)
                {
                    dates[i] = (DateTime)values["DateTime:SelectedDate" + i];
                }
                (doc.IndicatorElement as DateTimeGauge).SelectedDates = dates;
            }
            // When the document has a data source and the flag is set, the collection comes from
            // the stored value, or is a new empty collection if none was read.
            if (values.ContainsKey("DateTime:DataSourceDiD") &&
                this.ShouldSetDocumentValues)
            {
                if (values.ContainsKey("DateTime:TimeValueCollection"))
                {
                    doc.TimeValueCollection =
                        values["DateTime:TimeValueCollection"] as TimeValueCollection;

                }
                else
                {
                    doc.TimeValueCollection = new TimeValueCollection();
                }
            }
            // The flag is turned off while the collection is refreshed for the current month, then
            // turned back on.
            doc.oShouldUpdateSelection = false;
            doc.UpdateTimeValueCollection(doc.CurrentMonth);
            doc.oShouldUpdateSelection = true;
        }

        /// <summary>
        /// Applies the selection-scope attributes only to documents that implement
        /// ISelectionWidget, after the base attributes.
        /// </summary>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);
            ISelectionWidget document = doc as ISelectionWidget;
            if (document != null)
            {
                if (atts.ContainsKey("IsInScopeHierarchy"))
                {
                    // An attribute is true only when its text is exactly "1", and any other text
                    // is false.
                    document.IsInScopeHierarchy = atts["IsInScopeHierarchy"] == "1";
                }
                if (atts.ContainsKey("IsSelectionAppliedToScopeHierarchy"))
                {
                    document.ScopeBinding = atts["IsSelectionAppliedToScopeHierarchy"] == "1" ?
                        ScopeBindings.AffectsScope : ScopeBindings.None;
                }
                // ScopeBinding is checked after IsSelectionAppliedToScopeHierarchy, so its numeric
                // value wins when both are present. For example, "1" becomes (ScopeBindings)1.
                if (atts.ContainsKey("ScopeBinding"))
                {
                    document.ScopeBinding = (ScopeBindings)int.Parse(atts["ScopeBinding"]);
                }
            }
        }

    }
}

/*
 * Rebuilds an indicator document from its XML form in two passes. DeserializeRequiredValues walks
 * the IndicatorData elements and stores each recognised value in the inherited values table under
 * an "Indicator:"-prefixed key. SetDocumentValues then copies those entries onto the
 * IndicatorDocument and its IndicatorElement. ReadElement drives the normal path: it fills the
 * table, creates the document against either the parent sheet or the environment, applies the
 * values while the document is marked as initializing, then reads custom nodes and optionally
 * history, while SetDummyDocValues runs the same two passes against a document the caller
 * supplies. A data source id found in the XML opens data deserialization through
 * BeginDataDeserialization, and both entry points call EndDataDeserialization in a finally block.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using System.Collections;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing;
using Prism.Runtime.AES.Host;
using System.Globalization;
using LanveRel.Visualization.Widgets;
using Prism.Runtime.Base;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Reads an IndicatorDocument element on top of the header handling inherited from
    /// ElementWithHeaderDocumentReader, keeping parsed values in the inherited values table between
    /// the read step and the apply step.
    /// </summary>
    public class IndicatorDocumentReader : ElementWithHeaderDocumentReader
    {
        #region Methods Implementation - Methods of 'AbstractReader' - Public
        
        /// <summary>
        /// Same as the next overload with the history flag fixed to true.
        /// </summary>
        public IndicatorDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true) { }

        public IndicatorDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy) { }

        /// <summary>
        /// ReadElement takes its environment branch whenever parentDocument is null.
        /// </summary>
        public IndicatorDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment) { }

        /// <summary>
        /// Acts only when the reader is on an IndicatorDocument node; on any other node nothing is
        /// read or created. Values are read before the document exists because the document id is
        /// taken from values["did"], which must be present once DeserializeRequiredValues returns.
        /// </summary>
        public override void  ReadElement(System.Xml.XmlTextReader reader)
        {
            if (reader.Name.Equals("IndicatorDocument"))
            {
                IndicatorDocument tmpDocument = null;
                try
                {
                    DeserializeRequiredValues(reader);
                                        
                    if (parentDocument != null)
                    {
                        // The parent is passed on through a SheetDocument cast, so a parent of any
                        // other type reaches the constructor as null.
                        tmpDocument = new IndicatorDocument((parentDocument as SheetDocument) as IContext, (string)values["did"]);
                    }
                    else
                    {
                        tmpDocument = new IndicatorDocument(environment, (string)values["did"]);
                    }

                    // newDocument must be set before SetDocumentValues, which reads it back as the
                    // IndicatorDocument to fill.
                    newDocument = tmpDocument;
                    ObjectToRead = tmpDocument;
                    // IsInitializing stays true through the value application and the custom-node
                    // read, and the finally block clears it even when parsing throws.
                    tmpDocument.IsInitializing = true;
                    SetDocumentValues();

                    // Custom nodes and history are read after the values are applied, from the
                    // reader position that DeserializeRequiredValues left.
                    DeserializeCustomNodes(reader, tmpDocument);
                    if (IsDeserializeHistory)
                        DeserializeHistory(reader);

                    ReadAfter(reader, "IndicatorDocument", XmlNodeType.EndElement);
                }
                finally
                {
                    // Pairs with BeginDataDeserialization, which DeserializeRequiredValues calls
                    // when it meets a DataSourceDiD element; this runs whether or not an exception
                    // was thrown.
                    EndDataDeserialization();
                    if (tmpDocument != null)
                        tmpDocument.IsInitializing = false;
                }
            }
        }

        /// <summary>
        /// Fills values only; nothing here touches a document. The base and WidgetSerializator
        /// reads run first, then the loop scans forward node by node until the closing
        /// IndicatorData tag. The checks are plain ifs rather than else-ifs, so when one block
        /// moves the reader (ReadInnerXml, ReadOuterXml or a nested loop) the checks after it test
        /// the node where it stopped.
        /// </summary>
        protected override void DeserializeRequiredValues(System.Xml.XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            WidgetSerializator.Deserialize(reader, values);

            // nodeCount numbers gauge Range elements and j numbers ValueScope elements; both start
            // at zero and rise by one at each closing tag, so the first scope's entries use suffix
            // 0, the second's suffix 1, and so on. diD holds the data source id used by the
            // MeasuredValue lookups below.
            int nodeCount = 0;
            int j = 0;
            string diD = "";
            while (reader.Read())
            {
                if (reader.Name.Equals("IndicatorData") && reader.NodeType == XmlNodeType.EndElement)
                {
                    // Steps past the closing IndicatorData tag before leaving, so the caller
                    // continues from the following node.
                    reader.Read();
                    break;
                }
                #region Read - Appearance

                if (reader.Name.Equals("AppearanceType") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Each simple element is read the same way: Read moves from the start tag to
                    // its text node and Value is parsed; int.Parse throws on empty or non-numeric
                    // text, which aborts the whole read.
                    reader.Read();
                    values.Add("Indicator:AppearanceType", int.Parse(reader.Value));
                }

                #endregion

                #region Read - ValueMasks

                if (reader.Name.Equals("ValueMaskDecimalPlaces") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:ValueMaskDecimalPlaces", int.Parse(reader.Value));
                }

                if (reader.Name.Equals("IndicatorValueMask") && reader.NodeType != XmlNodeType.EndElement)
                {
                    // The nested ValueMaskReader takes over from the node after the
                    // IndicatorValueMask start tag, and the mask it builds is stored as an object
                    // for SetDocumentValues to cast to IValueMask.
                    reader.Read();
                    ValueMaskReader maskReader = new ValueMaskReader(base.SSID);
                    maskReader.ReadElement(reader);
                    values.Add("Indicator:IndicatorValueMask", maskReader.Mask);
                }

                #endregion

                #region Read - DiD

                if (reader.Name.Equals("DataSourceDiD") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    diD = reader.Value;
                    // Data deserialization is opened as soon as the id is known, before any
                    // MeasuredValue is built; the matching EndDataDeserialization sits in the
                    // callers' finally blocks.
                    BeginDataDeserialization(diD);
                    values.Add("Indicator:DataSourceDiD", diD);
                }

                #endregion

                #region Read - IsAutoUpdate

                if (reader.Name.Equals("PropertiesFormAutoUpdateValues") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:PropertiesFormAutoUpdateValues", Boolean.Parse(reader.Value));
                }

                #endregion

                #region Read - ValueScopes and Measured Values

                // Scopes are stored flat: Count goes to Indicator:numberOfScopes and each scope's
                // description, measured value and number get the scope index as suffix. For
                // example, two ValueScope elements yield Indicator:ValueScope0,
                // Indicator:MeasuredValue0, Indicator:Value0 and the same three keys ending in 1,
                // which SetDocumentValues reads back by looping up to numberOfScopes.
                if (reader.Name.Equals("ValueScopes") && reader.NodeType != XmlNodeType.EndElement)
                {
                    while (reader.Read())
                    {
                        // Stops at the closing ValueScopes tag; the outer loop's own Read then
                        // moves on past it.
                        if (reader.Name.Equals("ValueScopes") && reader.NodeType == XmlNodeType.EndElement)
                            break;

                        if (reader.Name.Equals("Count") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            int numberOfScopes = int.Parse(reader.Value);
                            values.Add("Indicator:numberOfScopes", numberOfScopes);
                        }

                        if (reader.Name.Equals("ValueScope") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.Name.Equals("ValueScope") && reader.NodeType == XmlNodeType.EndElement)
                                {
                                    ++j;
                                    break;
                                }

                                if (reader.Name.Equals("Description") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    values.Add("Indicator:ValueScope" + j.ToString(), reader.Value);
                                }

                                if (reader.Name.Equals("MeasuredValue") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    // The data source is looked up with the id read so far, so
                                    // only a DataSourceDiD that came before ValueScopes is used
                                    // here; until then diD is the empty string. ReadInnerXml
                                    // consumes the whole MeasuredValue element and leaves the
                                    // reader on the node after it, which the Value check below
                                    // then tests.
                                    DataSourceDocument dataSourceDoc = InformationSourceManagerDocument.GetManager().GetDataSource(diD);
                                    MeasuredValue value = MeasuredValue.CreateFromXmlString(reader.ReadInnerXml(), dataSourceDoc.Parent.UalSession, SerializationContext, dataSourceDoc.DataSource.Name);
                                    values.Add("Indicator:MeasuredValue" + j.ToString(), value);
                                   
                                }

                                if (reader.Name.Equals("Value") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    double outpurVal;
                                    // TryParse with NumberStyles.Any and a null provider uses the
                                    // current culture; on failure outpurVal is 0, so text such as
                                    // "n/a" is stored as 0.0 instead of raising an error as the
                                    // other numeric fields do.
                                    double.TryParse(reader.Value, NumberStyles.Any, null, out outpurVal);
                                    values.Add("Indicator:Value" + j.ToString(), outpurVal);
                                }
                            }
                        }
                    }
                }

                #endregion

                // The whole WidgetInputs element, tags included, is kept as raw XML text under
                // Indicator:WidgetInputsData; ReadOuterXml also moves the reader past it.
                if (reader.Name.Equals("WidgetInputs") && reader.NodeType != XmlNodeType.EndElement)
                    values.Add("Indicator:WidgetInputsData", reader.ReadOuterXml());

                #region Read - Min and Max Value

                if (reader.Name.Equals("MinValue") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    // float.Parse without a provider reads the text using the current culture's
                    // number format. The entry is stored boxed as float, which is why the gauge
                    // code later unboxes several keys with a float cast.
                    values.Add("Indicator:MinValue", float.Parse(reader.Value));
                }

                if (reader.Name.Equals("MaxValue") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:MaxValue", float.Parse(reader.Value));
                }

                #endregion

                #region Read - Gauage

                if (reader.Name.Equals("RangeFrom") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:RangeFrom", float.Parse(reader.Value));
                }

                if (reader.Name.Equals("RangeTo") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:RangeTo", float.Parse(reader.Value));
                }

                if (reader.Name.Equals("Multiplier") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:Multiplier", float.Parse(reader.Value));
                }

                if (reader.Name.Equals("IsGauge") && reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Read();
                    values.Add("Indicator:IsGuage", bool.Parse(reader.Value));
                }

                // GaugeData is read only when an IsGauge element with the value true was found
                // earlier; otherwise its child elements match no check in this outer loop and are
                // passed over.
                if (values.ContainsKey("Indicator:IsGuage") && (bool)values["Indicator:IsGuage"] &&
                    reader.Name.Equals("GaugeData") && reader.NodeType != XmlNodeType.EndElement)
                {

                    while (reader.Read())
                    {
                        if (reader.Name.Equals("GaugeData") && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                        if (reader.Name.Equals("RangesSceame") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:RangesSceame", reader.Value);
                        }
                        #region Read - Auto Ranges
                        // RangesCount is stored apart from the Range elements; SetDocumentValues
                        // allocates that many areas and expects StartRange, EndRange, StartColor
                        // and EndColor keys with suffixes 0 through RangesCount minus 1.
                        if (reader.Name.Equals("RangesCount") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            int rangesCountFromReader = int.Parse(reader.Value);
                            values.Add("Indicator:RangesCount", rangesCountFromReader);
                        }
                        // Each Range element adds up to four keys suffixed with nodeCount, which
                        // rises at the closing Range tag; with three ranges the keys run from
                        // Indicator:StartRange0 to Indicator:EndColor2.
                        if (reader.Name.Equals("Range") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.Name.Equals("Range") && reader.NodeType == XmlNodeType.EndElement)
                                {
                                    ++nodeCount;
                                    break;
                                }

                                if (reader.Name.Equals("StartRange") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    values.Add("Indicator:StartRange" + nodeCount.ToString(), float.Parse(reader.Value));
                                }

                                if (reader.Name.Equals("EndRange") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    values.Add("Indicator:EndRange" + nodeCount.ToString(), float.Parse(reader.Value));
                                }

                                if (reader.Name.Equals("StartColor") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    values.Add("Indicator:StartColor" + nodeCount.ToString(), CommonFunctions.GetColorFromReader(reader.Value));
                                }

                                if (reader.Name.Equals("EndColor") && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                    values.Add("Indicator:EndColor" + nodeCount.ToString(), CommonFunctions.GetColorFromReader(reader.Value));
                                }
                            }
                        }

                        if (reader.Name.Equals("RangesNumericType") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:RangesNumericType", int.Parse(reader.Value));
                        }
                        if (reader.Name.Equals("ShowThreshold") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:ShowThreshold", bool.Parse(reader.Value));
                        }
                        if (reader.Name.Equals("StartThresholdIncreament") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:StartThresholdIncreament", float.Parse(reader.Value));
                        }
                        if (reader.Name.Equals("EndThresholdIncreament") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:EndThresholdIncreament", float.Parse(reader.Value));
                        }
                        if (reader.Name.Equals("ThresholdAutoRangeValues") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:ThresholdAutoRangeValues", bool.Parse(reader.Value));
                        }
                        #endregion
                    }
                }

                #endregion

                #region Read - Formatting

                // Unlike the other blocks this one requires an actual Element node, so only a
                // start tag named FormatingData opens it.
                if (reader.Name.Equals("FormatingData") && reader.NodeType == XmlNodeType.Element)
                {
                    while (reader.Read())
                    {
                        if (reader.Name.Equals("FormatingData") && reader.NodeType == XmlNodeType.EndElement)
                            break;

                        if (reader.Name.Equals("BackColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:BackColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("FontColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:FontColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("ValuesFont") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:ValuesFont", CommonFunctions.GetFontFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("BorderColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:BorderColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("ShowBackHighlight") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            // ShowBackHighlight and AlignText stay raw strings here and are parsed
                            // later in SetDocumentValues with bool.Parse and int.Parse.
                            values.Add("Indicator:ShowBackHighlight", reader.Value);
                        }
                        if (reader.Name.Equals("AlignText") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:AlignText", reader.Value);
                        }
                        if (reader.Name.Equals("MultiplierFontColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:MultiplierFontColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("NiddleColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:NiddleColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("CenterColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:CenterColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("ScaleBackColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:ScaleBackColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("ScaleForeColor") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:ScaleForeColor", CommonFunctions.GetColorFromReader(reader.Value));
                        }
                        if (reader.Name.Equals("MultiplierFont") && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();
                            values.Add("Indicator:MultiplierFont", CommonFunctions.GetFontFromReader(reader.Value));
                        }
                    }
                }

                #endregion
            }
        }

        #endregion

        #region Methods Implementation - Methods of 'AbstractReader' - Protected

        /// <summary>
        /// Applies the base attributes, then for widgets sets IsInScopeHierarchy only when the
        /// attribute exists; the flag is true solely for the exact text "1", so "true" or "0" both
        /// give false, and a missing attribute leaves the widget's current value unchanged.
        /// </summary>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);
            IWidget iWidget = doc as IWidget;
            if (iWidget != null)
            {
                if (atts.ContainsKey("IsInScopeHierarchy"))
                {
                    iWidget.IsInScopeHierarchy = atts["IsInScopeHierarchy"] == "1";
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs both passes against a document the caller already has instead of creating one: no
        /// IndicatorDocument node check, no custom nodes, no history and no IsInitializing
        /// handling. The reader must be positioned where DeserializeRequiredValues starts, and doc
        /// has to be an IndicatorDocument because SetDocumentValues uses newDocument as one.
        /// </summary>
        internal void SetDummyDocValues(IDocument doc, XmlTextReader xtr)
        {
            newDocument = doc;
            try
            {
                DeserializeRequiredValues(xtr);
                SetDocumentValues();
            }
            finally
            {
                EndDataDeserialization();
            }
        }

        /// <summary>
        /// Gates the base SetDocumentValues call and the appearance type, decimal places and value
        /// mask steps in SetDocumentValues; all other steps run regardless. Defaults to true.
        /// </summary>
        internal bool ShouldSetDocumentValues
        {
            get { return oShouldSetDocumentValues; }
            set { oShouldSetDocumentValues = value; }
        }

        private bool oSerializeData = true;
        /// <summary>
        /// When false, SetDocumentValues skips the measured values and scopes step, so
        /// Indicator:numberOfScopes and the per-scope keys are not needed. Defaults to true.
        /// </summary>
        public bool SerializeData
        {
            get { return oSerializeData; }
            set { oSerializeData = value; }
        }

        private bool oShouldSetDocumentValues = true;
        /// <summary>
        /// Second pass: copies entries from values onto the IndicatorDocument held in newDocument
        /// and onto its IndicatorElement. Optional entries are checked with ContainsKey, but
        /// several are indexed directly and must be present. The order of steps matters: the
        /// appearance type is applied before any IndicatorElement access, and OnSerialization is
        /// raised around the element updates.
        /// </summary>
        protected override void SetDocumentValues()
        {
            if (ShouldSetDocumentValues)
                base.SetDocumentValues();
                        
            IndicatorDocument iDoc = newDocument as IndicatorDocument;
            // SetWidgetData applies what WidgetSerializator.Deserialize stored in the first pass.
            WidgetSerializator.SetWidgetData(values, iDoc);

            // The data source id is copied only when it is a non-empty string; an empty
            // DataSourceDiD leaves the document's current id in place.
            if (values.ContainsKey("Indicator:DataSourceDiD") && values["Indicator:DataSourceDiD"] != null && values["Indicator:DataSourceDiD"].ToString().Length > 0)
            {
                iDoc.DataSourceDID = (string)values["Indicator:DataSourceDiD"];
            }

            if (values.ContainsKey("Indicator:AppearanceType") && ShouldSetDocumentValues)
            {
                // Runs before any IndicatorElement access below, so every later setting goes to
                // the element the document holds after the appearance type is applied.
                iDoc.SetAppearanceType(int.Parse(values["Indicator:AppearanceType"].ToString()), false);
            }

            // Raised before the element is updated and cleared as the last step of this method.
            iDoc.IndicatorElement.OnSerialization = true;

            #region Set - Min and Max Value

            if (values.ContainsKey("Indicator:MinValue"))
            {
                iDoc.IndicatorElement.MinScale = float.Parse(values["Indicator:MinValue"].ToString());
            }
            if (values.ContainsKey("Indicator:MaxValue"))
            {
                iDoc.IndicatorElement.MaxScale = float.Parse(values["Indicator:MaxValue"].ToString());
            }

            #endregion Set - Min and Max Value

            if (values.ContainsKey("Indicator:PropertiesFormAutoUpdateValues"))
            {
                iDoc.PropertiesFormAutoUpdateValues = (bool)values["Indicator:PropertiesFormAutoUpdateValues"];
            }

            #region Set - MeasuredValues and Scopes

            if (SerializeData)
            {
                // Indexed directly, so a Count under ValueScopes must have been read whenever
                // SerializeData is true. Inside this block the local array named values hides the
                // field, which is why the table is reached through this.values. Example: with a
                // count of 2, scopes maps ValueScope0 to MeasuredValue0 and ValueScope1 to
                // MeasuredValue1, and the array [Value0, Value1] goes to UpdateIndicatorValues.
                int numberOfScopes = (int)this.values["Indicator:numberOfScopes"];
                Hashtable scopes = new Hashtable();
                double[] values = new double[numberOfScopes];
                int j = 0;
                for (int i = 0; i < numberOfScopes; ++i)
                {
                    MeasuredValue val = (MeasuredValue)this.values["Indicator:MeasuredValue" + i.ToString()];
                    // Hashtable.Add throws on a null or duplicate key, so two scopes with the same
                    // description make this step fail.
                    scopes.Add(this.values["Indicator:ValueScope" + i.ToString()], val);
                    values[j++] = (double)this.values["Indicator:Value" + i.ToString()];
                }

                iDoc.ValueScopes = scopes;

                iDoc.UpdateIndicatorValues(values);
            }
            
            #endregion
                 
            #region Set - Gauge Data
            // Keyed on the element's runtime type, not on the IsGuage flag from the XML: for a
            // gauge element RangeFrom, RangeTo, Multiplier, RangesCount, RangesNumericType,
            // ShowThreshold and ThresholdAutoRangeValues are indexed directly and must all have
            // been read, while RangesSceame and the two threshold increments are optional.
            if ((iDoc.IndicatorElement as IGauge) != null)
            {
                (iDoc.IndicatorElement as IGauge).MinRange = float.Parse(values["Indicator:RangeFrom"].ToString());
                (iDoc.IndicatorElement as IGauge).MaxRange = float.Parse(values["Indicator:RangeTo"].ToString());
                (iDoc.IndicatorElement as IGauge).Multiplier = float.Parse(values["Indicator:Multiplier"].ToString());
                if (values.ContainsKey("Indicator:RangesSceame"))
                {
                    iDoc.RangesSceame = values["Indicator:RangesSceame"].ToString();
                }
                // Unboxed straight to int, matching how the reader stored it; the loop then
                // expects range keys 0 through rangesCount minus 1, and a count of 0 leaves an
                // empty Areas array.
                int rangesCount = (int)values["Indicator:RangesCount"];
                (iDoc.IndicatorElement as IGauge).Areas = new RangeArea[rangesCount];
                for (int i = 0; i < rangesCount; i++)
                {
                    RangeArea rangeArea = new RangeArea();
                    // These casts unbox the floats and Colors stored by the reader, so each range
                    // needs all four of its elements in the XML.
                    rangeArea.Min = (float)values["Indicator:StartRange" + i.ToString()];
                    rangeArea.Max = (float)values["Indicator:EndRange" + i.ToString()];
                    rangeArea.StartColor = (System.Drawing.Color)values["Indicator:StartColor" + i.ToString()];
                    rangeArea.EndColor = (System.Drawing.Color)values["Indicator:EndColor" + i.ToString()];
                    (iDoc.IndicatorElement as IGauge).Areas[i] = rangeArea;
                }
                // The stored int is cast to NumericType, so the number in the XML is taken as that
                // enum's underlying value.
                iDoc.RangesNumericType = (NumericType)(int)values["Indicator:RangesNumericType"];
                (iDoc.IndicatorElement as IGauge).ShowThreshold = (bool)values["Indicator:ShowThreshold"];
                if (values.ContainsKey("Indicator:StartThresholdIncreament"))
                {
                    (iDoc.IndicatorElement as IGauge).StartThresholdIncreament = (float)values["Indicator:StartThresholdIncreament"];
                }
                if (values.ContainsKey("Indicator:EndThresholdIncreament"))
                {
                    (iDoc.IndicatorElement as IGauge).EndThresholdIncreament = (float)values["Indicator:EndThresholdIncreament"];
                }
                // UpdateView and UpdateElementDisplay are called only after every gauge property,
                // range and threshold has been assigned.
                iDoc.ThresholdAutoRangeValues = (bool)values["Indicator:ThresholdAutoRangeValues"];
                (iDoc.IndicatorElement as IGauge as IIndicator).UpdateView();
                (iDoc.IndicatorElement as IGauge).UpdateElementDisplay();
            }
            #endregion

            #region Set - Formatting

            // Formatting is applied only when a ValuesFont was read; BackColor and BorderColor are
            // then indexed directly and must be present too. SelectedElements is set to Values for
            // a gauge or Others otherwise while the font and font color are assigned, switched to
            // Others for the remaining properties, and reset to None at the end.
            if (values.ContainsKey("Indicator:ValuesFont"))
            {
                if (iDoc.IndicatorElement is IGauge)
                {
                    iDoc.IndicatorElement.SelectedElements = SelectedElements.Values;
                }
                else
                {
                    iDoc.IndicatorElement.SelectedElements = SelectedElements.Others;
                }

                
                iDoc.IndicatorElement.IndicatorFont = (System.Drawing.Font)values["Indicator:ValuesFont"];
                if (values.ContainsKey("Indicator:FontColor"))
                {
                    iDoc.IndicatorElement.IndicatorFontColor = (System.Drawing.Color)values["Indicator:FontColor"];
                }
                iDoc.IndicatorElement.SelectedElements = SelectedElements.Others;
                iDoc.IndicatorElement.BackColor = (System.Drawing.Color)values["Indicator:BackColor"];
                iDoc.IndicatorElement.BorderColor = (System.Drawing.Color)values["Indicator:BorderColor"];
                if (values.ContainsKey("Indicator:ShowBackHighlight"))
                {
                    iDoc.IndicatorElement.ShowBackHighlight = bool.Parse(values["Indicator:ShowBackHighlight"].ToString());
                }
                if (values.ContainsKey("Indicator:AlignText"))
                {
                    iDoc.IndicatorElement.AlignText = (TextAlignment)(int.Parse(values["Indicator:AlignText"].ToString()));
                }
                iDoc.IndicatorElement.SelectedElements = SelectedElements.None;
            }
            // These gauge-only formatting entries are each optional and do not depend on
            // ValuesFont being present.
            if ((iDoc.IndicatorElement as IGauge) != null)
            {
                if (values.ContainsKey("Indicator:MultiplierFont"))
                {
                    (iDoc.IndicatorElement as IGauge).MultiplierFont = (System.Drawing.Font)values["Indicator:MultiplierFont"];
                }
                if (values.ContainsKey("Indicator:MultiplierFontColor"))
                {
                    (iDoc.IndicatorElement as IGauge).MultiplierFontColor = (System.Drawing.Color)values["Indicator:MultiplierFontColor"];
                }
                if (values.ContainsKey("Indicator:NiddleColor"))
                {
                    (iDoc.IndicatorElement as IGauge).NiddleColor = (System.Drawing.Color)values["Indicator:NiddleColor"];
                }
                if (values.ContainsKey("Indicator:CenterColor"))
                {
                    (iDoc.IndicatorElement as IGauge).CenterColor = (System.Drawing.Color)values["Indicator:CenterColor"];
                }
                if (values.ContainsKey("Indicator:ScaleBackColor"))
                {
                    (iDoc.IndicatorElement as IGauge).ScaleBackColor = (System.Drawing.Color)values["Indicator:ScaleBackColor"];
                }
                if (values.ContainsKey("Indicator:ScaleForeColor"))
                {
                    (iDoc.IndicatorElement as IGauge).ScaleForeColor = (System.Drawing.Color)values["Indicator:ScaleForeColor"];
                }
            }

            #endregion
            
            #region Set - ValueMaskDecimalPlaces

            // Gated by ShouldSetDocumentValues, like the appearance type and value mask steps;
            // after the change the element's current Values are passed back through
            // UpdateIndicatorValues.
            if (values.ContainsKey("Indicator:ValueMaskDecimalPlaces") && ShouldSetDocumentValues)
            {
                iDoc.ValueMaskDecimalPlaces = int.Parse(values["Indicator:ValueMaskDecimalPlaces"].ToString());
                iDoc.UpdateIndicatorValues(iDoc.IndicatorElement.Values);
            }
            
            #endregion
            
            #region Set - ValueMask

            if (values.ContainsKey("Indicator:IndicatorValueMask") && ShouldSetDocumentValues)
            {
                // The field is assigned directly, and the as cast gives null when the stored
                // object is not an IValueMask; a gauge element receives the same mask instance.
                iDoc.oValueMask = values["Indicator:IndicatorValueMask"] as IValueMask;
                iDoc.UpdateIndicatorValues(iDoc.IndicatorElement.Values);
                if (iDoc.IndicatorElement is IGauge)
                {
                    (iDoc.IndicatorElement as IGauge).ValueMask = iDoc.oValueMask;
                }
            }
            
            #endregion
            
            iDoc.IndicatorElement.OnSerialization = false;
        }
    }
}

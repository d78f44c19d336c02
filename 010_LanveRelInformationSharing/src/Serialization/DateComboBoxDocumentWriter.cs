#region

using System.Collections.Generic;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Host;

#endregion

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// An element document writer for writing date combo's.
    /// </summary>
    public class DateComboBoxDocumentWriter : ElementDocumentWriter
    {
        #region Constants

        public const string AUTO_RANGE_ENABLED = "AutoRangeEnabled";
        public const string PERIOD_TYPE = "DatePeriodType";
        public const string PERIOD_UNITS = "DatePeriodUnits";
        public const string DATE_COMBO_TYPE = "DateComboType";
        public const string DATA_SOURCE_DID = "DataSourceDID";
        public const string SELECTED_MEMBERS = "SelectedMembers";
        public const string FILTERED_MEMBERS = "FilteredMembers";
        public const string TIME_VALUE_COLLECTION = "TimeValueCollection";
        public const string TIME_VALUE_COLLECTIONS = "TimeValueCollections";
        public const string CURRENT_TIME_SLICER = "CurrentTimeSlicer";
        public const string CURRENT_TIME_SET = "CurrentTimeSet";
        public const string HAS_SELECTION = "HasSelection";

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Constructs a date combo writer.
        /// </summary>
        /// <param name="ssid">
        /// The session the document is being serialized for.
        /// </param>
        /// <param name="document">
        /// The document to serialize.
        /// </param>
        public DateComboBoxDocumentWriter(string ssid, DateComboDocument document) : base(ssid, document)
        {
            // The reader only accepts this exact element name, so both constructors set it.
            StartElement = "DateComboBoxDocument";
        }

        public DateComboBoxDocumentWriter(string ssid, DateComboDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "DateComboBoxDocument";
        }

        #endregion Constructors

        #region Instance Methods

        /// <summary>
        /// Gets any specific attributes for this document type.
        /// </summary>
        /// <param name="attributes"></param>
        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);

            DateComboDocument document = ObjectToWrite as DateComboDocument;
            attributes.Add("ScopeBinding", document.ScopeBinding.ToString("D"));
            attributes.Add("IsInScopeHierarchy", document.IsInScopeHierarchy ? "1" : "0");
            attributes.Add("tooltip", document.Tooltip);
        }

        /// <summary>
        /// Serializes the required attributes.
        /// </summary>
        /// <param name="xtw"></param>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);

            DateComboDocument doc = objectToWrite as DateComboDocument;

            xtw.WriteElementString(DATE_COMBO_TYPE, ((int)doc.ComboType).ToString());

            string dataSourceDID = doc.DataSourceDID != null ? doc.DataSourceDID : string.Empty;
            xtw.WriteElementString(DATA_SOURCE_DID, dataSourceDID);

            WidgetSerializator.Serialize(doc, xtw);

            // All time-related elements are written only when a data source id is set, mirroring
            // the reader, which reads them only in that case.
            if (doc.DataSourceDID != null && doc.DataSourceDID.Length > 0)
            {
                xtw.WriteStartElement(TIME_VALUE_COLLECTIONS);

                // Each per-year collection becomes one TimeValueCollection child; non-collection
                // values are skipped.
                var collections = doc.AllTimeValueCollection.GetEnumerator();
                
                while (collections.MoveNext())
                {
                    TimeValueCollection collection = collections.Value as TimeValueCollection;

                    if (collection != null)
                    {
                        xtw.WriteStartElement(TIME_VALUE_COLLECTION);
                        AddSerializedXmlString(collection.Serialize(), xtw);
                        xtw.WriteEndElement();
                    }
                }

                xtw.WriteEndElement();

                // CurrentTimeSet and FilteredMembers are always opened even when empty, because
                // the reader steps over them by position.
                xtw.WriteStartElement(CURRENT_TIME_SET);

                if (doc.CurrentTimeSet != null)
                {
                    SetWriter setWriter = new SetWriter();

                    // Never use the ExecutionContext here, for the document should always be serialized
                    // and every time as the layout is consistent.
                    setWriter.Write(doc.CurrentTimeSet, xtw, SerializationContext, SerializationType.Document);
                }

                xtw.WriteEndElement();

                xtw.WriteStartElement(FILTERED_MEMBERS);

                // The filtered members are written only when a current time set exists; otherwise
                // the element stays empty.
                if (doc.CurrentTimeSet != null)
                {
                    MemberSlicer fs = new MemberSlicer();

                    var fset = doc.FilteredSet;

                    foreach (var kp in fset)
                    {
                        var mem = kp.Value;
                        // Members are appended to the slicer's first parameter in dictionary
                        // order; the tick keys are not stored and are rebuilt on load.
                        fs.Parameters[0].Value.Append(mem);
                    }

                    SlicerWriter slicerWriter = new SlicerWriter();

                    // Never use the ExecutionContext here, for the document should always be serialized
                    // and every time as the layout is consistent.
                    slicerWriter.Write(fs, xtw, SerializationContext, SerializationType.Document);
                }

                xtw.WriteEndElement();

                xtw.WriteStartElement(SELECTED_MEMBERS);

                if (doc.SelectedDates != null)
                {
                    AssignableCollectionWriter assignableWriter = new AssignableCollectionWriter();
                    AssignableCollection assignments = new AssignableCollection();

                    // Only the first and last selected days are stored, as the selection's bounds.
                    if (doc.FirstSelectedDay != null)
                    {
                        assignments.Add(doc.FirstSelectedDay);
                    }

                    if (doc.LastSelectedDay != null)
                    {
                        assignments.Add(doc.LastSelectedDay);
                    }

                    // Never use the ExecutionContext here, for the document should always be serialized
                    // and every time as the layout is consistent.
                    AddSerializedXmlString(assignableWriter.Write(assignments, SerializationContext,
                                                                  SerializationType.Document), xtw);
                }

                xtw.WriteEndElement();

                // Written with bool.ToString, so the reader's Boolean.Parse accepts it.
                xtw.WriteElementString(HAS_SELECTION, doc.HasSelection.ToString());

                xtw.WriteStartElement("SelectedDates");

                // SelectedDates must not be null here: its length is read unconditionally even
                // though the block above checks for null.
                var dates = doc.SelectedDates;

                for (int i = 0; i < dates.Length; i++)
                {
                    // Each date is stored as an attribute holding its tick count, indexed from 0.
                    xtw.WriteAttributeString("SelectedDate" + i.ToString(), dates[i].Ticks.ToString());
                }

                xtw.WriteEndElement();

                xtw.WriteElementString(AUTO_RANGE_ENABLED, doc.IsAutoDates.ToString());
                xtw.WriteElementString(PERIOD_TYPE, ((int)doc.AutoPeriod).ToString());
                xtw.WriteElementString(PERIOD_UNITS, doc.PeriodUnits.ToString());
            }

            // Inputs and Theme are always written, with or without a data source.
            doc.Inputs.Serialize(SSID, xtw);

            doc.Theme.Serialize(xtw);
        }

        /// <summary>
        /// This function calls the appropriate serialization methods.
        /// </summary>
        /// <remarks>
        /// The serializeObject method executes under a context lock that is
        /// maintained by the DocumentOwner base class " shared anchor and read
        /// client locking scheme. Therefore any consistency enforced between
        /// document revisions cannot be manipulated within this method and
        /// cannot interfere with other write operation. Other readers however
        /// may read the same  consistent set of documents as before the start
        /// of this method.
        /// </remarks>
        protected override void serializeObject(XmlTextWriter xtw)
        {
            // End runs in finally so serialization state is released even if a write throws.
            BeginDataSerialization();
            try
            {
                serializeRequiredValues(xtw);
                SerializeCustomData(xtw);
                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }
            }
            finally
            {
                EndDataSerialization();
            }
        }

        #endregion Instance Methods
    }
}

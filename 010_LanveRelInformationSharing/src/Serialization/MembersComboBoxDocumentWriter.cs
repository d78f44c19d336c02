#region

using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;

#endregion

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Writes a members combo box document.
    /// </summary>
    public class MembersComboBoxDocumentWriter : ElementDocumentWriter
    {
        #region Internal Constants

        internal const string _IsDropdownArrowVisible = "IsDropdownArrowVisible";
        internal const string _ComboType = "ComboType";
        internal const string _AutoSelectionType = "AutoSelectionType";
        internal const string _DataSourceDID = "DataSourceDID";
        internal const string _SelectedMembers = "SelectedMembers";
        internal const string _TotalSelected = "TotalSelected";
        internal const string _AllowDrill = "AllowDrill";
        internal const string _ShowTotal = "ShowTotal";

        #endregion Internal Constants

        #region Constructors

        /// <summary>
        /// Constructs a members combo box document writer.
        /// </summary>
        /// <param name="ssid">
        /// The session that is being serialized
        /// (<see cref="ISerializationOwner.SSID">SSID</see>).
        /// </param>
        /// <param name="document">
        /// The elment document to write.
        /// </param>
        public MembersComboBoxDocumentWriter(string ssid, MembersComboBoxDocument document)
            : base(ssid, document)
        {
            // The root element name is what the matching reader checks for, so both constructors
            // must set the same value.
            StartElement = "ComboBoxDocument";
        }

        public MembersComboBoxDocumentWriter(string ssid, MembersComboBoxDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "ComboBoxDocument";
        }

        #endregion Constructors

        #region Instance Methods

        /// <summary>
        /// Derived classes override this method to obtain string attributes
        /// that need to be written to the attributes section of the serialized
        /// document.
        /// </summary>
        /// <param name="attributes">
        /// The dictionary receiving the attributes. You need to populate this
        /// dictionary on the base class as part of your override if you want
        /// the base class to serialize the base class specific attributes as
        /// well.
        /// </param>
        protected override void GetAttributes(System.Collections.Generic.Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            MembersComboBoxDocument doc = objectToWrite as MembersComboBoxDocument;
            // Attribute keys written here must match the keys the reader looks up; renaming one
            // silently drops that setting on load.
            attributes.Add(_TotalSelected, IobjectTools.GetStringValue(doc.IsTotalSelected));
            attributes.Add(_AllowDrill, IobjectTools.GetStringValue(doc.AllowDrill));
            attributes.Add(_ShowTotal, IobjectTools.GetStringValue(doc.ShowTotal));
            attributes.Add(_AutoSelectionType, doc.AutoselectionType.ToString("D"));
            attributes.Add(_IsDropdownArrowVisible, IobjectTools.GetStringValue(doc.IsDropdownArrowVisible));
            // ScopeBinding is written as its numeric value ("D" format), and the date reader
            // parses it back with int.Parse, so enum member numbers must stay stable.
            attributes.Add("ScopeBinding", doc.ScopeBinding.ToString("D"));
            attributes.Add("IsInScopeHierarchy", doc.IsInScopeHierarchy ? "1" : "0");
            // SearchType is cast to int so the stored value does not depend on enum member names.
            attributes.Add("SearchType", ((int)doc.SearchType).ToString());
            attributes.Add("tooltip", doc.Tooltip);
        }

        /// <summary>
        /// Serializes the required attributes.
        /// </summary>
        /// <param name="xtw"></param>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
            MembersComboBoxDocument doc = objectToWrite as MembersComboBoxDocument;
            xtw.WriteElementString(_ComboType, ((int)doc.ComboType).ToString());

            // A null data source is written as an empty element so the element is always present
            // and the reader's positional reads stay aligned.
            string dataSourceDID = doc.DataSourceDID != null ? doc.DataSourceDID : string.Empty;
            xtw.WriteElementString(_DataSourceDID, dataSourceDID);

            WidgetSerializator.Serialize(doc, xtw);

            xtw.WriteStartElement(_SelectedMembers);
            // The SelectedMembers element is always written, even when empty, so readers can step
            // over it at a fixed position.
            if (doc.CurrentSelection != null && doc.DataSourceDocument != null)
            {
                // Never use the ExecutionContext here, for the document should always be serialized
                // and every time as the layout is consistent.
                doc.CurrentSelection.Serialize(xtw, SerializationContext, SerializationType.Layout);
            }
            xtw.WriteEndElement();

            // Unless a query result is being saved, the filter input is written with a slicer on the
            // last level of the set's dimensionality in place of its current members.
            var inputs = doc.Inputs;

            // Filter inputs are cloned before the slicer is swapped in so the live document keeps
            // its current members; only the written copy is changed.
            if (!IsSavingQueryResult && inputs[PanelType.Filter].HasData)
            {
                inputs = doc.Inputs.Clone();

                // The slicer selects the last level of the set's dimensionality, so on load the
                // filter covers that level rather than the members held at save time.
                MemberSlicer slicer = new MemberSlicer(doc.Set.Dimensionality,
                                                       new ILevel[] { doc.Set.Dimensionality.LastLevel });
                // Only the first data entry of the filter panel is replaced; any further entries
                // are written unchanged.
                inputs[PanelType.Filter].Data[0].SetMembers(slicer);
            }

            inputs.Serialize(SSID, xtw);

            // Theme is written last, after the inputs; the reader checks for a Theme element at
            // this position and builds a default theme when it is absent.
            doc.Theme.Serialize(xtw);
        }

        /// <summary>
        /// Derived classes override this method to persist their object.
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
            // Begin and End bracket the whole write; the finally block makes sure End runs even if
            // a step throws.
            BeginDataSerialization();
            try
            {
                serializeRequiredValues(xtw);
                // Custom data must follow the required values and precede history, matching the
                // order in which the reader consumes them.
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

using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// MembersList REPORT document writer.
    /// </summary>
    public class MembersListDocumentWriter : WidgetDocumentV2Writer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MembersListDocumentWriter" /> class.
        /// </summary>
        /// <param name="ssid">The session id.</param>
        /// <param name="document">The document to serialize.</param>
        public MembersListDocumentWriter(string ssid, MembersListDocument document)
            : base(ssid, document)
        {}

        #region overrides
        /// <summary>
        /// Returns the Members widget instance.
        /// </summary>
        public MembersListDocument MembersWidget
        {
            get { return objectToWrite as MembersListDocument; }
        }

        /// <summary>
        /// Gets the document-specific attributes.
        /// </summary>
        /// <param name="attributes">The attributes collection to be be populated.</param>
        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            // Stored as an integer so MembersListDocumentReader can cast it back to
            // TextSearchType.
            attributes["SearchType"] = ((int)this.MembersWidget.SearchType).ToString();
        }

        /// <summary>
        /// Serializes the custom data.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void SerializeCustomData(System.Xml.XmlTextWriter writer)
        {}
        #endregion
    }
}

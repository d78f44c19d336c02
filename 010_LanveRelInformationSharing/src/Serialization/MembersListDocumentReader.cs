using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Members list REPORT document reader class.
    /// </summary>
    public class MembersListDocumentReader : WidgetDocumentV2Reader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MembersListDocumentReader" /> class.             
        /// </summary>
        public MembersListDocumentReader(string ssid, IContext parent)
            :base(ssid, parent)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="MembersListDocumentReader" /> class.
        /// </summary>
        /// <param name="env">The host environment.</param>
        /// <param name="ssid">The session id.</param>
        public MembersListDocumentReader(string ssid, Environment env)
            : base(ssid, env)
        {}
        #region overrides

        /// <summary>
        /// Returns the Members widget instance.
        /// </summary>
        public MembersListDocument MembersWidget
        {
            get { return objectToRead as MembersListDocument; }
        }

        /// <summary>
        /// Sets the document attributes.
        /// </summary>
        /// <param name="atts">The array of attributes.</param>
        /// <param name="doc">The Document.</param>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);
            MembersListDocument membersWidget = (MembersListDocument)doc;
            // SearchType is optional so files written without it keep the document's default.
            if (atts.ContainsKey("SearchType"))
                membersWidget.SearchType = (TextSearchType)int.Parse(atts["SearchType"]);
        }

        /// <summary>
        /// Deserializes the custom nodes.
        /// </summary>
        /// <param name="reader">The custom nodes reader.</param>
        protected override void DeserializeCustomNodes(System.Xml.XmlTextReader reader, ElementDocument document)
        {}
        #endregion
    }
}

using System.Xml;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Base writer of a page (sheet or question): the page element with its attributes and the
    /// subclass's required values, then the history, then the page's elements.
    /// </summary>
    public abstract class PageDocumentWriter : DocumentWriter
    {
        /// <summary>
        /// The collection element that holds the page's elements; PageDocumentReader reads it.
        /// </summary>
        public const string ElementsNode = "Elements";

        protected PageDocumentWriter(string ssid, PageDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            serializeRequiredValues(xtw);
            serializeHistory(xtw);
            serializeChildren(ElementsNode, xtw);
        }
    }
}

using System.Xml;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Base reader of a page (sheet or question). The subclass reads the page element's required
    /// values and creates the page document, then calls ReadElement here to set the document
    /// values and read the history and the elements that PageDocumentWriter wrote.
    /// </summary>
    public abstract class PageDocumentReader : DocumentReader
    {
        protected PageDocumentReader(string ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        protected PageDocumentReader(string ssid, Environment environment)
            : base(ssid, environment, true)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            SetDocumentValues();
            DeserializeHistory(reader);
            DeserializeChildren(PageDocumentWriter.ElementsNode, reader);
        }
    }
}

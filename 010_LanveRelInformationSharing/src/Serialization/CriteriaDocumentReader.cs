/*
 * Reads one Criteria element into a CriteriaDocument under its enclosing criteria group, in the
 * field order CriteriaDocumentWriter writes.
 */
using System;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class CriteriaDocumentReader : DocumentReader
    {
        #region Constructor
        /// <summary>
        /// Defaults to reading the history section as well.
        /// </summary>
        public CriteriaDocumentReader(String ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        public CriteriaDocumentReader(String ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }
        #endregion

        #region Public Methods
        public override void ReadElement(XmlTextReader reader)
        {
            // Any other node, including the Criteria end element, is left alone, so the reader's
            // position does not move.
            if (reader.Name.Equals("Criteria") && reader.NodeType == XmlNodeType.Element)
            {
                DeserializeRequiredValues(reader);

                // The parent is cast with as, so a parent that is not a CriteriaGroupDocument is
                // passed as null.
                ObjectToRead = new CriteriaDocument(parentDocument as CriteriaGroupDocument, (String)values["did"]);

                newDocument = (IDocument)ObjectToRead;
                SetDocumentValues();

                // History follows the required values; after it the reader is moved to the
                // Criteria end element so the final Read steps past it.
                if (this.IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                    ReadTo(reader, "Criteria", XmlNodeType.EndElement);
                }

                reader.Read();
            }

        }
        #endregion
    }
}

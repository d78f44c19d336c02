/*
 * Reads a Parameter element into a ParameterDocument built from the title and did that the base
 * reader collects, attached to the parent when that parent is an IParameterizedDocument. It reads
 * no children and ends by stepping past the closing Parameter tag.
 */
using System;
using System.Xml;


using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Serialization;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;


namespace LanveRel.InformationSharing.Serialization
{
    public class ParamterDocumentReader : DocumentReader
    {
        public ParamterDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        public ParamterDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            if (reader.Name.Equals("Parameter"))
            {
                DeserializeRequiredValues(reader);

                // A parent that is not an IParameterizedDocument gives a null parent here.
                base.ObjectToRead = new ParameterDocument((string)values["title"], (IDocument)(parentDocument as IParameterizedDocument), (string)values["did"]);

                newDocument = (IDocument)ObjectToRead;

                SetDocumentValues();

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);

                    // Only the history branch moves the reader to the closing tag; without
                    // history, the Read below starts from wherever the required values left the
                    // reader.
                    ReadTo(reader, "Parameter", XmlNodeType.EndElement);
                }

                reader.Read();          // after read to is set up to read to the end element of the Parameter tag.  Read needs be called to complete the reading of the container.
            }
        }
    }
}

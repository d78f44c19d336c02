/*
 * Rebuilds an EdgeDocument from an EdgeDocument XML element. DeserializeRequiredValues gathers the
 * base values, the two endpoints and the edge type into the shared values table, and ReadElement
 * then builds the document from those entries. The layout it expects is the one EdgeDocumentWriter
 * produces, with history, when enabled, following the required values.
 */
using System;
using System.Xml;

using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Edges;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;


namespace LanveRel.InformationSharing.Serialization
{
    public class EdgeDocumentReader : DocumentReader
    {
        /// <summary>
        /// Reads history by default.
        /// </summary>
        public EdgeDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, QuestionDocument parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        public EdgeDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, QuestionDocument parentDocument, bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            // Any other element is ignored, and ObjectToRead stays as it was.
            if (reader.Name.Equals("EdgeDocument"))
            {
                // Must run first, because every constructor argument below comes from the values
                // table it fills.
                DeserializeRequiredValues(reader);
                // Locations are written as integers, so "3", for example, parses to 3, narrows to
                // byte 3 and becomes HotSpotLocation 3; the edge type is parsed from its text the
                // same way.
                ObjectToRead = new EdgeDocument(parentDocument as QuestionDocument, new EdgeData((string)values["edge:startdid"], (HotSpotLocation)(byte)int.Parse((string)values["edge:startlocation"]),
                                                             (string)values["edge:enddid"], (HotSpotLocation)(byte)int.Parse((string)values["edge:endlocation"]), int.Parse((string)values["edge:type"])),
                                                 (string)values["did"]);

                // newDocument must be set before SetDocumentValues, which works on it.
                newDocument = (EdgeDocument)ObjectToRead;

                SetDocumentValues();

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                }

                // Reached only after history, if any, so the closing tag is matched after all
                // nested content.
                ReadAfter(reader, "EdgeDocument", XmlNodeType.EndElement);
            }
        }

        /// <summary>
        /// Expects StartPoint, EndPoint and Type in that order after the base values; each is
        /// found by scanning forward until its element.
        /// </summary>
        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            // Base values come before the endpoints in the writer's output, and the scanning below
            // only moves forward, so they are read first.
            base.DeserializeRequiredValues(reader);

            // A document lacking StartPoint leaves the reader at the end of the stream.
            SkipTo(reader, "StartPoint");

            if (reader.Name.Equals("StartPoint") && reader.HasAttributes)
            {
                // Attributes are matched by name, so DID and Location may appear in either order;
                // any other attribute is ignored.
                while (reader.MoveToNextAttribute())
                {
                    if (reader.Name.Equals("DID"))
                    {
                        values.Add("edge:startdid", reader.Value);
                    }

                    if (reader.Name.Equals("Location"))
                    {
                        values.Add("edge:startlocation", reader.Value);
                    }
                }
            }

            // Reading on from the last StartPoint attribute continues with the nodes after that
            // element.
            SkipTo(reader, "EndPoint");

            if (reader.Name.Equals("EndPoint"))
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.Name.Equals("DID"))
                    {
                        values.Add("edge:enddid", reader.Value);
                    }

                    if (reader.Name.Equals("Location"))
                    {
                        values.Add("edge:endlocation", reader.Value);
                    }
                }
            }

            SkipTo(reader, "Type");

            reader.Read(); // move past the element to its value

            // Type is written as an element with text content, so after the Read the reader sits
            // on the text node that holds the number.
            values.Add("edge:type", reader.Value);
        }
    }
}

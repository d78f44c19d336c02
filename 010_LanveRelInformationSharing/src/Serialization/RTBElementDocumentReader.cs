/*
 * Rebuilds an RTBElementDocument from an "RTBElement" XML element. ReadElement first has
 * DeserializeRequiredValues gather the base values, the RTF text and an optional Theme into the
 * shared values table. It then builds the document, bound to a page parent when one was given, and
 * SetDocumentValues copies those values onto it. History is read only when the reader was asked
 * for it, and the reader is then moved past the closing tag.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class RTBElementDocumentReader : ElementDocumentReader
    {
        public RTBElementDocumentReader(string ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument)
        {
        }

        public RTBElementDocumentReader(string ssid, Environment environment, IContext parentDocument,
                                        bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        public RTBElementDocumentReader(string ssid, Environment environment)
            : base(ssid, environment)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            // Elements with any other name are skipped, which leaves objectToRead and newDocument
            // untouched.
            if (reader.Name.Equals("RTBElement"))
            {
                DeserializeRequiredValues(reader);

                RTBElementDocument rtbElementDocument;
                // "did" is put into values by the base DeserializeRequiredValues call; with no
                // parent, the document is bound to the environment instead.
                if (parentDocument == null)
                {
                    rtbElementDocument = new RTBElementDocument(environment, (string) values["did"]);
                }
                else
                {
                    // The parent is cast with as, so a parent that is not a PageDocument reaches
                    // the constructor as null.
                    rtbElementDocument = new RTBElementDocument(parentDocument as PageDocument, (string) values["did"]);
                }

                // objectToRead has to be set before SetDocumentValues, because that method casts
                // it back to RTBElementDocument.
                objectToRead = newDocument = rtbElementDocument;
                SetDocumentValues();
                // Makes this document the theme's host, whichever branch of SetDocumentValues
                // produced the theme.
                rtbElementDocument.Theme.Host = rtbElementDocument;

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                }

                ReadAfter(reader, "RTBElement", XmlNodeType.EndElement);
            }
        }

        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // The RTF element is read as start tag, text and end tag. The first Read lands on the
            // text, whose Value is stored, and the next two step past the text and the end tag
            // onto the next sibling.
            VerifyNode(reader, "RTF");
            reader.Read();
            values.Add("RTF", reader.Value);
            reader.Read();
            reader.Read();

            // Theme is optional here; when it is missing, SetDocumentValues gives the document a
            // new Theme built for it.
            if (reader.Name.Equals("Theme"))
            {
                var newTheme = new Theme(environment, reader);
                values.Add("Theme", newTheme);
            }
        }

        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();

            RTBElementDocument rtbElementDocument = objectToRead as RTBElementDocument;
            // The RTF text is applied through SetElementData rather than through a property
            // setter.
            rtbElementDocument.SetElementData(values["RTF"]);

            if (values.Contains("Theme"))
            {
                rtbElementDocument.Theme = (Theme) values["Theme"];
                rtbElementDocument.Theme.Host = rtbElementDocument;
            }
            else
            {
                rtbElementDocument.Theme = new Theme(rtbElementDocument);
            }
        }
    }
}

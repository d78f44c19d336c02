/*
 * Rebuilds a TextButtonDocument from a "TextButtonDocument" element. DeserializeRequiredValues
 * gathers the base values plus an optional embedded action and an optional Theme. ReadElement then
 * builds the document, reads custom nodes, and lets SetDocumentValues apply the action and the
 * theme. IsInitializing stays true from creation until the reader has moved past the closing tag.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class TextButtonDocumentReader : ElementDocumentReader
    {
        public TextButtonDocumentReader(string ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument)
        {
        }

        public TextButtonDocumentReader(string ssid, Environment environment, IContext parentDocument,
                                        bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        public TextButtonDocumentReader(string ssid, Environment environment)
            : base(ssid, environment)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            // Elements with any other name are skipped, which leaves objectToRead and newDocument
            // untouched.
            if (reader.Name.Equals("TextButtonDocument"))
            {
                DeserializeRequiredValues(reader);

                TextButtonDocument textButtonDocument;
                if (parentDocument == null)
                {
                    textButtonDocument = new TextButtonDocument(environment, (string) values["did"]);
                }
                else
                {
                    // The parent is cast with as, so a parent that is not a PageDocument reaches
                    // the constructor as null.
                    textButtonDocument = new TextButtonDocument(parentDocument as PageDocument, (string) values["did"]);
                }

                textButtonDocument.IsInitializing = true;
                objectToRead = newDocument = textButtonDocument;

                // Custom nodes come after the required values and before history, which is the
                // order TextButtonDocumentWriter writes them.
                DeserializeCustomNodes(reader, textButtonDocument);

                SetDocumentValues();

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                }

                ReadAfter(reader, "TextButtonDocument", XmlNodeType.EndElement);
                textButtonDocument.IsInitializing = false;
            }
        }

        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();
            TextButtonDocument textButtonDocument = objectToRead as TextButtonDocument;

            // The action is applied only when the EmbeddedAction element had content; otherwise
            // the document's Action is not touched.
            if (values.ContainsKey("EmbeddedAction"))
            {
                textButtonDocument.Action = values["EmbeddedAction"] as ActionBase;
            }

            // When no Theme was read, the button gets a new Theme built for it.
            if (values.ContainsKey("Theme"))
            {
                textButtonDocument.Theme = (Theme) values["Theme"];
                textButtonDocument.Theme.Host = textButtonDocument;
            }
            else
            {
                textButtonDocument.Theme = new Theme(textButtonDocument);
            }
        }

        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // The writer always emits EmbeddedAction, and XmlTextWriter writes it as an empty
            // element when there is no action.
            if (reader.Name.Equals("EmbeddedAction"))
            {
                // IsEmptyElement must be captured before Read, because Read moves off the element.
                // For an empty element, the Read simply steps past it and no action is created.
                bool innerXml = !reader.IsEmptyElement;
                reader.Read();
                if (innerXml)
                {
                    //Create action and add into values
                    string actionKey = "EmbeddedAction";
                    // CreateAction reads the action from the current position, and one more Read
                    // then moves on from where it stops, towards Theme.
                    ActionBase actionBase = ActionBase.CreateAction(SSID, environment, reader);

                    values.Add(actionKey, actionBase);
                    reader.Read();
                }
            }

            if (reader.Name.Equals("Theme"))
            {
                var newTheme = new Theme(environment, reader);
                values.Add("Theme", newTheme);
            }
        }
    }
}

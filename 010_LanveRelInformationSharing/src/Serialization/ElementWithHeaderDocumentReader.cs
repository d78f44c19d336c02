/*
 * Extends element reading with three optional parts that follow the base required values in a
 * fixed order: a ShowTitle flag, a widget header and a theme. DeserializeRequiredValues collects
 * them into the values table, and SetDocumentValues later applies them to the new
 * ElementWithHeaderDocument, attaching the theme and header to it and aligning the header's text
 * commands with the theme's widget title font.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public abstract class ElementWithHeaderDocumentReader : ElementDocumentReader
    {
        #region Constructor
        public ElementWithHeaderDocumentReader(String ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true) { }

        public ElementWithHeaderDocumentReader(String ssid, Environment environment, IContext parentDocument, bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy) { }

        public ElementWithHeaderDocumentReader(String ssid, Environment environment) : base(ssid, environment) { }
        #endregion

        #region Protected Methods
        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // The parts are checked in writer order; one found out of this order is not picked up
            // by these checks.
            if (reader.Name.Equals("ShowTitle"))
            {
                reader.Read();
                // Given <ShowTitle>1</ShowTitle>, the first Read lands on the text "1" and stores
                // true; any other text stores false. The two further Reads step onto and then past
                // the end tag.
                this.values.Add("element:showtitle", (reader.Value == "1"));
                reader.Read();
                reader.Read();
            }

            if (reader.Name.Equals("WidgetHeader"))
            {
                ElementHeaderReader wr = new ElementHeaderReader(SSID, environment, this.IsDeserializeHistory);
                // The header reader follows the same DID policy as this reader.
                wr.CreateNewDID = this.CreateNewDID;
                wr.ReadElement(reader);

                this.values.Add("WidgetHeader", wr.ObjectToRead);
            }

            if (reader.Name.Equals("Theme"))
            {
                Theme theme = new Theme(environment, reader);

                this.values.Add("Theme", theme);
            }
        }

        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();

            ElementWithHeaderDocument doc = newDocument as ElementWithHeaderDocument;

            // When no ShowTitle element was read, the title stays hidden.
            bool showTitle = false;
            if (values.ContainsKey("element:showtitle"))
                showTitle = (bool)values["element:showtitle"];

            doc.ShowTitle = showTitle;


            if (values.Contains("Theme"))
            {
                doc.Theme = values["Theme"] as Theme;
                // Host points the theme back at its owning document.
                doc.Theme.Host = doc;
            }

            WidgetHeaderDocument header = null;
            if (values.ContainsKey("WidgetHeader"))
            {
                header = values["WidgetHeader"] as WidgetHeaderDocument;
                header.SetParent(doc);
                //Theme adjustment.
                if (doc.Theme.CanAccess(ThemeFontDefs.WidgetTitle))
                {
                    var themeFontDef = doc.Theme[ThemeFontDefs.WidgetTitle];
                    // The three calls leave exactly one alignment command on, matching the theme;
                    // for a Center title, TextAlignCenter gets true and the other two false.
                    header.UpdateStateCommand("TextAlignLeft", themeFontDef.TextAlign == HorizontalAlignment.Left);
                    header.UpdateStateCommand("TextAlignCenter", themeFontDef.TextAlign == HorizontalAlignment.Center);
                    header.UpdateStateCommand("TextAlignRight", themeFontDef.TextAlign == HorizontalAlignment.Right);
                }
            }            
            doc.Header = header;



            // Registers the header through the environment's RDT once it is attached to the
            // element.
            doc.GetEnvironment().RDT.AddDocument(doc.Header);
        }
        #endregion
    }
}

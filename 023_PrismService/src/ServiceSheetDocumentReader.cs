/*
 * Reads a "Sheet" XML element into a ServiceSheetDocument. ReadElement checks the node name, reads
 * the required attributes and steps to the first child. It then creates the document from the
 * parent PrismDocument and the "did" attribute. Next it reads an optional Theme and an optional
 * ScopeContainer, in that order, before handing the rest to the base reader. The sheet's Loading
 * flag is true for the whole read and is cleared at the end.
 */
using System;
using System.Xml;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using System.IO;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.Tools;
using System.Dynamic;
using LanveRel.IntelliAppServices.Collections;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices.Resources;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Actions;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Service
{
    public class ServiceSheetDocumentReader : SheetDocumentReader
    {
        internal ServiceSheetDocumentReader(string ssid, Runtime.AES.Host.Environment environment,
            Runtime.AES.Documents.IContext parentDocument)
            : base(ssid, environment, parentDocument, false)
        {
            SkipReadBody = true;

        }


        public override void ReadElement(System.Xml.XmlTextReader reader)
        {
            // The node is checked before any document is created, so nothing is built from a
            // non-Sheet element.
            DeserializationException.VerifyNode(reader, "Sheet");

            this.DeserializeRequiredValues(reader);
            // Reading the attributes leaves the reader on the last one; the theme and scope below
            // are the sheet's first child elements.
            reader.MoveToElement();
            reader.Read();

            // The parent context must be a PrismDocument; any other context makes this cast throw
            // InvalidCastException.
            newDocument = _sheet = new ServiceSheetDocument((PrismDocument)this.parentDocument, GetStringValue("did"));
            base.ObjectToRead = (Runtime.AES.Documents.IDocument)_sheet;

            ((PageDocument)_sheet).Loading = true;

            // The Theme element is handed to the Theme constructor along with the reader, but the
            // resulting theme is set back to null at once. A service sheet therefore keeps no
            // theme, and the writer likewise leaves the theme out.
            if (reader.Name.Equals("Theme"))
            {
                _sheet.Theme = new Prism.Runtime.AES.IntelliTheme.Theme(environment, reader, newDocument.DID);
                _sheet.Theme = null;
            }


            // A ScopeContainer element after the optional theme replaces the sheet's scope
            // container. It is only recognized in this position.
            if (IobjectTools.IsAt(reader, typeof(ScopeContainer)))
            {
                _sheet.ScopeContainer = (ScopeContainer)IobjectTools.Create(reader, SSID, new object[] { environment, _sheet });
            }
            // The base reader continues from wherever the theme and scope reads left the reader.
            base.ReadElement(reader);

            ((PageDocument)_sheet).Loading = false;
        }

    }
}

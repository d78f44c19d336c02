/*
 * Creates new sheets inside a PrismDocument as an undoable command. A fresh sheet gets a generated
 * title that is unique among the document's children and goes right after the first selected
 * sheet. A sheet can also be rebuilt from XML through SheetDocumentReader. It pairs with
 * RemoveSheetsCommand, and each of the two names the other's key.
 */
using System;
using System.Windows.Forms;

using System.Xml;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;

using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;

using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class AddSheetCommand : AddDocumentCommand
    {
        public const string Key = "AddSheet";

        public AddSheetCommand(IContext document)
            : base(document)
        {
            // Rejects any other context type, so the Document property's cast is never null for an
            // instance that was constructed.
            if (!(document is PrismDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));

            InsertToOriginalIndex = true;
            ShowHourGlass = true;
            SupportUndo = true;
        }

        public AddSheetCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PrismDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));

            InsertToOriginalIndex = true;
            ShowHourGlass = true;
            SupportUndo = true;
        }

        public PrismDocument Document
        {
            get { return (base.Document as PrismDocument); }
        }

        /// <summary>
        /// Key of the command paired as the reverse of this one; RemoveSheetsCommand names AddSheet
        /// back through AddCommandName.
        /// </summary>
        protected override string RemoveCommandName
        {
            get { return RemoveSheetsCommand.Key; }
        }

        protected override IContext CreateDocument()
        {
            //Creates a new sheet and inserts it after the selected sheet, if any
            if (Document.ContextDocuments.Count > 0)
                _insersionIndex = Document.Children.IndexOf(Document.ContextDocuments[0]) + 1;

            return new SheetDocument(TitleGeneratorFactory.GenerateNewTitle(Document.Children, Prism.Runtime.Common.Resources.UI.DocumentHeirarchy.Sheet), _document);
        }

        protected override IContext CreateDocument(XmlTextReader reader)
        {
            SheetDocumentReader docReader = new SheetDocumentReader(CID, _env, Document, true);

            docReader.ReadElement(reader);
            return docReader.ObjectToRead as IContext;
        }

        public override object Clone()
        {
            // The clone takes only the document; constructor args are not carried over.
            return new AddSheetCommand(_document);
        }

    }
}

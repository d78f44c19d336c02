using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Serialization.CopyData;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using System.IO;
using System.Xml;
using LanveRel.Visualization;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Duplicates a page
    /// </summary>
    [CommandSettings(DuplicatePageCommand.Key, true, true)]
    public class DuplicatePageCommand : DocCommand
    {
        public const string Key = "Page_DuplicatePage";
        private const string _Root = "PageData";

        private PageDocument _newPage;        

        /// <summary>
        /// The context must be a PageDocument. Only sheet and question pages are handled below, and
        /// any other type throws at run time.
        /// </summary>
        public DuplicatePageCommand(IContext document)
            : base(document)
        {
            TypeErrorException.CheckType<PageDocument>(document);
            SupportUndo = false;
            ShowHourGlass = true;
            IsRefreshingWidgets = true;
            GiveContextAfterAddition = true;
        }

        public DuplicatePageCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<PageDocument>(document);
            SupportUndo = false;
            ShowHourGlass = true;
            IsRefreshingWidgets = true;
            GiveContextAfterAddition = true;
        }

        /// <summary>
        /// Creates the copy data of the new page
        /// </summary>
        /// <param name="reader">The reader positioned on the copy data of the original page</param>        
        /// <param name="sourceData">The copy data of the original page</param>
        /// <returns>The copy data for the new page</returns>
        private PageCopyData CreateDestinationPageCopyData(XmlTextReader reader, PageCopyData sourceData)
        {
            PageCopyData data = null;

            // Each helper branches on the concrete page type. The writer, reader, copy data and
            // add command must all match, or the data read back will not line up with the data
            // written.
            if (Document is SheetDocument)
            {
                data = new SheetCopyData(CID, _env, reader);
                ((SheetCopyData)data).IsExecutingOnPaste = false;
            }
            else if (Document is QuestionDocument)
            {
                QuestionCopyData qData = sourceData as QuestionCopyData;

                // The data source of the original question is looked up before its copy data is
                // read.
                InformationSourceManagerDocument.GetManager().GetDataSource(qData.DatasourceDid);                
                data = new QuestionCopyData(CID, _env, reader);
            }
            else
            {
                throw new TypeErrorException("Unknown PageDocument type: " + _document.GetType().ToString());
            }

            return data;
        }

        private PageCopyData GetSourcePageCopyData()
        {
            PageCopyData data = null;

            if (Document is SheetDocument)
            {
                data = new SheetCopyData(_document as SheetDocument);
                ((SheetCopyData)data).IsExecutingOnPaste = false;
            }
            else if (Document is QuestionDocument)
            {
                data = new QuestionCopyData(_document as QuestionDocument);
            }
            else
            {
                throw new TypeErrorException("Unknown PageDocument type: " + _document.GetType().ToString());
            }

            return data;
        }

        private PageDocumentWriter GetPageWriter()
        {
            PageDocumentWriter writer = null;
               
            if (Document is SheetDocument)
            {
                writer = new SheetDocumentWriter(CID, _document as SheetDocument, false);
            }
            else if (Document is QuestionDocument)
            {
                writer = new QuestionDocumentWriter(CID, _document as QuestionDocument, false);
            }
            else
            {
                throw new TypeErrorException("Unknown PageDocument type: " + _document.GetType().ToString());
            }

            //Do not include children
            writer.SerializeChildren = false;

            return writer;
        }

        private PageDocumentReader GetPageReader()
        {
            PageDocumentReader reader = null;

            if (Document is SheetDocument)
            {
                reader = new SheetDocumentReader(CID, (_document as IDocument).Parent as IContext, false);
            }
            else if (Document is QuestionDocument)
            {
                reader = new QuestionDocumentReader(CID, (_document as IDocument).Parent as IContext, false);
            }
            else
            {
                throw new TypeErrorException("Unknown PageDocument type: " + _document.GetType().ToString());
            }

            //Ignore children elements
            reader.ShouldDeserializeChildren = false;
            //The did must be changed on this page
            reader.CreateNewDID = true;

            return reader;
        }

        private AddDocumentCommand GetAddPageCommand()
        {
            AddDocumentCommand command = null;

            if (Document is SheetDocument)
            {
                command = ((_document as IDocument).Parent as PrismDocument).CreateContextCommand("AddSheet") as AddDocumentCommand;
            }
            else if (Document is QuestionDocument)
            {
                command = ((_document as IDocument).Parent as PrismDocument).CreateContextCommand("AddQuestion") as AddDocumentCommand;
            }
            else
            {
                throw new TypeErrorException("Unknown PageDocument type: " + _document.GetType().ToString());
            }

            if (InsertAfterExisting)
            {
                // The new page is placed just after the original. Otherwise the add command uses
                // its own default position.
                command.InsersionIndex = (_document as IDocument).Parent.Children.IndexOf(_document as IDocument) + 1;
            }

            return command;
        }

        private void SetNewPageTitle()
        {
            if (_newPage == null)
            {
                return;
            }

            // The title defaults to "Copy of " plus the original title, and a non-empty NewTitle
            // replaces it. The generator then makes the name unique among the sibling pages. For
            // example, "Copy of Sales" may become a numbered variant if that title is taken.
            string title = "Copy of " + (_document as IDocument).Title;

            if (!string.IsNullOrEmpty(NewTitle))
            {
                title = NewTitle;
            }

            _newPage.Name = _newPage.Title = TitleGeneratorFactory.GenerateNewTitle((_document as IDocument).Parent.Children, title);
        }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether the command should give the context anfter the addition of the new page.
        /// Default behavior is true.
        /// </summary>
        public bool GiveContextAfterAddition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new title of the created page. If this property is
        /// null or empty, the title will be "Copy of " + the original title
        /// </summary>
        public string NewTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a boolean value that determines whether the new page will appear just after
        /// the existing page, or at the end of the item list
        /// </summary>
        public bool InsertAfterExisting
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a boolean value indicating whether the widgets are refreshed
        /// Default value is true
        /// </summary>
        public bool IsRefreshingWidgets
        {
            get;
            set;
        }

        public PageDocument NewDocument
        {
            get { return _newPage; }
        }

        public PageDocument Document
        {
            get { return base.Document as PageDocument; }
        }

        public override void ExecutionBody()
        {
            // The DID of the original page keys the temporary file. The file is removed in the
            // outer finally block, even when a step fails.
            string tempKey = (_document as IDocument).DID;

            // Command updates are suspended during the duplication. They are resumed in the outer
            // finally block.
            _env.CommandManager.BeginUpdate();

            try
            {            
				//-- Serialization & deserialization ---------------------------------------------------------                

                PageCopyData sourceData;

				// Save new items to temporary file - we will work off of this                
				Stream newData = ApplicationInstance.Instance.TemporaryFilesDocument.BeginWrite(tempKey);
                XmlTextWriter writer = new XmlTextWriter(new StreamWriter(newData));

                try
                {
                    // Layout of the temporary file: a PageData root, then the page element, then
                    // the copy data. The reader below depends on this exact order.
                    writer.WriteStartElement(_Root);
                    PageDocumentWriter pageWriter = GetPageWriter();
                    pageWriter.Serialize(writer);                    

                    // Custom metadata mappings are cleared before the copy data is built, so that
                    // stale entries do not leak into it.
                    InformationSourceManagerDocument.GetManager().SCMAP.ClearAllCustomMetadata(CID);
                    sourceData = GetSourcePageCopyData();
                    sourceData.Serialize(CID, writer);

                    writer.WriteEndElement();
                    writer.Flush();
                }
                finally
                {
					// The write is ended before reading starts, so the file is complete when it is
					// read.
					ApplicationInstance.Instance.TemporaryFilesDocument.EndWrite(tempKey);
                }

                newData = ApplicationInstance.Instance.TemporaryFilesDocument.BeginRead(tempKey);
                XmlTextReader reader = new XmlTextReader(newData);

                try
                {                    
                        reader.WhitespaceHandling = WhitespaceHandling.Significant;
                        // Two reads move the reader past the root onto the page element, which
                        // pageReader expects as its start.
                        reader.Read(); //"PageData"
                        reader.Read(); //"Page"

                        //Create the new page
                        PageDocumentReader pageReader = GetPageReader();
                        pageReader.ReadElement(reader);

                        //Update metadata mapper to catch new did
                        InformationSourceManagerDocument.GetManager().SCMAP.ClearAllCustomMetadata(CID);                        

                        _newPage = pageReader.ObjectToRead as PageDocument;

                        // Loading stays true while the copy data is appended. It is set back to
                        // false after the context is cleared.
                        _newPage.Loading = true;

                    //Clear slices, so they do not disturb, because they may contain an insatnce from the clipboard page
                        //(because they contain a tag) Which is not desired behavior
                    if (_newPage is QuestionDocument)
                    {
                        (_newPage as QuestionDocument).Slicers.Clear();
                    }

                    
                        // Append existing data to new page
                        PageCopyData destData = CreateDestinationPageCopyData(reader, sourceData);
                        // The copy data is read from the same reader, right after the page
                        // element, so the page must be read first.
                        _newPage.AppendPageCopyData(destData, false, false);

                        //Changing the did in the context does change the context on the clone, it is necessary to clear it.
                        _newPage.ContextDocuments.Clear();

                        _newPage.Loading = false;
                    
                    //Mark the cloned page as query aid, ideally markup gere must be passed between serialization and deserialization efficiently
                    for (int i = 0; i < destData.Elements.Count; i++)
                    {
                        // Each new element gets the query info of the element it was copied from.
                        // The origin is found through the DID mapping kept in the copy data.
                        QueryTools.UpdateQueryInfo(_env.RDT.FindDocument(destData.GetOriginId((destData.Elements[i] as Document).DID)) as IWidget, destData.Elements[i] as IWidget);
                    }
                    

                        // The title is set after loading, so it replaces the title that was
                        // deserialized from the original.
                        SetNewPageTitle();

                        // And add new to main doc
                        AddDocumentCommand addCommand = GetAddPageCommand();
                        addCommand.GiveContextAfterAddition = GiveContextAfterAddition;
                        // The page only becomes part of the document here. Any failure before this
                        // point leaves the document unchanged.
                        addCommand.Execute(_newPage);
                }
                finally
                {
                    ApplicationInstance.Instance.TemporaryFilesDocument.EndRead(tempKey);
                }
            }
            finally
            {
                ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(tempKey);

                _env.CommandManager.EndUpdate();
            }
        }

        public override object Clone()
        {
            return new DuplicatePageCommand(_document);
        }
    }
}

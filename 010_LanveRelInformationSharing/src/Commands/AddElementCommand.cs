using System;
using System.IO;
using System.Drawing;
using System.Dynamic;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Tools;
using LanveRel.InformationSharing;

namespace LanveRel.InformationSharing.Commands
{
    //---------------------
    // AddElementCommand
    //---------------------
    /// <summary>Will Add an element.</summary>
    [CommandSettings("AddElement", true, true)]
    public class AddElementCommand : AddDocumentCommand
    {
        public const string ElementAdditionTrackingOperationKey = "ElementAddition";

        public const string Key = "AddElement";
        public const string _ElementTypeKey = "ELEMENT";
        public const string _AppTypeKey = "APPRNCE";

        public const string Png_Extension  = "png";          // common extension for a Image file
        public const string Jpg_Extension  = "jpg";          // another common extension for a Image file
        public const string Gif_Extension  = "gif";          // another common extension for a Image file
        public const string Bmp_Extension  = "bmp";          // another common extension for a Image file

        #region Constructors
        /// <summary>
        /// The page must be a PageDocument; any other context throws TypeErrorException before any
        /// setting is made.
        /// </summary>
        public AddElementCommand(IContext document)
            : base(document)
        {
            if (!(document is PageDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
            // Only a SheetDocument page puts a new element back at its original index; other pages
            // leave this false.
            InsertToOriginalIndex = document is SheetDocument;

            ForceContext = true;
            SupportUndo = true;
            this.ShowHourGlass = true;
        }
        /// <summary>
        /// Same checks and settings as the single-argument constructor; args go to the base
        /// command.
        /// </summary>
        public AddElementCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PageDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
            InsertToOriginalIndex = document is SheetDocument;

            ForceContext = true;
            SupportUndo = true;
            this.ShowHourGlass = true;
        }
        #endregion

        private Size _size;
        private Point _location;
        private object _lmntData;
        ElementDocumentHandler _afterCreationHandler;

        public ElementDocumentHandler AfterCreationHandler
        {
            get { return _afterCreationHandler; }
            set { _afterCreationHandler = value; }
        }

        /// <summary>Initial Widget's data</summary>
        public object InitElementData
        {
            get { return _lmntData; }
            set { _lmntData = value; }
        }

        /// <summary>Initial size for new Element Document</summary>
        public Size InitSize
        {
            get { return _size; }
            set { _size = value; }
        }
        /// <summary>Initial location for new Element Document</summary>
        public Point InitLocation
        {
            get { return _location; }
            set { _location = value; }
        }

        private int _appearanceType; 
        /// <summary>Element Appearance type for Hierarchical factory methods</summary>
        public int AppearanceType
        {
            get { return _appearanceType; }
            set { _appearanceType = value; }
        }

        /// <summary>Get: Element Type. set: Nothing</summary>
        public ElementTypes NewElementType
        {
            // Always reports ElementTypes.None, and a set is ignored; the real type is held in
            // _etype.
            get { return ElementTypes.None; }
            set { /* Nothing */ }
        }

        private Type _etype;  // Document Element type.

        /// <summary>Execute the command.</summary>
        /// <param name="etype">Element type</param>
        /// <exception cref="TypeErrorException">Raised if the <paramref name="etype"/> type wrong.</exception>
        public void Execute(Type etype)
        {
            // Only ElementDocument types and their subclasses are accepted, so CreateDocument gets
            // a type the factory can build.
            if (!typeof(ElementDocument).IsAssignableFrom(etype))
                throw TypeErrorException.Generate(etype, typeof(ElementDocument));
            _etype = etype;
            this.Execute();
        }
        /// <summary>Execute the command.</summary>
        /// <param name="manifest">Element manifest</param>
        /// <param name="appearance">Element appearance</param>
        /// <exception cref="PrismNullArgumentException">Raised if the <paramref name="manifest"/> wrong.</exception>
        public void Execute(LmntManifest manifest, int appearance, Point location)
        {
            PrismNullArgumentException.VerifyNotNull(manifest, "manifest");
            _appearanceType = appearance;
            _location = location;
            // The size comes from the manifest entry for the chosen appearance, so the appearance
            // must exist in the manifest.
            _size = manifest[appearance].DefaultSize;
            _etype = manifest.Element;
            this.Execute();
        }
        /// <summary>Execute the command.</summary>
        /// <param name="manifest">Element manifest</param>
        /// <param name="appearance">Element appearance</param>
        /// <exception cref="PrismNullArgumentException">Raised if the <paramref name="manifest"/> wrong.</exception>
        public void Execute(LmntManifest manifest, int appearance)
        {   
            // Point.Empty places the element at 0,0, since CreateDocument always calls
            // SetLocation.
            this.Execute(manifest, appearance, Point.Empty);
        }
        /// <summary>Execute the command.</summary>
        /// <param name="widgetWrap">Element wrap for a new element</param>
        /// <exception cref="PrismNullArgumentException">Raised if the <paramref name="widgetWrap"/> wrong.</exception>
        public void Execute(WidgetRepositoryWrap widgetWrap)
        {
            PrismNullArgumentException.VerifyNotNull(widgetWrap, "widgetWrap");
            ElementDocument lmnt = null;
            try
            {
                // Any failure while building the instance is reported and swallowed; when lmnt
                // stays null nothing is added.
                lmnt = widgetWrap.CreateInstance( _env);
                // An empty InitLocation keeps the location the wrap gave the instance.
                if (!this.InitLocation.IsEmpty)
                    lmnt.SetLocation(this.InitLocation, false);
            }
            catch (Exception e) {  ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Command.AddElement.Execute(widgetWrap)")); }
            if (lmnt!=null)
                base.Execute(lmnt);
        }
        /// <summary>Undo command.</summary>
        public override void Undo()
        {
            // Before undo, the page is put back into its parent's context if it has left it, so
            // the removal acts on the right page.
            ContextDocument root = (ContextDocument)this.Document.Parent;
            var cntxt = root.ContextDocuments;
            if (!cntxt.Contains(this.Document))
            {
                SetChildrenInContextCommand setData = root.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                setData.SetDocumentsIDInContext(new string[] { this.Document.DID });
                setData.Execute();
            }
            base.Undo();
        }
        /// <summary>Redo command.</summary>
        public override void Redo()
        {
            // Same as Undo: the page is made part of the parent's context again before the base
            // redo runs.
            ContextDocument root = (ContextDocument)this.Document.Parent;
            var cntxt = root.ContextDocuments;
            if (!cntxt.Contains(this.Document))
            {
                SetChildrenInContextCommand setData = root.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                setData.SetDocumentsIDInContext(new string[] { this.Document.DID });
                setData.Execute();
            }
            base.Redo();
        }

        /// <summary>Check if files can be added</summary>
        /// <param name="files">files array</param>
        /// <returns>True if files array supported for Add operation</returns>
        public static bool CanAdd(string[] files, PrismEnvironmentType destEnvs)
        {
            // Returns true once a single existing, supported file is found; null or an empty array
            // gives false.
            if (files == null) return false;
            for (int i = 0; i < files.Length; i++)
                if (File.Exists(files[i]) && IsSupportedExtension(files[i], destEnvs)) return true;
            return false;
        }
        private static bool IsSupportedExtension(string fileName, PrismEnvironmentType destEnvs)
        {
            if (fileName == null) return false;
            string ext = Path.GetExtension(fileName).ToLower();
            if (ext.StartsWith(".")) ext = ext.Substring(1);

            // Only image files count, and only when the destination is a Presentation environment;
            // ext is worked out but this result does not use it.
            return (IsImageFile(fileName) && (destEnvs == PrismEnvironmentType.Presentation));
        }
        /// <summary>Check if file is image</summary>
        /// <param name="fileName">file name</param>
        /// <returns>True if file is image file</returns>
        public static bool IsImageFile(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLower();
            if (ext.StartsWith(".")) ext = ext.Substring(1);
            // The extension is lowercased and its dot removed, so "Photo.JPG" matches "jpg".
            return ((ext.Equals(AddElementCommand.Jpg_Extension)) ||
                    (ext.Equals(AddElementCommand.Png_Extension)) ||
                    (ext.Equals(AddElementCommand.Gif_Extension)) ||
                    (ext.Equals(AddElementCommand.Bmp_Extension)));
        }
        /// <summary>Add Image document/s for Enviroment by selected file names</summary>
        /// <param name="env">Enviroment document for Add Image</param>
        /// <param name="files">selected file names</param>
        public static void Add(Prism.Runtime.AES.Host.Environment env, string[] files, Point location, Canvas canvas, PageDocument pDoc)
        {
            if (files == null || env == null) return;
            // Each file index shifts the drop point by 20 pixels on both axes, so files 0, 1 and 2
            // land at +0, +20 and +40. Skipped files still use up their index.
            int deltaLoc = 20;
            for (int i = 0; i < files.Length; i++)
                if (File.Exists(files[i]) && AddElementCommand.IsImageFile(files[i]))
                {
                    ImageDocument.Add(files[i], new Point(location.X + deltaLoc * i, location.Y + deltaLoc * i), canvas, pDoc);
                }
        }

        /// <summary>Deserialize the command specific arguments.</summary>
        /// <param name="cmdata">The command parameters dictionary.</param>
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            base.DeserializeCommandData(cmdata);
            // The type is read back through the manifest lookup, while SerializeCommandData writes
            // _etype.ToString(), so both must agree on that string.
            _etype = HierarchyFactory.GetManifest(cmdata["type"]).Element;
            // A missing or non-numeric appearance entry throws here.
            _appearanceType = Int32.Parse(cmdata[_AppTypeKey]); 
        }
        /// <summary>Serialize the command specific arguments.</summary>
        /// <param name="cmdata">The command parameters dictionary.</param>
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            base.SerializeCommandData(cmdata);
            cmdata.Add("type", _etype.ToString());
            cmdata.Add(_AppTypeKey, _appearanceType.ToString());
        }

        /// <summary>Gets the page document the command works on.</summary>
        public PageDocument Document
        {
            get
            {
                return base.Document as PageDocument;
            }
        }

        protected override void PerformPostCreationProcess(IContext document)
        {
            base.PerformPostCreationProcess(document);
            // A type already set by Execute is kept; only a command without one takes it from the
            // created document.
            if (document != null && _etype == null)
                _etype = document.GetType();
        }

        /// <summary>Gets or sets the new document.</summary>
        public override IContext NewDocument
        {
            get
            {
                return base.NewDocument;
            }
            set
            {
                base.NewDocument = value;
                // Setting a new document always resets _etype to that document's runtime type.
                _etype = NewDocument.GetType();
            }
        }
        // used in base class Execute (as outer cmd to undo - Add)
        protected override string RemoveCommandName
        {
            get
            {
                // The base Execute uses this name to build the inverse command for undo.
                return RemoveElementsCommand.Key;
            }
        }


        /// <summary>Creates the document.</summary>
        /// <returns>A new document containing the object based on the Command properties</returns>
        protected override IContext CreateDocument()
        {
            // The document ID is recorded straight away so that later undo and redo can find the
            // new element.
            ElementDocument lmnt = HierarchyFactory.CreateElement(Document, _etype, this.AppearanceType);
            this._newDocumentId = lmnt.DID;
            lmnt.SetLocation(this._location, false);
            // An empty size keeps the size the factory gave the element.
            if(!_size.Equals(Size.Empty))   
                lmnt.SetSize(this._size, false);
            if (this._lmntData != null)
                lmnt.SetElementData(_lmntData);
            // The handler runs after location, size and data are set, so it sees the element in
            // its final state.
            if (this.AfterCreationHandler != null)
                AfterCreationHandler(lmnt);
            // The tracking call needs lmnt.Parent.Parent, so the element must sit two levels below
            // a document that has a Title.
            OxygenTracking.Instance.WriteTrack("psm_widget", "bis_newwdgt", new obj().Set("psm", lmnt.Parent.Parent.Title).Set("widget", HierarchyFactory.GetManifest(lmnt.GetType()).XmlRoot));
            return lmnt;
        }
        /// <summary>Creates the document from the reader.</summary>
        /// <returns>A new document containing the object based on the xml document from the given XmlReader</returns>
        protected override IContext CreateDocument(System.Xml.XmlTextReader reader)
        {
            DocumentReader lmntReader = HierarchyFactory.GetReader(this.CID, reader.Name, null, Document, SerializationMethod.Normal, true);
            lmntReader.ReadElement(reader);
            return lmntReader.ObjectToRead as IContext;
        }

        /// <summary>Clone the command object</summary>
        /// <returns>A new object in the same type of the command with the same properties</returns>
        public override object Clone()
        {
            // The clone keeps only the document; the type, size, location, data and handler are
            // not copied.
            return new AddElementCommand(_document);
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.Base.Online;
using Prism.Runtime.AES;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Used to wrap an existing widget document, or a widget repository file,
    /// and allows the creation of instances and caching of it's core properties.
    /// </summary>
    public class WidgetRepositoryWrap : IModifiable
    {
        #region Private fields

        private string _caption;
        private string _did;
        private long _lastModified;
        private Size _size;
        private int _appearance;
        private string _type;
        private string _datasourceId;
        private bool? _isWidget;

        private ElementDocument _edoc;
        private IFile _file;

        private MemoryStream _dataStream;

        #endregion

        public const string AppearanceTypePropertyName = "App";
        public const string SizePropertyName = "Size";
        public const string WidgetTypePropertyName = "WTP";

        /// <summary>
        /// Widget object properties names, which are used to in a request to repository
        /// </summary>
        public static readonly string[] SiblingsPropertyNames = new string[] { "ObjectType", "DataSourceDID" };

        /// <summary>
        /// Similar to SiblingsPropertyNames, with the addition of Caption
        /// </summary>
        public static readonly string[] ExactMatchPropertyNames = new string[] { "ObjectType", "DataSourceDID", "ObjectCaption" };

        /// <summary>
        /// This type name is the ObjectType value that IsValid and the repository queries match
        /// against.
        /// </summary>
        internal static readonly string TypeValue = typeof(WidgetRepositoryWrap).ToString();

        /// <summary>
        /// Registering the reader and writer here means the local repository can read and write
        /// wraps once this type is first touched.
        /// </summary>
        static WidgetRepositoryWrap()
        {
            //register read/write handlers of local repository.
            RepositoryDocument.GetInstance().RegisterType(typeof(WidgetRepositoryWrap),
                new WidgetRepositoryWrapReader(), new WidgetRepositoryWrapWriter());
        }

        #region .ctors.

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetRepositoryWrap"/> class from specified <see cref="IFile"/> object.
        /// </summary>
        /// <param name="file">Object reference, on which build new WidgetRepositoryWrap object.</param>
        public WidgetRepositoryWrap(IFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            // The ArgumentException arguments are message then parameter name, so the file name
            // becomes the message.
            if (!IsValid(file))
                throw new ArgumentException(file.Name, " is not a Widget file");

            _file = file;
            _did = RepositoryDocument.GetObjectKey(file);
            _lastModified = RepositoryDocument.GetObjectModificationTime(file);
            _caption = RepositoryDocument.GetObjectCaption(file);

            // The size property is stored as "width;height", e.g. "300;200" gives Size(300, 200);
            // a missing part or non-integer text throws.
            _type = file.Properties[WidgetTypePropertyName].Value;
            _datasourceId = MetadataCache.GetObjectDataSource(file);
            _appearance = int.Parse(file.Properties[AppearanceTypePropertyName].Value);

            var splittedSize = file.Properties[SizePropertyName].Value.Split(';');
            _size = new Size(int.Parse(splittedSize[0]), int.Parse(splittedSize[1]));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetRepositoryWrap"/> class from specified the document reference.
        /// </summary>
        /// <param name="edoc">Document reference, on which build new WidgetRepositoryWrap object.</param>
        public WidgetRepositoryWrap(ElementDocument edoc)
        {
            PrismNullArgumentException.VerifyNotNull(edoc, "edoc");
            _edoc = edoc;

            _did = edoc.DID;
            _caption = edoc.Title;
            _lastModified = edoc.LastModified;
            _size = edoc.Size;
            _type = edoc.GetType().ToString();
            _appearance = edoc.AppearanceType;

            if (edoc is IWidget)
                _datasourceId = (edoc as IWidget).DataSourceDID;

            // Data source id is normalised to empty so HasDataosurce and repository queries never
            // see null.
            if (_datasourceId == null)
                _datasourceId = string.Empty;
        }
        #endregion

        /// <summary>
        /// Attempts to get a repsitory file object, that has the same file name as the character caption of current wrapped widget
        /// The two are supposed to always have the same value in this case.
        /// </summary>
        /// <returns>Repository file, or null if no matching file was found.</returns>
        public IFile TryGetRepositoryFileByCaption()
        {
            // Values line up by index with ExactMatchPropertyNames: type, data source, caption;
            // only the first match is returned.
            var files = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Local,
                WidgetRepositoryWrap.ExactMatchPropertyNames, new string[] { WidgetRepositoryWrap.TypeValue, DatasourceId, Caption });

            if (files.Count > 0)
                return files[0];

            return null;
        }

        /// <summary>
        /// Gets the file, if the wraps is using a repository file as a backing object, this property returns value and not empty.
        /// </summary>
        /// <value>The file.</value>
        public IFile File
        {
            get
            {
                // Only wraps built from a file have one; document-backed wraps throw here.
                if (_file == null)
                    throw new NotImplementedException();
                return _file;
            }
        }

        /// <summary>
        /// Gets the document, if the wrapped is using an instance as a backing object, this property returns an instance
        /// otherwise it's empty.
        /// </summary>
        /// <value>The document.</value>
        public ElementDocument Document
        {
            get
            {
                if (_edoc == null)
                    throw new NotImplementedException();
                return _edoc;
            }
        }

        #region Public Members

        /// <summary>
        /// Gets a preffered size for the widget.
        /// </summary>
        public Size Size { get { return _size; } }

        /// <summary>
        /// Gets a numerical value representing a distinct list of possible rendering forms.
        /// This number is a flag enumeration, see <see cref="RenderKinds"/> for details.
        /// </summary>
        public int Appearance { get { return _appearance; } }

        /// <summary>
        /// Gets the full name of the type, that can be used to create an instance            
        /// </summary>
        public string Type { get { return _type; } }

        /// <summary>
        /// Indicates whether the current type object is a widget (as opposite to a page, or non IWidget based type)
        /// </summary>
        public bool IsWidget
        {
            get
            {
                // Computed once from the manifest of the stored type name and cached for later
                // calls.
                if (!_isWidget.HasValue)
                    _isWidget = typeof(IWidget).IsAssignableFrom(HierarchyFactory.GetManifest(_type).Element);

                return _isWidget.Value;
            }
        }

        /// <summary>
        /// Gets the data source id on which the wrapped widget is based.
        /// </summary>
        public string DatasourceId { get { return _datasourceId; } }

        /// <summary>
        /// Indicates whether the current type object is based on a Data source or not.
        /// </summary>
        public bool HasDataosurce { get { return !string.IsNullOrEmpty(_datasourceId); } }

        #endregion

        /// <summary>
        /// Creates an object clone, of the same type.
        /// </summary>
        public WidgetRepositoryWrap Clone()
        {
            // A clone rereads its backing object, then keeps this wrap's edited caption and
            // timestamp.
            WidgetRepositoryWrap clone = null;

            if (_edoc != null)
                clone = new WidgetRepositoryWrap(_edoc);
            else if (_file != null)
                clone = new WidgetRepositoryWrap(_file);
            else
                throw new NotImplementedException();

            clone._lastModified = _lastModified;
            clone._caption = _caption;
            return clone;
        }

        /// <summary>
        /// Copies the current object to the local repository (as a widget!)
        /// </summary>
        public bool WriteToLocalRepsitory()
        {
            try
            {
                // A file-backed wrap is buffered into memory first, because Write replays it from
                // _dataStream while the repository writes the new file.
                if (_edoc == null && _file != null)
                {
                    _dataStream = new MemoryStream();
                    Stream min = null;
                    try
                    {
                        min = _file.BeginRead();
                        AppTools.Copy(min, _dataStream);
                    }
                    catch (Exception ex)
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "WidgetRepositoryWrap.WriteToLocalRepository.CopyFromFile"));
                        return false;
                    }
                    finally { if (min != null)_file.EndRead(min); }
                }

                IFile dForgo = TryGetRepositoryFileByCaption();
                if (dForgo != null)
                {
                    // Another object with the same caption and data source is replaced only after
                    // the user confirms; a file with the same key is simply overwritten.
                    if (RepositoryDocument.GetObjectKey(dForgo).Equals(ObjectKey) == false)
                    {
                        if (RepositoryUI.ConfirmReplace(Prism.Runtime.AES.ApplicationInstance.Instance.ActiveEnvironment, Caption) == false)
                        {
                            return false;
                        }
                        else
                            RepositoryDocument.GetInstance().RemoveWithoutPrompt(dForgo);
                    }
                }

                // Write is reached through the registered WidgetRepositoryWrapWriter, so
                // _dataStream must still be open at this point.
                RepositoryDocument.GetInstance().WriteToRepository(RepositoryTypes.Local, null, this);
            }
            finally { if (_dataStream != null) { _dataStream.Dispose(); _dataStream = null; } }
            return true;
        }

        /// <summary>
        /// Serializes the current object to the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            if (_edoc != null)
            {
                // A throwaway session id scopes the map for this one serialization and is always
                // released in finally.
                var datasource = Guid.NewGuid().ToString();

                var map = InformationSourceManagerDocument.GetManager().SCMAP;
                map.Begin(datasource);
                try
                {
                    HierarchyFactory.GetWriter(datasource, _edoc, SerializationMethod.Full, false, false).Serialize(writer);
                }
                finally { map.End(datasource); }
            }
            else if (_dataStream != null)
            {
                // The buffer was left at its end by the copy, so it is rewound before reading.
                _dataStream.Position = 0;

                using (var reader = new XmlTextReader(_dataStream))
                {
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                    // Read moves to the root node so WriteNode copies the whole element with its
                    // children.
                    reader.Read();
                    writer.WriteNode(reader, true);
                }
            }
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Creates an instance of the specified object, using a file object as a base
        /// </summary>
        /// <param name="env">A reference to the host environment to use for object creation.</param>
        public ElementDocument CreateInstance(Environment env)
        {
            if (_file == null)
                throw new NotImplementedException();

            var oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Serialization culture is forced while reading so numbers and dates parse the same on
            // every machine; the old culture is restored in finally.
            System.Threading.Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
            var ssid = Guid.NewGuid().ToString();

            var map = InformationSourceManagerDocument.GetManager().SCMAP;
            map.Begin(ssid);
            Stream min = null; XmlTextReader reader = null;

            ElementDocument edoc = null;
            try
            {
                min = _file.BeginRead();
                reader = new XmlTextReader(min) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.Significant };
                reader.Read();

                var reader2 = HierarchyFactory.GetReader(ssid, reader.Name, null, env, SerializationMethod.Full);
                {
                    // A new DID is generated so the created instance does not share its identity
                    // with the stored widget.
                    reader2.CreateNewDID = true;
                    reader2.ReadElement(reader);

                    edoc = reader2.ObjectToRead as ElementDocument;
                }

                // The repository's timestamp and caption override what was read from the file.
                edoc.LastModified = this.LastModified;
                edoc.Title = this.Caption;
            }
            finally
            {
                map.End(ssid);
                if (reader != null) reader.Close();
                _file.EndRead(min);

                System.Threading.Thread.CurrentThread.CurrentCulture = oldCulture;
            }

            return edoc;
        }
        /// <summary>
        /// Determines whether the specified file is a valid widget wraper file.
        /// </summary>
        /// <param name="file">The file to test.</param>
        public static bool IsValid(IFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");

            // A file needs both the wrap ObjectType and the widget type property to count as a
            // widget file.
            return RepositoryDocument.GetObjectType(file) == TypeValue && file.Properties.Contains(WidgetTypePropertyName);
        }

        #region IModifiable Members

        /// <summary>
        /// Gets or sets the last modified date.
        /// </summary>
        /// <value>The last modified date.</value>
        public long LastModified
        {
            get { return _lastModified; }
            set { _lastModified = value; }
        }

        /// <summary>
        /// Gets the object key which is the wrapped object's DID
        /// </summary>
        public string ObjectKey
        {
            get { return _did; }
        }

        /// <summary>
        /// Gets or sets the caption of the wrapped object.
        /// this is the only modifiable property of the current object
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        #endregion
    }
}

/*
 * Exercises the repository services through a small desktop host. The static constructor moves the
 * local repository folder to a fresh temporary path and registers the assemblies. Each test
 * instance starts a HostApp and takes the RepositoryDocument singleton, and Dispose removes every
 * object keyed through NewKey and then closes the host. Note objects go through NoteReader and
 * NoteWriter: the XML body carries the text and a file property carries the colour, so both
 * reading and property queries can be checked. Messages sent through the host's Messenger, project
 * storage in an .ism file and environment settings are covered through the same singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Xml;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using LanveRel.RepositoryServices.FixedSerialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.RepositoryServices.Tests
{
    // ---- a host application as 003/004/016 declare it ----

    [ApplicationInstanceHostType(HostApplicationType.Desktop)]
    public class HostApp : ApplicationInstance
    {
        /// <summary>
        /// The settings manager is switched off right after the base constructor runs, on the
        /// current thread with a plain SynchronizationContext.
        /// </summary>
        public HostApp() : base(new SynchronizationContext(), Thread.CurrentThread) { SettingsManager.Enabled = false; }
        /// <summary>
        /// The host never creates an environment, so the tests run without any active environment.
        /// </summary>
        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType) { return null; }
        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            // Every document is reported as Authoring, with a default right and no owner.
            documentRight = default(DocumentRight); documentOwner = null; return PrismEnvironmentType.Authoring;
        }
        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return false; }
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return null; }
    }

    // A host whose application type switches the repository on through the attribute.
    [RepositoryType(IsEnabled = true)]
    public class EnabledHostApp : HostApp { }

    // The DataView batch messages (010 declares them) and one settings type.
    [PrimaryPackage, Name("RepositoryServices.Tests"), Version("1.0")]
    [MessageType(typeof(DataViewBeginUpdate)), MessageType(typeof(DataViewEndUpdate))]
    [DeclareEnvSettings(typeof(GridSettings), PrismEnvironmentType.All)]
    public class HostPackage : Package { }

    /// <summary>
    /// Count is static, so it is never reset and it adds up executions across every test and
    /// instance. That is why callers compare it with a value read beforehand.
    /// </summary>
    [CommandSettings("DataView.BeginUpdate")]
    public class DataViewBeginUpdate : Message
    {
        public static int Count;
        /// <summary>
        /// The parameterless constructor passes a null messenger to the base class.
        /// </summary>
        public DataViewBeginUpdate() : base(null) { }
        public DataViewBeginUpdate(Messenger messenger) : base(messenger) { }
        public override void ExecutionBody() { Count++; }
    }

    /// <summary>
    /// Declared so that an end-of-batch message is registered; its body does nothing.
    /// </summary>
    [CommandSettings("DataView.EndUpdate")]
    public class DataViewEndUpdate : Message
    {
        public DataViewEndUpdate() : base(null) { }
        public DataViewEndUpdate(Messenger messenger) : base(messenger) { }
        public override void ExecutionBody() { }
    }

    /// <summary>
    /// A settings group named "GridSettings" whose Size defaults to 7 in every environment type.
    /// </summary>
    public class GridSettings : EnvSettingsBase
    {
        public GridSettings(EnvSettingsManager host, PrismEnvironmentType envType) : base(host, envType, "GridSettings") { }
        [EnvSettingsProperty, Prism.Runtime.AES.Managers.EnvSettings.DefaultValue(7, PrismEnvironmentType.All)]
        public int Size { get; set; }
    }

    // The project document a data-source storage is saved for (031's ISM document).
    [ApplicationDocumentInit("Project", "tests.project")]
    public class ProjectDoc : ApplicationDocument, IShareDocument
    {
        /// <summary>
        /// The document never reports itself as shared; SharedId is a plain settable value.
        /// </summary>
        public ProjectDoc(ApplicationInstance app) : base(app) { }
        public bool IsShared { get { return false; } }
        public string SharedId { get; set; }
    }

    // ---- an object type registered at run time, as 010 registers its documents ----

    public class Note { public string Text; public string Color; }

    /// <summary>
    /// Builds a Note from a repository file. Text comes from the "text" attribute of the root
    /// element, and Color comes from the file's "Color" property, or null when that property is
    /// absent.
    /// </summary>
    public class NoteReader : IRepositoryReader
    {
        public object CreateObject(IFile file, params object[] parameters)
        {
            // BeginRead is paired with EndRead in the finally block, so the stream is handed back
            // even when parsing throws.
            Stream s = file.BeginRead();
            try
            {
                var r = new XmlTextReader(s);
                // MoveToContent skips any declaration and lands on the root element, so
                // GetAttribute reads that element's attributes.
                r.MoveToContent();
                return new Note { Text = r.GetAttribute("text"), Color = file.Properties.Contains("Color") ? file.Properties["Color"].Value : null };
            }
            finally { file.EndRead(s); }
        }
    }

    /// <summary>
    /// Writes only the text into the XML body. The colour goes into the file's properties instead,
    /// where NoteReader reads it back and property queries can match it.
    /// </summary>
    public class NoteWriter : IRepositoryWriter
    {
        public void Write(object o, XmlTextWriter writer)
        {
            writer.WriteStartElement("Note");
            writer.WriteAttributeString("text", ((Note)o).Text);
            writer.WriteEndElement();
        }
        public void CreateObjectProperties(object o, IPropertyDictionary props)
        {
            props.AddNew("Color", ((Note)o).Color);
        }
    }

    public class RepositoryServicesTests : IDisposable
    {
        readonly HostApp _app;
        readonly RepositoryDocument _repo;
        /// <summary>
        /// Holds every key made by NewKey, so that Dispose can delete what each test wrote.
        /// </summary>
        readonly List<string> _keys = new List<string>();

        /// <summary>
        /// Runs once, before the first instance exists. The private static field is replaced by
        /// reflection so that every repository write lands in a unique temporary folder, and the
        /// required assemblies are made available before anything is registered.
        /// </summary>
        static RepositoryServicesTests()
        {
            // Keep the local repository (AppStatics.RepositoryFolder) under a temporary folder.
            typeof(AppStatics).GetField("_repositoryFolder", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Path.Combine(Path.GetTempPath(), "rs_tests_" + Guid.NewGuid().ToString("N")));
            // RepositoryObjects.xml maps calculated members and sets to readers in 031
            // (LanveRel.InformationSourceManager) and types in 005; where those parts are not
            // beside the tests, same-named assemblies with the named reader/writer classes stand in.
            EnsureAssembly("Prism.Libraries.QuestionComposition");
            // Each class name ends in "Reader" or "Writer", which EnsureAssembly uses to pick its
            // base class.
            EnsureAssembly("LanveRel.InformationSourceManager",
                "LanveRel.InformationSourceManager.RepositorySerialization.CalculatedMemberRepositoryReader",
                "LanveRel.InformationSourceManager.RepositorySerialization.CalculatedMemberRepositoryWriter",
                "LanveRel.InformationSourceManager.RepositorySerialization.SetRepositoryReader",
                "LanveRel.InformationSourceManager.RepositorySerialization.SetRepositoryWriter");
            // The test assembly, which declares HostPackage, its messages and GridSettings, is
            // registered together with the services assembly.
            Assemblies.Register(typeof(HostPackage).Assembly);
            Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
        }

        /// <summary>
        /// When an assembly of this name is already known, nothing happens. Otherwise it defines a
        /// run-only dynamic assembly of that name holding empty public classes with the given full
        /// names.
        /// </summary>
        static void EnsureAssembly(string name, params string[] types)
        {
            Assembly found;
            if (Assemblies.TryGet(name, out found))
                return;
            var asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Run);
            var module = asm.DefineDynamicModule(name);
            foreach (string t in types)
                module.DefineType(t, TypeAttributes.Public, t.EndsWith("Reader") ? typeof(EnvSettingsReader) : typeof(EnvSettingsWriter)).CreateType();
        }

        /// <summary>
        /// The RepositoryDocument singleton outlives each test instance, and RegisterType refuses a
        /// type already registered, so Note is registered only when it is not yet supported.
        /// </summary>
        public RepositoryServicesTests()
        {
            _app = new HostApp();
            _app.Init();
            _repo = RepositoryDocument.GetInstance();
            if (!_repo.SupportType(typeof(Note).ToString()))
                _repo.RegisterType(typeof(Note), new NoteReader(), new NoteWriter());
        }

        public void Dispose()
        {
            // Keys that a test has already removed give null and are skipped.
            foreach (string key in _keys)
            {
                IFile f = _repo.GetObject(key);
                if (f != null) _repo.RemoveWithoutPrompt(f);
            }
            _app.InvokeApplicationClosed();
        }

        /// <summary>
        /// Each key is "T" followed by 32 hex digits, and it is recorded for cleanup at the moment
        /// it is made.
        /// </summary>
        string NewKey() { string k = "T" + Guid.NewGuid().ToString("N"); _keys.Add(k); return k; }

        [Fact]
        public void Package_registers_the_document_the_type_map_and_the_messages()
        {
            // Loading the package must enable the singleton and map the settings manager,
            // calculated-member and set types.
            Assert.True(_repo.IsEnabled);
            Assert.Same(_repo, RepositoryDocument.TryGetInstance());
            Assert.True(_repo.SupportType("Prism.Runtime.AES.Managers.EnvSettings.EnvSettingsManager"));
            Assert.True(_repo.SupportType("Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember"));
            Assert.True(_repo.SupportType("Prism.Libraries.QuestionComposition.Data.Sets.Set"));
            Assert.False(_repo.SupportType("No.Such.Type"));
            // A missing key yields a one-element array holding null for the plain read, and null
            // for the wrapped read.
            Assert.Equal(new object[] { null }, _app.Messenger.ExecuteMessage(ReadSystemObjectMessage.Key, "missing-key"));
            Assert.Null(_app.Messenger.ExecuteMessage(ReadWrappedSystemObjectMessage.Key, "missing-key", null));
        }

        [Fact]
        public void RegisterType_by_class_names_refuses_a_registered_type()
        {
            Assert.True(_repo.SupportType(typeof(Note).ToString()));
            Assert.Throws<ArgumentException>(() => _repo.RegisterType(typeof(Note), typeof(NoteReader).FullName, typeof(NoteWriter).FullName));
        }

        [Fact]
        public void Written_object_is_announced_found_and_read_back()
        {
            var added = new List<string>();
            _repo.ObjectAdded += (s, e) => added.Add(RepositoryDocument.GetObjectKey(e.File));
            string key = NewKey();
            // A write to the local repository returns true and raises ObjectAdded before it
            // returns, with the new file's key.
            Assert.True(_repo.WriteToRepository(RepositoryTypes.Local, null, key, "Blue note", new Note { Text = "hello", Color = "blue" }));
            Assert.Contains(key, added);

            IFile file = _repo.GetObject(key);
            Assert.True(_repo.Contains(key));
            Assert.Equal("Blue note", RepositoryDocument.GetObjectCaption(file));
            Assert.Equal(typeof(Note).ToString(), RepositoryDocument.GetObjectType(file));
            // The stored modification time must be positive, so it is set when the object is
            // written.
            Assert.True(RepositoryDocument.GetObjectModificationTime(file) > 0);
            var note = (Note)_repo.ReadFileContent(file);
            Assert.Equal("hello", note.Text);
            Assert.Equal("blue", note.Color);

            // Objects are kept in the local repository, and queries need every property to match.
            Assert.Single(_repo.GetObjects(RepositoryTypes.Objects, new[] { "ObjectKey", "Color" }, new[] { key, "blue" }));
            // The Objects and Local repository types both reach the objects just written, and a
            // wrong colour value makes the whole query fail.
            Assert.False(_repo.HasObjects(RepositoryTypes.Local, new[] { "ObjectKey", "Color" }, new[] { key, "red" }));
            // The server repository is not available through the indexer.
            Assert.Throws<NotImplementedException>(() => _repo[RepositoryTypes.Server]);
        }

        [Fact]
        public void Unknown_types_have_no_writer_or_reader()
        {
            // An object type with no registered writer is refused. A system file, whose content
            // has no registered reader, cannot be read back as an object.
            Assert.Throws<WriterNotFoundException>(() => _repo.WriteToRepository(RepositoryTypes.Local, null, NewKey(), "x", new object()));
            string key = NewKey();
            IFile sys = _repo.WritePrismSystemFile("<a/>", key);
            Assert.Throws<ReaderNotFoundException>(() => _repo.ReadFileContent(sys));
        }

        [Fact]
        public void Write_message_stores_an_object()
        {
            string key = NewKey();
            // The message arguments are, in order, a null, the caption, the object and the key. An
            // empty caption is rejected.
            _app.Messenger.ExecuteMessage(WriteToRepositoryMessage.Key, new object[] { null, "By message", new Note { Text = "m", Color = "green" }, key });
            Assert.Equal("m", ((Note)_repo.ReadFileContent(_repo.GetObject(key))).Text);
            Assert.Throws<ArgumentException>(() => _app.Messenger.ExecuteMessage(WriteToRepositoryMessage.Key, new object[] { null, "", new Note(), key }));
        }

        [Fact]
        public void Write_message_takes_a_repository_type()
        {
            string key = NewKey();
            // A fifth argument chooses the repository type.
            _app.Messenger.ExecuteMessage(WriteToRepositoryMessage.Key, new object[] { null, "Typed", new Note { Text = "t", Color = "red" }, key, RepositoryTypes.Local });
            Assert.Equal("t", ((Note)_repo.ReadFileContent(_repo.GetObject(key))).Text);
        }

        [Fact]
        public void Repository_attribute_set_to_enabled_connects_the_repository()
        {
            var app = new EnabledHostApp();
            // A RepositoryDocument built for a host marked with RepositoryType(IsEnabled = true)
            // is enabled.
            Assert.True(new RepositoryDocument(app).IsEnabled);
            app.InvokeApplicationClosed();
        }

        [Fact]
        public void System_files_are_read_plain_or_wrapped_and_hidden_from_queries()
        {
            string key = NewKey();
            // A system file stores the raw XML under the key. The plain message returns that text
            // as the first element of its result, and queries for objects skip the file.
            IFile file = _repo.WritePrismSystemFile("<Note text='wrapped'/>", key);
            Assert.True(RepositoryDocument.IsSystemFile(file));
            Assert.Contains("wrapped", (string)_app.Messenger.ExecuteMessage(ReadSystemObjectMessage.Key, key)[0]);
            Assert.Empty(_repo.GetObjects(RepositoryTypes.Local, new[] { "ObjectKey" }, new[] { key }));

            // Once the WrappedObjectType property names Note, the wrapped message parses the same
            // content with Note's reader.
            file.Properties.AddNew(RepositoryConstants.PropertyName_WrappedObjectType, typeof(Note).ToString());
            var note = (Note)_app.Messenger.ExecuteMessage(ReadWrappedSystemObjectMessage.Key, key, null)[0];
            Assert.Equal("wrapped", note.Text);

            string other = NewKey();
            // With false, a missing key gives null; with true, the file is created, and later
            // lookups of either kind return that same instance.
            Assert.Null(_repo.GetPrismSystemFile(other, false));
            Assert.NotNull(_repo.GetPrismSystemFile(other, true));
            Assert.Same(_repo.GetObject(other), _repo.GetPrismSystemFile(other, false));
        }

        [Fact]
        public void Removal_raises_the_event_and_forgets_the_object()
        {
            string a = NewKey(), b = NewKey();
            _repo.WriteToRepository(RepositoryTypes.Local, null, a, "a", new Note { Text = "a", Color = "c" });
            _repo.WriteToRepository(RepositoryTypes.Local, null, b, "b", new Note { Text = "b", Color = "c" });
            var removed = new List<string>();
            _repo.ObjectRemoved += (s, e) => removed.Add(e.File.Caption);

            // Both removal paths are used; either one must raise ObjectRemoved and make GetObject
            // return null.
            _repo.RemoveWithoutPrompt(_repo.GetObject(a));
            // Without an active environment there is no prompt, so removal goes ahead.
            _repo.Remove(new List<IFile> { _repo.GetObject(b) }, false);
            Assert.Null(_repo.GetObject(a));
            Assert.Null(_repo.GetObject(b));
            Assert.Equal(2, removed.Count);
            // Confirmation with a positive count answers true, while an empty list answers false.
            Assert.True(RepositoryUI.ConfirmRemoval(null, 3));
            Assert.False(RepositoryUI.ConfirmRemoval(null, new IFile[0]));
            // The double negative asserts that ConfirmReplace answers true when it is given a null
            // file.
            Assert.False(RepositoryUI.ConfirmReplace(null, (IFile)null) == false);
        }

        [Fact]
        public void Batch_update_tells_the_data_view_once_and_saves_at_the_end()
        {
            int before = DataViewBeginUpdate.Count;
            _repo.BeginUpdate();
            string key = NewKey();
            // A system file created inside the batch must exist after EndUpdate, and the begin
            // message must run exactly once for the whole batch.
            _repo.GetPrismSystemFile(key, true);
            _repo.EndUpdate();
            Assert.Equal(before + 1, DataViewBeginUpdate.Count);
            Assert.NotNull(_repo.GetObject(key));
        }

        [Fact]
        public void Files_sort_by_caption_and_give_their_captions()
        {
            string a = NewKey(), b = NewKey();
            _repo.WriteToRepository(RepositoryTypes.Local, null, a, "Zeta", new Note { Text = "z", Color = "s" });
            _repo.WriteToRepository(RepositoryTypes.Local, null, b, "Alpha", new Note { Text = "a", Color = "s" });
            var files = new List<IFile> { _repo.GetObject(a), _repo.GetObject(b) };
            // The list is sorted in place by caption, and GetCaptions returns the captions in list
            // order.
            RepositoryDocument.SortFilesByCaption(files);
            Assert.Equal(new[] { "Alpha", "Zeta" }, RepositoryDocument.GetCaptions(files));
            IFile sys = _repo.GetPrismSystemFile(NewKey(), true);
            // Without its ObjectKey property, a file's key cannot be derived, and GetObjectKey
            // throws.
            sys.Properties.Remove("ObjectKey");
            Assert.Throws<InvalidOperationException>(() => RepositoryDocument.GetObjectKey(sys));
        }

        [Fact]
        public void Project_storage_keeps_objects_and_restores_missing_ones()
        {
            string key = NewKey();
            _repo.WriteToRepository(RepositoryTypes.Local, null, key, "Stored", new Note { Text = "kept", Color = "x" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ism");
            var storage = new AESStorage(new ProjectDoc(_app), path);
            storage.Connect(false);
            // The same AESStorage is passed in both constructor positions. The storage is invalid
            // until WriteIfOutdated has written the given objects.
            var rs = new RepositoryStorage(storage, storage);
            Assert.False(rs.IsValidRepositoryStorage());
            rs.WriteIfOutdated(new[] { _repo.GetObject(key) });
            Assert.True(rs.IsValidRepositoryStorage());
            storage.Disconnect(false, false);

            // The object is removed locally, and then a fresh connection to the saved file reloads
            // it. The assertions after cleanup show that the object comes back with its content
            // and caption.
            _repo.RemoveWithoutPrompt(_repo.GetObject(key));
            var again = new AESStorage(path);
            again.Connect(true);
            new RepositoryStorage(again, again).LoadRepositoryObjects(new RepositoryStorage.RepositoryLoadArgs());
            again.Disconnect(false, false);
            File.Delete(path);

            IFile restored = _repo.GetObject(key);
            Assert.Equal("kept", ((Note)_repo.ReadFileContent(restored)).Text);
            Assert.Equal("Stored", RepositoryDocument.GetObjectCaption(restored));
        }

        [Fact]
        public void Environment_settings_are_stored_in_the_fixed_format_and_applied_on_read()
        {
            var settings = _app.SettingsManager.GetSettings<GridSettings>(PrismEnvironmentType.Authoring, "GridSettings");
            settings.Size = 42;
            string key = NewKey();
            // The settings manager itself is written while Size is 42, and then Size is changed to
            // 1.
            _repo.WriteToRepository(RepositoryTypes.Local, null, key, "Settings", _app.SettingsManager);
            settings.Size = 1;
            // Reading yields no object but applies the stored settings, which sets Size back to 42
            // on the live settings.
            Assert.Null(_repo.ReadFileContent(_repo.GetObject(key)));
            Assert.Equal(42, settings.Size);
            // The settings writer accepts only the settings manager and throws a
            // TypeErrorException for any other object.
            Assert.Throws<Prism.Runtime.Base.Exceptions.TypeErrorException>(() => new EnvSettingsWriter().Write(new object(), new XmlTextWriter(new MemoryStream(), null)));
        }
    }
}

/*
 * Declares a small desktop application on the AES framework: an application, a primary package, a
 * message, a document, commands, a theme definition, settings, a window, a timed action and a
 * prerequisite. The tests then exercise one framework job each through these types. StartApp
 * registers this assembly before constructing and initialising TestApp, so the package manager can
 * find TestPackage and the types its attributes declare. An Authoring environment opened from the
 * app gets a TestWindow and a TestDoc. Commands run on that document are recorded in its history
 * and can be undone and redone. Further tests cover theme and settings persistence, encrypted
 * document storage, timeline scheduling and prerequisite order.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Tools.Prerequisites;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Tests
{
    // ---- a small application built on the framework, as a client part declares it ----

    [ApplicationInstanceHostType(HostApplicationType.Desktop)]
    public class TestApp : ApplicationInstance
    {
        /// <summary>
        /// Runs on a fresh SynchronizationContext and the current thread; settings start disabled
        /// so constructing the app touches no settings file, and the settings test switches them on
        /// itself.
        /// </summary>
        public TestApp() : base(new SynchronizationContext(), Thread.CurrentThread)
        {
            SettingsManager.Enabled = false;
        }
        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            // Environments get TestWindow with WindowLoadBehavior.None.
            return new Environment(SynchronizationContext, Thread.CurrentThread, envType, typeof(TestWindow), WindowLoadBehavior.None, true);
        }
        /// <summary>
        /// Every document is treated as Authoring with the default right and no owner.
        /// </summary>
        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = default(DocumentRight); documentOwner = null; return PrismEnvironmentType.Authoring;
        }
        /// <summary>
        /// Any environment type except Invalid may be created.
        /// </summary>
        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return envType != PrismEnvironmentType.Invalid; }
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return typeof(TestWindow); }
    }


    /// <summary>
    /// These attributes are what the package manager reads: a primary package named Test, the echo
    /// message, TestDoc as a document type and TestSettings for all environment types.
    /// </summary>
    [PrimaryPackage, Name("Test"), Version("1.0")]
    [MessageType(typeof(EchoMessage))]
    [DocumentType(typeof(TestDoc), true)]
    [DeclareEnvSettings(typeof(TestSettings), PrismEnvironmentType.All)]
    public class TestPackage : Package { }

    /// <summary>
    /// Has no Name attribute, and constructing it is expected to throw
    /// PackageRegistrationException.
    /// </summary>
    public class UnnamedPackage : Package { }

    [CommandSettings(Key, true, false, false)]
    public class EchoMessage : Message
    {
        public const string Key = "Test.Echo";
        string _text;
        public EchoMessage() { }
        public EchoMessage(Messenger messenger) : base(messenger) { }
        /// <summary>
        /// Receives the arguments given to ExecuteMessage after the key; args[0] must be a string,
        /// so "hi" runs to a Result of {"HI"}.
        /// </summary>
        protected override void SetData(params object[] args) { _text = (string)args[0]; }
        public override void ExecutionBody() { Result = new object[] { _text.ToUpper() }; }
    }

    public class TestDoc : EnvironmentDocument
    {
        /// <summary>
        /// Registers under the id test.doc, which the tests pass to FindDocument.
        /// </summary>
        public TestDoc(Environment env) : base(env, "test.doc") { }
        public override Version CreationVersion { get { return new Version(1, 0); } }
        public bool Flag;
    }

    [CommandSettings("Test.Toggle", true, true, false)]
    public class ToggleCommand : StateCommand
    {
        /// <summary>
        /// SupportUndo records each execution in the document's history, which the undo test needs.
        /// </summary>
        public ToggleCommand(IContext doc) : base(doc) { SupportUndo = true; }
        public override void ExecutionBody() { ((TestDoc)Document).Flag = State; }
        /// <summary>
        /// The clone keeps both the document and State.
        /// </summary>
        public override object Clone() { return new ToggleCommand(Document) { State = State }; }
    }

    [CommandSettings("Test.CancelOnce", true, true, false)]
    public class CancelOnceCommand : ToggleCommand
    {
        public bool Cancel;
        public CancelOnceCommand(IContext doc) : base(doc) { }
        /// <summary>
        /// Base runs first so its own decision still counts; Cancel then forces false, so
        /// ExecutionBody is skipped and Flag keeps its value.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            if (Cancel) continueExecution = false;
        }
    }

    public class TestTheme : Theme { }

    public class TestThemeDefinition : CustomThemeDefinition
    {
        /// <summary>
        /// Adds a font definition under Caption, the name that SetFontSize and IsOverriden look up.
        /// </summary>
        public TestThemeDefinition(Theme theme) : base(theme, "TestDef")
        {
            Definitions.Add(new ThemeFontDef(theme, "Caption"));
        }
        /// <summary>
        /// Used when reading back; the reader must already sit where the serialized definitions
        /// begin.
        /// </summary>
        public TestThemeDefinition(Theme theme, string name, System.Xml.XmlTextReader reader) : base(theme, name, reader) { }
        public override void UpdateDefinition(System.Drawing.Color origin) { }
    }

    public class TestSettings : EnvSettingsBase
    {
        public TestSettings(EnvSettingsManager host, PrismEnvironmentType envType) : base(host, envType, "TestSettings") { }
        /// <summary>
        /// The default of 7 holds for every environment type and is what GetSettings returns before
        /// anything is saved.
        /// </summary>
        [EnvSettingsProperty, Prism.Runtime.AES.Managers.EnvSettings.DefaultValue(7, PrismEnvironmentType.All)]
        public int Size { get; set; }
    }

    /// <summary>
    /// A window without behaviour: no events, null hosts, and it only keeps the environment given
    /// to LoadWindow so GetEnvironment can return it.
    /// </summary>
    public class TestWindow : IEnvironmentWindow
    {
        Environment _env;
        public event EventHandler Closed { add { } remove { } }
        public event EventHandler Activated { add { } remove { } }
        public bool Focus() { return true; }
        public IContextMenuHost ContextMenuHost { get { return null; } }
        public IViewHandler ViewHandler { get { return null; } }
        public ITaskpane Taskpane { get { return null; } }
        public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e) { }
        public void UpdateTitle(EnvironmentDocument attachedDoc) { }
        public void LoadWindow(Environment environment, WindowLoadBehavior loadBehavior) { _env = environment; }
        public Environment GetEnvironment() { return _env; }
        public void RegisterSubWindow(object window) { }
        public void UnregisterSubWindow(int hashcode) { }
        public bool HasSubWindow(int hashcode) { return false; }
        public void TriggerBeforePopupOpen(object window) { }
        public void TriggerAfterPopupClose(object window) { }
        public void Show() { }
        public void Hide() { }
        public void Close() { }
        public IntPtr Handle { get { return IntPtr.Zero; } }
    }

    public class CountingAction : TimedActionBase
    {
        public int Runs;
        /// <summary>
        /// Passes null to the base as the first argument; CountDown executes at once, and each run
        /// adds one to Runs.
        /// </summary>
        public CountingAction(ScheduleInfoBase schedule) : base(null, schedule) { }
        public override void CountDown() { Execute(); }
        public override Result ExecutionBody() { Runs++; return Result.SUCCESS; }
    }

    public class FailingPrereq : PrereqBase
    {
        public bool Ran;
        public FailingPrereq(string key) : base(key) { }
        /// <summary>
        /// Records that it ran and then fails, so the order in which RunAll stops can be checked.
        /// </summary>
        public override bool Run(Environment env, IPrerequisitesHost host) { Ran = true; return false; }
    }

    // ---- one test per job ----

    public class AESFrameworkTests
    {
        /// <summary>
        /// Registration has to come before construction and Init, or the package manager would not
        /// see this assembly's types.
        /// </summary>
        internal static TestApp StartApp()
        {
            Assemblies.Register(typeof(TestPackage).Assembly);
            var app = new TestApp();
            app.Init();
            return app;
        }

        [Fact]
        public void App_registers_package_and_runs_message_through_messenger()
        {
            var app = StartApp();
            Assert.Contains(app.PackageManager.Manifests, m => m.Name == "Test");
            Assert.Equal(typeof(EchoMessage), app.PackageManager.FindType(typeof(EchoMessage).ToString()));
            // The message result comes back as an object array, and an unknown key throws the
            // Runtime.Base KeyNotFoundException.
            Assert.Equal(new object[] { "HI" }, app.Messenger.ExecuteMessage(EchoMessage.Key, "hi"));
            Assert.Throws<Prism.Runtime.Base.Exceptions.KeyNotFoundException>(() => app.Messenger.ExecuteMessage("Test.Missing"));
        }

        [Fact]
        public void Declarations_without_required_attributes_are_refused()
        {
            Assert.Throws<PackageRegistrationException>(() => new UnnamedPackage());
            // Lacks ApplicationInstanceHostType, and constructing it is expected to throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => new NoHostAppWithoutAttribute());
        }

        [Fact]
        public void Command_line_args_give_file_and_switches()
        {
            // A real temporary file serves as the file argument and is deleted afterwards.
            string file = Path.GetTempFileName();
            var args = ApplicationInstanceCmdArgs.ParseCommandLineArgs(new[] { "/Viewer", file });
            Assert.Equal(file, args.Filename);
            // The switch written as /Viewer is found by Contains("viewer").
            Assert.True(args.Contains("viewer"));
            Assert.True(args.IsViewer);
            File.Delete(file);
        }

        [Fact]
        public void Environment_runs_a_command_on_its_document_and_undoes_it()
        {
            var app = StartApp();
            // Creating the Authoring environment adds it to app.Environments and opens a TestDoc
            // registered as test.doc.
            Environment env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            Assert.Contains(env, app.Environments);
            var doc = env.RDT.FindDocument("test.doc") as TestDoc;
            Assert.NotNull(doc);

            new ToggleCommand(doc) { State = true }.Execute();
            Assert.True(doc.Flag);

            // History is kept per document and found by the document's DID.
            var index = env.HistoryManager.FindHistoryIndex(doc.DID);
            Assert.True(index.HasMoreUndo);
            index.Undo();
            Assert.False(doc.Flag);
            index.Redo();
            Assert.True(doc.Flag);
        }

        [Fact]
        public void Command_cancelled_once_finishes_when_run_again()
        {
            var app = StartApp();
            Environment env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            var doc = (TestDoc)env.RDT.FindDocument("test.doc");
            // Cancel makes the first Execute stop early, leaving Flag false.
            var cmd = new CancelOnceCommand(doc) { State = true, Cancel = true };
            cmd.Execute();
            Assert.False(doc.Flag);

            bool finished = false;
            // Attached only after the cancelled run, so finished can be set only by the second
            // run.
            cmd.OnExecutionFinished += (source, e) => finished = true;
            cmd.Cancel = false;
            cmd.Execute();
            Assert.True(doc.Flag);
            Assert.True(finished);
            Assert.False(cmd.Running);
        }

        [Fact]
        public void Custom_theme_definition_keeps_its_overrides_when_saved_and_read_back()
        {
            var theme = new TestTheme();
            var def = new TestThemeDefinition(theme);
            // Overriding Caption to 12 is what IsOverriden must report after the round trip.
            def.SetFontSize("Caption", 12);

            var text = new StringWriter();
            var writer = new System.Xml.XmlTextWriter(text);
            def.Serialize(writer);
            writer.Flush();

            var reader = new System.Xml.XmlTextReader(new StringReader(text.ToString()));
            // MoveToContent and Read step past the outer element onto its first child, where the
            // reading constructor expects to start.
            reader.MoveToContent();
            reader.Read();
            var back = new TestThemeDefinition(theme, "TestDef", reader);
            Assert.True(back.IsOverriden("Caption"));
            Assert.Equal(12f, ((ThemeFontDef)back.Definitions["Caption"]).FontSize);
        }

        [Fact]
        public void Rename_command_cleans_the_title_and_undoes()
        {
            var app = StartApp();
            Environment env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            var doc = (TestDoc)env.RDT.FindDocument("test.doc");
            doc.Title = "Report";
            var rename = new RenameDocumentCommand(doc);
            // "Plan [v2]" is stored as "Plan (v2)", brackets turned into parentheses, and one Undo
            // restores "Report".
            rename.Execute("Plan [v2]");
            Assert.Equal("Plan (v2)", doc.Title);
            env.HistoryManager.FindHistoryIndex(doc.DID).Undo();
            Assert.Equal("Report", doc.Title);
        }

        [Fact]
        public void Temporary_files_are_removed_when_the_application_closes()
        {
            var app = StartApp();
            // The temporary file exists on disk until the application closes, which deletes it and
            // clears ApplicationInstance.Instance.
            string file = app.TemporaryFilesDocument.GetTempFileName();
            Assert.True(File.Exists(file));
            app.InvokeApplicationClosed();
            Assert.False(File.Exists(file));
            Assert.Null(ApplicationInstance.Instance);
        }

        [Fact]
        public void Keys_are_prefixed_and_unique()
        {
            string a = KeyGen.Instance.GenerateNewGuid("AB"), b = KeyGen.Instance.GenerateNewGuid("AB");
            Assert.StartsWith("AB", a);
            // The two prefix characters count toward the 31, so 29 come from the generator, and
            // two calls give different keys.
            Assert.Equal(31, a.Length);
            Assert.NotEqual(a, b);
        }

        [Fact]
        public void Environment_settings_are_saved_and_read_back()
        {
            var app = StartApp();
            var settings = app.SettingsManager.GetSettings<TestSettings>(PrismEnvironmentType.Authoring, "TestSettings");
            Assert.Equal(7, settings.Size);
            // Saving is enabled only now and goes to a unique temp file; after saving 42, setting
            // 1 and loading again, 42 can only have come from that file.
            app.SettingsManager.Enabled = true;
            app.SettingsManager.SettingsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            settings.Size = 42;
            app.SettingsManager.SaveSettings();
            settings.Size = 1;
            app.SettingsManager.LoadSettings();
            Assert.Equal(42, settings.Size);
            File.Delete(app.SettingsManager.SettingsFile);
        }

        [Fact]
        public void Document_is_stored_encrypted_and_read_back()
        {
            var app = StartApp();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psm");
            var doc = new SharedDoc(app);
            // The new storage is bound to the document, and Disconnect writes it to the file.
            var storage = new AESStorage(doc, file);
            storage.Connect(false);
            var data = new XElement("Data", new XAttribute("secret", "plain-text-value"));
            storage.SetEncrypted(storage.GetFile("doc.xml", true), data);
            storage.Disconnect(false, true);

            // The secret must not appear anywhere in the file's bytes read as UTF-8.
            Assert.DoesNotContain("plain-text-value", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(file)));

            // Reopened from the file alone, the storage still yields the decrypted value and the
            // title "Shared" from SharedDoc's init attribute.
            var again = new AESStorage(file);
            again.Connect(true);
            Assert.Equal("plain-text-value", (string)again.GetEncrypted(again.CFiles["doc.xml"]).Attribute("secret"));
            Assert.Equal("Shared", again.Dead_Title);
            again.Disconnect(false, false);
            File.Delete(file);
        }

        [Fact]
        public void Timeline_fires_due_actions_only()
        {
            var timeline = new Timeline();
            // Both actions use the same interval and last ran a minute ago, so only the Enabled
            // flag decides which one may run.
            var due = new CountingAction(new ScheduleIntervals(0, 0, 0, 1) { Enabled = true }) { LastExecutionTime = DateTime.Now.AddMinutes(-1) };
            var off = new CountingAction(new ScheduleIntervals(0, 0, 0, 1) { Enabled = false }) { LastExecutionTime = DateTime.Now.AddMinutes(-1) };
            timeline.AddAction(due);
            timeline.AddAction(off);
            // let the timeline's dispatcher timer tick for a while
            var frame = new System.Windows.Threading.DispatcherFrame();
            var stop = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(2500) };
            stop.Tick += (s, e) => { stop.Stop(); frame.Continue = false; };
            stop.Start();
            // PushFrame processes dispatcher messages, including the timeline's timer, until the
            // stop timer ends the frame after 2.5 seconds.
            System.Windows.Threading.Dispatcher.PushFrame(frame);
            // Disposing stops further runs before the counts are read.
            timeline.Dispose();
            Assert.True(due.Runs >= 1);
            Assert.Equal(0, off.Runs);
        }

        // A timed action keeps its schedule as attributes: the schedule kind is matched by name
        // when read, and the week days are written by name.
        [Fact]
        public void Timed_action_schedule_is_stored_by_name_and_read_back()
        {
            var days = ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY | ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY;
            // Written with the schedule kind and days stored as attributes.
            XElement weekly = new CountingAction(new ScheduleDayOfWeek(days, 9, 30, 0)).GetXml();
            Assert.Equal("DAYS_OF_WEEK", (string)weekly.Attribute("ScheduleInfoType"));
            Assert.Equal("MONDAY, FRIDAY", (string)weekly.Attribute("ScheduledDays"));

            // Starts with an interval schedule, so LoadXml must replace the schedule type with the
            // one named in the XML.
            var read = new CountingAction(new ScheduleIntervals(0, 0, 0, 1));
            read.LoadXml(weekly);
            Assert.Equal(days, ((ScheduleDayOfWeek)read.ScheduleInfo).Days);

            XElement intervals = new CountingAction(new ScheduleIntervals(0, 0, 0, 1)).GetXml();
            Assert.Equal("INTERVALS", (string)intervals.Attribute("ScheduleInfoType"));
            // Loading into the same instance switches the schedule back to intervals.
            read.LoadXml(intervals);
            Assert.IsType<ScheduleIntervals>(read.ScheduleInfo);
        }

        // An interval of whole days keeps its days when stored and read back.
        [Fact]
        public void Interval_schedule_keeps_its_days_when_read_back()
        {
            // From a last run at 10:00, the restored schedule's next run is two days later at
            // 11:00, so both the days and the hour survive reading back.
            XElement stored = new CountingAction(new ScheduleIntervals(2, 1, 0, 0)).GetXml();
            var read = new CountingAction(new ScheduleIntervals(0, 0, 0, 1));
            read.LoadXml(stored);

            DateTime last = new DateTime(2024, 1, 1, 10, 0, 0);
            Assert.Equal(new DateTime(2024, 1, 3, 11, 0, 0), read.ScheduleInfo.NextExecution(last));
        }

        [Fact]
        public void Prerequisites_stop_at_the_first_failure()
        {
            var prereqs = new Prerequisites();
            var first = new FailingPrereq("a");
            var second = new FailingPrereq("b");
            prereqs.Add(first);
            prereqs.Add(second);
            // RunAll returns false at the first failure and never runs the second prerequisite.
            Assert.False(prereqs.RunAll(null, null));
            Assert.True(first.Ran);
            Assert.False(second.Ran);
            // Keys must be unique, so a second "a" throws KeyAlreadyExistsException.
            Assert.Throws<Prism.Runtime.Base.Exceptions.KeyAlreadyExistsException>(() => prereqs.Add(new FailingPrereq("a")));
        }
    }

    /// <summary>
    /// Has no host type attribute, so its constructor throws before any of these overrides are
    /// reached.
    /// </summary>
    public class NoHostAppWithoutAttribute : ApplicationInstance
    {
        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType) { return null; }
        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = default(DocumentRight); documentOwner = null; return PrismEnvironmentType.Invalid;
        }
        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return false; }
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return null; }
    }

    /// <summary>
    /// Registers SharedDoc under "Shared" and "test.shared"; IsShared is fixed at true.
    /// </summary>
    [ApplicationDocumentInit("Shared", "test.shared")]
    public class SharedDoc : ApplicationDocument, IShareDocument
    {
        public SharedDoc(ApplicationInstance app) : base(app) { }
        public bool IsShared { get { return true; } }
        public string SharedId { get; set; }
    }
}

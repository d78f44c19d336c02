/*
 * Tests of the base runtime services, run in the "Base" xUnit collection so they share one
 * BaseFixture and run one after another rather than in parallel. The fixture sends log files into
 * a fresh temporary folder, which several tests also use for their own files, databases and
 * watched folders, and removes it when the collection ends. Some tests change process-wide static
 * settings (exception handling, current directory) and put them back in finally blocks, because
 * later tests in the same process read them.
 */
using System;
using System.Collections.Generic;
using System.Concurrency;
using System.Data;
using System.Drawing;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Prism;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Logger;
using Prism.Runtime.Base.Logger.DBEntryHandler;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Xunit;
using Logger = Prism.Runtime.Base.Tools.Logger;

namespace PrismRuntimeBaseTests
{
    /// <summary>
    /// Sends the logger to a temporary folder and stops its (foreground) thread at the end.
    /// </summary>
    public class BaseFixture : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form (32 hex digits, no hyphens) gives each run its own folder, so
        /// leftovers from another run cannot show up in tests such as the single-log-file check.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "prism-base-tests-" + Guid.NewGuid().ToString("N"));

        public BaseFixture()
        {
            Directory.CreateDirectory(Folder);
            CommonConstants.IsFileAccessAllowed = false;
            // Set before any test begins the logger, so the log files that
            // ReportedException_IsWrittenToTheLogFile reads are created under this run's folder.
            Logger.LogsFolder = Path.Combine(Folder, "Logs");
        }

        public void Dispose()
        {
            // Done before the delete so the logger is no longer writing into the folder being
            // removed.
            Logger.Enabled = false;
            // An IOException, such as one from a file still held open, leaves the folder in place
            // rather than failing the teardown of the whole collection.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("Base")]
    public class BaseCollection : ICollectionFixture<BaseFixture> { }

    /// <summary>
    /// Minimal XmlAble type for the round-trip test: two attributes and one element, with Touch
    /// exposing RaisePropertyChanged so the test can raise PropertyChanged on demand.
    /// </summary>
    public class Sample : XmlAble
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int Count { get; set; }
        [XmlElement] public string Note { get; set; }
        public void Touch(string property) { RaisePropertyChanged(property); }
    }

    public class Collector : IEventHandler<IEnumerable<EventArgs>>
    {
        public readonly List<EventArgs> Received = new List<EventArgs>();
        /// <summary>
        /// Appends every item of each delivered batch in order, under a lock so batches handed over
        /// from separate threads do not interleave inside the list.
        /// </summary>
        public void HandleEvent(object sender, IEnumerable<EventArgs> e) { lock (Received) Received.AddRange(e); }
    }

    /// <summary>
    /// Raise calls the Raised delegate directly, so it needs a subscriber; in the aggregator test
    /// Observable.FromEvent attaches one before any Raise.
    /// </summary>
    public class Publisher { public event EventHandler Raised; public void Raise(EventArgs e) { Raised(this, e); } }

    [Collection("Base")]
    public class BaseTests
    {
        private readonly BaseFixture _fx;
        public BaseTests(BaseFixture fx) { _fx = fx; }

        [Fact]
        public void RunSafe_SwallowsAndWrapsTheFailure_AndArgumentChecksThrow()
        {
            // VerifyNotNull throws for a null value, and the exception it throws also counts as an
            // ArgumentException for callers catching that.
            var ex = Assert.Throws<PrismNullArgumentException>(() => PrismNullArgumentException.VerifyNotNull(null, "arg"));
            Assert.IsAssignableFrom<ArgumentException>(ex);

            var handler = new ExceptionHandler("Tests.RunSafe", true, false);
            // RunSafe reports the outcome as a bool: true when the action returns, false when it
            // throws, in which case the failure is kept rather than rethrown.
            Assert.True(handler.RunSafe(() => { }));
            Assert.False(handler.RunSafe(() => { throw new InvalidOperationException("bad"); }));
            Assert.True(handler.LastRunFailed);
            // The kept wrap records the handler's name, the full type name and the message of the
            // thrown exception.
            Assert.Equal("Tests.RunSafe", handler.LastExceptionWrap.ExceptionHandler);
            Assert.Equal(typeof(InvalidOperationException).FullName, handler.LastExceptionWrap.ExceptionType);
            Assert.Equal("bad", handler.LastExceptionWrap.ExceptionMessage);

            // With handling switched off RunSafe lets the failure out; Assert.Throws<Exception>
            // requires the thrown type to be exactly Exception, not the InvalidOperationException
            // thrown inside. The flag is static, so finally switches it back for the other tests.
            ExceptionHandler.IsHandlingExceptions = false;
            try
            {
                Assert.Throws<Exception>(() => handler.RunSafe(() => { throw new InvalidOperationException("again"); }));
            }
            finally
            {
                ExceptionHandler.IsHandlingExceptions = true;
            }
        }

        [Fact]
        public void ReportedException_IsWrittenToTheLogFile()
        {
            Logger.Instance.Begin();
            ErrorReporting.ReportException(new PrismExceptionWrap(new Exception("boom"), true, "Tests.Report"));
            // ErrorReporting.Assert returns the condition it was given: false for a failed check,
            // true for a passing one.
            Assert.False(ErrorReporting.Assert(false, "Tests", "Method", "assert text"));
            Assert.True(ErrorReporting.Assert(true, "Tests", "Method", "never"));
            Logger.Instance.End();

            // Single() requires exactly one log file in the folder, so this relies on no other
            // test in the collection producing one under LogsFolder.
            var log = Directory.GetFiles(Logger.LogsFolder, "*." + Logger.LOG_EXTENTION).Select(XDocument.Load).Single();
            // The entry is picked out by its handler attribute, the name given to
            // PrismExceptionWrap above, and its msg attribute holds the exception message.
            var entry = log.Root.Elements("Exception").Single(e => (string)e.Attribute("handler") == "Tests.Report");
            Assert.Equal("boom", (string)entry.Attribute("msg"));
        }

        [Fact]
        public void LogDatabase_EntryIsWrittenAndReadBack()
        {
            string path = Path.Combine(_fx.Folder, "log.vdb4");
            // OpenExisting returns null, not an exception, when no database file exists at the
            // path; the same path is then created.
            Assert.Null(new VistaDBFactory().OpenExisting(path, false));

            FileDB db = new VistaDBFactory().CreateNew(path, false);
            // The using block ends the writer before the reader and the raw connection open the
            // same file.
            using (var writer = new LogEntryAdoWriter(db.ConnectionString, db))
            {
                // The apostrophe in the id value checks that the insert keeps quoted text intact;
                // the raw query below reads it back unchanged.
                writer.InsertEntry(new LogEntries { StartTime = new DateTime(2020, 1, 2), RenneTiaID = "r'1", Details = "first details" });
            }

            // The first inserted entry gets id 1.
            Assert.Equal(1, new LogEntryAdoReader(db.ConnectionString, db).GetLastLogEntryID());
            using (IDbConnection conn = new VistaDBFactory().OpenExisting(path, false).GetAdoConnection())
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // Read through a separate connection so the row check does not depend on the
                // reader class.
                cmd.CommandText = "SELECT \"RenneTiaID\", \"Details\" FROM \"LogEntries\"";
                using (var reader = cmd.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("r'1", reader.GetString(0));
                    Assert.Equal("first details", reader.GetString(1));
                }
            }
        }

        [Fact]
        public void EventAggregator_QueuesUntilAHandlerIsSet_ThenDelivers()
        {
            var publisher = new Publisher();
            var aggregator = new EventAggregator<EventArgs>();
            var done = new ManualResetEvent(false);
            // Events are buffered into lists closed after 50 ms or 2 items, whichever comes first;
            // the two Raise calls fill one list at once. Timer-closed lists can be empty, so done
            // is set only for a non-empty one, and only after OnNext has passed it on. Disposing
            // the subscription detaches it from the publisher.
            using (Observable.FromEvent<EventHandler, EventArgs>(h => new EventHandler(h), h => publisher.Raised += h, h => publisher.Raised -= h)
                .BufferWithTimeOrCount(TimeSpan.FromMilliseconds(50), 2)
                .Subscribe(l => { aggregator.OnNext(l); if (l.Count > 0) done.Set(); }))
            {
                var first = new EventArgs();
                var second = new EventArgs();
                publisher.Raise(first);
                publisher.Raise(second);
                Assert.True(done.WaitOne(5000));
                // No handler is set yet, so the aggregator holds the delivered events as pending.
                Assert.True(aggregator.HasPendingEvents);

                var collector = new Collector();
                // Setting the handler hands over the queued events right away, in arrival order,
                // and empties the queue; the asserts run straight after with no wait.
                aggregator.EventHandler = collector;
                Assert.Equal(new[] { first, second }, collector.Received);
                Assert.False(aggregator.HasPendingEvents);
            }
        }

        [Fact]
        public void XmlAble_RoundTrip_AndUnknownTypeFails()
        {
            var sample = new Sample { Name = "n1", Count = 7, Note = "a note" };
            // Create rebuilds the object from the XML that GetXml produced; the cast checks that a
            // Sample comes back.
            var copy = (Sample)XmlAble.Create(sample.GetXml(), true);
            Assert.Equal("n1", copy.Name);
            Assert.Equal(7, copy.Count);
            Assert.Equal("a note", copy.Note);

            // An element whose type attribute names no loadable type makes Create throw; ThrowsAny
            // accepts any exception type.
            Assert.ThrowsAny<Exception>(() => XmlAble.Create(new XElement("Nope", new XAttribute("type", "No.Such.Type")), true));

            var changed = new List<string>();
            copy.PropertyChanged += (o, e) => changed.Add(e.PropertyName);
            // Touch raises PropertyChanged once with the given name, and the list shows no other
            // property event.
            copy.Touch("Name");
            Assert.Equal(new[] { "Name" }, changed);
        }

        [Fact]
        public void DependencyGraph_TraversalOrder_AndCircularityRejected()
        {
            var a = new DependencyNode("a");
            var b = new DependencyNode("b");
            var c = new DependencyNode("c");
            // Builds the chain a -> b -> c.
            a.AddDependency(b);
            b.AddDependency(c);

            var nestedFirst = new List<object>();
            // NestedNodesFirst visits a node's dependencies before the node itself, so starting
            // from a this gives c, b, a.
            a.Traverse((n, p) => nestedFirst.Add(n.Tag), (n, p) => n.Dependencies, TraversalMode.NestedNodesFirst);
            Assert.Equal(new object[] { "c", "b", "a" }, nestedFirst);

            var currentFirst = new List<object>();
            // CurrentFirst visits the node before its dependencies: a, b, c.
            a.Traverse((n, p) => currentFirst.Add(n.Tag), (n, p) => n.Dependencies, TraversalMode.CurrentFirst);
            Assert.Equal(new object[] { "a", "b", "c" }, currentFirst);

            // FlattenDependencies gives the transitive dependencies of a without a itself; the
            // results are sorted so the check does not depend on their order.
            Assert.Equal(new object[] { "b", "c" }, a.FlattenDependencies().Select(n => n.Tag).OrderBy(t => t));
            // Adding a as a dependency of c would close the loop a -> b -> c -> a, so it is
            // refused.
            Assert.Throws<CircularReferenceException>(() => c.AddDependency(a));
        }

        [Fact]
        public void DynamicObject_JsonRoundTrip_AndFactory()
        {
            dynamic d = JsonExtensions.JsonToDynamic("{\"a\":1,\"b\":{\"c\":\"x\"},\"l\":[1,\"two\"]}");
            // JSON integers come back as long, hence the 1L and the cast.
            Assert.Equal(1L, (long)d.a);
            Assert.Equal("x", (string)d.b.c);
            Assert.Equal(2, ((darray)d.l).Count);
            // A member absent from the JSON reads as null rather than throwing.
            Assert.Null(d.missing);

            // A member assigned after parsing is written out by ToJson like the parsed ones.
            d.added = true;
            dynamic again = JsonExtensions.JsonToDynamic(((dobject)d).ToJson());
            Assert.True((bool)again.added);
            Assert.Equal("two", (string)((darray)again.l)[1]);

            // The member name called on the activated factory becomes the class name of the new
            // object, and its members come from the anonymous object's properties, kept in
            // declaration order.
            dynamic made = newd.Activate().rules(new { create = false, view = true });
            Assert.Equal("rules", ((dobject)made).DynamixClassName);
            Assert.True((bool)made.view);
            Assert.Equal(new[] { "create", "view" }, ((dobject)made).GetMemberNames());
            // Text with whitespace before the opening brace is refused with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => JsonExtensions.JsonToDynamic("  {}"));
        }

        [Fact]
        public void Encripter_RoundTrips_AndAnotherKeyDoesNotDecrypt()
        {
            // The non-ASCII character checks that the text round-trips through encoding as well as
            // through the cipher.
            string secret = "licence text \u00e9";
            string encrypted = Prism.Runtime.Base.Oxygen.Encripter.Encrypt(secret, "key-one");
            Assert.NotEqual(secret, encrypted);
            Assert.Equal(secret, Prism.Runtime.Base.Oxygen.Encripter.Decrypt(encrypted, "key-one"));
            string wrong;
            // A wrong key may either throw CryptographicException or return other text; both
            // count, so the exception is turned into null.
            try { wrong = Prism.Runtime.Base.Oxygen.Encripter.Decrypt(encrypted, "key-two"); }
            catch (System.Security.Cryptography.CryptographicException) { wrong = null; }
            Assert.NotEqual(secret, wrong);

            // Tools.Encripter takes no key argument; only its round trip is checked.
            Assert.Equal(secret, Prism.Runtime.Base.Tools.Encripter.DecryptData(Prism.Runtime.Base.Tools.Encripter.EncryptData(secret)));
        }

        [Fact]
        public void SettingsDocument_IsSavedAndReadBack()
        {
            string folder = Path.Combine(_fx.Folder, "Resources");
            Directory.CreateDirectory(folder);
            var doc = new XDocument(new XElement("Settings", new XElement("Sample", new XAttribute("Name", "kept"))));
            // WriteDocument and ReadDocument take the same name, folder and extension, so the read
            // finds the file the write made.
            ResourcesService.WriteDocument("Settings_Test", folder, ".res", doc);

            XDocument read = ResourcesService.ReadDocument("Settings_Test", folder, ".res");
            Assert.Equal("kept", (string)read.Root.Element("Sample").Attribute("Name"));
            // A name with no file reads as null rather than throwing.
            Assert.Null(ResourcesService.ReadDocument("Settings_Missing", folder, ".res"));
        }

        [Fact]
        public void ThreadTools_RunsOnANamedThread_AndHandsFailuresToOnException()
        {
            string threadName = null;
            Exception failure = null;
            var done = new ManualResetEvent(false);
            // Run takes the thread name, the work and a callback for when the work is done; the
            // work records the name of the thread it runs on.
            ThreadTools.Run("Tests.Worker", () => threadName = Thread.CurrentThread.Name, () => done.Set());
            Assert.True(done.WaitOne(5000));
            Assert.Equal("Tests.Worker", threadName);

            // The event is reset so the second wait cannot pass on the first signal.
            done.Reset();
            // The fourth argument receives the exception thrown by the work; failure is assigned
            // before Set, so it is visible once WaitOne returns, and IsType's exact-type check
            // shows it arrives unwrapped.
            ThreadTools.Run("Tests.Failing", () => { throw new InvalidOperationException("x"); }, () => done.Set(), e => { failure = e; done.Set(); });
            Assert.True(done.WaitOne(5000));
            Assert.IsType<InvalidOperationException>(failure);
        }

        [Fact]
        public void CommonFunctions_ColorAndNumberText()
        {
            var color = Color.FromArgb(200, 10, 20, 30);
            // AssignColor and GetColorFromReader round-trip a colour including its alpha of 200.
            Assert.Equal(color.ToArgb(), CommonFunctions.GetColorFromReader(CommonFunctions.AssignColor("Color", color)).ToArgb());
            // GetDarkerColor with 20 takes 20 percent off each colour channel and keeps alpha: 10
            // -> 8, 20 -> 16, 30 -> 24.
            Assert.Equal(Color.FromArgb(200, 8, 16, 24).ToArgb(), CommonFunctions.GetDarkerColor(color, 20).ToArgb());

            var en = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // Under en-US, "1,234.5" is a full match (level 1.0) with a decimal point; below, a
            // leading "$" is split off as the prefix while the text still counts as numeric.
            var exact = CommonFunctions.TryGetNumericString("1,234.5", en, en);
            Assert.Equal(1.0, exact.MatchLevel);
            Assert.True(exact.HasDecimalPoint);
            var money = CommonFunctions.TryGetNumericString("$12.50", en, en);
            Assert.Equal("$", money.NumericPrefix);
            Assert.True(money.IsNumeric);
            Assert.False(CommonFunctions.TryGetNumericString("abc", en, en).IsNumeric);
            // PrependWithZeros pads 42 on the left to 7 digits.
            Assert.Equal("0000042", CommonFunctions.PrependWithZeros(42, 7));
        }

        [Fact]
        public void Calculator_CompilesAndRunsTheFormula_AndRejectsBadScript()
        {
            // CurrentDirectory is process-wide, so it is switched to the folder of this test
            // assembly only for the calculation and restored in finally.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(ScriptCompilerHost).Assembly.Location);
            try
            {
                // (1 + 2) * 4 = 12, returned as a double.
                Assert.Equal(12.0, Calculator.Calculate("(1 + 2) * 4"));
                // Script text that does not compile is reported as ArgumentException.
                Assert.Throws<ArgumentException>(() => new Prism.Runtime.Base.Scripting.ScriptCompiler().Run("return nope(;", null));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void FileDownloader_CopiesTheSource_AndReportsProgress()
        {
            string source = Path.Combine(_fx.Folder, "source.bin");
            string target = Path.Combine(_fx.Folder, "target.bin");
            // 5000 bytes of the repeating pattern 0..255 (the byte cast wraps), so a truncated or
            // shifted copy would differ.
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(source, bytes);

            var downloader = new FileDownloader();
            var percents = new List<int>();
            downloader.ProgressChanged += (o, e) => percents.Add(e.Value);
            downloader.Download(new Uri(source).AbsoluteUri, target);

            Assert.Equal(bytes, File.ReadAllBytes(target));
            Assert.Equal(5000L, downloader.BytesDownloaded);
            // The last progress report is 100 percent once all 5000 bytes are copied.
            Assert.Equal(100, percents.Last());
            // A source that does not exist raises WebException.
            Assert.Throws<System.Net.WebException>(() => downloader.Download(new Uri(Path.Combine(_fx.Folder, "missing.bin")).AbsoluteUri, target + "2"));
        }

        [Fact]
        public void ThrottledWatcher_RaisesOnceForABurstOfChanges()
        {
            string folder = Path.Combine(_fx.Folder, "watched");
            Directory.CreateDirectory(folder);
            int raised = 0;
            // Changes within 300 ms of each other are expected to come out as one Changed event.
            using (var watcher = new ThrottledFileSystemWatcher(folder, TimeSpan.FromMilliseconds(300)))
            {
                watcher.Changed += (o, e) => Interlocked.Increment(ref raised);
                watcher.EnableRaisingEvents = true;
                // The watcher subscribes to its events on the thread pool; the burst waits for it.
                Thread.Sleep(1000);
                // Three files written back to back form one burst.
                for (int i = 0; i < 3; i++)
                {
                    File.WriteAllText(Path.Combine(folder, "f" + i + ".txt"), "x");
                }
                // Polls for up to 5 s (50 x 100 ms) for the first event, then waits 600 ms, twice
                // the throttle window, so a second event from the same burst would still be
                // counted.
                for (int i = 0; i < 50 && raised == 0; i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(600);
            }
            Assert.Equal(1, raised);
        }
    }

    /// <summary>
    /// Empty type used only through typeof(ScriptCompilerHost).Assembly, to locate the folder of
    /// this test assembly.
    /// </summary>
    public class ScriptCompilerHost { }
}

/*
 * Tests the UI layer's helpers: mapping NQuery compilation errors to the editor's error list, type
 * and function-group mapping, the function catalogue and overload choice, table name lookups,
 * custom-column formula wrapping, data-page column types, recent cube files, the server history,
 * service status polling, function insertion in the expression editor, and size display.
 * RecentClouds.Instance and the ServerHistory store persist across tests. The tests that touch
 * them use GUID-based names and undo their entries in finally blocks, so reruns and other tests
 * are not affected. The remaining tests build their own objects and share nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LanveRel.Abacus.UI;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;
using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using Xunit;

namespace LanveRel.Abacus.UI.Tests
{
    public class SqlEditorTests
    {
        // Job: custom SQL expressions - compile errors go to the editor's error list with 1-based positions.
        [Fact]
        public void CompilationErrorsListWithOneBasedPositionsAndIgnoredOnesDropped()
        {
            var shown = new NQuery.CompilationError(new NQuery.SourceRange(2, 4, 2, 9), NQuery.ErrorId.UnknownIdentifier, "Unknown column 'x'.");
            var ignored = new NQuery.CompilationError(NQuery.SourceRange.Empty, NQuery.ErrorId.SyntaxError, "follow-up") { IsIgnored = true };
            var errors = new Errors();

            errors.Add(new NQuery.CompilationException(new[] { shown, ignored }));

            // Only one error remains because the error marked IsIgnored is dropped when the
            // exception is added.
            var error = Assert.Single(errors);
            Assert.Equal("Unknown column 'x'.", error.Description);
            Assert.Equal(3, error.Line);
            Assert.Equal(5, error.Column);
        }

        [Fact]
        public void IgnoredClosingParenthesisErrorBecomesTheSetToNullMessage()
        {
            // This ignored error is kept, unlike the one in the previous test: the test expects
            // its text to be replaced by a fixed message about setting the expression to NULL.
            var paren = new NQuery.CompilationError(NQuery.SourceRange.Empty, NQuery.ErrorId.SyntaxError, "Found ')' but '<Expression>' expected.") { IsIgnored = true };
            var errors = new Errors();

            errors.Add(new NQuery.CompilationException(new[] { paren }));

            Assert.Equal("Expression must be set to NULL in order to add remarks.", Assert.Single(errors).Description);
        }

        // Job: IntelliPrompt offers fields/functions by type - XML type names and SQL types map to editor types.
        [Fact]
        public void TypeNamesMapToEditorTypesAndAnyMatchesEveryType()
        {
            // The name lookup is case-sensitive: "bigint" maps and "BIGINT" is Invalid.
            // SqlDbType.Int also maps to BigInt, while Bit has no editor type.
            Assert.Equal(AvailableTypes.BigInt, Tools.GetAvailableType("bigint"));
            Assert.Equal(AvailableTypes.Invalid, Tools.GetAvailableType("BIGINT"));
            Assert.Equal(AvailableTypes.BigInt, Tools.GetAvailableType(SqlDbType.Int));
            Assert.Equal(AvailableTypes.Invalid, Tools.GetAvailableType(SqlDbType.Bit));
            // The C# literal "true\\false" is the display text true\false, with one backslash.
            Assert.Equal("true\\false", Tools.GetTypeDisplay(AvailableTypes.Bool));

            // IsIn tests membership in a set of types: Date is in Any, but Invalid is in nothing,
            // not even Any.
            Assert.True(Tools.IsIn(AvailableTypes.Date, AvailableTypes.Any));
            Assert.False(Tools.IsIn(AvailableTypes.Date, AvailableTypes.Time));
            Assert.False(Tools.IsIn(AvailableTypes.Invalid, AvailableTypes.Any));
        }

        // Job: IntelliPrompt lists the catalogue's functions by group and by return type; discarded names are left out.
        [Fact]
        public void FunctionCatalogueLoadsAndFiltersByGroupTypeAndDiscardList()
        {
            // The parameterless constructor loads the built-in catalogue. Lookup by lower-case
            // "round" succeeds here, while the discard list below uses upper case.
            var functions = new AvailableFunctions();
            Assert.True(functions.Exists("round"));

            // Groups keep their functions apart: ABS is in Mathematic and UPPER is not.
            var math = functions.GetSortedFunctions(AvailableFunctionGroups.Mathematic);
            Assert.Contains("ABS", math.Keys);
            Assert.DoesNotContain("UPPER", math.Keys);
            // Indexing by return type yields a lookup that returns null for a name of another type
            // instead of throwing, e.g. ABS is not listed under String.
            Assert.NotNull(functions[AvailableTypes.String]["UPPER"]);
            Assert.Null(functions[AvailableTypes.String]["ABS"]);

            // Discarding "ROUND" lowers the count by exactly one, so only that name is removed.
            var withoutRound = new AvailableFunctions(new System.Collections.Generic.List<string> { "ROUND" }, true);
            Assert.False(withoutRound.Exists("ROUND"));
            Assert.Equal(functions.Count - 1, withoutRound.Count);
        }

        [Fact]
        public void UnknownFunctionGroupFallsBackToTextual()
        {
            // Group names match case-sensitively, so "date-time" is not recognised and falls back
            // to Textual.
            Assert.Equal(AvailableFunctionGroups.DateTime, Tools.GetAvailableFunctionGroup("Date-Time"));
            Assert.Equal(AvailableFunctionGroups.Textual, Tools.GetAvailableFunctionGroup("date-time"));
        }

        // Job: IntelliPrompt picks the overload whose parameters match; one without a parameter list counts as taking none.
        [Fact]
        public void OverloadWithoutParameterListIsPassedOverForTheMatchingOne()
        {
            // Two LOG overloads share a name and return type, and only the second declares a
            // parameter; the bare one counts as taking none.
            var bare = new AvailableFunction(System.Xml.Linq.XElement.Parse("<AvailableFunction Name=\"LOG\" Group=\"Mathematic\" ReturnType=\"double\"><Description>Log.</Description></AvailableFunction>"));
            var withBase = new AvailableFunction(System.Xml.Linq.XElement.Parse("<AvailableFunction Name=\"LOG\" Group=\"Mathematic\" ReturnType=\"double\"><Description>Log.</Description>" +
                "<AvailableParameters><AvailableParameter Name=\"number\" ReturnType=\"double\"><Description>The number.</Description></AvailableParameter></AvailableParameters></AvailableFunction>"));
            var functions = new AvailableFunctions(bare, withBase);

            // A lookup with one double parameter must return the overload that declares it,
            // checked by reference.
            Assert.Same(withBase, functions["LOG", AvailableTypes.Double, new FunctionParameters(withBase.Parameters[0])]);
        }

        // Job: table names in the SQL editor - a removed table no longer resolves by name.
        [Fact]
        public void RemovedTableIsGoneFromTheNameLookups()
        {
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud();
            var orders = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            var items = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Items");
            // The lookup is keyed by lower-cased names, so "orders" is the key removed by
            // Remove("Orders").
            var tables = new AvailableTables(new[] { orders, items });

            tables.Remove("Orders");

            Assert.False(tables.NameToTablesMapper_LoweredNames.ContainsKey("orders"));
            Assert.True(tables.NameToTablesMapper_LoweredNames.ContainsKey("items"));
        }

        // Job: a custom column's formula runs as a query with the table's other visible columns; with none
        // left, the formula is selected alone.
        [Fact]
        public void FormulaOfTheOnlyColumnIsWrappedWithoutDanglingComma()
        {
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud();
            var table = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            cloud.Tables.Add(table);
            // This is the table's only column, so no other visible column is listed before the
            // formula.
            var total = table.CreateCustomColumn("Total", "1 + 2");

            var sql = LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel.vmColumnSyntax.GetWrappedSqlFull("1 + 2", total.Transformations[0], table);

            // The formula sits in parentheses on its own CRLF-delimited lines, is aliased by the
            // quoted column name, and reads from [Orders] aliased "Orders", with no leading comma.
            Assert.Equal("SELECT (\r\n1 + 2\r\n) AS \"Total\" FROM [Orders] \"Orders\"", sql);
        }

        // Job: table data pages - each server column gets a CLR column type that holds its values.
        [Fact]
        public void BigIntAndFloatColumnsGetLongAndDouble()
        {
            var bigInt = new LanveRel.Abacus.UI.TableEditor.PagedTables.Model.TableColumn { Name = "Id", DataType = SqlDbType.BigInt };
            var amount = new LanveRel.Abacus.UI.TableEditor.PagedTables.Model.TableColumn { Name = "Amount", DataType = SqlDbType.Float };

            // SQL BigInt is 64-bit integer and SQL float is 64-bit floating point, hence long and
            // double.
            Assert.Equal(typeof(long), new LanveRel.Abacus.UI.TableEditor.PagedTables.Model.WrappedColumn(bigInt).Type);
            Assert.Equal(typeof(double), new LanveRel.Abacus.UI.TableEditor.PagedTables.Model.WrappedColumn(amount).Type);
        }
    }

    public class RecentCloudsTests
    {
        // Job: track recent cube files.
        [Fact]
        public void AddedCubeFileIsListedAndMissingFilesAreTrimmed()
        {
            // A GUID-based name keeps this entry from colliding with other files in the shared
            // RecentClouds list.
            string file = Path.Combine(Path.GetTempPath(), "abacus-recent-" + Guid.NewGuid().ToString("N") + ".ecube");
            File.WriteAllText(file, "<Cloud/>");
            try
            {
                RecentClouds.Instance.Add(file);
                Assert.Contains(RecentClouds.Instance.Items, r => r.Name == file);
                Assert.True(RecentClouds.Instance.HasItems);

                // A path with no file behind it is not added.
                RecentClouds.Instance.Add(file + ".missing");
                Assert.DoesNotContain(RecentClouds.Instance.Items, r => r.Name == file + ".missing");

                int before = RecentClouds.Instance.Items.Count;
                // An empty path leaves the count unchanged.
                RecentClouds.Instance.Add("");
                Assert.Equal(before, RecentClouds.Instance.Items.Count);
            }
            finally
            {
                // Cleanup removes the entry from the list before the file is deleted.
                RecentClouds.Instance.Remove(file);
                File.Delete(file);
            }
        }
    }
}

namespace LanveRel.Abacus.UI.Tests
{
    using LanveRel.Abacus.UI.Browser.Data;

    public class ServerHistoryTests
    {
        // Job: keep an encrypted server history (servers with user and password).
        [Fact]
        public void ServerIsStoredOnceUpdatedInPlaceAndRemoved()
        {
            // A unique server name keeps the test's entries apart from real history entries.
            string server = "cube-history-" + Guid.NewGuid().ToString("N");
            try
            {
                ServerHistory.Update(new ServerCredentials("Test cube server", server, "alice", "first"));
                // The name and server differ from the first call only by case, and the user is the
                // same, so this updates the first entry and stores the password "second".
                ServerHistory.Update(new ServerCredentials("test CUBE server", server.ToUpperInvariant(), "alice", "second"));

                var history = ServerHistory.Fetch();
                // The local host entry heads the fetched list.
                Assert.Equal(ServerHistory.LocalHost.Server, history[0].Server);
                var stored = Assert.Single(history, c => c.Server.Equals(server, StringComparison.OrdinalIgnoreCase));
                Assert.Equal("second", stored.Pass);

                // A different name and user with the same server make a second entry instead of an
                // update.
                ServerHistory.Update(new ServerCredentials("Other name", server, "bob", "third"));
                Assert.Equal(2, ServerHistory.Fetch().Count(c => c.Server.Equals(server, StringComparison.OrdinalIgnoreCase)));
            }
            finally
            {
                // Remove is given the server, name, user and password of each entry.
                ServerHistory.Remove(server, "Test cube server", "alice", "second");
                ServerHistory.Remove(server, "Other name", "bob", "third");
            }
            Assert.DoesNotContain(ServerHistory.Fetch(), c => c.Server.Equals(server, StringComparison.OrdinalIgnoreCase));
        }

        // Job: the server lists' local server entry connects to this machine's cube service.
        [Fact]
        public void LocalServerEntryIsThisMachinesNetTcpAddress()
        {
            string local = ServerHistory.LocalHost.Server;
            // The address is built from the local entry's own binding type and port. The test
            // expects net.tcp on localhost, port 810.
            var uri = RenneTia.Shared.WCF.WcfBindings.GetEndPointAddressUri<RenneTia.Shared.Interfaces.IRenneTiaService>(
                RenneTia.Shared.WCF.WcfBindings.DetermineBindingType(local), local, RenneTia.Shared.WCF.WcfBindings.TryGetPort(local));
            Assert.Equal("net.tcp://localhost:810/RenneTiaService", uri.ToString());
            Assert.True(RenneTia.Shared.WCF.WcfBindings.IsLocalHost(local));
        }
    }
}

namespace LanveRel.Abacus.UI.Tests
{
    using LanveRel.Abacus.UI.Management.ViewModels;
    using Prism.Runtime.Base.ObjectModel;

    public class ServiceControllerTests
    {
        /// <summary>
        /// Wraps a GUID-named service that does not exist on the machine, exposing the protected
        /// polling and command checks to the test.
        /// </summary>
        sealed class MissingServiceController : ServiceControllerBase
        {
            readonly string _name = "abacus-missing-" + Guid.NewGuid().ToString("N");
            public MissingServiceController() : base(ThreadContextType.None) { }
            public override string ServiceName { get { return _name; } }
            public void Poll() { UpdateServiceStatus(); }
            public bool CanStart() { return StartCommand_CanExecute(null); }
            public bool CanStop() { return StopCommand_CanExecute(null); }
        }

        // Job: server console - local service start/stop with status polling; a service that cannot be reached is Errored.
        [Fact]
        public void UnreachableServiceIsErroredAndOffersNeitherStartNorStopUntilReset()
        {
            using (var controller = new MissingServiceController())
            {
                // A single poll of the missing service is enough for the controller to report
                // Errored.
                controller.Poll();

                Assert.True(controller.IsErrored);
                Assert.False(controller.IsSolidState);
                Assert.False(controller.CanStart());
                Assert.False(controller.CanStop());

                // Reset clears the Errored state back to StatusType.None.
                controller.Reset();
                Assert.Equal(ServiceControllerBase.StatusType.None, controller.Status);
            }
        }
    }
}

namespace LanveRel.Abacus.UI.Tests
{
    using LanveRel.Abacus.UI.Diagram.Transformations;

    public class TransformationEditorTests
    {
        // Job: custom column expressions - a function picked from the catalogue is written at the
        // caret (the start of a freshly set text) as its call; undo takes the insertion back.
        [Fact]
        public void FunctionInsertedAtCaretAndUndone()
        {
            using (var editor = new TransformationsSyntaxEditorControl())
            {
                var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud();
                var table = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
                cloud.Tables.Add(table);
                // Text is set after Initialize, and the test relies on the caret being at the
                // start of the new text.
                editor.Initialize(table, null);
                editor.Text = "1 + ";
                var abs = editor.AvailableFunctions["ABS"];
                Assert.NotNull(abs);

                // Only the function name and an opening parenthesis are written, giving "ABS(1 + "
                // with no closing parenthesis.
                editor.InsertFunctionOnCaret(abs);

                Assert.Equal("ABS(1 + ", editor.Text);
                Assert.True(editor.IsUndoEnabled);
                // A single undo takes back the whole insertion.
                editor.Undo();
                Assert.Equal("1 + ", editor.Text);
            }
        }
    }
}

namespace LanveRel.Abacus.UI.Tests
{
    using System.Globalization;
    using LanveRel.Abacus.UI.Resources.Converters;

    public class SizeConverterTests
    {
        // Job: sizes are shown with a 1024-based unit; an empty size reads as zero bytes.
        [Fact]
        public void ZeroBytesShowAsZeroB()
        {
            // Zero bytes show as "0 B" under the invariant culture.
            Assert.Equal("0 B", SizeConverter.Instance.Convert(0L, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceWizard;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.Abacus.UI.Tests
{
    // The cube manager's application (003's RenneTiaManagerApplication, as 009 starts it) with an
    // environment whose window is headless: the diagram window is WPF, which does not load here.
    static class ManagerApp
    {
        static RenneTiaManagerApplication _app;

        public static AbacusEnvironment NewEnvironment()
        {
            if (_app == null)
            {
                _app = new RenneTiaManagerApplication();
                _app.Init();
                // As the other headless hosts do: no wait-cursor message filter (it reads the
                // window under the mouse through Win32).
                Prism.Runtime.AES.Host.WaitingStateMessageFilter.IsEnabled = false;
                InformationSourceManager.ProvidersService.RegisterProviders();
            }
            return new AbacusEnvironment(_app.SynchronizationContext, _app.Thread, WindowLoadBehavior.None, typeof(ManagerTestWindow));
        }
    }

    public class ManagerTestWindow : IEnvironmentWindow
    {
        Environment _env;
        readonly WizardUser _views = new WizardUser();
        public event EventHandler Closed { add { } remove { } }
        public event EventHandler Activated { add { } remove { } }
        public bool Focus() { return true; }
        public IContextMenuHost ContextMenuHost { get { return null; } }
        public IViewHandler ViewHandler { get { return _views; } }
        public Prism.Runtime.AES.Views.ITaskpane Taskpane { get { return null; } }
        public void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e) { }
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

    /// <summary>
    /// The user of the data wizard (015's NewConnectionView): picks a CSV file, which the wizard's CSV
    /// path reads into its data as CSVView leaves it (the file's definition in MDD, the file's database).
    /// </summary>
    public class WizardUser : IViewHandler
    {
        public static string CsvFile;

        public PrismDialogResultArgs ShowFloatingModal(string viewType, object owner, params object[] args)
        {
            var data = (MasterWizardData)args[0];
            if (viewType != typeof(InformationSourceWizard.Views.NewConnection.NewConnectionView).FullName || CsvFile == null)
                return new PrismDialogResultArgs(DialogResult.Cancel);
            var schema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true };
            var db = new CSVDatabase(new CSVConnectionProperties(CsvFile, null, null, schema));
            db.UpdateSchema();
            db.OpenConnection();
            string table = Path.GetFileNameWithoutExtension(CsvFile);
            data.MDD = new MetaDataDefinition(table, table, "CSV", CsvFile, table, db.GetTableSchema(""), schema);
            db.CloseConnection();
            data.Provider = "CSV";
            data.FileName = CsvFile;
            data.DataBase = db;
            data.Result = MasterWizardData.RESULT.SUCCESS;
            return new PrismDialogResultArgs(DialogResult.OK);
        }

        public void ShowFloatingView(string viewType, object owner, PrismDialogResultHandler callback, params object[] args)
        {
            var result = ShowFloatingModal(viewType, owner, args);
            if (callback != null)
                callback(null, result);
        }

        public void Dispose() { }
    }

    public class ManagerJobTests
    {
        // Job: save a new cube - the save dialog proposes the cube's name with the cube extension,
        // and the cube is written there.
        [Fact]
        public void NewCubeSavesUnderItsNameWithTheCubeExtension()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cubes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                AbacusSettings.Instance.LastCloudDialogPath = dir;
                var cloud = AbacusEnvironment.CreateOfflineCloud(ManagerApp.NewEnvironment());
                Assert.NotNull(cloud.SaveCloudCommand.Execute(null));
                Assert.Equal(Path.Combine(dir, cloud.Name + ".ecube"), cloud.Filename);
                Assert.True(File.Exists(cloud.Filename));
            }
            finally
            {
                RecentClouds.Instance.Remove(Directory.GetFiles(dir).FirstOrDefault() ?? "");
                Directory.Delete(dir, true);
            }
        }

        // Job: add a table - a CSV file chosen in the data wizard becomes a table of the cube.
        [Fact]
        public void CsvFileChosenInTheWizardIsAddedToTheCube()
        {
            string file = Path.Combine(Path.GetTempPath(), "Orders" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, "Region,Amount\nEast,10\nWest,7\n");
            try
            {
                WizardUser.CsvFile = file;
                var cloud = AbacusEnvironment.CreateOfflineCloud(ManagerApp.NewEnvironment());
                var added = cloud.DiagramViewModel.AddTablesCommand.Execute(null);

                Assert.NotNull(added);
                var table = Assert.Single(cloud.Cloud.Tables);
                Assert.Equal(new[] { "Region", "Amount" }, table.Columns.Select(c => c.Name).ToArray());
            }
            finally
            {
                WizardUser.CsvFile = null;
                File.Delete(file);
            }
        }

        // Job: search the diagram - a table renamed so that it no longer matches still heads its
        // columns that do.
        [Fact]
        public void TableRenamedOutOfTheSearchStillHeadsItsMatchingColumns()
        {
            string file = Path.Combine(Path.GetTempPath(), "Orders" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, "OrderDate,Amount\n2024-01-05,10\n");
            try
            {
                WizardUser.CsvFile = file;
                var cloud = AbacusEnvironment.CreateOfflineCloud(ManagerApp.NewEnvironment());
                cloud.DiagramViewModel.AddTablesCommand.Execute(null);
                var diagram = cloud.DiagramViewModel;
                diagram.SearchPhrase = "order";
                diagram.SearchCommand.Execute("order");

                Assert.Single(cloud.Cloud.Tables).Name = "Sales";

                Assert.Equal(new object[] { diagram.Tables[0], diagram.Tables[0].Columns[0] }, diagram.SearchResult.ToArray());
            }
            finally
            {
                WizardUser.CsvFile = null;
                File.Delete(file);
            }
        }

        // Job: build a cube - the process info made for the cube names that cube.
        [Fact]
        public void ProcessInfoMadeForACubeNamesThatCube()
        {
            var cloud = AbacusEnvironment.CreateOfflineCloud(ManagerApp.NewEnvironment());
            cloud.Cloud.Name = "Sales";

            var info = new CloudProcessInfo(cloud, RenneTia.Shared.Types.ProcessType.FullUpdateExisting, false).GetAbacusProcessInfo();

            Assert.Equal("Sales", info.CloudName);
        }

        // Job: list a server's cubes - a server that cannot be reached fails the fetch, and the
        // server is not left busy.
        [Fact]
        public void UnreachableServerFetchFailsAndLeavesServerNotBusy()
        {
            var env = ManagerApp.NewEnvironment();
            var server = env.Servers.Add(env, "Unreachable", "localhost:1", "alice", "secret");

            Assert.ThrowsAny<Exception>(() => server.FetchClouds());
            Assert.False(server.IsBusy);
        }
    }
}

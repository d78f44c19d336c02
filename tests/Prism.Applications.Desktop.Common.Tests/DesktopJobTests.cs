using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.Syntax;
using Prism.Applications.Desktop.Common.AppWindow.Menus;
using Prism.Applications.Desktop.Common.Commands;
using Prism.Applications.Desktop.Common.Execution;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions;
using Prism.Service.Migration;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Service.Management;
using Xunit;

namespace Prism.Applications.Desktop.Common.Tests
{
    public class DesktopAppTests
    {
        // Launch: a document the user may write opens in the author window; with the viewer switch
        // on the command line the author window is refused and the same document opens in the viewer.
        [Fact]
        public void DocumentOpensInAuthorUnlessTheViewerSwitchIsGiven()
        {
            string file = Path.GetTempFileName();
            try
            {
                var app = DesktopApp.DesktopAppInstance ?? new DesktopApp();
                DocumentRight rights;
                string owner;

                ApplicationInstanceCmdArgs.ParseCommandLineArgs(new[] { file });
                Assert.True(app.CanCreateEnvironment(PrismEnvironmentType.Author));
                Assert.Equal(PrismEnvironmentType.Author, app.DetermineEnvType(file, false, out rights, out owner));
                Assert.Equal(DocumentRight.Write, rights);

                ApplicationInstanceCmdArgs.ParseCommandLineArgs(new[] { "/viewer", file });
                Assert.False(app.CanCreateEnvironment(PrismEnvironmentType.Author));
                Assert.True(app.CanCreateEnvironment(PrismEnvironmentType.Viewer));
                Assert.Equal(PrismEnvironmentType.Viewer, app.DetermineEnvType(file, false, out rights, out owner));
            }
            finally
            {
                ApplicationInstanceCmdArgs.ParsedArgs.RemoveArgument("viewer");
                File.Delete(file);
            }
        }

        // Author window start: its formula pane is built hidden (the saved mode is not restored),
        // so no strip of it shows above the sheet.
        [Fact]
        public void FormulaPaneStartsHidden()
        {
            AlignJobTests.Run(() =>
            {
                Prism.Runtime.AES.Host.Environment env;
                AlignJobTests.NewSheet(out env);
                using (var pane = new Prism.Applications.Desktop.Common.AppWindow.FormulaPane(env, new System.Windows.Forms.Splitter()))
                    Assert.False(pane.Visible);
            });
        }

        // Dashboard window start: the zoom and page items of its bars take their keyboard shortcuts.
        [Fact]
        public void WindowItemsGetTheirKeyboardShortcuts()
        {
            AlignJobTests.Run(() =>
            {
                Prism.Runtime.AES.Host.Environment env;
                AlignJobTests.NewSheet(out env);
                var shortcuts = ((PrismDocumentControl)env.GetEnvironmentWindow()).DNBManager.AutoDispatchShortcuts;
                Assert.True(shortcuts.Contains(MenuTranslator.K_ZoomIn1));
                Assert.True(shortcuts.Contains(MenuTranslator.K_Page_MoveNext));
            });
        }
    }

    public class PublishConnectionTests
    {
        // Publish: connecting to the web server pings its studio service and validates the user;
        // a wrong password comes back as the server's credential fault, a user who may not upload
        // as its rights fault.
        [Fact]
        public void ConnectionChecksTheUserWithTheServer()
        {
            using (var server = new StudioService())
            {
                PublishServerVM.CloseConnection(PublishServerVM.GetPreparedConnection(server.Address, "me@corp.com", "right"));
                Assert.Equal("/studioservice/validate?u=me%40corp.com&p=right", server.Requests[server.Requests.Count - 1]);

                var wrong = Assert.Throws<FaultException<InvalidCredentialFault>>(() => PublishServerVM.GetPreparedConnection(server.Address, "me@corp.com", "wrong"));
                Assert.Contains("me@corp.com", wrong.Detail.Message);

                Assert.Throws<FaultException<InvalidRightsFault>>(() => PublishServerVM.GetPreparedConnection(server.Address, "viewer@corp.com", "right"));
            }
        }

        // A server without an address (or user or password) cannot be connected to.
        [Fact]
        public void ServerWithoutAddressCannotConnect()
        {
            Assert.False(new PublishServerVM(new PublishServer("", "me@corp.com", "pw"), null).ConnectCommand_CanExecute(null));
            Assert.False(new PublishServerVM(new PublishServer("http://host", "me@corp.com", " "), null).ConnectCommand_CanExecute(null));
            Assert.True(new PublishServerVM(new PublishServer("http://host", "me@corp.com", "pw"), null).ConnectCommand_CanExecute(null));
        }

        // Publish window, a new user: the server, user and password typed into the window's boxes
        // and Add server pressed, the Target folder group (bound to the chosen server) lists the
        // server's folders and Publish is enabled. The window is WPF, which does not run here: its
        // bindings are read from its XAML and followed on its view model as WPF follows them.
        [Fact]
        public void ServerAddedInTheWindowListsItsFoldersAndEnablesPublish()
        {
            var xaml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../004_PrismApplicationsDesktopCommon/src/Views/Publish/PublishWindow.xaml"));
            using (var server = new StudioService())
                AlignJobTests.Run(() =>
                {
                    Prism.Runtime.AES.Host.Environment env;
                    var window = new PublishManagerVM(new PublishRequest((LanveRel.InformationSharing.Documents.PrismDocument)AlignJobTests.NewSheet(out env).Parent));
                    // (the window's ViewModel_Changed, on its view model)
                    window.ServersViewModel = new PublishServersVM(window);
                    var added = Bound(window, Binding(xaml, "StackPanel", "DataContext"));
                    Set(added, Binding(xaml, "TextBox", "Text", 0), server.Address);
                    Set(added, Binding(xaml, "TextBox", "Text", 1), "me@corp.com");
                    Set(added, Binding(xaml, "PasswordBox", "BoundPasswordBox.BoundPassword"), "right");
                    ((ICommand)Bound(added, Binding(xaml, "Button", "Command", 0))).Execute(null);

                    var chosen = (PublishServerVM)Bound(window, Binding(xaml, "GroupBox", "DataContext"));
                    AlignJobTests.WaitFor(() => chosen.Progress == PublishServerVM.ProgressIndications.FetchedFolders && chosen.Indications == PublishServerVM.ServerIndications.None, "no folders");
                    Assert.Equal(new[] { "/Sales", "/Team" }, ((IEnumerable<WebFolder>)Bound(chosen, Binding(xaml, "ComboBox", "ItemsSource"))).Select(f => f.Path));
                    Assert.True(((ICommand)Bound(window, Binding(xaml, "Button", "Command", 1))).CanExecute(null));
                });
        }

        // The path of the publish window's binding ("{Binding A.B, ...}") on the n-th element that
        // binds the attribute.
        static string[] Binding(XDocument xaml, string element, string attribute, int n = 0)
        {
            return xaml.Descendants().Where(e => e.Name.LocalName == element)
                .Select(e => e.Attributes().FirstOrDefault(a => a.Name.LocalName == attribute)).Where(a => a != null)
                .ElementAt(n).Value.Substring("{Binding ".Length).Split(',', '}')[0].Split('.');
        }

        static object Bound(object source, IEnumerable<string> path)
        {
            foreach (string name in path)
                source = source.GetType().GetProperty(name).GetValue(source);
            return source;
        }

        static void Set(object source, string[] path, object value)
        {
            source = Bound(source, path.Take(path.Length - 1));
            source.GetType().GetProperty(path.Last()).SetValue(source, value);
        }

        /// <summary>The web server's studio service on a free loopback port: ping, validate
        /// (valid for the password "right", upload only for me@corp.com) and folders.</summary>
        sealed class StudioService : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            readonly Thread _thread;
            public readonly List<string> Requests = new List<string>();
            public string Address;

            public StudioService()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Address = "http://127.0.0.1:" + port;
                _listener.Prefixes.Add(Address + "/");
                _listener.Start();
                _thread = new Thread(Serve) { IsBackground = true };
                _thread.Start();
            }

            void Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    lock (Requests) Requests.Add(ctx.Request.Url.PathAndQuery);
                    string body = "true";
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/validate"))
                    {
                        bool valid = ctx.Request.QueryString["p"] == "right";
                        bool upload = valid && ctx.Request.QueryString["u"] == "me@corp.com";
                        body = "{\"IsValid\":" + (valid ? "true" : "false") + ",\"CanUpload\":" + (upload ? "true" : "false") + "}";
                    }
                    else if (ctx.Request.Url.AbsolutePath.EndsWith("/folders"))
                        body = "[{\"Path\":\"/Sales\"},{\"Path\":\"/Team\"}]";
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }

    public class DataFormattingTests
    {
        // Edit data formats, icon packs: the desktop registers its icon packs at start, read on first
        // use from its own manifest; the default "3flags" pack has one icon per default condition
        // (positive, zero, negative).
        [Fact]
        public void DesktopIconPacksAreLoadedOnFirstUse()
        {
            // the pack: URI scheme of the icons, registered in the desktop program by WPF
            Assert.Equal("pack", System.IO.Packaging.PackUriHelper.UriSchemePack);
            HierarchyManifest.RegisterIconPacks();
            Assert.True(IconPacks.ContainsPack("3flags"));
            IconPack pack = IconPacks.GetPack("3flags");
            Assert.Equal(3, pack.Icons.Length);
            Assert.Equal("pack://application:,,,/Prism.Applications.Desktop.Common;component/Resources/images/DataFormatting/IconPacks/flag_green.png", pack.Icons[0].OriginalString);
            Assert.EndsWith("flag_red.png", pack.Icons[2].OriginalString);
        }

        // Edit data formats, UAL expressions: the IntelliPrompt tooltip of one function is its
        // signature; several candidates are listed under an "n Options" header.
        [Fact]
        public void ExpressionTooltipsListEveryCandidate()
        {
            var display = new MemberDisplay(Functions.Instance, Calculations.Instance);
            var round = (Function)Functions.Instance["ROUND"];
            var iif = (Function)Functions.Instance["IIF"];

            string one = ((ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider)display.GetFunctionsDescription(new List<Function> { round })).HtmlSnippet;
            Assert.Contains("ROUND", one);
            Assert.DoesNotContain("Options", one);

            string two = ((ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider)display.GetFunctionsDescription(new List<Function> { round, iif })).HtmlSnippet;
            Assert.StartsWith("<span style=\"text-decoration: underline; color: #009900\">2 Options:</span>", two);
            Assert.True(two.IndexOf("ROUND") < two.IndexOf("IIF"));

            Assert.Null(display.GetFunctionsDescription(new List<Function>()));
        }
    }
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Applications.Desktop.Common.Execution;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.Tests
{
    // The align commands of the author window's Page menu on the widgets selected on the main view's
    // canvas. The author window itself does not build under Mono (its task pane views are WPF), so the
    // author's environment gets this part's other window with a main view, the dashboard control,
    // held by a form: the new dashboard's first sheet is on the main view's canvas.
    public class AlignJobTests
    {
        static SynchronizationContext _ui;

        // The desktop program's start (AppRoot) on a window-message thread of its own, headless.
        internal static void Run(Action work)
        {
            if (_ui == null)
            {
                Exception failed = null;
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    try
                    {
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        WaitingStateMessageFilter.IsEnabled = false;
                        HierarchyManifest.RegisterUalProviders();
                        var app = new DesktopApp();
                        app.RegisterAssemblies();
                        app.Init();
                        HierarchyManifest.RegisterHierarchy();
                        _ui = SynchronizationContext.Current;
                    }
                    catch (Exception e) { failed = e; }
                    ready.Set();
                    // a failed command's error window waits for a click: the user closes it (its calls
                    // into user32 to redraw have no entry point here)
                    Application.ThreadException += (s, e) => { if (!(e.Exception is EntryPointNotFoundException)) ExceptionDispatchInfo.Capture(e.Exception).Throw(); };
                    var errorWindows = new System.Windows.Forms.Timer { Interval = 200 };
                    errorWindows.Tick += (s, e) => { foreach (var form in Application.OpenForms.OfType<ExceptionWindow>().ToArray()) form.Close(); };
                    errorWindows.Start();
                    Application.Run();
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
                if (failed != null)
                    ExceptionDispatchInfo.Capture(failed).Throw();
            }
            Exception error = null;
            _ui.Send(_ => { try { work(); } catch (Exception e) { error = e; } }, null);
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        internal static void Execute(ICommand command, Action start)
        {
            start();
            WaitFor(() => !command.Running, command.Name + " did not finish");
        }

        // Lets the window messages run until the condition holds.
        internal static void WaitFor(Func<bool> condition, string timeout)
        {
            var waited = Stopwatch.StartNew();
            while (!condition() && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.True(condition(), timeout);
        }

        // File > New in the author's environment, whose window (the dashboard control) a form holds.
        internal static SheetDocument NewSheet(out Environment env)
        {
            var app = ApplicationInstance.Instance;
            env = new Environment(app.SynchronizationContext, app.Thread, PrismEnvironmentType.Author, typeof(PrismDocumentControl));
            new Form().Controls.Add((Control)env.GetEnvironmentWindow());
            var create = NewPrismDocumentCommand.GetCommand(env);
            Execute(create, create.Execute);
            return (SheetDocument)create.CreatedDocument.Children[0];
        }

        // Job: two widgets at different X selected on the sheet, Align Lefts puts both at the
        // left-most one's X (the sheet's visual hands the command to the canvas's selections); undo
        // puts them back.
        [Fact]
        public void AlignLefts_MovesSelectedWidgetsToLeftMost_UndoRestores()
        {
            Run(() =>
            {
                Environment env;
                var sheet = NewSheet(out env);
                var view = ((PrismDocumentControl)env.GetEnvironmentWindow()).View;

                // two rectangles dropped from the widgets gallery
                var manifest = HierarchyFactory.GetManifest(typeof(RectangleDocument));
                var first = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
                Execute(first, () => first.Execute(manifest, 0, new Point(240, 40)));
                var second = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
                Execute(second, () => second.Execute(manifest, 0, new Point(80, 320)));
                // the sheet the main view shows, with the widgets on its canvas
                Assert.Same(sheet, view.Canvas.PageDocument);
                var a = view.Canvas.Elements[first.NewDocument.DID];
                var b = view.Canvas.Elements[second.NewDocument.DID];
                Point aAt = a.Location, bAt = b.Location;
                Assert.NotEqual(aAt.X, bAt.X);

                // both selected on the canvas, then Page > Align Lefts as the menu runs it
                view.Canvas.Selections.Clear();
                view.Canvas.Selections.Add(a);
                view.Canvas.Selections.Add(b);
                // (the menu runs a clone of the sheet's command)
                var align = sheet.CreateContextCommand(AlignElementsLeftCommand.Key);
                Execute(align, align.Execute);
                int left = Math.Min(aAt.X, bAt.X);
                Assert.Equal(new Point(left, aAt.Y), a.Location);
                Assert.Equal(new Point(left, bAt.Y), b.Location);

                // Edit > Undo
                env.HistoryManager.FindHistoryIndex(((Document)env.IntelliContext.ActiveEnvDocument).DID).Undo();
                Assert.Equal(aAt, a.Location);
                Assert.Equal(bAt, b.Location);
            });
        }
    }
}

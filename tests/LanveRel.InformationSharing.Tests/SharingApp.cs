using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas.AES;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // A headless host application: it registers the packages as the desktop program (004) and the
    // service (023) do, and its environments have a hidden window. Like the desktop program it owns
    // a window-message thread: commands run there, background work reports back to it.
    [ApplicationInstanceHostType(HostApplicationType.Desktop)]
    public class SharingApp : ApplicationInstance
    {
        static SharingApp _app;
        // what went wrong in work the window messages ran (the program reports these)
        static readonly System.Collections.Concurrent.ConcurrentQueue<Exception> _failures = new System.Collections.Concurrent.ConcurrentQueue<Exception>();

        SharingApp() : base(SynchronizationContext.Current, Thread.CurrentThread)
        {
            SettingsManager.Enabled = false;
        }

        // Starts the application once for all tests, on its own message thread.
        public static SharingApp Start()
        {
            if (_app != null)
                return _app;
            Exception failed = null;
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                try
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    Application.ThreadException += (s, e) => _failures.Enqueue(e.Exception);
                    Assemblies.Register(typeof(VisualizationPackage).Assembly);
                    Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
                    Assemblies.Register(typeof(InformationSourceManagerPackage).Assembly);
                    Assemblies.Register(typeof(InformationSharingPackage).Assembly);
                    Assemblies.Register(typeof(IntelliAppServicesPackage).Assembly);
                    Assemblies.Register(typeof(ApplicationInstance).Assembly);
                    // the desktop program's first steps: the UAL providers, the element manifests
                    LanveRel.InformationSourceManager.ProvidersService.RegisterProviders();
                    RegisterHierarchy();
                    // headless: no window takes user input, so no waiting state filters it
                    WaitingStateMessageFilter.IsEnabled = false;
                    var app = new SharingApp();
                    app.Init();
                    _app = app;
                }
                catch (Exception e)
                {
                    failed = e;
                }
                ready.Set();
                // the error window of a failed command waits for a click: it is closed and its
                // error reported to the test that ran the command
                var errorWindows = new System.Windows.Forms.Timer { Interval = 200 };
                errorWindows.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.OfType<ExceptionWindow>().ToArray())
                    {
                        var wrap = (PrismExceptionWrap)typeof(ExceptionWindow).GetField("_exceptionWrap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        _failures.Enqueue(wrap.Exception);
                        form.Close();
                    }
                };
                errorWindows.Start();
                Application.Run();
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.Wait();
            if (failed != null)
                ExceptionDispatchInfo.Capture(failed).Throw();
            return _app;
        }

        // The widgets the jobs use, registered as the desktop program's HierarchyManifest (004)
        // does, with the sizes it gives them.
        static void RegisterHierarchy()
        {
            // the sheets' widget views are made on a canvas, as the desktop program's sheet visual does
            HierarchyFactory.SetSheetVisual(typeof(SheetCanvasVisual));
            var size = new Size(424, 264);
            var manifest = new LmntManifest(typeof(GridDocument), typeof(SheetDocument), typeof(GridDocumentWriter), typeof(GridDocumentReader), "Grid");
            manifest.AddAppearance(new LmntVisualManifest(typeof(GridView), 0, "Grid", size));
            HierarchyFactory.Register(manifest);

            manifest = new LmntManifest(typeof(PivotDocument), typeof(SheetDocument), typeof(PivotDocumentWriter), typeof(PivotDocumentReader), "Pivot", da: true);
            manifest.AddAppearance(new LmntVisualManifest(typeof(GridView), 0, "Pivot", size));
            HierarchyFactory.Register(manifest);

            manifest = new LmntManifest(typeof(ChartDocument), typeof(SheetDocument), typeof(ChartDocumentWriter), typeof(ChartDocumentReader), "Chart", da: true);
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 5, "Column", size));
            manifest.AddAppearance(new LmntVisualManifest(typeof(ChartView), 13, "Pie", size));
            HierarchyFactory.Register(manifest);
        }

        // Runs work on the application's thread, as the program's window events do.
        public void Run(Action work)
        {
            Exception error = null;
            SynchronizationContext.Send(_ =>
            {
                try { work(); }
                catch (Exception e) { error = e; }
            }, null);
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        // Executes a command and lets the window messages run until it has finished: a command
        // that works in the background finishes on this thread.
        public static void Execute(ICommand command, Action start = null)
        {
            if (start != null)
                start();
            else
                command.Execute();
            WaitFor(() => !command.Running, command.Name + " did not finish");
        }

        // Lets the window messages run until the condition holds.
        public static void WaitFor(Func<bool> condition, string timeout)
        {
            var waited = Stopwatch.StartNew();
            while (!condition())
            {
                Exception failure;
                if (_failures.TryDequeue(out failure))
                    ExceptionDispatchInfo.Capture(failure).Throw();
                if (waited.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException(timeout);
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            return new Environment(SynchronizationContext, Thread, envType, typeof(EmptyEnvWindow), WindowLoadBehavior.None, true);
        }

        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = PrismDocumentStorage.GetUserRights(document, out documentOwner);
            return PrismEnvironmentType.Authoring;
        }

        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return true; }

        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return typeof(EmptyEnvWindow); }
    }
}

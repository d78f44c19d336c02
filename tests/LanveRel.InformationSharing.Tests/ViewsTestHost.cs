using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas.AES;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // A headless desktop application for the view tests: the packages are registered as 016/023 do,
    // and the environment window shows floating views in plain WinForms frames (under Xvfb).
    // (The 010 dashboard documents do not load under Mono yet - their types name WPF types - so the
    // views are shown with the arguments their commands build.)

    [ApplicationInstanceHostType(HostApplicationType.StandaloneApp)]
    public class ViewsTestApp : ApplicationInstance
    {
        public ViewsTestApp() : base(new SynchronizationContext(), Thread.CurrentThread)
        {
            SettingsManager.Enabled = false;
        }

        public override void Init()
        {
            Assemblies.Register(typeof(VisualizationPackage).Assembly);
            Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
            Assemblies.Register(typeof(InformationSourceManagerPackage).Assembly);
            Assemblies.Register(typeof(InformationSharingPackage).Assembly);
            Assemblies.Register(typeof(IntelliAppServicesPackage).Assembly);
            foreach (var extra in ExtraAssemblies)
                Assemblies.Register(extra);
            // As the other headless hosts do: no wait-cursor message filter, exceptions reach the caller.
            Prism.Runtime.AES.Host.WaitingStateMessageFilter.IsEnabled = false;
            Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
            LoadPackages();
            OnApplicationInitializationDone();
        }

        /// <summary>Further package assemblies (e.g. the formula editor's) a test host registers.</summary>
        public static System.Reflection.Assembly[] ExtraAssemblies = new System.Reflection.Assembly[0];

        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            return new Environment(SynchronizationContext, Thread.CurrentThread, envType, typeof(ViewsTestWindow), WindowLoadBehavior.None, true);
        }

        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = DocumentRight.Write; documentOwner = null; return PrismEnvironmentType.PrismDesigner;
        }

        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return envType != PrismEnvironmentType.Invalid; }
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return typeof(ViewsTestWindow); }

        static ViewsTestApp _app;

        /// <summary>One application for all view tests; each test opens its own environment.</summary>
        public static ViewsTestApp Start()
        {
            if (_app == null)
            {
                _app = new ViewsTestApp();
                _app.Init();
            }
            return _app;
        }
    }

    public class ViewsTestWindow : IEnvironmentWindow
    {
        Environment _env;
        readonly ViewsTestViewHandler _views = new ViewsTestViewHandler();
        public event EventHandler Closed { add { } remove { } }
        public event EventHandler Activated { add { } remove { } }
        public bool Focus() { return true; }
        public IContextMenuHost ContextMenuHost { get { return null; } }
        public IViewHandler ViewHandler { get { return _views; } }
        public ITaskpane Taskpane { get { return null; } }
        public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e) { }
        public void UpdateTitle(EnvironmentDocument attachedDoc) { }
        public void LoadWindow(Environment environment, WindowLoadBehavior loadBehavior) { _env = environment; _views.Env = environment; }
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
    /// Shows a floating view in a WinForms frame as the desktop host does (create with the environment,
    /// LoadView, register with the RVT, show). Once a view is shown, <see cref="Driver"/> acts on it as
    /// the user would (types, clicks OK); a view left open is closed after a time-out.
    /// </summary>
    public class ViewsTestViewHandler : IViewHandler
    {
        public Environment Env;

        /// <summary>What the user does with the next view shown (null: it is closed as cancelled).</summary>
        public static Action<IFloatingView> Driver;

        /// <summary>The views shown, last first.</summary>
        public static IFloatingView LastShown;

        public void ShowFloatingView(string viewType, object owner, PrismDialogResultHandler callback, params object[] args)
        {
            var result = ShowFloatingModal(viewType, owner, args);
            if (callback != null && LastShown != null)
                callback(LastShown, result);
        }

        public PrismDialogResultArgs ShowFloatingModal(string viewType, object owner, params object[] args)
        {
            var type = Types.GetType(viewType);
            var view = (IFloatingView)Activator.CreateInstance(type, Env);
            LastShown = view;
            if (!view.LoadView(args))
            {
                view.Dispose();
                return view.PrismDialogResult ?? new PrismDialogResultArgs(DialogResult.Cancel);
            }
            Env.RVT.LoadFloatingView(view);
            var control = (Control)view;
            using (var frame = new ViewsTestFrame(view))
            {
                var driver = Driver;
                Driver = null;
                var timeout = new System.Windows.Forms.Timer { Interval = 20000 };
                timeout.Tick += (s, e) => { timeout.Stop(); if (frame.Visible) frame.Close(); };
                frame.Shown += (s, e) =>
                {
                    timeout.Start();
                    view.TriggerAfterShown();
                    frame.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (driver != null) driver(view);
                            else frame.Close();
                        }
                        catch (Exception ex)
                        {
                            DriverError = ex;
                            frame.Close();
                        }
                    }));
                };
                frame.ShowDialog();
                timeout.Stop();
                timeout.Dispose();
            }
            Env.RVT.UnLoadFloatingView(view);
            return view.PrismDialogResult ?? new PrismDialogResultArgs(DialogResult.None);
        }

        /// <summary>An exception the driver raised (rethrown by the test).</summary>
        public static Exception DriverError;

        public void Dispose() { }
    }

    public class ViewsTestFrame : Form, IFloatingToolFrame
    {
        readonly IFloatingView _view;
        public ViewsTestFrame(IFloatingView view)
        {
            _view = view;
            var control = (Control)view;
            var size = view is FloatingView ? ((FloatingView)view).ViewDefaultSize : Size.Empty;
            ClientSize = size.IsEmpty ? new Size(Math.Max(control.Width, 300), Math.Max(control.Height, 200)) : size;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            ShowInTaskbar = false;
        }
        public void RecalcFrameBounds() { }
        public void UpdateFrameSize(Size s) { ClientSize = s; }
        public IFloatingView FloatingView { get { return _view; } }
    }
}

/*
 * Runs the desktop process lifetime on the Visual Basic single-instance application base. RunPrism
 * installs global exception handlers, creates the AppRoot singleton and calls Run, which reaches
 * OnStartupCore through OnStartup on the first launch. OnStartupCore shows a splash, loads
 * settings and storage, builds the DesktopApp, chooses and creates an environment, checks the
 * license, loads the environment and then blocks in the WinForms message loop. Later launches
 * arrive at OnStartupNextInstance, which passes their command lines to the running process only
 * once startup has finished. Progress is kept in the static CurrentLaunchPhase, and its enum order
 * decides what RunPrism tears down after Run returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using Prism.Applications.Desktop.Common.Execution.UI;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.Windows.Licensing;
using System.Web;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Applications.Desktop.Common.Execution
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AppRoot : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
    {
        #region Statics

        /// <summary>
        /// Startup milestones in ascending order. RunPrism compares phases with &gt;=, so the
        /// declared order of the members matters.
        /// </summary>
        public enum LaunchPhase
        {
            A_Entry,
            B_VersionUpdate,
            C_CommandLineParse,
            D_SplashShow,
            E_SingleInstanceCheck,
            F_Login,
            G_AppInstanceCreation,
            H_EnvironmentCreation,
            I_SplashHidden,
            J_EnvironmentLoad,
            K_ApplicationRun,
            Z_Closed,
        }

        #endregion

        #region Statics

        /// <summary>
        /// The single AppRoot created by RunPrism, which still uses it after Run returns to close
        /// any leftover splash.
        /// </summary>
        static AppRoot _instance;
        /// <summary>
        /// Guarded by _lock in InitWpfApplication.
        /// </summary>
        static AppBase _wpfApp;

        static LaunchPhase _launchPhase = LaunchPhase.A_Entry;
        static readonly object _lock = new object();

        #endregion

        #region Vars

        DesktopApp _aesapp;
        /// <summary>
        /// Set only after the environment loads and is still open. Until then,
        /// OnStartupNextInstance ignores later launches.
        /// </summary>
        private bool _isAUthenticated = false;

        Prism.Applications.Desktop.Common.Execution.UI.Splash _splash;
        Thread _mainThread;

        /// <summary>
        /// Dispatcher of the thread that constructed AppRoot, used to marshal next-instance
        /// requests back to that thread.
        /// </summary>
        System.Windows.Threading.Dispatcher _dispatcher;
        #endregion

        #region Ctors

        protected AppRoot()
        {
            // A second launch hands its command line to this process through OnStartupNextInstance
            // instead of starting a new one.
            this.IsSingleInstance = true;
            this.EnableVisualStyles = true;

            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            _splash = new Splash();
            _mainThread = Thread.CurrentThread;
        }

        #endregion

        #region Ctors - Event Handlers

        static void HandleUnhandledWinformsException(object sender, ThreadExceptionEventArgs e)
        {
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, @"AppRoot.HandleThreadException"));
        }
        static void HandleUnhandledMainDispatcherException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled stops WPF from treating the exception as fatal, so it is only
            // reported.
            e.Handled = true;
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, @"AppRoot.MainDispatcherUnhandledException"));
        }
        static void HandleUnhandledApplicationException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
        {
            // Keeps the application running after the exception is reported.
            e.ExitApplication = false;
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, @"AppRoot.HandleUnhandledApplicationException"));
        }
        static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be any object, so a null or non-Exception value is replaced by a
            // placeholder exception. The wrap's flag is true only when the runtime is not
            // terminating.
            Exception exc = (e.ExceptionObject as Exception); if (exc == null) exc = new Exception(@"Null Exception @ Handle Unhandled Exception");
            ErrorReporting.ReportException(new PrismExceptionWrap(exc, !e.IsTerminating, @"AppRoot.HandleUnhandledException"));
        }

        #endregion


        /// <summary>
        /// Repeated calls are harmless: after the first call _splash is null, so later calls from
        /// the license branch or RunPrism do nothing.
        /// </summary>
        void TryCloseSplash()
        {
            if (_splash == null)
                return;

            _splash.Close();
            _splash = null;
        }

        static OxygenLicense License { get; set; }


        internal static void InitWpfApplication()
        {
            // Creates at most one PrismWpfApplication, and none if a WPF Application already
            // exists, since WPF allows only one per AppDomain.
            lock (_lock)
            {
                if (_wpfApp == null && System.Windows.Application.Current == null)
                    _wpfApp = new PrismWpfApplication();
            }
        }

        #region OnStartup

        /// <summary>
        /// Returns false in three cases: no environment type can be determined, the license is not
        /// valid after the licensing dialog, or the environment is null or closed after loading.
        /// Otherwise it runs the message loop and returns true once that loop ends.
        /// </summary>
        protected virtual bool OnStartupCore(ReadOnlyCollection<string> commandLineArgs)
        {
            _splash.Show();
            CurrentLaunchPhase = LaunchPhase.D_SplashShow;

            {
                License = OxygenLicense.Instance;

                ThreadTools.Run(@"TRK", () =>
                    {
                        OxygenTracking.Instance.WriteTrack("bis_lnch");
                        OxygenTracking.Instance.WriteToMarketo("1577");
                    });

            }

            {
                CurrentLaunchPhase = LaunchPhase.B_VersionUpdate;
            }
            {
                ApplicationInstanceCmdArgs.ParseCommandLineArgs(commandLineArgs); //Whether it's present or not it will be cached.

                CurrentLaunchPhase = LaunchPhase.C_CommandLineParse;
            }

            {
                SettingsService.Load();

                // Installs a WinForms synchronization context on this thread, so work posted to
                // the current SynchronizationContext during startup returns to this thread.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            }

            // Viewer mode makes local storage read-only, turns off folder watching whatever the
            // setting says and skips loading the information source manager on startup.
            bool isViewer = DesktopApp.IsViewer;
            {
                LocalManagerService.IsReadonly = isViewer;
                LocalManagerService.Storage = new LocalFileSystemStorage(!isViewer && Settings__Data__ISM.Instance.IsWatchingIsmFolder);

                InformationSourceManagerDocument.IsLoadingOnStartup = !isViewer;
            }

            HierarchyManifest.RegisterUalProviders();

            _aesapp = new DesktopApp();
            {
                _aesapp.RegisterAssemblies();
                _aesapp.Init();
            }
            HierarchyManifest.RegisterHierarchy();
            HierarchyManifest.RegisterIconPacks();
            HierarchyManifest.RegisterCommandsDefaults();

            CurrentLaunchPhase = LaunchPhase.G_AppInstanceCreation;

            PrismEnvironmentType envType = DesktopApp.DetermineEnvironmentType(ApplicationInstanceCmdArgs.ParsedArgs, true);

            // On failure, the file named in the parsed arguments is removed and detection is
            // retried once without it. A second failure aborts startup.
            if (envType == PrismEnvironmentType.N_FailedToStart)
            {
                ApplicationInstanceCmdArgs.ParsedArgs.RemoveFile();
                envType = DesktopApp.DetermineEnvironmentType(ApplicationInstanceCmdArgs.ParsedArgs, true);
                if (envType == PrismEnvironmentType.N_FailedToStart)
                {
                    return false;
                }
            }

            Prism.Runtime.AES.Host.Environment env = ApplicationInstance.Instance.CreateEnvironment(envType);

            CurrentLaunchPhase = LaunchPhase.H_EnvironmentCreation;


            // A valid license that is about to expire also shows the dialog. Only a state that is
            // still not valid after the dialog aborts startup.
            if (OxygenLicense.Instance.Info.LicenseState != Prism.Runtime.Base.Oxygen.OxygenLicensing.State.Valid || OxygenLicense.Instance.Info.IsAboutToExpire())
            {
                Prism.Runtime.Base.Oxygen.OxygenLicensing.InvalidLicenseDetails licenseDetails = OxygenLicense.Instance.Info.GetInvalidLicenseDetails();
                if (licenseDetails != null)
                {
                    LicensingWindow window = new LicensingWindow(licenseDetails);
                    // Giving the dialog the environment window as owner is optional; any failure
                    // leaves the dialog without an owner.
                    try
                    {
                        WindowInteropHelper helper = new WindowInteropHelper(window);
                        helper.Owner = env.GetEnvironmentWindow().Handle;
                    } catch
                    {
                        
                    }
                    
                    // The splash is closed before ShowDialog blocks, so it does not stay on screen
                    // during the modal dialog.
                    TryCloseSplash();
                    CurrentLaunchPhase = LaunchPhase.I_SplashHidden;
                    window.ShowDialog();
                }
                if (OxygenLicense.Instance.Info.LicenseState != Prism.Runtime.Base.Oxygen.OxygenLicensing.State.Valid)
                {
                    return false;
                }
            }

            TryCloseSplash();
            CurrentLaunchPhase = LaunchPhase.I_SplashHidden;

            PrismAppLauncher.LoadEnvironment(env, ApplicationInstanceCmdArgs.ParsedArgs);

            CurrentLaunchPhase = LaunchPhase.J_EnvironmentLoad;

            // Startup stops here without running the message loop if loading left the environment
            // closed.
            if (env == null || env.Closed) return false;
            _isAUthenticated = true;
            // Drops the local reference before the long-running Run call.
            env = null;

            // Blocks until the application context ends, so K_ApplicationRun is logged only at
            // shutdown.
            System.Windows.Forms.Application.Run(_aesapp.AppContext);

            CurrentLaunchPhase = LaunchPhase.K_ApplicationRun;

            return true;
        }
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            base.OnStartup(eventArgs);

            // Exceptions from startup are caught by ExceptionHandler, and OnStartupCore's bool
            // result is discarded.
            new ExceptionHandler(@"Prism.OnStartup", false, true).RunSafe(() =>
                {
                    OnStartupCore(eventArgs.CommandLine);
                });


            // False tells the application base not to continue its own startup and message loop,
            // because OnStartupCore has already run and finished the loop.
            return false;
        }

        #endregion

        #region OnStartupNextInstance

        void HandleNextInstanceCore(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
        {
            new ExceptionHandler(@"Prism.OnStartupNextInstanceCore", false, true).RunSafe(() =>
                {
                    var t = ApplicationInstanceCmdArgs.ParseCommandLineArgs(eventArgs.CommandLine);
                    PrismAppLauncher.LaunchEnvironment(t, true);
                });


            TryCloseSplash();
        }
        protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
        {
            // Stops the base class from activating the main form for the new launch.
            eventArgs.BringToForeground = false;

            // Launches that arrive before authentication completes are dropped, not queued.
            if (!_isAUthenticated)
            {
                return;
            }
            
            base.OnStartupNextInstance(eventArgs);

            // Runs directly on the constructing thread. From any other thread, Invoke blocks the
            // caller until the dispatcher thread has processed the request.
            if (_mainThread == Thread.CurrentThread)
            {
                HandleNextInstanceCore(eventArgs);
            }
            else
            {
                _dispatcher.Invoke(new NullHandler(() =>
                    {
                        HandleNextInstanceCore(eventArgs);
                    }));
            }
        }

        #endregion


        #region External Main Wrapper

        /// <summary>
        /// Process entry wrapper. Global handlers are registered before AppRoot exists, so errors
        /// during construction and startup are reported.
        /// </summary>
        public static void RunPrism(string[] args)
        {
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(HandleUnhandledWinformsException);
            // This call must come before any WinForms control is created, as WinForms rejects it
            // afterwards. CatchException routes UI-thread exceptions to the ThreadException
            // handler.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);

            System.Windows.Forms.Application.EnableVisualStyles();

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(HandleUnhandledException);

            System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(HandleUnhandledMainDispatcherException);

            AppStatics.Setup(AppType.Cube);

            new ExceptionHandler(@"Prism.Main", false, true).RunSafe(() =>
                {
                    _instance = new AppRoot();
                    _instance.UnhandledException += new Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventHandler(HandleUnhandledApplicationException);

                    Thread.CurrentThread.Name = @"Thread.Main";

                    Logger.Instance.Begin();
                    _instance.Run(args);
                });


            // Closes the splash if startup ended before hiding it, for example when OnStartupCore
            // returned false early.
            _instance.TryCloseSplash();

            OxygenTracking.Instance.WriteTrack("bis_exit");
            OxygenTracking.Instance.Close(true);
            // ApplicationInstance is notified only if startup reached app-instance creation. For
            // example, a failure while the phase is C_CommandLineParse skips this call.
            if (CurrentLaunchPhase >= LaunchPhase.G_AppInstanceCreation)
            {
                ApplicationInstance.Instance.InvokeApplicationClosed();
            }
            // Flags and settings are saved and resources closed here even after a failed startup.
            FlagsService.Save();
            SettingsService.Save();
            ResourcesService.Close();

            CurrentLaunchPhase = LaunchPhase.Z_Closed;
            Logger.Instance.End();
        }

        #endregion



        /// <summary>
        /// Each assignment appends the phase name to the log, giving a trace of how far startup
        /// got.
        /// </summary>
        internal static LaunchPhase CurrentLaunchPhase
        {
            get { return _launchPhase; }
            set
            {
                _launchPhase = value;
                Runtime.Base.Tools.Logger.Instance.Append(_launchPhase.ToString()); 
            }
        }
    }
}

/*
 * Starts the desktop manager as a single-instance application and turns its command line into an
 * action such as opening or creating a cube. Main shows a splash, hooks the unhandled-exception
 * handlers and calls Run, which enters OnStartup. OnStartup checks the license, sets up services
 * and the application object, and handles the arguments before running the WPF application. Later
 * launches pass their command lines to this instance through OnStartupNextInstance, and the shared
 * static _lockSplash tells Main's timer when to close the splash.
 */
using System;
using Microsoft.VisualBasic.ApplicationServices;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.Windows.Licensing;
using LanveRel.Abacus.UI;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace Prism.RenneTiaManager
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AppRoot : WindowsFormsApplicationBase
    {
        /// <summary>
        /// Set once in Main and read again after Run returns, so the shutdown code can reach
        /// _aesapp.
        /// </summary>
        private static AppRoot _instance;

        /// <summary>
        /// Stays null until OnStartup builds it; the shutdown code in Main checks for null before
        /// using it.
        /// </summary>
        private RenneTiaManagerApplication _aesapp;
        private readonly AbacusWpfApplication _wpfApp;

        /// <summary>
        /// Captured in the constructor, which Main calls on the STA thread it has named
        /// "Thread.Main". OnStartupNextInstance compares against it to decide whether to marshal
        /// onto _dispatcher.
        /// </summary>
        private readonly Thread _mainThread;
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// With IsSingleInstance set, a second launch hands its command line to this instance
        /// through StartupNextInstance instead of starting a new process.
        /// </summary>
        protected AppRoot()
        {
            IsSingleInstance = true;
            _wpfApp = new AbacusWpfApplication();
            UnhandledException += HandleUnhandledApplicationException;
            _dispatcher = Dispatcher.CurrentDispatcher;
            _mainThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Acts on one command line, with this precedence: newcube, then cube, then a valid
        /// filename, and otherwise it activates the existing environment. For example, "newcube"
        /// together with a cube uri creates a new cube and ignores the uri.
        /// </summary>
        private void HandleArguments(string[] arguments)
        {
            // The parsed arguments are shared across calls, so cube and newcube entries left by an
            // earlier launch are cleared first and can't be mixed into this one.
            ApplicationInstanceCmdArgs.ParsedArgs.RemoveByPrefix("cube");
            ApplicationInstanceCmdArgs.ParsedArgs.RemoveByPrefix("newcube");
            ApplicationInstanceCmdArgs.ParseCommandLineArgs(arguments);

            var cubeuri = ApplicationInstanceCmdArgs.ParsedArgs.GetPartial("cube");

            MessageParameters messageparameters = null;

            if (ApplicationInstanceCmdArgs.ParsedArgs.Contains("newcube"))
            {
                // Open a new cube
                var environment = _aesapp.Environments.OfType<RenneTiaManagerEnvironment>().FirstOrDefault();
                // FirstOrDefault gives null when no environment of this type exists, and then the
                // request is dropped without an error.
                if (environment != null)
                {
                    environment.CreateNewCloudCommand.Execute(null);
                }
            }
            else if (!String.IsNullOrEmpty(cubeuri))
            {
                // Open the passed-in cube, if there was one
                messageparameters = _aesapp.Messenger.GetMessageParameters(@"AbacusManager_EditCloud");
                // The plain cube argument and the filename branch below send the same edit message
                // and differ only in where the uri comes from.
                messageparameters.SetValue("cloudUri", cubeuri);
                _aesapp.Messenger.ExecuteMessage(messageparameters, null, null);
            }
            else if (ApplicationInstanceCmdArgs.ParsedArgs.IsValidFilename)
            {
                // Open the passed-in cube path, if there was one
                messageparameters = _aesapp.Messenger.GetMessageParameters(@"AbacusManager_EditCloud");
                messageparameters.SetValue("cloudUri", ApplicationInstanceCmdArgs.ParsedArgs.Filename);
                _aesapp.Messenger.ExecuteMessage(messageparameters, null, null);
            }
            else
            {
                var environment = _aesapp.Environments.OfType<RenneTiaManagerEnvironment>().FirstOrDefault();
                if (environment != null)
                {
                    environment.Activate();
                }
            }
        }

        /// <summary>
        /// The WPF application runs inside this method. Returning false makes the base Run skip its
        /// own OnRun message loop and its OnShutdown, so the work after Run in Main does the
        /// cleanup.
        /// </summary>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            base.OnStartup(eventArgs);

            new ExceptionHandler("Abacus.AppRoot.OnStartup", false, true).RunSafe(() =>
            {
                OxygenLicensing license = null;
                // The first delegate reads the license info, the second checks it, and the third
                // reports a failure and shuts the WPF application down.
                ThreadTools.Run("ECManager.OnStartup.Licensing",
                    () =>
                    {
                        license = OxygenLicense.Instance.Info;
                    },
                    () =>
                    {
                        // If the license is valid but about to expire, the details dialog appears
                        // and startup goes on. Only a license that isn't valid shuts the
                        // application down.
                        if (license.LicenseState != OxygenLicensing.State.Valid || license.IsAboutToExpire())
                        {
                            var invalidlicensedetails = license.GetInvalidLicenseDetails();
                            if (invalidlicensedetails != null)
                            {
                                new LicensingWindow(invalidlicensedetails) { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog();
                            }
                            if (license.LicenseState != OxygenLicensing.State.Valid && _wpfApp != null)
                            {
                                _wpfApp.Shutdown();
                            }
                        }
                    },
                    e =>
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(e, false, "ECManager.Main.Licensing"));
                        if (_wpfApp != null)
                        {
                            _wpfApp.Shutdown();
                        }
                    });

                Logger.Instance.Append("RenneTiaManager.OnStartup.ManagementServiceExecuted");
                ProvidersService.RegisterProviders();
                Logger.Instance.Append("RenneTiaManager.OnStartup.ProvirdersRegistered");
                LocalManagerService.IsReadonly = false;
                LocalManagerService.Storage = new LocalFileSystemStorage(false);
                InformationSourceManagerDocument.IsLoadingOnStartup = false;
                Logger.Instance.Append("RenneTiaManager.OnStartup.ISMInitialized");

                // Installed before the application object is created, so continuations posted to
                // the current context run on this dispatcher thread.
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
                _aesapp = new RenneTiaManagerApplication();
                _aesapp.Init();
                Logger.Instance.Append("RenneTiaManager.OnStartup.AESAppCreated");

                // The instance isn't kept here. HandleArguments looks environments up through
                // _aesapp.Environments, so this must be created before the arguments are handled.
                new RenneTiaManagerEnvironment();
                Logger.Instance.Append("RenneTiaManager.OnStartup.EnvironmentCreated");
                HandleArguments(eventArgs.CommandLine.ToArray());
                Logger.Instance.Append("RenneTiaManager.OnStartup.ArgsParsed");
                _lockSplash = false;
                Logger.Instance.Append("RenneTiaManager.OnStartup.RunningAplication");
                _wpfApp.RunSafe();
            });

            _lockSplash = false;
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            // Set before the base call, so the existing window is raised for each later launch.
            eventArgs.BringToForeground = true;

            base.OnStartupNextInstance(eventArgs);

            // The event can arrive on another thread. WPF objects belong to the main thread, so
            // the call is marshalled there with a blocking Invoke.
            if (_mainThread == Thread.CurrentThread)
            {
                HandleNextInstanceCore(eventArgs);
            }
            else
            {
                _dispatcher.Invoke(new NullHandler(() => HandleNextInstanceCore(eventArgs)));
            }
        }

        private void HandleNextInstanceCore(StartupNextInstanceEventArgs eventArgs)
        {
            new ExceptionHandler("Abacus.AppRoo.OnStartupNextInstanceCore", false, true).RunSafe(() =>
            {
                Logger.Instance.Append("RenneTiaManager.StartupNextInstance");
                HandleArguments(eventArgs.CommandLine.ToArray());
            });
        }

        /// <summary>
        /// Marking the exception handled keeps the dispatcher alive after the error is reported, so
        /// the application doesn't terminate.
        /// </summary>
        private static void HandleUnhandledMainDispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, "AppRoot.HandleUnhandledMainDispatcherException"));
        }

        private static void HandleUnhandledApplicationException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
        {
            // Keeps the application running after the error is reported instead of exiting.
            e.ExitApplication = false;
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, "AppRoot.HandleUnhandledApplicationException"));
        }

        private static void HandleUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // ExceptionObject isn't typed as Exception and may hold another object, so a
            // placeholder exception keeps the report from failing.
            var ex = e.ExceptionObject as Exception;
            if (ex == null)
            {
                ex = new Exception("Null Exception @ Handle Unhandled Exception");
            }
            // The flag passed is the inverse of IsTerminating.
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, !e.IsTerminating, "AppRoot.UnHandledException"));
        }

        /// <summary>
        /// True until OnStartup finishes. Main's timer callback reads it to decide when to close
        /// the splash.
        /// </summary>
        private static bool _lockSplash = true;
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Shown before any other setup, with false so that closing it is left to the timer
                // below.
                var splash = new System.Windows.SplashScreen("/Resources/splash.png");
                splash.Show(false);

                AppStatics.Setup(AppType.Cube);
                AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
                Dispatcher.CurrentDispatcher.UnhandledException += HandleUnhandledMainDispatcherException;
                System.Windows.Forms.Application.EnableVisualStyles();

                Thread.CurrentThread.Name = "Thread.Main";
                _instance = new AppRoot();

                // The timer runs every 500 ms. While _lockSplash is set the callback returns true;
                // after it closes the splash it returns false.
                TimerService.Run(TimeSpan.FromMilliseconds(500), o =>
                {
                    if (_lockSplash)
                    {
                        return true;
                    }
                    splash.Close(TimeSpan.FromMilliseconds(0));
                    return false;
                });

                ThreadTools.Run("TRK", new Action(() =>
                {
                    OxygenTracking.Instance.WriteTrack("ecm_lnch");
                    OxygenTracking.Instance.WriteToMarketo("1576");
                }));

                Logger.Instance.Begin();

                // Blocks until the application ends. Any exception is reported and swallowed, so
                // the shutdown block below still runs.
                _instance.Run(args);
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, false, "RenneTiaManager.Main"));
            }
            try
            {
                // _aesapp is null if OnStartup failed before creating it. Each later step then
                // flushes tracking, flags, counters and the log, with the log closed last.
                if (_instance != null && _instance._aesapp != null)
                    _instance._aesapp.InvokeApplicationClosed();
                OxygenTracking.Instance.WriteTrack("ecm_exit");
                OxygenTracking.Instance.Close(true);
                FlagsService.Save();
                CountersService.Save();
                Logger.Instance.End();
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, false, "RenneTiaManager.Shutdown"));
            }
        }
    }
}

/*
 * Entry point and lifetime host of the server console. Main shows an optional splash, checks the
 * licence on a background thread, creates the tray icon and crash handlers, then runs a
 * single-instance WindowsFormsApplicationBase. Its OnStartup sets up the information source
 * manager and the ServerConsoleApplication, then runs the WPF application inside an exception
 * guard. The shared _lockSplash flag keeps the splash open until that setup is done. After Run
 * returns, Main disposes the tray icon, tells the application it is closing and ends logging.
 */
#region REFERENCES...
using Microsoft.VisualBasic.ApplicationServices;
using LanveRel.Abacus.UI;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.Windows.Licensing;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using WorkTask = System.Threading.Tasks.Task;
#endregion

namespace Prism.ServerConsole
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class AppRoot : WindowsFormsApplicationBase
  {
    public static string CommandArg_NoSplash = "/nosplash";

    /// <summary>
    /// Starts true so the splash timer keeps the splash open; OnStartup clears it once the
    /// application has been initialised.
    /// </summary>
    static bool _lockSplash = true;
    static AppRoot _instance;
    static TrayIcon _trayIcon;
    // ReSharper disable FieldCanBeMadeReadOnly.Local
    ServerConsoleApplication _aesapp;
    ServerConsoleWpfApplication _wpfApp;
    Thread _mainThread;
    Dispatcher _dispatcher;
    // ReSharper restore FieldCanBeMadeReadOnly.Local

    protected AppRoot()
    {
      // In single-instance mode a second launch hands its command line to the running process's
      // OnStartupNextInstance and then exits.
      IsSingleInstance = true;

      // OnExplicitShutdown keeps the WPF application alive when its last window closes, so the
      // server keeps running from the tray until Exit calls Shutdown.
      _wpfApp = new ServerConsoleWpfApplication() { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
      UnhandledException += HandleUnhandledApplicationException;

      _dispatcher = Dispatcher.CurrentDispatcher;
      _mainThread = Thread.CurrentThread;
    }

    public static AppRoot Instance
    {
      get { return _instance; }
    }

    public ServerConsoleApplication AppInstance
    {
      get { return _aesapp; }
    }

    public System.Collections.Generic.IEnumerable<Window> Windows
    {
      get { return _wpfApp.Windows.OfType<Window>(); }
    }

    public void Exit()
    {
      if (_wpfApp == null)
        return;

      _wpfApp.Shutdown();
    }

    #region BOOT STUFFS....


    protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
    {
      base.OnStartup(eventArgs);

      // Providers and local file storage are configured before ServerConsoleApplication is
      // created, so Init runs with them already in place.
      new ExceptionHandler("Abacus.AppRoot.OnStartup", false, true).RunSafe(() =>
      {
        // SETUP INFORMATION SOURCE MANAGER:
        ProvidersService.RegisterProviders();
        LocalManagerService.IsReadonly = false;
        LocalManagerService.Storage = new LocalFileSystemStorage(false);
        InformationSourceManagerDocument.IsLoadingOnStartup = false;

        // SyncContext...
        System.Threading.SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

        _aesapp = new ServerConsoleApplication();
        _aesapp.Init();

        _lockSplash = false;

        // Unless /nowindow was passed the console opens right away; otherwise the server starts
        // with only the tray icon.
        if (!AppCommandArgs.IsNoWindowDefined(eventArgs.CommandLine.ToArray()))
          OpenConsoleWindowCommand.Instance.Execute();

        _wpfApp.RunSafe();
      });

      // Cleared again outside the guard so the splash still closes when the guarded block exits
      // before its own reset.
      _lockSplash = false;

      // Returning false tells WindowsFormsApplicationBase not to go on to OnRun and a main form,
      // so Run returns once this method does.
      return false;
    }

    protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
    {
      base.OnStartupNextInstance(eventArgs);

      // Runs in the first process on a repeated launch; without /nowindow it brings the console up
      // instead of starting a second copy.
      if (!AppCommandArgs.IsNoWindowDefined(eventArgs.CommandLine.ToArray()))
        OpenConsoleWindowCommand.Instance.Execute();
    }

    #endregion

    #region CRASH HANDLERS...
    private static void HandleUnhandledMainDispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      // Marking it handled keeps the main dispatcher, and with it the UI, running after the
      // report.
      e.Handled = true;

      ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, "AppRoot.HandleUnhandledMainDispatcherException"));
    }

    private static void HandleUnhandledApplicationException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
    {
      // Keeps the application alive; the exception is only reported.
      e.ExitApplication = false;

      ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, "AppRoot.HandleUnhandledApplicationException"));
    }

    private static void HandleUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
    {
      // ExceptionObject can be any object, so a placeholder exception is reported when the cast
      // fails.
      var ex = e.ExceptionObject as Exception;

      if (ex == null)
        ex = new Exception("Null Exception @ Handle Unhandled Exception");

      // The flag passed is true when the runtime is not terminating the process.
      ErrorReporting.ReportException(new PrismExceptionWrap(ex, e.IsTerminating == false, "AppRoot.UnHandledException"));
    }

    #endregion

    /// <summary>
    /// WPF windows and the splash screen need a single-threaded apartment on the main thread.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
      try
      {
        TimerServiceHandler splashTimerHandler = null;
        System.Windows.SplashScreen splash = null;

        if (Settings__ServerConsole.Instance.ShowSplash && !AppCommandArgs.IsNoSplashDefined(args))
        {
          splash = new System.Windows.SplashScreen("/Resources/splash.png");
          // Show(false) turns off auto-close, so the splash stays up until the timer below closes
          // it.
          splash.Show(false);
        }

        #region VERIFY LICENSING...
        OxygenLicensing licence = null;

        // The licence is read on a separate thread; onSuccess shows the licensing window when it
        // is invalid or about to expire, but only an invalid licence ends the application.
        ThreadTools.Run("ServerConsole.Licensing",

          onRun: () =>
          {
            licence = OxygenLicense.Instance.Info;
          },

          onSuccess: () =>
          {
            if (licence.LicenseState != OxygenLicensing.State.Valid || licence.IsAboutToExpire())
            {
              var errors = licence.GetInvalidLicenseDetails();

              if (errors != null)
              {
                var licensingWindow = new LicensingWindow(errors) { Owner = Application.Current.MainWindow };
                licensingWindow.ShowDialog();
              }

              // Exit needs the AppRoot instance, which is created further down in Main.
              if (licence.LicenseState != OxygenLicensing.State.Valid)
                if (_instance != null)
                  _instance.Exit();
            }
          },

          onException: ex =>
          {
            // A failure to read the licence is reported and handled like an invalid licence.
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, false, "ServerConsole.Main.Licensing"));

            if (_instance != null)
              _instance.Exit();
          });
        #endregion

        AppStatics.Setup(AppType.Server);

        #region INIT...
        _trayIcon = new TrayIcon();
        _trayIcon.IsVisible = true;

        #region CRASH HANDLERS...
        // Together with the handler attached in the constructor, these report exceptions from any
        // thread, from the main dispatcher and from the application base class.
        AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        Dispatcher.CurrentDispatcher.UnhandledException += HandleUnhandledMainDispatcherException;
        #endregion

        // ENABLED VISUAL STYLED FOR WINDOWS FORMS STUFF..:
        System.Windows.Forms.Application.EnableVisualStyles();

        // SET THE MAIN THREAD NAME FOR LOGGING...:
        Thread.CurrentThread.Name = "Thread.Main";

        // RUN THE APP...:
        _instance = new AppRoot();

        if (splash != null)
        {
          var splashTime = TimeSpan.FromMilliseconds(500);

          if (splashTimerHandler == null)
            splashTimerHandler = new TimerServiceHandler(o =>
            {
              // The timer first checks after 500 ms; while setup still runs the handler returns
              // true and the splash stays, afterwards it closes the splash at once and returns
              // false.
              if (_lockSplash) return true;

              splash.Close(TimeSpan.FromMilliseconds(0));

              return false;
            });

          TimerService.Run(splashTime, splashTimerHandler);
        }

        #endregion

        Logger.Instance.Begin();
        _instance.Run(args);
      }
      catch (Exception ex)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, false, "RenneTiaManager.Main"));
      }

      #region SHUTDOWN...
      // Shutdown runs even after a startup failure, because the catch above does not rethrow.
      try
      {
        // SHUT DOWN TRAY ICON:
        _trayIcon.Dispose();
        _trayIcon = null;

        // The application is told it is closing only if OnStartup got as far as creating it.
        if (_instance != null && _instance._aesapp != null)
          _instance._aesapp.InvokeApplicationClosed();

        Logger.Instance.End();
      }
      catch (Exception ex)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, false, "RenneTiaManager.Shutdown"));
      }
      #endregion
    }
  }
}

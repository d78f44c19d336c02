/*
 * Serves as the Burn bootstrapper application. Run creates the shared Model, the root view model
 * and its RootView, then chooses a path from the command's Display mode. With a full or passive
 * display, it may show a splash screen and takes a machine-wide mutex so that only one setup UI
 * runs at a time. It then shows the view and pumps the WPF dispatcher until it is shut down, and
 * quits the engine. With any other display mode, it only pumps the dispatcher. The static
 * properties publish the Model, View and UI Dispatcher. SetCommandLineRequest reads Model.Command,
 * so Run must have set Model before it is called.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Prism.Setup.UX;

// Burn creates the bootstrapper application this attribute names.
[assembly: Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication(typeof(Prism.Setup.UX.WixUx))]

namespace Prism.Setup.UX
{
    public class WixUx : Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication
    {

        #region Fields (5) 

        [System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        // The user32.dll SetForegroundWindow routine, to activate an app
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        private const string MutexName = @"Global\PrismSetup";
        /// <summary>
        /// Timeout in milliseconds for mutex.WaitOne in Run. If the mutex is not acquired within
        /// 500 ms, this launch counts as a duplicate and does not show its own window.
        /// </summary>
        private const int MutexWait = 500;
        #endregion Methods 

        /// <summary>
        /// This flag and the other command-line values below are set only by SetCommandLineRequest.
        /// They keep their defaults (false or null) until it runs, and nothing here resets them
        /// afterwards.
        /// </summary>
        public static bool BigDataCommandLine
        {
            get;
            private set;
        }
        public static bool X64CommandLine
        {
            get;
            private set;
        }
        public static bool X86CommandLine
        {
            get;
            private set;
        }
        public static bool AutoUpdateCommandLine
        {
            get;
            private set;
        }
        public static string UserName
        {
            get;
            private set;
        }
        public static string Password
        {
            get;
            private set;
        }
        public static string Serial
        {
            get;
            private set;
        }
        public static bool LicenseModeCommandLine
        {
            get;
            private set;
        }

        private static Prism.Setup.UX.Model.Model model;
        /// <summary>
        /// Created once in Run from this bootstrapper instance. It is null before that, so every
        /// static member that reads it depends on Run having started.
        /// </summary>
        public static Prism.Setup.UX.Model.Model Model
        {
            get
            {
                return model;
            }
            private set
            {
               model = value;
            }
        }
     

        /// <summary>
        /// Built in Run from the root view model. LaunchUrl changes its Cursor, so View must be set
        /// before LaunchUrl is called.
        /// </summary>
        public static Prism.Setup.UX.View.RootView View
        {
            get;
            set;
        }

        public static System.Windows.Threading.Dispatcher Dispatcher
        {
            get;
            private set;
        }

        /// <summary>
        /// Burn calls this to drive the whole UI. Every normal path ends with Engine.Quit(0). Any
        /// exception from building or running the model and view ends in a message box and exit
        /// code -1.
        /// </summary>
        protected override void Run()
        {
            try
            {
                Model = new Prism.Setup.UX.Model.Model(this);

                ViewModel.RootViewModel viewModel = new ViewModel.RootViewModel();

                View = new Prism.Setup.UX.View.RootView(viewModel);

                #region Splash Screen
                // The splash screen is only for runs with a UI. It is also skipped when the setup
                // is rebranded or is uninstalling.
                if ((Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full) ||
                (Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive))
                {
                    if (!Branding.BrandTools.IsRebranded && Model.Command.Action != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Uninstall)
                    {
                        System.Windows.SplashScreen splashScreen = new SplashScreen(System.Reflection.Assembly.GetExecutingAssembly(), "Resources/Images/All/Splash.png");
                        // The argument is the autoClose flag. It is always true in this branch, so
                        // the splash closes by itself once the application has loaded.
                        splashScreen.Show(!Branding.BrandTools.IsRebranded);
                    }
                #endregion
                }

                // Get Content from View Model
                viewModel.Refresh();


                //Save dispatcher, avoid work with getting dispatcher of VM and not UI;
                Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                // Display ?
                if ((Model.Command.Display != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full) &&
                (Model.Command.Display != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive))
                {
                    // No UI is shown here. Dispatcher.Run blocks until something shuts the
                    // dispatcher down, and only then does the engine quit.
                    System.Windows.Threading.Dispatcher.Run();
                    Engine.Quit(0);
                }
                else
                {
                    bool isNewInstance = true;
                    // Check if another app instance is running
                    // Note: - the created Mutex is set to reside in the Global kernel namespace, which means that
                    // the Mutex is accessible to all users. Only one instance running regardless of the users
                    // - the constructor returns ok with the out bool isNewInstance indicating if the Mutex
                    // has been sucessfully created or not.
                    using (var mutex = new System.Threading.Mutex(false, MutexName, out isNewInstance))
                    {
                        // True when this process gets the mutex within MutexWait. Ownership is
                        // kept for as long as the dispatcher loop below runs inside the using
                        // block.
                        if (mutex.WaitOne(MutexWait) /*Launch condition*/)
                        {
                            if ((Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full) ||
                            (Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive))
                            {
                                // Shows the window. The following Dispatcher.Run call blocks until
                                // the dispatcher is shut down.
                                View.Run();
                            }
                            System.Windows.Threading.Dispatcher.Run();
                            Engine.Quit(0);
                        }
                        else // An instance of the App is already running
                        {
                            // Another setup already holds the mutex. With a full display, its
                            // window is brought to the front. A passive run just quits.
                            if (Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
                            {
                                try
                                {
                                    var cProc = System.Diagnostics.Process.GetCurrentProcess();
                                    // Matches by process name and skips this process by Id, so
                                    // only the other running instances are considered. Processes
                                    // without a main window are ignored.
                                    foreach (var p in System.Diagnostics.Process.GetProcessesByName(cProc.ProcessName).Where(p => p.Id != cProc.Id))
                                    {
                                        // Get the Window handle from the current process
                                        var windowHandle = p.MainWindowHandle;
                                        if (windowHandle != IntPtr.Zero)
                                        {
                                            // Activate the application by setting the foreground
                                            SetForegroundWindow(windowHandle);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Exit code 0 ends the duplicate launch quietly rather than as a
                            // failure.
                            Engine.Quit(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("The installtion failed to start :" + ex.Message);
                // Exit code -1 tells Burn the start failed. The null check keeps the handler from
                // throwing a second exception.
                if (Engine != null)
                {
                    Engine.Quit(-1);
                }
            }
        }


        /// <summary>
        /// Each argument is lowercased and searched by substring, so "-X64" matches, and so does
        /// any longer argument containing "-x64". Flags only ever become true, and the last
        /// matching argument wins for the string values. For key=value options, the text between
        /// the first and second '=' is kept. For example, "-Serial=AB=CD" gives Serial "AB", and
        /// "-serial=" gives an empty string.
        /// </summary>
        public static void SetCommandLineRequest()
        {
            // Get command line value :
            Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Command commande = Model.Command;
            string[] cmdArgs = commande.GetCommandLineArgs();
            foreach (string arg in cmdArgs)
            {
                if (arg.ToLower().Contains("-x86"))
                {
                    X86CommandLine = true;
                }
                if (arg.ToLower().Contains("-x64"))
                {
                    X64CommandLine = true;
                }
                if (arg.ToLower().Contains("-bigdata"))
                {
                    BigDataCommandLine = true;
                }
                if (arg.ToLower().Contains("-license"))
                {
                    LicenseModeCommandLine = true;
                }
                if (arg.ToLower().Contains("-username="))
                {
                    UserName = arg.Split('=')[1];
                }
                if (arg.ToLower().Contains("-password="))
                {
                    Password = arg.Split('=')[1];
                }
                if (arg.ToLower().Contains("-serial="))
                {
                    Serial = arg.Split('=')[1];
                }
                if (arg.ToLower().Contains("-autoupdate"))
                {
                    AutoUpdateCommandLine = true;
                }
            }
        }
    
        /// <summary>
        /// Open a navigator with the address requested. Change Curosr to Wait
        /// </summary>
        /// <param name="uri"></param>
        public static void LaunchUrl(string uri)
        {

            // The current cursor is saved so the finally block can restore it even when
            // Process.Start throws.
            System.Windows.Input.Cursor ActualCur= View.Cursor;

            View.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                // UseShellExecute with the "open" verb hands the URI to the shell, so a web
                // address opens in the default browser. Any exception still reaches the caller
                // after the cursor is restored.
                System.Diagnostics.Process p = new System.Diagnostics.Process
                {
                    StartInfo =
                    {
                        FileName = uri, 
                        UseShellExecute = true, 
                        Verb = "open"
                    }
                };
                p.Start();
            }
            finally
            {
                View.Cursor = ActualCur;
            }    
        }
    }
   
}

namespace Prism.Setup.UX.Helper
{
    public delegate void NullHandler();
}

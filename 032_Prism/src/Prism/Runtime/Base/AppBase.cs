/*
 * Base WPF application class that turns unhandled exceptions into error reports and can tell
 * whether this process owns the foreground window. The constructor hooks the application
 * dispatcher, the current thread's dispatcher and the AppDomain, and records the process id.
 * IsActive compares that id with the owner of the foreground window. Both exception handlers label
 * their reports with the cached ProcessName. RunSafe wraps the normal Run loop in an
 * ExceptionHandler, so failures escaping Run are also caught there.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    public class AppBase : Application
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppBase()
        {
            // One handler serves both the application event and the dispatcher event of the thread
            // that constructs the app, so that dispatcher is the one hooked.
            DispatcherUnhandledException += Dispatcher_UnhandledException;
            Dispatcher.CurrentDispatcher.UnhandledException += Dispatcher_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
            // The field is static, so the id is shared by every instance and read by IsActive.
            _processId = Process.GetCurrentProcess().Id;
        }

        #region Properties

        public bool IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                IntPtr windowHandle = GetForegroundWindow();
                // Without a foreground window (for example while the desktop is switching), the
                // app counts as inactive.
                if (windowHandle == IntPtr.Zero)
                {
                    return false;
                }
                var pid = -1;
                GetWindowThreadProcessId(windowHandle, out pid);
                // True only when the foreground window's owning process is this one, whichever of
                // its windows has focus.
                return (_processId == pid);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunSafe()
        {
            // "App.Run" is the label the handler carries for anything Run throws.
            var handler = new ExceptionHandler("App.Run", false, true);
            handler.RunSafe(delegate { Run(); });
        }

        private static int _processId;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        private static string _processname;

        public static string ProcessName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The name is looked up once and then served from the static field.
                if (_processname == null)
                {
                    _processname = Process.GetCurrentProcess().ProcessName;
                    // With a debugger attached, the real host process name is replaced by a fixed
                    // executable name, so report labels use that name.
                    if (Debugger.IsAttached)
                    {
                        _processname = "PrismCubed.EXE";
                    }
                }

                return _processname;
            }
        }

        #endregion

        #region Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorReporting.ReportException(new PrismExceptionWrap(e.Exception, true, "Dispatcher." + ProcessName + ".UnhandledException"));
            // Marking the exception handled lets the dispatcher keep pumping after the report
            // instead of ending the app.
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;
            if (ex == null)
            {
                if (e.ExceptionObject != null)
                {
                    ex = new Exception("AppDomain passed " + e.ExceptionObject.GetType().ToString() + " instance");
                }
                else
                {
                    ex = new Exception("AppDomain passed NULL exception");
                }
            }
            
            // IsTerminating is passed through as is, because this event only reports and cannot
            // stop the process from ending.
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, e.IsTerminating, "AppDomain." + ProcessName + ".UnhandledException"));
        }

        #endregion
    }
}

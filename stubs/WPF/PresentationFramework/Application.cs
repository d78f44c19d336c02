// Stand-in for WPF's Application (PresentationFramework, System.Windows). Headless programs make
// no WPF application, so Current stays null unless one is constructed; nothing runs a message loop.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        static Application _current;

        public Application()
        {
            lock (typeof(Application))
            {
                if (_current != null)
                    throw new InvalidOperationException("Cannot create more than one System.Windows.Application instance in the same AppDomain.");
                _current = this;
            }
        }

        public static Application Current
        {
            get { return _current; }
        }

        public event DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;

        // The application's life-cycle steps, which a derived application extends; headless nothing
        // starts, activates or ends it, so they are not called.
        protected virtual void OnActivated(EventArgs e)
        {
        }

        protected virtual void OnDeactivated(EventArgs e)
        {
        }

        protected virtual void OnStartup(StartupEventArgs e)
        {
        }

        protected virtual void OnExit(ExitEventArgs e)
        {
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ExitEventArgs : EventArgs
    {
    }
}

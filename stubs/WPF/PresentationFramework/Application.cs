// Stand-in for WPF's Application (PresentationFramework, System.Windows). Headless programs make
// no WPF application, so Current stays null unless one is constructed; nothing runs a message loop.
// LoadComponent connects a component to its named parts (Markup.cs); an application's resources,
// themes for windows that are never drawn, are not read.
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace System.Windows
{
    public partial class Application : DispatcherObject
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

        public ShutdownMode ShutdownMode { get; set; }

        // No window is shown headless, so the application has none open.
        public WindowCollection Windows
        {
            get { return new WindowCollection(); }
        }

        ResourceDictionary _resources;

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary()); }
            set { _resources = value; }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            MarkupParts.Connect(component, resourceLocator);
        }

        // No message loop runs headless: Run starts the application and returns its exit code.
        public int Run()
        {
            OnStartup(new StartupEventArgs());
            var exit = new ExitEventArgs();
            OnExit(exit);
            return exit.ApplicationExitCode;
        }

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

    public enum ShutdownMode
    {
        OnLastWindowClose = 0,
        OnMainWindowClose = 1,
        OnExplicitShutdown = 2
    }

    public class StartupEventArgs : EventArgs
    {
        public string[] Args { get { return new string[0]; } }
    }

    public class ExitEventArgs : EventArgs
    {
        public int ApplicationExitCode { get; set; }
    }
}

using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Prism.StudioModel;

namespace Prism.StudioModel.Tests
{
    // The Studio model's engine (ModelApp) started once for all tests, on a window-message thread
    // of its own as a program's main thread would be: PSM claims the thread that starts it, so
    // every model call of the tests runs there.
    static class StudioHost
    {
        static SynchronizationContext _context;

        static void Start()
        {
            if (_context != null)
                return;
            Exception failed = null;
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                try
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    _context = SynchronizationContext.Current;
                    // headless: no window takes user input, so no waiting state filters it
                    Prism.Runtime.AES.Host.WaitingStateMessageFilter.IsEnabled = false;
                    ModelRoot.Init();
                }
                catch (Exception e)
                {
                    failed = e;
                }
                ready.Set();
                Application.Run();
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.Wait();
            if (failed != null)
                ExceptionDispatchInfo.Capture(failed).Throw();
        }

        // Runs the work on the engine's thread.
        public static void Run(Action work)
        {
            Start();
            Exception error = null;
            _context.Send(_ =>
            {
                try { work(); }
                catch (Exception e) { error = e; }
            }, null);
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}

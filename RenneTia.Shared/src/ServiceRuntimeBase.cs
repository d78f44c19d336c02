using System;
using Prism.Runtime.Base.Tools;

namespace RenneTia.Shared
{
    /// <summary>
    /// Start/stop frame of a RenneTia service runtime. Start runs the one-time static
    /// initialization, then StartCore; the Is... switches let a host that aggregates several
    /// runtimes keep the shared set-up (logger, exception handler) to itself.
    /// </summary>
    public abstract class ServiceRuntimeBase
    {
        readonly object _sync = new object();
        bool _staticInitialized;

        public bool IsRunning { get; private set; }

        public bool IsStartingLogger { get; set; } = true;

        public bool IsSettingUnhandledExceptionMode { get; set; } = true;

        public bool IsLoadingDefaultEnvironmentSettings { get; set; } = true;

        /// <summary>
        /// Folder the runtime's own logger writes to when IsStartingLogger is set.
        /// </summary>
        protected virtual string LogsFolder { get { return "Logs"; } }

        public void Start()
        {
            lock (_sync)
            {
                if (IsRunning) return;
                if (!_staticInitialized)
                {
                    StaticInitialization();
                    _staticInitialized = true;
                }
                StartCore();
                IsRunning = true;
            }
        }

        public void Stop()
        {
            lock (_sync)
            {
                if (!IsRunning) return;
                StopCore();
                IsRunning = false;
            }
        }

        protected virtual void StaticInitialization()
        {
        }

        protected virtual void StartCore()
        {
            if (IsStartingLogger)
            {
                SharedEnvironment.SetupLogger(LogsFolder);
            }
            if (IsSettingUnhandledExceptionMode)
            {
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            }
        }

        protected virtual void StopCore()
        {
            if (IsSettingUnhandledExceptionMode)
            {
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            }
            if (IsStartingLogger)
            {
                SharedEnvironment.ShutdownLogger();
            }
        }

        void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (Logger.CanWrite && e.ExceptionObject is Exception)
            {
                Logger.Instance.AppendException((Exception)e.ExceptionObject, GetType().Name + ".UnhandledException", true);
            }
        }
    }
}

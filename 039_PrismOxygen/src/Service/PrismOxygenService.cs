using System;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using Prism.Licensing;
using Prism.Oxygen.Controllers;
using Prism.Runtime.Base.Tools;
using System.Runtime.CompilerServices;

namespace Prism.Oxygen.Service
{
    public class PrismOxygenService : ServiceBase
    {
        private ServiceHost _serviceHost;

        private IContainer components;

        #region Accessors

        public ServiceHost ServiceHost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _serviceHost; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _serviceHost = value;
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrismOxygenService()
        {
            Logger.Instance.Append("PrismOxygenService constructor for: ");
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Main()
        {
            Run(new PrismOxygenService());
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Start command is sent to the service by the Services Control Manager (SCM) or when the operating system starts (for a service that starts automatically). Specifies actions to take when the service starts.
        /// </summary>
        /// <param name="args">Data passed by the start command.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStart(string[] args)
        {
            try
            {
                Logger.Instance.Append("PrismOxygenService.OnStart");
                // A second start without a stop would otherwise leave the earlier host still
                // listening and holding its endpoint.
                if (ServiceHost != null)
                {
                    ServiceHost.Close();
                }

                // The log folder must be set before Begin, and before anything below logs, so that
                // entries land under the shared data folder.
                Logger.LogsFolder = Path.Combine(LicenseManagement.CommonApplicationDataSisene, "Logs");
                Logger.Enabled = true;

                Logger.Instance.Begin();

                // Create a ServiceHost for the GlobalService type.
                ServiceHost = new ServiceHost(typeof(GlobalService));

                // Open the ServiceHostBase to create listeners and start listening for messages.
                ServiceHost.Open();

                // The controllers start only after the host is open, so if Open fails, neither of
                // them starts.
                LicenseController.Instance.Start();
                TrackingController.Instance.Start();
                Logger.Instance.Append("PrismOxygenService has started successfully!");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the service still reports itself as
                // running even though it has no listening host.
                Logger.Instance.AppendException(ex, string.Format("{0}.OnStart(string[] args) has thrown an exception.", GetType().Name));
            }
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Stop command is sent to the service by the Services Control Manager (SCM). Specifies actions to take when a service stops running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStop()
        {
            try
            {
                // When OnStart failed before the host was assigned, the controllers are never
                // closed, since they may not have started.
                if (ServiceHost == null)
                {
                    return;
                }
                // The host closes first, so no new web calls reach the controllers while they shut
                // down.
                ServiceHost.Close();
                // Nulling the field lets a later OnStart tell that there is no host left to close.
                ServiceHost = null;
                // If closing the host throws, these closes are skipped, and the error is only
                // logged.
                LicenseController.Instance.Close();
                TrackingController.Instance.Close();
                // Begin in OnStart started the logger's foreground thread; without End the process never exits.
                Logger.Instance.End();
            }
            catch (Exception ex)
            {
                Logger.Instance.AppendException(ex, string.Format("{0}.OnStop() has thrown an exception.", GetType().Name));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.ServiceName = "Fenbeno Prism";
        }

        #endregion
    }
}

/*
 * Starts, stops and reports on a local server, either as a Windows service through the base
 * controller or as a plain process launched from an executable path. The IsUsingProcess flag is
 * the state every override reads. Start first picks service mode, and only if base.Start throws
 * does it switch to process mode and launch the executable. Stop and UpdateServiceStatus then
 * branch on the same flag. HandleError is overridden so that an error in service mode only flips
 * the flag to process mode, while an error in process mode goes on to the base handler.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using RenneTia.Shared.WindowsServices;
using System.Threading;
using System.Diagnostics;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using System.Windows.Input;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
    public class LocalServiceControllerVM:ServiceControllerBase
    {
        #region Members
        /// <summary>
        /// Defaults to false, so a new instance is in service mode until Start or HandleError
        /// changes it.
        /// </summary>
        private bool _isUsingProcess;
        private AvailableServer _server;
        #endregion

        #region Constructors
        public LocalServiceControllerVM()
            : base(ThreadContextType.Current)
        { 
        }
        public LocalServiceControllerVM(SynchronizationContext threadContext, Thread thread)
            : base(threadContext, thread)
        { 
        }
        public LocalServiceControllerVM(double pendingInterval)
            : base(pendingInterval, ThreadContextType.Current)
        { 
        }        
        public LocalServiceControllerVM(double pendingInterval, SynchronizationContext threadContext, Thread thread)
            : base(pendingInterval, threadContext, thread)
        { 
        }
        #endregion

        #region Properties
        public AvailableServer LocalServer
        {
            get { return _server; }
            // Assigning the same reference returns early; otherwise WPF is told to re-evaluate
            // CanExecute on its commands, since their availability may depend on which server is
            // set.
            set
            {
                if (value == _server)
                    return;

                _server = value;
                CommandManager.InvalidateRequerySuggested();
            }
        }
        public override string ServiceName
        {
            get
            {
                return WindowsServiceTools.ManagementServiceName;
            }
        }
        public String QueryServiceName
        {
            get
            {
                return WindowsServiceTools.QueryServiceName;
            }
        }
        public bool IsUsingProcess
        {
            get { return _isUsingProcess; }
            private set { _isUsingProcess = value; }
        }
        /// <summary>
        /// Has no field of its own: reading and writing go through IsUsingProcess, so the two can
        /// never disagree.
        /// </summary>
        public bool IsUsingService
        {
            get { return !IsUsingProcess; }
            private set { IsUsingProcess = !value; }
        }
        /// <summary>
        /// Null when no LocalServer is set, so callers must check before enumerating.
        /// </summary>
        public AvailableClouds LocalClouds
        {
            get
            {
                if (LocalServer == null)
                    return null;
                return LocalServer.Clouds;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A null cloud or a cloud with no RemoteData counts as not processing rather than
        /// throwing.
        /// </summary>
        private bool IsProcessing(AvailableCloud c)
        {
            if (c == null)
                return false;

            if (c.RemoteData == null)
                return false;

            return c.RemoteData.IsProcessing;
        }
        /// <summary>
        /// True as soon as one cloud reports processing; no clouds, or no server, gives false.
        /// </summary>
        private bool IsAnyProcessing()
        {
            if (LocalClouds == null)
                return false;

            return LocalClouds.Any(c => IsProcessing(c));
        }
        /// <summary>
        /// Service mode is chosen before base.Start, so the base status and stop logic run as a
        /// service unless the attempt throws.
        /// </summary>
        protected override void Start()
        {
            try
            {
                // Using service
                IsUsingService = true;
                base.Start();
            }
            catch
            {
                // Fallback path: process mode is set before launching, so Stop and
                // UpdateServiceStatus later look for the process instead of the service.
                try
                {
                    // maybe file not executed as admin, lets try executing process
                    IsUsingProcess = true;
                    WindowsServiceTools.ExeucteProcess(WindowsServiceTools.PrismServerExePath);
                }
                catch (Exception ex2)
                {
                    // Calls base.HandleError directly, bypassing the override, so a launch failure
                    // is reported instead of only re-setting the mode flag.
                    base.HandleError(ex2);
                }
            }
        }
        protected override void Stop()
        {
            if (IsUsingService)
            {
                base.Stop();
            }
            else
            {
                // In process mode the server is stopped by killing processes found by friendly
                // name, and any failure goes to the base error handler.
                try
                {
                    AppTools.KillProcess(WindowsServiceTools.PrismServerProcessFriendlyName);
                }
                catch (Exception ex)
                {
                    base.HandleError(ex);
                }
            }
        }
        protected override void UpdateServiceStatus()
        {
            if (IsUsingService)
            {
                base.UpdateServiceStatus();
            }
            else
            {
                System.Diagnostics.Process[] acctual = AppTools.GetProcesses(WindowsServiceTools.PrismServerProcessFriendlyName);
                // Running only when exactly one matching process exists. Null, zero or several
                // matches all count as Stopped, so two running copies would show as Stopped.
                if (acctual == null || acctual.Length != 1)
                {
                    ServiceStatus = ServiceControllerStatus.Stopped;
                }
                else
                    ServiceStatus = ServiceControllerStatus.Running;
            }
        }
        /// <summary>
        /// In service mode an error is not reported: the controller just switches to process mode,
        /// so later Stop and status calls take the process path. Once in process mode, errors reach
        /// the base handler.
        /// </summary>
        protected override void HandleError(Exception ex)
        {
            if (IsUsingProcess)
            {
                base.HandleError(ex);
            }
            else
            {
                IsUsingProcess = true;
            }
        }
        #endregion
    }
}

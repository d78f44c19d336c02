using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Setup.UX.Model;
using Prism.Setup.UX.Process;
using Prism.Setup.UX.Resources.Localized;
using Prism.Setup.UX.ViewModel.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace Prism.Setup.UX.ViewModel
{
	/// <summary>
	/// Represent the State of view
	/// </summary>
	public class RootViewModel : PropertyNotifyBase
	{
		/// <summary>
		/// Created on first read of InstallationViewModel; the setter can swap it later.
		/// </summary>
		private InstallationViewModel _installationViewModel = null;
		/// <summary>
		/// The step to return to when a cancellation is not confirmed
		/// </summary>
		private InstallationState _previousStep = InstallationState.ProceedInstallation;

		/// <summary>
		/// Get the previously detected installation state
		/// </summary>
		public InstallationState PreviousInstallationState = InstallationState.DetectedAbsent;

		/// <summary>
		/// Get the term ViewModel
		/// </summary>
        public InstallationViewModel InstallationViewModel
        {
            get
            {
                if (_installationViewModel == null)
                {
                    // The instance built here gets this root, and its State changes are forwarded
                    // from the next line.
                    _installationViewModel = new InstallationViewModel(this);
                    _installationViewModel.PropertyChanged += InstallationViewModel_PropertyChanged;
                  }
                  return _installationViewModel;
            }
            private set
            {
                InstallationViewModel lastvalue = _installationViewModel;
                // On a change, the handler moves from the old instance to the new one, so a
                // replaced view model no longer raises this root's State.
                if (UpdateOnChangeAndRaise<InstallationViewModel>(ref _installationViewModel, value, "InstallationViewModel"))
                {
                    if (lastvalue != null) lastvalue.PropertyChanged -= InstallationViewModel_PropertyChanged;
                    if (_installationViewModel != null)
                    {
                        _installationViewModel.UpdateRoot(this);
                        _installationViewModel.PropertyChanged += InstallationViewModel_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Title of the Prism setup
        /// </summary>
        public string Title
        {
            // The brand followed by " v" and the version, e.g. a version of 1.2 gives "<brand>
            // v1.2".
            get { return string.Format(Brand.brand + " v{0}", WixUx.Model.Version.ToString()); }
        }
	  #region ProgramFiles x86
	  private static string ProgramFilesx86()
	  {
		// True for a 64-bit process, or a 32-bit process under WOW64 where PROCESSOR_ARCHITEW6432
		// is set; both then use the native ProgramW6432 folder.
		if (8 == IntPtr.Size
			|| (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
		{
		  return Environment.GetEnvironmentVariable("ProgramW6432");
		}

		return Environment.GetEnvironmentVariable("ProgramFiles");
	  }
	  #endregion [ProgramFiles x86]

		/// <summary>
		/// Action for after all process 
		/// </summary>
        public void Refresh()
        {
            InstallationViewModel.Refresh();
        }

		/// <summary>
		/// Code For trying open the cubemanager
		/// </summary>
		/// <returns></returns>
        private bool TryStartRenneTiaManager()
        {
            try
            {
                string executablePath = Path.Combine(ProgramFilesx86(), Brand.brand_company, Brand.brand_product, Brand.Brand_ElasticCubeManagerFileName);
                if (File.Exists(executablePath))
                {
                    System.Diagnostics.Process.Start(executablePath); // Dont Need to wait for process end
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
		  

        private bool TryStartServerConsole()
        {
            try
            {
                var processList = new PrismProcesses(false);
                // An already running console counts as success, so a second instance is never
                // started.
                var current = processList.GetProcess(Resources.Localized.Process.process_name_console);
                if (current != null)
                {
                    return true;
                }
                string executablePath = Path.Combine(ProgramFilesx86(), Brand.brand_company, Brand.brand_product, Brand.Brand_ServerConsoleFileName);
                if (File.Exists(executablePath))
                {
                    System.Diagnostics.Process.Start(executablePath, "/nowindow /nosplash"); // Dont Need to wait for process end
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Code For Trying Open Bi studio
        /// </summary>
        /// <returns></returns>
        private bool TryStartBIStudio()
        {
            try
            {
                string executablePath = Path.Combine(ProgramFilesx86(), Brand.brand_company, Brand.brand_product, Brand.Brand_BIStudioFileName);
                if (File.Exists(executablePath))
                {
                    System.Diagnostics.Process.Start(executablePath); // Dont Need to wait for process end
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

		/// <summary>
		/// Subscribe to Trap the Install View Model logic
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void InstallationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State is relayed, so bindings to the root's State follow the installation view
            // model.
            if (e.PropertyName == "State")
            {
                OnPropertyChanged("State");
            }
        }
        #region "Command Subscriber"

        /// <summary>
        /// Command that closes the setup
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(
                        new Action<object>(CloseCommand_Execute));
                }
                return _closeCommand;
            }
        }

        /// <summary>
		/// Method executed by the Close command
		/// </summary>
		/// <param name="parameter"></param>
		public void CloseCommand_Execute(Object parameter)
        {
            WixUx.Model.Engine.Log(LogLevel.Verbose, "Start Exit");
            bool runPrism = false;
            // Null becomes an empty string, which fails TryParse and leaves runPrism false; only
            // text parsing as true (e.g. "True") enables the launch.
            if (parameter == null)
            {
                parameter = String.Empty;
            }
            if(!Boolean.TryParse(parameter.ToString(), out runPrism))
            {
                runPrism = false;
            }
            
            // The console is started after any applied install, whatever the parameter says.
            if (this.InstallationViewModel.State == InstallationState.Applied)
            { // In case we got installed begin to check
                TryStartServerConsole();
            }
            if (runPrism && this.InstallationViewModel.State == InstallationState.Applied && this.InstallationViewModel.RunPrism )
            { // on finish we will proceed to run the minimized UX
				// Lets try Rennetiamanager
                if (!TryStartRenneTiaManager())
                { // In case we dont got ElasticCubemanager lets go to bistudio
                    TryStartBIStudio();
                }
            }
            WixUx.Model.Engine.Log(LogLevel.Verbose, "Exit Copy Logs");
            // The field is non-null here because the State reads above went through the lazy
            // getter. Logs must be copied before Quit ends the bootstrapper.
            _installationViewModel.CopyLogs();
            WixUx.Model.Engine.Log(LogLevel.Verbose, "Exit quit");
            WixUx.Model.Engine.Quit(0);
        }
		private ICommand _closeCommand;

		/// <summary>
		/// Command that asks for cancellation of the setup
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new RelayCommand(
						(object param) => 
						{
							// The state is captured before it becomes Cancel, quoted, e.g.
							// "\"Applying\"".
							var parameters = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("lastview", string.Format("\"{0}\"", InstallationViewModel.State.ToString())) };
							InstallationReportModel.SendTrackAsync("info", "stp_cancel", "stp_cancel", parameters);
							if (this.InstallationViewModel.State == InstallationState.Applied)
							{ // Nothing to do Just Close without Confirmationa
								CloseCommand.Execute(null);
							}
							// Saved so ProceedCommand can return to this step if cancellation is
							// not confirmed.
							_previousStep = InstallationViewModel.State;
							InstallationViewModel.State = InstallationState.Cancel;
						}, 
						(object p) =>
						{
							// Cancel is disabled while the license alert prompt is showing.
							if (this.InstallationViewModel != null && this.InstallationViewModel.LicenseViewModel != null)
							{
								return !this.InstallationViewModel.LicenseViewModel.IsAlertPrompt;
							}
							return true;
						});
				}
				return _cancelCommand;
			}
		}
		private ICommand _cancelCommand;

		/// <summary>
		/// Command that returns to the step shown before cancelling
		/// </summary>
		public ICommand ProceedCommand
		{
			get
			{
				_proceedCommand = new RelayCommand(
					(object param) => InstallationViewModel.State = _previousStep);
				return _proceedCommand;
			}
		}
		private ICommand _proceedCommand;

		/// <summary>
		/// Command that refreshes the installation state
		/// </summary>
		public ICommand RefreshCommand
		{
			get
			{
				if (_refreshCommand == null)
				{
					_refreshCommand = new RelayCommand(
						(object param) => Refresh(), 
						(object param) => { return false; });
				}
				return _refreshCommand;
			}
		}
		private ICommand _refreshCommand;

		#endregion [Command Subscriber]
	}
}

/*
 * Holds the options for running a process on one cloud: build all or only changes, restart,
 * accumulative and ignore modes, a row limit, a trace level and the target server. Each setter
 * goes through UpdateOnChangeAndRaise. Setters whose flags feed computed properties also raise
 * IsRestartSupported and ProcessType, so bindings to those refresh too. ProcessType is derived
 * from the flags on every read. AddServerCommand opens a connectivity dialog. On success it
 * updates an existing server or adds a new one, selects it, and records the credentials in the
 * server history.
 */
namespace LanveRel.Abacus.UI.Process.ViewModel
{
    using LanveRel.Abacus.UI.Browser.Data;
    using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
    using LanveRel.InformationSourceManager.Abacus;
    using Prism;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.ObjectModel;
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using RenneTia.Shared.Types;

    using LanveRel.Abacus.UI.Resources.Localized;

	public class ProcessVM : BindableObject
    {
        #region Statics & Consts
        /// <summary>
        /// An instance field rather than a static one, so each ProcessVM parses its own copy.
        /// </summary>
        public readonly Version VERSION_BUILD_LAST_SUPPORTED = Version.Parse("2.9.5046");
        #endregion
        #region Constructors
        public ProcessVM()
            : base(ThreadContextType.Current)
        {
        }
        /// <summary>
        /// cloudVM is dereferenced for its ParentViewModel, so passing null throws. IsBuildChanges
        /// is assigned before IsBuildAll, so if both arguments are true the IsBuildAll setter
        /// clears IsBuildChanges and build-all wins.
        /// </summary>
        public ProcessVM(Boolean isBuildChanges, Boolean isBuildAll, Boolean isRestart, Boolean isAccumulativeSet, Boolean isIgnoreSet, bool isRowLimitSet, bool isAdvancedSettingsSet, Int64 rowLimit, PublishSessionLogEntry.TraceLevels traceLevel, AvailableCloud cloudVM)
            :base(cloudVM)
        {
            this.IsBuildChanges = isBuildChanges;
            this.IsBuildAll = isBuildAll;
            this.IsRestart = isRestart;
            this.IsAccumulativeSet = isAccumulativeSet;
            this.IsIgnoreSet = isIgnoreSet;
            this.IsRowLimitSet = isRowLimitSet;
            IsAdvancedSettingsAvailable = isAdvancedSettingsSet;
            this.RowLimit = rowLimit;
            this.TraceLevel = traceLevel;
            this.CloudVM = cloudVM;
            // CloudVM is assigned first because the SelectedServer setter needs it to replace an
            // offline server.
            SelectedServer = cloudVM.ParentViewModel;
        }
        #endregion
        #region Methods
        #endregion
        #region Memebers
        private Boolean _isBuildAll;
        private Boolean _isBuildChanges;
        private Boolean _isRestart;
        private Boolean _isAccumulativeSet;
        private Boolean _isIgnoreSet;
        private Boolean _isRowLimitSet;
        private Int64 _rowLimit;
        private PublishSessionLogEntry.TraceLevels _traceLevel;
        private AvailableCloud _cloudVM;
        private AvailableServer _selectedServer;
        public AvailableServer SelectedServer
        {
            get
            {
                return _selectedServer;
            }
            set
            {
                // An OfflineServer is swapped for the server in the cloud's environment whose name
                // matches the local host name, compared case-insensitively. If no such server
                // exists, FirstOrDefault gives null and SelectedServer becomes null. Without a
                // CloudVM, the offline server is kept.
                if ( value != null && CloudVM != null 
                    && value is OfflineServer )
                {
                    // There is no benefit in selecting offline server.
                    value = CloudVM.Environment.Servers.FirstOrDefault(s => s.Name.Equals(Resources.Localized.Browser.LocalHostName ,StringComparison.OrdinalIgnoreCase));
                }
                UpdateOnChangeAndRaise<AvailableServer>(ref _selectedServer, value, "SelectedServer");
            }
        }
        public AvailableCloud CloudVM
        {
            get
            {
                return _cloudVM;
            }
            set
            {
                UpdateOnChangeAndRaise<AvailableCloud>(ref _cloudVM, value, "CloudVM");
            }
        }
        public Boolean IsAccumulativeSet
        {
            get
            {
                return _isAccumulativeSet;
            }
            set
            {
                // Also raises IsRestartSupported and ProcessType because both are computed from
                // this flag.
                UpdateOnChangeAndRaise<Boolean>(ref _isAccumulativeSet, value, new List<String>() { "IsAccumulativeSet", "IsRestartSupported", "ProcessType" });
            }
        }
        /// <summary>
        /// Read from the license singleton on every get, with no change notification, so bindings
        /// will not see later license changes.
        /// </summary>
        public Boolean IsTrial
        {
            get { return OxygenLicense.Instance.Info.IsTrial; }
        }
        public Boolean IsIgnoreSet
        {
            get
            {
                return _isIgnoreSet;
            }
            set
            {
                UpdateOnChangeAndRaise<Boolean>(ref _isIgnoreSet, value, new List<String>() { "IsIgnoreSet", "IsRestartSupported", "ProcessType" });
            }
        }
        public Boolean IsRestartSupported
        {
            get
            {
                // Restart applies only when at least one of the accumulative or ignore options is
                // on.
                return (IsAccumulativeSet || IsIgnoreSet);
            }
        }
        public Boolean IsBuildAll
        {
            get
            {
                return _isBuildAll;
            }
            set
            {
                // Setting true clears IsBuildChanges. Setting false leaves it alone, so both flags
                // can be false. No recursion occurs, because the cleared setter receives false and
                // does nothing to this flag.
                if (value)
                {
                    IsBuildChanges = false;
                }
                UpdateOnChangeAndRaise<Boolean>(ref _isBuildAll, value ,new List<String>() { "IsBuildAll", "ProcessType" });
            }
        }
        public Boolean IsBuildChanges
        {
            get
            {
                return _isBuildChanges;
            }
            set
            {
                if (value)
                {
                    IsBuildAll = false;
                }
                UpdateOnChangeAndRaise<Boolean>(ref _isBuildChanges,value,new List<String>() { "IsBuildChanges", "ProcessType" });
            }
        }
        public Boolean IsRowLimitSet
        {
            get
            {
                return _isRowLimitSet;
            }
            set
            {
                UpdateOnChangeAndRaise<Boolean>(ref _isRowLimitSet, value, "IsRowLimitSet");
            }
        }
        public Boolean IsRestart
        {
            get
            {
                return _isRestart;
            }
            set
            {
                UpdateOnChangeAndRaise<Boolean>(ref _isRestart, value, new List<String>() { "IsRestart", "ProcessType" });
            }
        }
        public Int64 RowLimit
        {
            get
            {
                return _rowLimit;
            }
            set
            {
                UpdateOnChangeAndRaise<Int64>(ref _rowLimit, value, "RowLimit");
            }
        }
        public PublishSessionLogEntry.TraceLevels TraceLevel
        {
            get
            {
                return _traceLevel;
            }
            set
            {
                UpdateOnChangeAndRaise<PublishSessionLogEntry.TraceLevels>(ref _traceLevel, value, "TraceLevel");
            }
        }
        /// <summary>
        /// Build-changes takes precedence. Otherwise, when restart is supported, IsRestart picks
        /// Restart or Accumulative, and Restart is the fallback. IsBuildAll is not read here. For
        /// example, IsIgnoreSet true with IsRestart false and IsBuildChanges false gives
        /// Accumulative.
        /// </summary>
        public ProcessType ProcessType
        {
            get
            {
                if (IsBuildChanges)
                    return ProcessType.BuildChanges;
                if (IsRestartSupported)
                {
                    if (IsRestart)
                        return ProcessType.Restart;
                    else
                        return ProcessType.Accumulative;
                }
                return ProcessType.Restart;
            }
        }

    private Boolean _isAdvancedSettingsAvailable;
	public Boolean IsAdvancedSettingsAvailable
	{
    get
    {
		return this._isAdvancedSettingsAvailable;
    }
    set
    {
		this.UpdateOnChangeAndRaise<Boolean>(ref _isAdvancedSettingsAvailable, value, "IsAdvancedSettingsAvailable");

    }
	}
	    private Prism.Runtime.Base.ObjectModel.GenericCommand _addServerCommand;
	/// <summary>
	/// Created on first access and reused afterwards, so every binding shares one command instance.
	/// </summary>
	public Prism.Runtime.Base.ObjectModel.GenericCommand AddServerCommand
	{
	    get
	    {
	        if (_addServerCommand == null)
	            _addServerCommand=new Prism.Runtime.Base.ObjectModel.GenericCommand(this.AddServerCommand_Execute,null);

	        return _addServerCommand;
	    }
	}

	/// <summary>
	/// Builds the args from the cloud's environment, shows the connectivity window, and reads
	/// args.Result after ShowChildDialog returns. Any result other than Success leaves everything
	/// unchanged.
	/// </summary>
	private Object AddServerCommand_Execute(Object parameter)
	{
		ConnectionArgs args = new ConnectionArgs(CloudVM.Environment);
		ConnectivityWindow connWindow = new ConnectivityWindow(args);
		CloudVM.Environment.ApplicationWindow.ShowChildDialog(connWindow);

		if (args.Result != ConnectionArgs.ConnectivityResult.Success)
		    return null;

		// The lookup uses both the address and the descriptive name. A match gets the new
		// credentials; otherwise a new server is added with them.
		AvailableServer an_avs = CloudVM.Environment.Servers[args.Server, args.ServerDescriptiveName];

		if (an_avs != null)
		{
			an_avs.User = args.User;
			an_avs.Password = args.Password;
		}
		else
		{
				an_avs = CloudVM.Environment.Servers.Add(CloudVM.Environment, args.ServerDescriptiveName, args.Server, args.User, args.Password);
		}

		// Goes through the SelectedServer setter, so an offline server here is swapped for the
		// local host entry.
		SelectedServer = an_avs;
		ServerHistory.Update(new ServerCredentials(args.ServerDescriptiveName, args.Server, args.User, args.Password));
		return null;
	}

    #endregion
    }
}

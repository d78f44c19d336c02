/*
 * View model for one process's log entry under a LogsVM. It keeps the process ID, the fetched
 * state string and a load flag, and exposes bindable commands. Load walks up ParentVM to a
 * Manager's cloudManager to fetch the process status, so ParentVM must be set first; the public
 * constructors set it from a LogsVM or from a cloud's LogsVM. Setters raise change notifications
 * through the base BindableObject, and each command is built on first read.
 */
using System;
using System.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class LogVM : BindableObject
    {
        public const string ID = "LogVM";
        /// <summary>
        /// Binds the object to the current thread context and sets ProcessID; the public
        /// constructors chain through here.
        /// </summary>
        private LogVM(int processID)
            : base(ThreadContextType.Current)
        {
            ProcessID = processID;
        }

        public LogVM(int processID, LogsVM logsVM)
            : this(processID)
        {
            ParentVM = logsVM;
            UpdateCreationDateAsync();
        }

        /// <summary>
        /// Uses the cloud's LogsVM as the parent, so cloudVM must not be null.
        /// </summary>
        public LogVM(int processID, AvailableCloud cloudVM)
            : this(processID, cloudVM.LogsVM)
        {
        }

        public LogsVM ParentVM
        {
            get
            { return _parentVM; }
            set
            {
                UpdateOnChangeAndRaise(ref _parentVM, value, () => ParentVM);
            }
        }
        private LogsVM _parentVM;

        public PublishSessionLogEntriesIterator Model
        {
            get
            {
                return _model;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _model, value, () => Model);
            }
        }
        private PublishSessionLogEntriesIterator _model;

        public int ProcessID
        {
            get
            {
                return _processID;
            }
            set
            {
                // Also raises DescriptiveName, because that text is built from ProcessID.
                UpdateOnChangeAndRaise(ref _processID, value, () => ProcessID, () => DescriptiveName);
            }
        }
        private int _processID;

        public bool IsLoaded
        {
            get { return _isLoaded; }
            // Only Load changes this flag.
            private set { UpdateOnChangeAndRaise(ref _isLoaded, value, () => IsLoaded); }
        }
        private bool _isLoaded;

        public string State
        {
            get { return _state; }
            set
            {
                // Adds an ellipsis to busy states, ignoring letter case: 'running' is stored as
                // 'running...'. Other values, null included, are stored unchanged.
                if ("Processing".Equals(value, StringComparison.OrdinalIgnoreCase) || "Running".Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    value += "...";
                }
                UpdateOnChangeAndRaise(ref _state, value, () => State);
            }
        }
        private string _state;

        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { UpdateOnChangeAndRaise(ref _creationDate, value, () => CreationDate); }
        }
        private DateTime _creationDate;

        public string DescriptiveName
        {
            get
            {
                // Example: ProcessID 42 gives 'Process: 42'.
                return string.Format("Process: {0}", ProcessID.ToString());
            }
        }

        /// <summary>
        /// Clears IsLoaded, asks the cloud manager for this process's status string, stores it in
        /// State and then sets IsLoaded again. If the status call throws, IsLoaded stays false.
        /// </summary>
        public void Load()
        {
            IsLoaded = false;
            var process = ParentVM.ParentVM.ParentViewModel.Manager.cloudManager.GetProcessStatus(ProcessID);
            State = process;
            IsLoaded = true;
        }

        private void UpdateCreationDate()
        {         
        }

        private void UpdateCreationDateAsync()
        {   
        }

        #region ExportCommand Commands
        /// <summary>
        /// Created once on first read and then reused, so bindings always see the same command
        /// instance.
        /// </summary>
        public GenericCommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    _exportCommand = new GenericCommand(new GenericArgReturnCallback<object, object>(ExportCommand_Execute),
                        new Predicate<object>(ExportCommand_CanExecute));
                }
                return _exportCommand;
            }
        }
        private GenericCommand _exportCommand;
        private bool ExportCommand_CanExecute(object parameter)
        {
            return true;
        }

        private object ExportCommand_Execute(object parameter)
        {
            return null;
        }
        #endregion

        #region EmailCommand Commands
        /// <summary>
        /// Built on first read like ExportCommand; its CanExecute always allows it.
        /// </summary>
        public GenericCommand EmailCommand
        {
            get
            {
                if (_emailCommand == null)
                {
                    _emailCommand = new GenericCommand(new GenericArgReturnCallback<object, object>(EmailCommand_Execute),
                        new Predicate<object>(EmailCommand_CanExecute));
                }
                return _emailCommand;
            }
        }
        private GenericCommand _emailCommand;

        private bool EmailCommand_CanExecute(object parameter)
        {
            return true;
        }
        #endregion

        #region ClearCommand Commands
        public GenericCommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new GenericCommand(new GenericArgReturnCallback<object, object>(ClearCommand_Execute),
                        new Predicate<object>(ClearCommand_CanExecute));
                }
                return _clearCommand;
            }
        }
        private GenericCommand _clearCommand;

        private bool ClearCommand_CanExecute(object parameter)
        {
            // Clear is enabled only when the view model reached through
            // ParentVM.ParentVM.ParentViewModel reports IsLocalHost, so ParentVM must be set.
            return ParentVM.ParentVM.ParentViewModel.IsLocalHost;
        }
        #endregion
    }
}

/*
 * Keeps the process logs of one cloud as a bindable list of LogVM, one per process ID that the
 * parent server's manager returns for the cloud's CloudInfo. Two paths fill it. Refresh runs
 * RefreshAction on the calling thread inside AbacusTools.ExecuteWithErrorHandling, while
 * RefreshAsyncCommand fetches the IDs through ThreadTools.Run and adds them in a later delegate.
 * Both clear the selection and the list first, hold IsBusy true while working, and end by
 * selecting the last log, which makes the Selected setter load it. Each command is created on
 * first access and cached in its field.
 */
#region Namespaces

using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using System;
using System.Linq;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents the collection of process logs of a cloud.
    /// </summary>
    public class LogsVM : Prism.Runtime.Base.ObjectModel.BindableCollection<LogVM>
    {
        #region Variables

        /// <summary>
        /// Prefix for the context names given to error handling and to the background run, for
        /// example "LogsVM.Refresh" and "LogsVM_RefreshAsync".
        /// </summary>
        public const string ID = "LogsVM";

        /// <summary>
        /// Lower bound applied by the MaximumLogsToKeep setter.
        /// </summary>
        public const int MINIMUM_LOGS_TO_KEEP = 1;

        public const int DEFAULT_LOGS_TO_KEEP = 20;

        AvailableCloud _parentVM;

        LogVM _selected;

        int _maxLogsToKeep;

        bool _isBusy;

        Prism.Runtime.Base.ObjectModel.GenericCommand _openFolderCommand;
        Prism.Runtime.Base.ObjectModel.GenericCommand _clearAllCommand;
        Prism.Runtime.Base.ObjectModel.GenericCommand _refreshCommand;
        Prism.Runtime.Base.ObjectModel.GenericCommand _refreshAsyncCommand;

        #endregion

        #region C'tor

        /// <summary>
        /// C'tor
        /// </summary>
        private LogsVM() : base()
        {
            // The constructor is private and reached only through the public one, so every
            // instance gets IsAsync set to true.
            IsAsync = true;
        }

        public LogsVM(AvailableCloud parentVM) : this()
        {
            ParentVM = parentVM;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Parent view-model
        /// </summary>
        public AvailableCloud ParentVM
        {
            get
            {
                return _parentVM;
            }
            set
            {
                UpdateOnChangeAndRaise<AvailableCloud>(ref _parentVM, value, "ParentVM");
            }
        }

        /// <summary>
        /// Maximum logs to manage
        /// </summary>
        public int MaximumLogsToKeep
        {
            get
            {
                return _maxLogsToKeep;
            }
            set
            {
                // Values below the minimum are raised to it: 0 or -5 are stored as 1, while 30 is
                // stored as 30.
                UpdateOnChangeAndRaise<int>(ref _maxLogsToKeep, value < MINIMUM_LOGS_TO_KEEP ? MINIMUM_LOGS_TO_KEEP : value, "MaximumLogsToKeep");
            }
        }

        /// <summary>
        /// Gets the selected log
        /// </summary>
        public LogVM Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                UpdateOnChangeAndRaise<LogVM>(ref _selected, value, "Selected");
                // A newly selected log is loaded only if it is not loaded yet, so reselecting it
                // does not reload it, and null skips loading.
                if (_selected != null && !_selected.IsLoaded)
                {
                    _selected.Load();
                }
            }
        }

        /// <summary>
        /// Indicates during Refresh process
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                UpdateOnChangeAndRaise<bool>(ref _isBusy, value, "IsBusy");
                Console.WriteLine(_isBusy.ToString().ToUpper());
            }
        }

        public AbacusEnvironment Env
        {
            get
            {
                // Reads through ParentVM, so it needs ParentVM to be set.
                return ParentVM.Environment;
            }
        }

        #endregion

        #region Private Methods

        private object RefreshAction()
        {
            IsBusy = true;
            try
            {
                // The selection is cleared before the list so it never refers to a removed log.
                Selected = null;
                this.Clear();
                // Each returned ID becomes a LogVM with this collection as its parent, added in
                // the order the array gives.
                int[] ids = ParentVM.ParentViewModel.Manager.GetProcessIDs(ParentVM.CloudInfo);
                ids.ToList().ForEach(id => this.Add(new LogVM(id, this)));
                if (this.Count > 0)
                {
                    // Picks the last added log; assigning it through Selected also loads it.
                    Selected = this.Last<LogVM>();
                }
            }
            finally
            {
                // IsBusy is reset even if GetProcessIDs throws.
                IsBusy = false;
            }
            return null;
        }

        public object Refresh()
        {
            // The finally in RefreshAction resets IsBusy before any exception reaches this
            // wrapper, which is tagged "LogsVM.Refresh".
            AbacusTools.ExecuteWithErrorHandling(() => {
                RefreshAction();
            }, true, ParentVM.ParentViewModel, Env, ID + ".Refresh");
            return null;
        }

        #endregion

        #region Public Commands

        public Prism.Runtime.Base.ObjectModel.GenericCommand OpenFolderCommand
        {
            get
            {
                if (_openFolderCommand == null)
                {
                    // Built once on first get; later gets return the same command instance.
                    _openFolderCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(OpenFolderCommand_Execute, OpenFolderCommand_CanExecute);
                }
                
                return _openFolderCommand;
            }
        }

        private bool OpenFolderCommand_CanExecute(object parameter)
        {
            // Enabled only when the parent server reports IsLocalHost; ClearAllCommand uses the
            // same rule.
            return ParentVM.ParentViewModel.IsLocalHost;
        }

        private object OpenFolderCommand_Execute(object parameter)
        {
            return null;
        }

        public Prism.Runtime.Base.ObjectModel.GenericCommand ClearAllCommand
        {
            get
            {
                if (_clearAllCommand == null)
                {
                    _clearAllCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(ClearAllCommand_Execute, ClearAllCommand_CanExecute);
                }

                return _clearAllCommand;
            }
        }

        private bool ClearAllCommand_CanExecute(object parameter)
        {
            return ParentVM.ParentViewModel.IsLocalHost;
        }

        private object ClearAllCommand_Execute(object parameter)
        {
            return null;
        }

        public Prism.Runtime.Base.ObjectModel.GenericCommand RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(RefreshCommand_Execute, RefreshCommand_CanExecute);
                }

                return _refreshCommand;
            }
        }

        private bool RefreshCommand_CanExecute(object parameter)
        {
            // Checked left to right with short-circuit &&, so each link is dereferenced only after
            // the one before it is known to be non-null.
            return ParentVM != null && ParentVM.ParentViewModel != null && ParentVM.ParentViewModel.Manager != null && ParentVM.ParentViewModel.Manager.cloudManager != null;
        }

        private object RefreshCommand_Execute(object parameter)
        {
            return Refresh();
        }

        public Prism.Runtime.Base.ObjectModel.GenericCommand RefreshAsyncCommand
        {
            get
            {
                if (_refreshAsyncCommand == null)
                {
                    // No can-execute callback is passed for this command, unlike the other
                    // commands here.
                    _refreshAsyncCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(RefreshAsyncCommand_Execute, null);
                }

                return _refreshAsyncCommand;
            }
        }

        private object RefreshAsyncCommand_Execute(object parameter)
        {
            // The busy flag, selection and list are reset on the calling thread before any
            // background work starts.
            IsBusy = true;
            Selected = null;
            this.Clear();
            bool isConnected = false;
            
            // The connection test is only whether the manager is non-null; if reading it throws,
            // isConnected stays false.
            AbacusTools.ExecuteWithErrorHandling(() => {
                isConnected = ParentVM.ParentViewModel.Manager != null;
            }, true, ParentVM.ParentViewModel, Env, ID + ".RefreshAsync");

            // This early return must reset IsBusy itself, because the background run is never
            // started.
            if (!isConnected)
            {
                IsBusy = false;
                return null;
            }

            // Shared by the work delegate, which assigns it, and the following delegate, which
            // reads it; it stays null if GetProcessIDs never returns.
            int[] ids = null;
            ThreadTools.Run(ID + "_" + "RefreshAsync", ()=> 
            {
                RenneTia.Shared.Types.ECube ecube = new RenneTia.Shared.Types.ECube();
                ecube.ID = ParentVM.CloudID;
                ecube.Title = ParentVM.Cloud.Name;
                ids = ParentVM.ParentViewModel.Manager.GetProcessIDs(ParentVM.CloudInfo);
            }, () =>
            {
                // Null ids add nothing, but the count check and the IsBusy reset below still run.
                if (ids != null)
                {
                    ids.ToList().ForEach(id => this.Add(new LogVM(id, this)));
                }
                
                if (this.Count > 0)
                {
                    Selected = this.Last<LogVM>();
                }
                IsBusy = false;
            }, (System.Exception ex) =>
            {
                // The delegate that receives the exception only resets IsBusy; the list stays
                // empty as it was cleared above.
                IsBusy = false;
            });

            return null;
        }

        #endregion
    }
}

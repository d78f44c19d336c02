/*
 * Represents one server folder and loads its dashboard list on demand, either synchronously or on
 * a background thread. A fetch resets the state, moves the progress to Fetching, asks a freshly
 * prepared management connection for the folder's dashboards, and stores their titles. It ends
 * with Fetched or with an Error message. It reaches the server settings through
 * ParentViewModel.ParentViewModel, the PublishServerVM. When this folder is the selected one in
 * Existing mode, results and errors are reported back through that server view model and the
 * folder collection.
 */
using System;
using System.Linq;
using System.ServiceModel;

using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Service.Management;
using Prism.Dravovex.ViewModels;


namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class WebFolderVM : ViewModel<Prism.Runtime.AES.Host.Environment, WebFolder>
    {
        /// <summary>
        /// Fetching blocks re-entry through CanExecute. The None and Error states are what
        /// WebFoldersVM looks for before starting a fetch automatically.
        /// </summary>
        public enum FetchDashboardsProgresses
        {
            None,
            Fetching,
            Fetched,
            Error
        }

        #region Ctors

        public WebFolderVM()
            :base()
        {
        }
        /// <summary>
        /// Attaches after ParentViewModel is set, because the fetch helpers dereference the parent
        /// chain.
        /// </summary>
        public WebFolderVM(WebFolder model, WebFoldersVM parentViewModel)
            :base((WebFolder)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        #endregion // Ctors

        #region Properties

        string _error;
        /// <summary>
        /// The progress changes only when the text actually changes. Non-blank text moves it to
        /// Error, and null, empty or whitespace moves it back to None.
        /// </summary>
        public string Error
        {
            get { return _error; }
            set 
            {
                if (!UpdateOnChangeAndRaise(ref _error, value, "Error"))
                    return;

                if (string.IsNullOrWhiteSpace(_error))
                    FetchDashboardsProgress = FetchDashboardsProgresses.None;
                else
                    FetchDashboardsProgress = FetchDashboardsProgresses.Error;
            }
        }

        WebFoldersVM _parentViewModel;
        /// <summary>
        /// Created empty on first read. The setter can replace the whole collection, and the fetch
        /// methods clear and refill it in place.
        /// </summary>
        BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebDashboard> _dashboards;
        public BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebDashboard> Dashboards
        {
            get
            {
                if (_dashboards == null)
                {
                    _dashboards = new BindableCollection<Models.Publish.WebDashboard>();
                }

                return _dashboards;
            }
            set { UpdateOnChangeAndRaise(ref _dashboards, value, "Dashboards"); }
        }

        FetchDashboardsProgresses _fetchDashboardsProgress;
        public FetchDashboardsProgresses FetchDashboardsProgress
        {
            get { return _fetchDashboardsProgress; }
            set 
            {
                UpdateOnChangeAndRaise(ref _fetchDashboardsProgress, value, "FetchDashboardsProgress");
            }
        }

        public WebFoldersVM ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }
        #endregion // Properties

        #region Commands

        /// <summary>
        /// Holds the connection for the current fetch, so the finally and exception paths can close
        /// it.
        /// </summary>
        private WebClientWrap _client;

        Prism.Runtime.Base.ObjectModel.GenericCommand _fetchDashboardstCommand;
        public Prism.Runtime.Base.ObjectModel.GenericCommand FetchDashboardsCommand
        {
            get
            {
                if (_fetchDashboardstCommand == null)
                {
                    _fetchDashboardstCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(null, FetchDashboardsCommand_Execute, FetchDashboardsCommand_CanExecute);
                }

                return _fetchDashboardstCommand;
            }
        }
        Prism.Runtime.Base.ObjectModel.GenericCommand _fetchDashboardstCommandAsync;
        /// <summary>
        /// Shares CanExecute with the synchronous command, so a fetch in flight disables both.
        /// </summary>
        public Prism.Runtime.Base.ObjectModel.GenericCommand FetchDashboardsCommandAsync
        {
            get
            {
                if (_fetchDashboardstCommandAsync == null)
                {
                    _fetchDashboardstCommandAsync = new Prism.Runtime.Base.ObjectModel.GenericCommand(null, FetchDashboardsCommand_ExecuteAsync, FetchDashboardsCommand_CanExecute);
                }

                return _fetchDashboardstCommandAsync;
            }
        }

        /// <summary>
        /// Requires a model with a non-blank Path and no fetch in progress.
        /// </summary>
        public bool FetchDashboardsCommand_CanExecute(object parameter)
        {
            return Model != null &&
                   !string.IsNullOrWhiteSpace(Model.Path) &&
                   FetchDashboardsProgress != FetchDashboardsProgresses.Fetching;
        }

        /// <summary>
        /// Error is cleared before the progress is set to Fetching. Clearing a non-blank Error sets
        /// the progress to None, which would overwrite Fetching if the order were reversed. The
        /// busy indication is shown only when this folder is the selected one.
        /// </summary>
        void PreFetchDashboards()
        {
            Error = null;
            FetchDashboardsProgress = FetchDashboardsProgresses.Fetching;
            Dashboards.Clear();

            if (ParentViewModel.Selected == this)
            {
                ParentViewModel.ParentViewModel.AddIndication(PublishServerVM.ServerIndications.FetchingDashboards);
            }
        }
        /// <summary>
        /// Acts only when this folder is selected and the collection is in Existing mode. It
        /// removes the busy indication, then either pushes the fetched dashboards onward through
        /// UpdateFolderChanged or raises the server error indication.
        /// </summary>
        void PostDashboardsFetch()
        {
            if (ParentViewModel.Selected == this && ParentViewModel.Mode == WebFoldersVM.Modes.Existing)
            {
                ParentViewModel.ParentViewModel.RemoveIndication(PublishServerVM.ServerIndications.FetchingDashboards);

                if (FetchDashboardsProgress == FetchDashboardsProgresses.Fetched)
                    ParentViewModel.UpdateFolderChanged();
                else if (_fetchDashboardsProgress == FetchDashboardsProgresses.Error)
                    ParentViewModel.ParentViewModel.AddIndication(PublishServerVM.ServerIndications.Error);
            }
        }

        /// <summary>
        /// Blocks until the server answers. For the two credential and rights faults, the message
        /// comes from the fault detail, while any other exception uses its own message. Every path
        /// then closes the connection and runs PostDashboardsFetch.
        /// </summary>
        public object FetchDashboardsCommand_Execute(object parameter)
        {
            PreFetchDashboards();
            try
            {
                var server = ParentViewModel.ParentViewModel.Model;

                _client = PublishServerVM.GetPreparedConnection(server.Address, server.User, server.Password);

                var dashboards = 
                    _client.GetDashboards(server.User, server.Password, Model.Path);
                    
                // Only titles are kept: each server dashboard becomes a WebDashboard built from
                // its Title.
                Dashboards.AddRange(
                    dashboards.Select(d=>new Models.Publish.WebDashboard(d.Title)));

                FetchDashboardsProgress = FetchDashboardsProgresses.Fetched;
                
            }
            catch (FaultException<Service.Management.InvalidCredentialFault> x)
            {
                Error = x.Detail.Message;
            }
            catch (FaultException<Service.Management.InvalidRightsFault> x)
            {
                Error = x.Detail.Message;
            }
            catch (Exception x)
            {
                Error = x.Message;
            }
            finally
            {
                PublishServerVM.CloseConnection(_client);

                PostDashboardsFetch();
            }

			return null;
        }

        /// <summary>
        /// The progress is already Fetching when ThreadTools.Run is called. It stays Fetching until
        /// one of the delegates sets Fetched or Error, and the command returns null straight away.
        /// </summary>
        public object FetchDashboardsCommand_ExecuteAsync(object parameter)
        {
            PreFetchDashboards();

            ThreadTools.Run("Publish_FetchDashboardsAsync",
                // action
                delegate()
                {
                    var server = ParentViewModel.ParentViewModel.Model;

                    _client = PublishServerVM.GetPreparedConnection(server.Address, server.User, server.Password);

                    var dashboards =
                        _client.GetDashboards(server.User, server.Password, Model.Path);

                    Dashboards.AddRange(
                        dashboards.Select(d => new Models.Publish.WebDashboard(d.Title)));

                    FetchDashboardsProgress = FetchDashboardsProgresses.Fetched;
                },
                // finally
                delegate()
                {
                    PublishServerVM.CloseConnection(_client);

                    PostDashboardsFetch();
                },
                // exception
                delegate(Exception ex)
                {
                    // Every exception type leads to Error being set from the exception's own
                    // Message.
                    if (ex is FaultException<Service.Management.InvalidCredentialFault>)
                        Error = ex.Message;
                    else if (ex is FaultException<Service.Management.InvalidRightsFault>)
                        Error = ex.Message;
                    else
                        Error = ex.Message;

                    PublishServerVM.CloseConnection(_client);

                    PostDashboardsFetch();
                }
                );

            return null;
        }

        #endregion // Commands
    }
}

#region

using System.Collections.Generic;
using System.Linq;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using Prism.Runtime.Common;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;

#endregion

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class PublishManagerVM : ViewModel<Prism.Runtime.AES.Host.Environment, PublishRequest>
    {
        private PublishServersVM _serversViewModel;
        private PublishDashboardsVM _dashboardsViewModel;
        
        #region Constructors 
        public PublishManagerVM() { }
        public PublishManagerVM(PublishRequest model) : base(model) { }
        #endregion

        public PublishDashboardsVM DashboardsViewModel {
            get {
                if (_dashboardsViewModel == null)
                    _dashboardsViewModel = new PublishDashboardsVM();
                return _dashboardsViewModel;
            }
            set { this.UpdateOnChangeAndRaise(ref _dashboardsViewModel, value); }
        }
        public PublishServersVM ServersViewModel
        {
            get { return _serversViewModel; }
            set { this.UpdateOnChangeAndRaise(ref _serversViewModel, value); }
        }

        /// <summary>
        /// Attaches a Model to the current ViewModel instance.
        /// </summary>
        /// <param name="model">The model to attach.</param>
        public override void AttachModel(PublishRequest model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            if (model == null)
                DashboardsViewModel.AttachModel(null);
            else
                DashboardsViewModel.AttachModel(model.Dashboards);
        }

        public void AcceptDashboardsFromServer(IEnumerable<WebDashboard> dashboards)
        {
            if ( (DashboardsViewModel == null) || (DashboardsViewModel.Model == null))
                return;

            DashboardsViewModel.Model.ForEach(dm =>
            {
                dm.IsInConflict = dashboards !=null &&dashboards.Any(wd => wd.Title.Equals(dm.Title));
            });
        } 
        #region Commands
        private GenericCommand _exitCommand;

        public GenericCommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                    _exitCommand = new GenericCommand(
                            null
                            , ExitCommand_Execute
                            , ExitCommand_CanExecute
                            );
                return _exitCommand;
            }
        }
        /// <summary>
        /// Determines if the current instance can execute an ExitCommand command. 
        /// This method is the callback bound to the ExitCommand.CanExecute delegate.
        /// </summary>
        /// <returns>
        /// <c>true</c> when a server is selected and its upload has completed.
        /// </returns>
        public bool ExitCommand_CanExecute(object param)
        {
            return ServersViewModel != null
                   && ServersViewModel.Selected != null
                   && ServersViewModel.Selected.Progress == PublishServerVM.ProgressIndications.Uploaded;
        }

        /// <summary>
        /// Performs the execution action of the current instance's ExitCommand.
        /// This method is the callback bound to the ExitCommand.Execute delegate.
        /// </summary>
        /// <param name="parameter">
        /// The execution parameter.
        /// </param>
        public object ExitCommand_Execute(object parameter)
        {
            return true;
        }

        private GenericCommand _uploadCommand;
        private GenericCommand _uploadCommandAsync;

        public GenericCommand UploadCommand
        {
            get
            {
                if (_uploadCommand == null)
                    _uploadCommand = new GenericCommand(
                            null
                            , UploadCommand_Execute
                            , UploadCommand_CanExecute
                            );
                return _uploadCommand;
            }
        }

        public GenericCommand UploadCommandAsync
        {
            get
            {
                if (_uploadCommandAsync == null)
                    _uploadCommandAsync = new GenericCommand(
                            null
                            , UploadCommandAsync_Execute
                            , UploadCommand_CanExecute
                            );
                return _uploadCommandAsync;
            }
        }

        /// <summary>
        /// Determines if the current instance can execute an UploadCommand command. 
        /// This method is the callback bound to the UploadCommand.CanExecute delegate.
        /// </summary>
        /// <returns>
        /// <c>true</c> when a server is selected and its own upload command can execute.
        /// </returns>
        public bool UploadCommand_CanExecute(object parameter)
        {
            return ServersViewModel != null && ServersViewModel.Selected != null && ServersViewModel.Selected.UploadCommand.CanExecute(null);
        }

        /// <summary>
        /// Performs the execution action of the current instance's UploadCommand.
        /// This method is the callback bound to the UploadCommand.Execute delegate.
        /// </summary>
        /// <param name="parameter">
        /// The execution parameter.
        /// </param>
        public object UploadCommand_Execute(object parameter)
        {
            return ServersViewModel.Selected.UploadCommand.Execute(null);
        }

        public object UploadCommandAsync_Execute(object parameter)
        {
            return ServersViewModel.Selected.UploadCommandAsync.Execute(parameter);
        }
        #endregion

      
    }
}

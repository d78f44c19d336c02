/*
 * A selectable collection of server folders for one PublishServerVM. The user either types a new
 * folder path in New mode or picks an existing folder in Existing mode. UpdateFolderChanged writes
 * the chosen folder path and its dashboards into the model three parent levels up, but only while
 * this server is the selected one. Entering Existing mode or selecting a folder starts a
 * background dashboard fetch for any folder that is not fetched yet or whose last fetch failed.
 * Attaching a model seeds the new-folder path from the top model's Title and selects the first
 * folder.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class WebFoldersVM 
        : SelectableViewModelCollection<Environment, WebFolder, WebFolderVM>
    {
        #region Ctors

        public WebFoldersVM()
            : base()
        {
        }

        /// <summary>
        /// Same pattern as the item view models: the parent is set before AttachModel runs, because
        /// AttachModel walks the parent chain.
        /// </summary>
        public WebFoldersVM(BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebFolder> model, PublishServerVM parentViewModel)
            : base((BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebFolder>)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model);
        }

        #endregion // Ctors

        #region Variables

        string _newFolderPath;
        Modes _mode;
        PublishServerVM _parentViewModel;

        bool _isNewFolderForcelyErrored;

        #endregion // Variables

        #region Properties
        public PublishServerVM ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }
        /// <summary>
        /// A changed path is pushed onward only in New mode. Commands are re-queried in either
        /// mode, because the typed path can enable or disable them.
        /// </summary>
        public string NewFolderPath
        {
            get { return _newFolderPath; }
            set 
            {
                if (!UpdateOnChangeAndRaise(ref _newFolderPath, value, "NewFolderPath"))
                    return;

                if (Mode == Modes.New)
                    UpdateFolderChanged();

                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// A plain flag with no change notification, unlike the other properties here.
        /// </summary>
        public bool IsNewFolderForcelyErrored
        {
            get { return _isNewFolderForcelyErrored; }
            set { _isNewFolderForcelyErrored = value; }
        }

        public enum Modes
        {
            New,
            Existing,
        };
        /// <summary>
        /// Any real change republishes the folder choice. Example: switching to Existing while the
        /// selected folder's progress is None or Error starts an async fetch. If the progress is
        /// Fetched, its cached dashboards are pushed without refetching.
        /// </summary>
        public Modes Mode
        {
            get { return _mode; }
            set 
            {
                if (!UpdateOnChangeAndRaise(ref _mode, value, "Mode"))
                    return;

                UpdateFolderChanged();

                if (value == Modes.Existing && Selected != null)
                {
                    var progress = Selected.FetchDashboardsProgress;
                    if (progress== WebFolderVM.FetchDashboardsProgresses.None || progress == WebFolderVM.FetchDashboardsProgresses.Error)
                        Selected.FetchDashboardsCommandAsync.Execute(null);
                }

                CommandManager.InvalidateRequerySuggested();
            }
        }
        /// <summary>
        /// The base setter runs first, so Selected already returns the new folder below. Choosing
        /// null or working in New mode skips the update and the fetch.
        /// </summary>
        public override WebFolderVM Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
                if(value != null && Mode == Modes.Existing)
                {
                    UpdateFolderChanged();

                    switch (Selected.FetchDashboardsProgress)
                    {
                        case WebFolderVM.FetchDashboardsProgresses.None:
                        case WebFolderVM.FetchDashboardsProgresses.Error:
                            Selected.FetchDashboardsCommandAsync.Execute(null);
                            break;
                        }

                }
            }
        }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Does nothing unless this server view model is the one selected by its own parent. New
        /// mode sends an empty dashboard list, since a new folder has none on the server. Existing
        /// mode with no selection sends a null folder and an empty list.
        /// </summary>
        public void UpdateFolderChanged()
        {
            if (ParentViewModel.ParentViewModel.Selected != ParentViewModel) return;

            switch (Mode)
            {
                case WebFoldersVM.Modes.New:
                    ParentViewModel.ParentViewModel.ParentViewModel.Model.Folder = NewFolderPath;
                    ParentViewModel.ParentViewModel.ParentViewModel.AcceptDashboardsFromServer(new WebDashboard[0]);
                    break;
                case WebFoldersVM.Modes.Existing:
                    if (Selected == null)
                    {
                        ParentViewModel.ParentViewModel.ParentViewModel.Model.Folder = null;
                        ParentViewModel.ParentViewModel.ParentViewModel.AcceptDashboardsFromServer(new WebDashboard[0]);
                    }
                    else
                    {
                        ParentViewModel.ParentViewModel.ParentViewModel.Model.Folder = Selected.Model.Path;
                        ParentViewModel.ParentViewModel.ParentViewModel.AcceptDashboardsFromServer(Selected.Dashboards);
                    }
                    break;
            }
        }

        #endregion // Methods


        /// <summary>
        /// Runs after the base handler has processed the change. When an Add leaves exactly one
        /// folder, that folder is selected by default, so adding a second folder keeps the first
        /// one selected.
        /// </summary>
        protected override void model_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.model_CollectionChanged(sender, e);

            // default selected in existing
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (ViewModels.Count == 1)
                    Selected = ViewModels.FirstOrDefault();
            }
        }

        #region Overrides

        /// <summary>
        /// A null model stops after the base call. Setting NewFolderPath republishes only in New
        /// mode, so UpdateFolderChanged is called explicitly to cover Existing mode too. Selecting
        /// the first folder in Existing mode then triggers its fetch through the Selected setter.
        /// </summary>
        public override void AttachModel(BindableCollection<Prism.Applications.Desktop.Common.Models.Publish.WebFolder> model)
        {
            base.AttachModel(model);
            if (model == null)
                return;

            NewFolderPath = ParentViewModel.ParentViewModel.ParentViewModel.Model.Title;
            UpdateFolderChanged();

            if (Selected == null)
                Selected = ViewModels.FirstOrDefault();
        }
        #endregion // Overrides

        /// <summary>
        /// Each folder view model gets this collection as its parent, which its fetch code needs in
        /// order to reach the server settings.
        /// </summary>
        protected override WebFolderVM GetNewInstance(WebFolder model, Environment env)
        {
            return new WebFolderVM(model, this);
        }
    }
}

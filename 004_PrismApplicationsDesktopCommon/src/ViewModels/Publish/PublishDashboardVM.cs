/*
 * Wraps one PublishDashboard model for the publish dialog and keeps a link back to the collection
 * view model that created it. When a model is attached, the view model subscribes to that model's
 * PropertyChanged event. When the model is swapped, it unsubscribes from the old model first, so
 * each model carries at most one handler from this view model. Edits to the publish flag or the
 * conflict mode make WPF re-query every command's CanExecute.
 */
using System.ComponentModel;
using System.Windows.Input;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class PublishDashboardVM : ViewModel<Environment, PublishDashboard>
    {
        public PublishDashboardVM()
            : base()
        {
        }

        /// <summary>
        /// The base receives null, and the model is attached only after ParentViewModel is set.
        /// Attaching goes through this class's AttachModel override, which hooks PropertyChanged.
        /// </summary>
        public PublishDashboardVM(PublishDashboard model, PublishDashboardsVM parentViewModel)
            : base((PublishDashboard)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        #region Properties

        PublishDashboardsVM _parentViewModel;
        public PublishDashboardsVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }

        /// <summary>
        /// Built on first read and then reused. It offers exactly two choices, Block and Override,
        /// for a conflict-mode picker.
        /// </summary>
        BindableCollection<PublishDashboard.ConflictModes> _conflictModes;
        public BindableCollection<PublishDashboard.ConflictModes> ConflictModes
        {
            get
            {
                if (_conflictModes == null)
                {
                    _conflictModes = new BindableCollection<PublishDashboard.ConflictModes>
                    {
                        PublishDashboard.ConflictModes.Block,
                        PublishDashboard.ConflictModes.Override,
                    };
                }

                return _conflictModes;
            }
        }

        #endregion // Properties

        #region Overrides

        /// <summary>
        /// Re-attaching the same model returns early after the base call, so the handler is never
        /// added twice. For example, two calls with model M leave one subscription on M. Passing
        /// null unsubscribes from the old model and registers nothing.
        /// </summary>
        public override void AttachModel(PublishDashboard model, bool attachOwningThread)
        {
            var oldModel = Model;
            base.AttachModel(model, attachOwningThread);
            if (oldModel == Model)
                return;

            if (oldModel != null)
                Unregister(oldModel);

            if (Model != null)
                Register();
        }
        private void Unregister(PublishDashboard model)
        {
            model.PropertyChanged -= model_PropertyChanged;
        }

        #endregion // Overrides

        #region Methods

        void Register()
        {
            Register(Model);
        }
        void Register(PublishDashboard model)
        {
            model.PropertyChanged += model_PropertyChanged;
        }


        /// <summary>
        /// Only these two properties matter because they decide whether a dashboard is eligible for
        /// publishing. Other property changes are ignored.
        /// </summary>
        void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPublishRequested"
                || e.PropertyName == "ConflictMode")
                CommandManager.InvalidateRequerySuggested();
        }

        #endregion
    }
}

/*
 * Maps each PublishDashboard model to a PublishDashboardVM whose parent is this collection. It
 * decides which dashboards will actually be published: requested ones that are not blocked by a
 * conflict, preferring the active sheet. It also offers three commands that rewrite
 * IsPublishRequested across all models. Each child view model then re-queries commands as those
 * flags change.
 */
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Service.Migration;
using Prism.Dravovex.ViewModels;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class PublishDashboardsVM : ViewModelCollection<Environment, PublishDashboard, PublishDashboardVM>
    {
        #region Ctors

		public PublishDashboardsVM()
			: base()
		{
		}

		public PublishDashboardsVM(BindableCollection<Prism.Service.Migration.PublishDashboard> model)
			: base(model)
		{
		}

        #endregion // Ctors

        #region Model Forwarded

        /// <summary>
        /// True when at least one dashboard passes the publish filter. A null model or an empty
        /// model gives false.
        /// </summary>
        public bool IsAnyPublishDashboard
        {
            get
            {
                if (Model == null)
                    return false;

                return GetPublishActiveOrDefaultDashboard() != null;
            }
        }

        #endregion // Model Forwarded

        #region Variables

        Prism.Runtime.Base.ObjectModel.GenericCommand _checkAllCommand;
        Prism.Runtime.Base.ObjectModel.GenericCommand _uncheckAllCommand;
        Prism.Runtime.Base.ObjectModel.GenericCommand _checkActiveCommand;

        #endregion // Variables

        #region Overrides

        protected override PublishDashboardVM GetNewInstance(PublishDashboard model, Environment env)
        {
            return new PublishDashboardVM(model, this);
        }

        #endregion // Overrides

        #region Methods

        /// <summary>
        /// Example: A is requested and in conflict with Block, B is requested and not active, and C
        /// is requested, active and in conflict with Override. A is filtered out, and C is returned
        /// as the active sheet. If C were not active, B would be returned as the first survivor in
        /// model order. Null is returned when nothing survives the filter or Model is null.
        /// </summary>
        public PublishDashboard GetPublishActiveOrDefaultDashboard()
        {
            if (Model == null)
                return null;

            // A deferred query that both FirstOrDefault calls below re-run over Model. A
            // conflicting dashboard passes only when its mode is not Block.
            var publishDashboards = Model.Where(m => m.IsPublishRequested && !(m.IsInConflict && m.ConflictMode == Prism.Service.Migration.PublishDashboard.ConflictModes.Block));

            var active = publishDashboards.FirstOrDefault(m => m.IsActiveSheet);
            if (active != null)
                return active;

            return publishDashboards.FirstOrDefault();
        }

        /// <summary>
        /// Selects requested dashboards that are in conflict and set to Override, meaning those
        /// whose server copy will be replaced. There is no null guard here, so Model must be
        /// attached before calling.
        /// </summary>
        public IEnumerable<Prism.Service.Migration.PublishDashboard> GetPublishOverridenDashboards()
        {
            return Model.Where(dm => dm.IsPublishRequested && dm.IsInConflict && dm.ConflictMode == Prism.Service.Migration.PublishDashboard.ConflictModes.Override);
        }

        #endregion // Methods

        #region Commands

        public Prism.Runtime.Base.ObjectModel.GenericCommand CheckAllCommand
        {
            get
            {
                if (_checkAllCommand == null)
                {
                    // Created lazily once and cached, so bindings always receive the same command
                    // instance.
                    _checkAllCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(null, CheckAllCommand_Execute, CheckAllCommand_CanExecute);
                }

                return _checkAllCommand;
            }
        }
        public bool CheckAllCommand_CanExecute(object param)
        {
            return Model != null;
        }
        public object CheckAllCommand_Execute(object parameter)
        {
            // Sets the flag on every model. Each change raises PropertyChanged, which the child
            // view models turn into a command requery.
            Model.ForEach(m => m.IsPublishRequested = true);
            return null;
        }

        public Prism.Runtime.Base.ObjectModel.GenericCommand UncheckAllCommand
        {
            get
            {
                if (_uncheckAllCommand == null)
                {
                    _uncheckAllCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(null, UncheckAllCommand_Execute, UncheckAllCommand_CanExecute);
                }

                return _uncheckAllCommand;
            }
        }
        public bool UncheckAllCommand_CanExecute(object param)
        {
            return Model != null;
        }
        public object UncheckAllCommand_Execute(object parameter)
        {
            Model.ForEach(m => m.IsPublishRequested = false);
            return null;
        }

        public Prism.Runtime.Base.ObjectModel.GenericCommand CheckActiveCommand
        {
            get
            {
                if (_checkActiveCommand == null)
                {
                    _checkActiveCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(null, CheckActiveCommand_Execute, CheckActiveCommand_CanExecute);
                }

                return _checkActiveCommand;
            }
        }
        /// <summary>
        /// Enabled only when the collection is non-empty and at least one model is the active
        /// sheet.
        /// </summary>
        public bool CheckActiveCommand_CanExecute(object param)
        {
            if (Model == null || Model.Count <= 0)
                return false;

            return Model.Any(m => m.IsActiveSheet);
        }
        public object CheckActiveCommand_Execute(object parameter)
        {
            // Leaves exactly the active sheets requested and clears all others. For example, with
            // models X (active) and Y (not active), X becomes true and Y becomes false.
            Model.ForEach(m => m.IsPublishRequested = m.IsActiveSheet);
            return null;
        }
        #endregion // Commands
    }
}

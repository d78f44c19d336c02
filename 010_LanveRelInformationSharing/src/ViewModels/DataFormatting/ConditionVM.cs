/*
 * Wraps one formatting Condition for editing: it mirrors the condition's default flag and the
 * enabled flag of its format into local properties, exposes the condition's expression through a
 * child expression view model, and offers remove, edit, prioritize and deprioritize commands that
 * act through the parent ConditionsVM. AttachModel copies state from the model into the view
 * model. Save copies IsDefault and IsEnabled back to the model and then runs the expression's save
 * command, so edits stay local until Save is called. Subclasses override the virtual CanExecute
 * methods to switch commands off.
 */
using System.Linq;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class ConditionVM : ViewModel<Environment, Condition>
    {
        #region Constructors

        public ConditionVM()
        {
        }
        public ConditionVM(ConditionsVM parentViewModel)
            : this()
        {
            ParentViewModel = parentViewModel;
        }
        public ConditionVM(Condition model)
            : base(model)
        {
        }
        /// <summary>
        /// Passes null to the base and sets the parent first, so AttachModel runs with the parent
        /// already in place; its IsDefault assignment can then clear the default flag on sibling
        /// conditions.
        /// </summary>
        public ConditionVM(Condition model, ConditionsVM parentViewModel)
            : base((Condition)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }
        public ConditionVM(Condition model, Environment env)
            : base(env, model)
        {
        }
        public ConditionVM(Condition model, Environment env, ConditionsVM parentViewModel)
            : base(env, (Condition)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        #endregion

        #region Properties

        ConditionsVM _parentViewModel;
        public ConditionsVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }

        UalExpressionVM _ualExpressionViewModel;
        /// <summary>
        /// Never returns null: the first read creates an empty expression view model with this
        /// environment and this condition as its owner, and AttachModel later gives it the
        /// condition's expression.
        /// </summary>
        public UalExpressionVM UalExpressionViewModel
        {
            get
            {
                if (_ualExpressionViewModel == null)
                    _ualExpressionViewModel = new UalExpressionVM((UalExpression)null, Environment, this);
                return _ualExpressionViewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _ualExpressionViewModel, value, "UalExpressionViewModel");
            }
        }

        /// <summary>
        /// Reads the virtual EditCommand_CanExecute, so a subclass that disables editing also
        /// reports false here.
        /// </summary>
        public bool IsEditAllowed
        {
            get
            {
                return this.EditCommand_CanExecute(null);
            }
        }

        #endregion

        #region Commands

        #region Remove

        private GenericCommand _removeCommand;
        public GenericCommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                    _removeCommand = new GenericCommand(null, RemoveCommand_Execute, RemoveCommand_CanExecute);
                return _removeCommand;
            }
        }
        /// <summary>
        /// Removal needs a parent collection because the parent performs the removal.
        /// </summary>
        protected virtual bool RemoveCommand_CanExecute(object parameter)
        {
            return ParentViewModel != null;
        }
        /// <summary>
        /// Returns this instance so the caller can see which condition was removed.
        /// </summary>
        protected virtual object RemoveCommand_Execute(object parameter)
        {
            ParentViewModel.Remove(this);
            return this;
        }
        #endregion

        #region Edit

        private GenericCommand _editCommand;
        public GenericCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                    _editCommand = new GenericCommand(null, EditCommand_Execute, EditCommand_CanExecute);
                return _editCommand;
            }
        }
        /// <summary>
        /// True only while the edit view model is being built, so EditCommand_CanExecute and
        /// IsEditAllowed report false for that time.
        /// </summary>
        private bool _isEditCommandPreparingData;
        /// <summary>
        /// Editing is possible only when the condition has a parent and its format is an
        /// ExplicitFormat; conditions with other format types cannot be edited.
        /// </summary>
        protected virtual bool EditCommand_CanExecute(object parameter)
        {
            return this.Model != null && this.Model.Format is ExplicitFormat && ParentViewModel != null
                && !_isEditCommandPreparingData;
        }
        protected virtual object EditCommand_Execute(object parameter)
        {
            _isEditCommandPreparingData = true;
            // Returns the new view model to the caller and does not show it here. The view model
            // wraps the condition's ExplicitFormat and takes this condition as its owner.
            ExplicitFormatVM vm = new ExplicitFormatVM(this.Model.Format as ExplicitFormat, this.Environment, this);
            _isEditCommandPreparingData = false;
            return vm;
        }
        #endregion

        #region Prioritize CommandS

        private GenericCommand _prioritizeCommand;
        public GenericCommand PrioritizeCommand
        {
            get
            {
                if (_prioritizeCommand == null)
                    _prioritizeCommand = new GenericCommand(null, PrioritizeCommand_Execute, PrioritizeCommand_CanExecute);
                return _prioritizeCommand;
            }
        }
        /// <summary>
        /// Returns false in every case, so this command stays disabled unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual bool PrioritizeCommand_CanExecute(object parameter)
        {
            return false;
        }
        /// <summary>
        /// The parent does the reordering, and its result is returned as the command result.
        /// </summary>
        protected virtual object PrioritizeCommand_Execute(object parameter)
        {
            return ParentViewModel.Prioritize(this);
        }
        #endregion

        #region Deprioritize Command

        private GenericCommand _deprioritizeCommand;
        public GenericCommand DeprioritizeCommand
        {
            get
            {
                if (_deprioritizeCommand == null)
                    _deprioritizeCommand = new GenericCommand(null, DeprioritizeCommand_Execute, DeprioritizeCommand_CanExecute);
                return _deprioritizeCommand;
            }
        }
        protected virtual bool DeprioritizeCommand_CanExecute(object parameter)
        {
            return false;
        }
        protected virtual object DeprioritizeCommand_Execute(object parameter)
        {
            return ParentViewModel.Deprioritize(this);
        }
        #endregion
        #endregion

        #region Enabled/Disabled

        /// <summary>
        /// Mirrors Format.IsEnabled, which is copied in by AttachModel and written back by Save.
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isEnabled, value, "IsEnabled");
            }
        }
        #endregion

        #region IsDefault

        private bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                // Returning early on an unchanged value means that setting false on siblings does
                // not cascade, because the sibling loop only runs when true is assigned.
                if (this._isDefault == value)
                    return;
                this._isDefault = value;
                // Keeps at most one default in the parent: for example, marking the second of
                // three conditions as default sets the first and third to false.
                if (value && ParentViewModel != null)
                {
                    ParentViewModel.ViewModels
                        .Where(vm => vm != this /*ToList() is important*/).ToList()
                        .ForEach(vm => vm.IsDefault = false);
                }
                RaisePropertyChanged("IsDefault");
            }
        }
        #endregion

        #region State Handling

        /// <summary>
        /// Once the base has attached the model, the expression view model gets the condition's
        /// expression. The two flags come from the model only when it has a format; otherwise both
        /// are reset to false.
        /// </summary>
        public override void AttachModel(Condition model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            if (Model != null)
                UalExpressionViewModel.AttachModel(model.Expression);
            if (Model != null && Model.Format != null)
            {
                IsEnabled = Model.Format.IsEnabled;
                IsDefault = Model.IsDefault;
            }
            else
            {
                IsEnabled = false;
                IsDefault = false;
            }
            RaisePropertiesChanged("IsEditAllowed", "UalExpressionViewModel");
        }
        /// <summary>
        /// Writes IsDefault always but IsEnabled only when a format exists, which matches the case
        /// split in AttachModel.
        /// </summary>
        public void Save()
        {
            if (this.Model != null)
            {
                this.Model.IsDefault = IsDefault;
                if (this.Model.Format != null)
                    this.Model.Format.IsEnabled = IsEnabled;
            }
            if (UalExpressionViewModel != null)
                UalExpressionViewModel.SaveCommand.Execute();
        }

        #endregion
    }
}

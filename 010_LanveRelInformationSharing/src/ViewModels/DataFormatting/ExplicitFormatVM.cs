/*
 * Edits an explicit format as a private working copy and writes it back to a parent condition only
 * when saved. Attaching a format stores the object returned by its Clone, not the caller's
 * instance. The clone's property bag is then wrapped in a GroupedPropertiesVM whose parent is this
 * view model. The Save command first pushes the grouped property edits into that bag. It then
 * hands another Clone of the working format to ParentViewModel.Model.Format. A null model, or a
 * model without properties, clears GroupedPropertiesViewModel.
 */
using System;
using System.Collections.Generic;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.ObjectModel;

using LanveRel.InformationSourceManager.DataFormatting;
using FormatSet = System.Collections.Generic.Dictionary
<Prism.Libraries.QuestionComposition.Data.DataTypes, LanveRel.InformationSourceManager.DataFormatting.ExplicitFormat>;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class ExplicitFormatVM : ViewModel<Environment, ExplicitFormat>
    {
        #region Constructors
        public ExplicitFormatVM() : base()
        { }

        public ExplicitFormatVM(ConditionVM parentViewModel) : this()
        {
            ParentViewModel = parentViewModel;
        }

        public ExplicitFormatVM(ExplicitFormat model) : base(model)
        { }

        public ExplicitFormatVM(ExplicitFormat model, ConditionVM parentViewModel) : this(model)
        {
            ParentViewModel = parentViewModel;
        }

        public ExplicitFormatVM(ExplicitFormat model, Environment env) : base(env, model)
        { }

        /// <summary>
        /// Passes a null model to the base constructor and attaches the real model only after
        /// ParentViewModel is set. Attaching builds a GroupedPropertiesVM, and that view model's
        /// parent setter walks upward from this view model's ParentViewModel, so the parent must
        /// exist by then.
        /// </summary>
        public ExplicitFormatVM(ExplicitFormat model, Environment env, ConditionVM parentViewModel) : base(env, null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }
        #endregion // Constructors

        #region Properties
        private ConditionVM _parentViewModel = null;
        public ConditionVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
        }

        private GroupedPropertiesVM _groupedPropertiesViewModel = null;
        public GroupedPropertiesVM GroupedPropertiesViewModel
        {
            get { return _groupedPropertiesViewModel; }
            set { UpdateOnChangeAndRaise(ref _groupedPropertiesViewModel, value); }
        }
        #endregion // Properties

        #region CommandProperties
        #region SaveCommand
        private GenericCommand _saveCommand = null;
        public GenericCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new GenericCommand(null, SaveCommand_Execute, SaveCommand_CanExecute);

                return _saveCommand;
            }
        }
        /// <summary>
        /// Saving needs a parent, because SaveCommand_Execute writes the result into
        /// ParentViewModel.Model.Format.
        /// </summary>
        protected bool SaveCommand_CanExecute(object parameter)
        {
            return ParentViewModel != null;
        }

        /// <summary>
        /// Runs in a fixed order. The grouped properties are saved into Model.Properties first, so
        /// the clone taken on the next line already holds the edited values. The parent then
        /// receives that clone, and later edits here do not reach it until the next save.
        /// </summary>
        protected object SaveCommand_Execute(object parameter)
        {
            GroupedPropertiesViewModel.SaveCommand.Execute();
            ParentViewModel.Model.Format = (VisualFormat)(ExplicitFormat)Model.Clone();
            return Model;
        }
        #endregion // SaveCommand
        #endregion // CommandProperties

        #region Methods
        #region Attach Model
        #region AttachModel
        /// <summary>
        /// Stores the Clone of a non-null model, so property edits touch only the working copy
        /// until SaveCommand runs. A null model is attached as null, and GroupedPropertiesViewModel
        /// keeps its current value in that case.
        /// </summary>
        public override void AttachModel(ExplicitFormat model, bool attachOwningThread)
        {
            if (model == null)
            {
                base.AttachModel(null, attachOwningThread);
            }
            else
            {
                var m = (model == null ? new ExplicitFormat() : (ExplicitFormat)model.Clone());
                base.AttachModel(m, attachOwningThread);
                SetCurrentModel();
            }
        }
        #endregion // AttachModel

        private void SetCurrentModel()
        {
            if (Model == null)
                Set(null);
            else
                Set(Model.Properties);
        }
        
        /// <summary>
        /// Replaces GroupedPropertiesViewModel with a new instance on every non-null bag. Views
        /// bound to the old instance therefore receive a change notification through
        /// UpdateOnChangeAndRaise.
        /// </summary>
        private void Set(StylePropertyBag properties)
        {
            if (properties == null)
                ResetProperties();
            else
                GroupedPropertiesViewModel = new GroupedPropertiesVM(properties, Environment, this);
        }

        private void ResetProperties()
        {
            GroupedPropertiesViewModel = null;
        }


        #endregion // Attach Model
        #endregion // Methods
    }
}

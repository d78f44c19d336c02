/*
 * Wraps a bindable list of VisualFormat models as a selectable list of view models, creating for
 * each model the view-model subclass that matches its runtime type. A format's priority is its
 * index in the model list, with 0 the highest. The priority methods check and perform one-step
 * moves within that list. The Save command saves the selected view model. It then swaps a clone of
 * the selected model into the slot of the edited format in that format's owning collection, and
 * repoints EditedVisualFormatViewModel at the clone's view model. The New command appends a
 * uniquely named format obtained from the format provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class VisualFormatCollectionVM : SelectableViewModelCollection<Prism.Runtime.AES.Host.Environment, VisualFormat, VisualFormatVM>
    {

        /// <summary>
        /// Returned by the priority methods when the format is null or not in the list; valid
        /// priorities run from 0 to Model.Count - 1.
        /// </summary>
        public const int INVALID_PRIORITY = -1;

        #region Fields

        /// <summary>
        /// The owning metadata format; NewCommand walks three ParentViewModel levels up from here
        /// to reach the format provider.
        /// </summary>
        private MetadataFormatVM _parentViewModel;

        /// <summary>
        /// The <see cref="VisualFormat"/> that should be edited.
        /// </summary>
        private VisualFormat _editedVisualFormat;

        /// <summary>
        /// The view model being edited; SaveCommand requires it and replaces it after each save.
        /// </summary>
        private VisualFormatVM _editedVisualFormatViewModel;

        private GenericCommand _saveCommand;
        private GenericCommand _loadCommand;
        private GenericCommand _newCommand;

        #endregion

        #region Constructors

        public VisualFormatCollectionVM()
            : base()
        {
        }

        public VisualFormatCollectionVM(MetadataFormatVM parentViewModel)
            : this()
        {
            this.ParentViewModel = parentViewModel;
        }

        public VisualFormatCollectionVM(BindableCollection<VisualFormat> model)
            : base(model)
        {
        }

        /// <summary>
        /// The parent is assigned before AttachModel, so it is already set while the model is
        /// attached and its view models are built.
        /// </summary>
        public VisualFormatCollectionVM(BindableCollection<VisualFormat> model, MetadataFormatVM parentViewModel)
            : this()
        {
            this.ParentViewModel = parentViewModel;
            this.AttachModel(model);
        }

        public VisualFormatCollectionVM(BindableCollection<VisualFormat> model, Prism.Runtime.AES.Host.Environment env)
            : base(env, model)
        {
        }

        /// <summary>
        /// The base is built with the environment and a null model, then the real model is attached
        /// once the parent is set.
        /// </summary>
        public VisualFormatCollectionVM(BindableCollection<VisualFormat> model, Prism.Runtime.AES.Host.Environment env, MetadataFormatVM parentViewModel)
            : this(null, env)
        {
            this.ParentViewModel = parentViewModel;
            this.AttachModel(model);
        }
        #endregion


        #region Properties

        public MetadataFormatVM ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel");
            }
        }

        public VisualFormatVM EditedVisualFormatViewModel
        {
            get
            {
                return _editedVisualFormatViewModel;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _editedVisualFormatViewModel, value, "EditedVisualFormatViewModel");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The tests run in order and the first match wins, so a model that passes several is
        /// checks gets the view model of the earliest one. A model matching none falls back to a
        /// plain VisualFormatVM. Each created view model is given this collection as its parent.
        /// </summary>
        protected override VisualFormatVM GetNewInstance(VisualFormat model, Prism.Runtime.AES.Host.Environment env)
        {
            if (model is IconPackFormat)
                return new IconPackFormatVM(model as ConditionalFormat, env, this);

            if (model is PivotCellFormat)
                return new PivotCellFormatVM(model as PivotCellFormat, env, this);

            if (model is ConditionalHighlightFormat)
                return new PivotCellHighlightFormatVM(model as ConditionalHighlightFormat, env, this);

            if (model is ConditionalFormat)
                return new ConditionalFormatVM(model as ConditionalFormat, env, this);

            if (model is DataBarFormat)
                return new DataBarFormatVM(model as DataBarFormat, env, this);

            if (model is DataCircleFormat)
                return new DataCircleFormatVM(model as DataCircleFormat, env, this);

            if (model is DataSquareFormat)
                return new DataSquareFormatVM(model as DataSquareFormat, env, this);

            // A MaskFormat gets the numeric view model only when its Mask is a NumericMask; any
            // other mask falls through to the generic VisualFormatVM.
            if (model is MaskFormat && (model as MaskFormat).Mask is NumericMask)
                return new NumericMaskFormatVM(model as MaskFormat, env, this);

            return new VisualFormatVM(model, env, this);
        }

        #region Prioritizables and priority methods
        /// <summary>
        /// Returns the priority of the specified view model.
        /// </summary>
        /// <returns>The priority of the view model, or -1 if it is invalid or no such element exists.</returns>
        public int GetPriority(VisualFormatVM vm)
        {
            if (vm == null)
                return INVALID_PRIORITY;
            return GetPriority(vm.Model);
        }

        /// <summary>
        /// Returns the priority of the specified model.
        /// </summary>
        /// <returns>The priority of the model, or -1 if it is invalid or no such element exists.</returns>
        public int GetPriority(VisualFormat visualFormat)
        {
            // Membership is tested with == before IndexOf, so a format absent from the list yields
            // -1. Example: in [A, B, C], GetPriority(C) returns 2.
            if (visualFormat == null || !this.Model.Any(vf => vf == visualFormat))
                return INVALID_PRIORITY;
            return this.Model.IndexOf(visualFormat);
        }

        /// <summary>
        /// Is the view model allowed to be prioritized?
        /// </summary>
        public bool IsPrioritizable(VisualFormatVM vm)
        {
            if (vm == null)
                return false;

            return IsPrioritizable(vm.Model);
        }

        /// <summary>
        /// Is the model allowed to be prioritized?
        /// </summary>
        public bool IsPrioritizable(VisualFormat visualFormat)
        {
            if (visualFormat == null)
                return false;

            int index = GetPriority(visualFormat);
            // The index > 0 test also excludes -1, so only formats below the first one can move
            // up. In [A, B, C], A gives false and B gives true.
            return (index != INVALID_PRIORITY && index > 0);
        }

        /// <summary>
        /// Is the view model allowed to be deprioritized?
        /// </summary>
        public bool IsDeprioritizable(VisualFormatVM vm)
        {
            if (vm == null)
                return false;

            return IsDeprioritizable(vm.Model);
        }

        /// <summary>
        /// Is the model allowed to be deprioritized?
        /// </summary>
        public bool IsDeprioritizable(VisualFormat visualFormat)
        {
            if (visualFormat == null)
                return false;

            int index = GetPriority(visualFormat);
            // The last format cannot move down. With Count 3, index 2 fails 2 < 2, while index 1
            // passes.
            return (index != INVALID_PRIORITY && index < this.Model.Count - 1);
        }

        /// <summary>
        /// Prioritizes the view model.
        /// </summary>
        public int Prioritize(VisualFormatVM vm)
        {
            if (vm == null)
                return INVALID_PRIORITY;

            return Prioritize(vm.Model);
        }

        /// <summary>
        /// Prioritizes the model.
        /// </summary>
        public int Prioritize(VisualFormat visualFormat)
        {
            if (visualFormat == null)
                return INVALID_PRIORITY;

            // Expects a format for which IsPrioritizable is true; the index is used as found and
            // moved one place toward the front. Example: B at index 1 in [A, B, C] gives [B, A, C]
            // and returns 0.
            int oldIndex = this.Model.IndexOf(visualFormat);
            int newIndex = oldIndex - 1;
            this.Model.Move(oldIndex, newIndex);
            return newIndex;
        }

        /// <summary>
        /// Deprioritizes the view model.
        /// </summary>
        public int Deprioritize(VisualFormatVM vm)
        {
            if (vm == null)
                return INVALID_PRIORITY;

            return Deprioritize(vm.Model);
        }

        /// <summary>
        /// Deprioritizes the model.
        /// </summary>
        public int Deprioritize(VisualFormat visualFormat)
        {
            if (visualFormat == null)
                return INVALID_PRIORITY;

            // Expects a format for which IsDeprioritizable is true. Example: B at index 1 in [A,
            // B, C] gives [A, C, B] and returns 2.
            int oldIndex = this.Model.IndexOf(visualFormat);
            int newIndex = oldIndex + 1;
            this.Model.Move(oldIndex, newIndex);

            return newIndex;
        }
        #endregion

        /// <summary>
        /// Removes the specified view model from the collection.
        /// </summary>
        public void Remove(VisualFormatVM vm)
        {
            if (vm == null)
                return;

            this.Remove(vm.Model);
        }

        /// <summary>
        /// Removes the specified model from the collection.
        /// </summary>
        public void Remove(VisualFormat visualFormat)
        {
            // Formats not in the list are ignored rather than passed to Model.Remove.
            if (!this.Model.Contains(visualFormat))
                return;

            this.Model.Remove(visualFormat);
        }


        #endregion

        #region Command methods and properties

        #region SaveCommand
        /// <summary>
        /// Built lazily on first access and reused afterwards, with SaveCommand_Execute and
        /// SaveCommand_CanExecute as its callbacks.
        /// </summary>
        public GenericCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new GenericCommand(null
                        , new GenericArgReturnCallback<object, object>(SaveCommand_Execute)
                        , new Predicate<object>(SaveCommand_CanExecute));
                }
                return _saveCommand;
            }
        }

        public bool SaveCommand_CanExecute(object parameter)
        {
            // Saving needs both an edited view model and a selection, because Execute reads both
            // without null checks.
            return EditedVisualFormatViewModel != null && this.Selected != null;
        }

        public object SaveCommand_Execute(object parameter)
        {
            // The selected view model's own save runs first, so the clone below copies the saved
            // state.
            if (this.Selected.SaveCommand.CanExecute(null))
                this.Selected.SaveCommand.Execute();

            // HACK: Force UI update to prevent the list from losing the VisualFormat that
            // is in use by the EditedVisualFormatViewModel.
            // Also, force clone of the visual format... because without cloning, the drawing of the
            // visual format is somehow cached... and thus will not be updated.
            VisualFormat clonedModel = (VisualFormat)this.Selected.Model.Clone();
            // Occurrences of the edited view model's DefaultName in its Name are replaced by the
            // clone's DefaultName. Example: "Bar 2" with old default "Bar" and clone default "Data
            // bar" becomes "Data bar 2".
            clonedModel.Name = EditedVisualFormatViewModel.Name.Replace(EditedVisualFormatViewModel.DefaultName, clonedModel.DefaultName);
            // The parent is captured now, because EditedVisualFormatViewModel is reassigned below
            // and the lookup still needs this collection.
            VisualFormatCollectionVM parent = EditedVisualFormatViewModel.ParentViewModel;
            // The edited view model's index in ViewModels is used as the slot in Model, so both
            // lists are taken to be in the same order. Assigning the clone there replaces the old
            // model in place.
            EditedVisualFormatViewModel.ParentViewModel.Model[EditedVisualFormatViewModel.ParentViewModel.ViewModels.IndexOf(EditedVisualFormatViewModel)] = clonedModel;
            // Finds the view model now wrapping the clone by Equals; the result is null if none
            // matches.
            EditedVisualFormatViewModel = parent.ViewModels.FirstOrDefault(vm => vm.Model.Equals(clonedModel));

            return null;
        }
        #endregion

        #region LoadCommand
        public GenericCommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand = new GenericCommand(null
                        , new GenericArgReturnCallback<object, object>(LoadCommand_Execute)
                        , new Predicate<object>(LoadCommand_CanExecute));
                }
                return _loadCommand;
            }
        }

        public bool LoadCommand_CanExecute(object parameter)
        {
            // Always enabled.
            return true;
        }

        public object LoadCommand_Execute(object parameter)
        {
            throw new NotImplementedException("Loading a new visual format is not implemented yet...");
        }
        #endregion

        #region NewCommand
        public GenericCommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                    _newCommand = new GenericCommand(null
                        , new GenericArgReturnCallback<object, object>(NewCommand_Execute)
                        , new Predicate<object>(NewCommand_CanExecute));

                return _newCommand;
            }
        }
        protected bool NewCommand_CanExecute(object parameter)
        {
            return true;
        }
        protected object NewCommand_Execute(object parameter)
        {
            // Asks the format provider for the formats supported by the parent metadata format; a
            // null result ends the command without adding anything.
            var visualFormats = ParentViewModel.ParentViewModel.ParentViewModel.Model.FormatProvider.GetSupportedVisualFormats(ParentViewModel.Model);
            if (visualFormats == null)
                return null;
            // A ConditionalFormat is preferred; otherwise the first supported format is used, and
            // an empty list ends the command.
            VisualFormat visualFormat = visualFormats.FirstOrDefault(vf => vf is ConditionalFormat);
            if (visualFormat == null)
                visualFormat = visualFormats.FirstOrDefault();
            if (visualFormat == null)
                return null;

            string defaultName = visualFormat.Name;
            // Appends an increasing number until the name is unique, ignoring case. Example: with
            // "Format" and "format 1" already present, the new one becomes "Format 2".
            int suffix = 0;
            while (Model.Any(vf => vf.Name.Equals(visualFormat.Name, StringComparison.OrdinalIgnoreCase)))
                visualFormat.Name = string.Format("{0} {1}", defaultName, ++suffix);

            // Adding the model is expected to append its view model to ViewModels. The last view
            // model is then flagged IsNewly and returned.
            Model.Add(visualFormat);

            ViewModels.LastOrDefault().IsNewly = true;

            return ViewModels.LastOrDefault();
        }
        #endregion

        #endregion
    }
}

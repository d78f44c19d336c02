/*
 * Presents a StyleManager for editing. Attaching a model builds a MetadataFormatCollectionVM over
 * its Formats and re-selects the entry whose metadata key matches the model's Selected item.
 * SaveCommand copies the edited format rows from that collection back into the matching model
 * formats by metadata key, then invokes the model's ApplyCallback. CancelCommand only invokes
 * CancelCallback. Both commands are created lazily on first access, and each is enabled only when
 * a view model, a model and an ApplyCallback are all present.
 */
using System;
using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class StyleManagerVM: ViewModel<Prism.Runtime.AES.Host.Environment, StyleManager>
    {
        #region private data members

        /// <summary>
        /// Collection view model rebuilt on every AttachModel with a non-null model; it is null
        /// while no model is attached.
        /// </summary>
        private MetadataFormatCollectionVM _viewModel;

        private GenericCommand _saveCommand;
        private GenericCommand _cancelCommand;

        #endregion
        #region .ctor

        public StyleManagerVM()
        { }

        public StyleManagerVM(StyleManager model)
            : base(model)
        { }

        public StyleManagerVM(StyleManager model, Prism.Runtime.AES.Host.Environment env)
            : base(env, model)
        { }

        #endregion

        #region public properties

        public MetadataFormatCollectionVM ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _viewModel, value, "ViewModel");
            }
        }
        #endregion

        #region AttachModel
        public override void AttachModel(StyleManager model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);

            if (model == null)
            {
                // Clearing ViewModel also disables both commands, since each CanExecute requires
                // it to be non-null.
                ViewModel = null;
                return;
            }

            ViewModel = new MetadataFormatCollectionVM(model.Formats, Environment, this);

            if (model.Selected != null)
            {
                // The lookup runs over the collection's models, not its child view models; if no
                // key matches, Select receives null.
                ViewModel.Select(ViewModel.Model.FirstOrDefault(vm => vm.Metadata.Key == model.Selected.Metadata.Key));
            }
        }
        #endregion

        #region commands

        #region SaveCommand
        public GenericCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new GenericCommand(null, SaveCommand_Execute, SaveCommand_CanExecute);
                }

                return _saveCommand;
            }
        }
        protected bool SaveCommand_CanExecute(object parameter)
        {
            return ViewModel != null && Model != null && Model.ApplyCallback != null;
        }
        protected object SaveCommand_Execute(object parameter)
        {         
            // For each entry, the model format with the same metadata key has its Formats cleared
            // and refilled from the entry's row view models, in their current order. An entry with
            // no matching key is skipped. An entry with no rows, or a null Formats, leaves that
            // model format empty.
            ViewModel.ViewModels.ForEach((vm) => 
            {
                var format = Model.Formats.FirstOrDefault(f => f.Metadata.Key == vm.Model.Metadata.Key);
                if (format != null)
                {
                    format.Formats.Clear();
                    if (vm.Formats != null && vm.Formats.ViewModels.Count > 0)
                    {
                        vm.Formats.ViewModels.ForEach(rvm => format.Formats.Add(rvm.Model));
                    }
                }
            });
            // The callback runs after every matching format has been rewritten, so it sees the
            // edited state; the command then returns the model itself.
            if(Model != null && Model.ApplyCallback != null)
            {
                Model.ApplyCallback(Model);
            }
            return Model;
        }
        #endregion

        #region CancelCommand
        public GenericCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new GenericCommand(null, CancelCommand_Execute, CancelCommand_CanExecute);
                }

                return _cancelCommand;
            }
        }
        protected bool CancelCommand_CanExecute(object parameter)
        {
            return ViewModel != null && Model != null && Model.ApplyCallback != null;
        }
        protected object CancelCommand_Execute(object parameter)
        {
            if (Model != null && Model.CancelCallback != null)
            {
                Model.CancelCallback();
            }
            return Model;
        }
        #endregion
        #endregion
    }
}

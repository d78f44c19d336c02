/*
 * Wraps one VisualFormat model for binding inside a list owned by a VisualFormatCollectionVM. Name
 * and IsEnabled read and write through the attached model and fall back to empty or false when
 * there is none; AttachModel re-raises their change notifications when the model is swapped.
 * Remove, prioritize and deprioritize are handed to the parent collection, so those commands can
 * run only once ParentViewModel is set. The edit command builds a separate collection view model
 * around a clone of the model, reloads expression contexts of its nested view models, and returns
 * that collection with this instance recorded as the one being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSharing.Resources;
using DefaultValueAttribute = Prism.Runtime.Base.DefaultValueAttribute;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    /// <summary>
    /// Besides the model, carries a link to its owning collection, a set of view instructions and a
    /// newly-created marker, none of which are stored on the VisualFormat itself.
    /// </summary>
    public class VisualFormatVM : ViewModel<Environment, VisualFormat>
    {

        #region members

        #region types

        /// <summary>
        /// Sets usage-instructions when the ViewModel instance is being utilized.
        /// One or multiple usgae-instructions are separated into distinct bit-values hereby the enum Flags-attribute is set.
        /// </summary>
        [Flags]
        public enum InstanceInstructions
        {
            /// <summary>
            /// Zero means no bit is set; IsInstructed(None) is therefore true for any Instructions
            /// value, since 0 &amp; x always equals 0.
            /// </summary>
            None = 0x00,
            /// <summary>
            /// Instructs an ViewModel to be in Edit-Mode after its view has been loaded.
            /// It is up to the view to interpret this enum option.
            /// </summary>
            EditWhenLoaded = 0x01,
            /// <summary>
            /// EditWhenLoaded is the only real bit, so All and Editable both equal 0x01 and test
            /// exactly the same as EditWhenLoaded.
            /// </summary>
            All = EditWhenLoaded,
            // Other name callers use.
            Editable = EditWhenLoaded
        }

        #endregion

        #region fields

        /// <summary>
        /// Owning collection; RemoveCommand, EditCommand, PrioritizeCommand and DeprioritizeCommand
        /// all read it, and their CanExecute methods return false while it is null.
        /// </summary>
        private VisualFormatCollectionVM _parentViewModel = null;

        /// <summary>
        /// Starts as None, matching the DefaultValue attribute on the Instructions property.
        /// </summary>
        private InstanceInstructions _instructions = InstanceInstructions.None;

        /// <summary>
        /// Plain flag with no change notification, exposed through IsNewly; nothing in this class
        /// reads it.
        /// </summary>
        private bool _isNewly = false;

        #region commands

        #region remove command

        /// <summary>
        /// Backingfield for RemoveCommand.
        /// </summary>
        private GenericCommand _removeCommand = null;

        #endregion

        #region edit command

        /// <summary>
        /// Backingfield for EditCommand.
        /// </summary>
        private GenericCommand _editCommand = null;

        /// <summary>
        /// True while EditCommand_Execute is building the edit collection, so
        /// EditCommand_CanExecute reports false during that time.
        /// </summary>
        private bool _isEditCommandPreparingData = false;

        #endregion

        #region save command

        /// <summary>
        /// Backingfield for SaveCommand.
        /// </summary>
        private GenericCommand _saveCommand = null;

        #endregion

        #region prioritize command

        private GenericCommand _prioritizeCommand = null;

        #endregion

        #region deprioritize command

        private GenericCommand _deprioritizeCommand = null;

        #endregion

        #endregion

        #endregion

        #endregion

        #region construction

        public VisualFormatVM() 
            : base() 
        {
        }

        /// <summary>
        /// Creates an instance with a parent but no model, so Name returns an empty string,
        /// DefaultName returns "Style" and IsEnabled returns false until a model is attached.
        /// </summary>
        public VisualFormatVM(VisualFormatCollectionVM parentViewModel)
            : this()
        {
            this.ParentViewModel = parentViewModel;
        }

        public VisualFormatVM(VisualFormat model) 
            : base(model) 
        {
        }

        /// <summary>
        /// Attaches the model after the parent is set, through the overridden AttachModel, which
        /// raises Name and IsEnabled notifications.
        /// </summary>
        public VisualFormatVM(VisualFormat model, VisualFormatCollectionVM parentViewModel)
            : this()
        {
            this.ParentViewModel = parentViewModel;

            AttachModel(model, false);
        }

        public VisualFormatVM(VisualFormat model, Environment env) 
            : base(env, model) 
        {
        }

        /// <summary>
        /// Passes a null model to the base together with the environment, then attaches the real
        /// model with the override so the notifications are raised.
        /// </summary>
        public VisualFormatVM(VisualFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
            : this(null, env)
        {
            this.ParentViewModel = parentViewModel;

            AttachModel(model, false);
        }

        #endregion

        #region properties

        public string Name
        {
            get 
            {
                // No model attached yields an empty string rather than null.
                if (this.Model == null)
                {
                    return string.Empty;
                }

                return this.Model.Name; 
            }
            set 
            {
                // Compares through the getter, so assigning the current name raises no
                // notification.
                if (Name == value)
                {
                    return;
                }

                this.Model.Name = value;
                RaisePropertiesChanged(new[] { "Name" });
            }
        }

        public string DefaultName
        {
            get
            {
                // "Style" is used both when no model is attached and when the model's DefaultName
                // is null or empty.
                if (this.Model == null || string.IsNullOrEmpty(this.Model.DefaultName))
                {
                    return "Style";
                }

                return this.Model.DefaultName; 
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Without a model the format reports itself as disabled.
                if (this.Model == null)
                {
                    return false;
                }

                return this.Model.IsEnabled;
            }
            set
            {
                // Assignments while no model is attached are dropped silently, with no
                // notification.
                if (this.Model == null)
                {
                    return;
                }

                // Only a real change writes to the model and raises IsEnabled.
                if (this.Model.IsEnabled == value)
                {
                    return;
                }

                this.Model.IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsNewly
        {
            get { return _isNewly; }
            // Set directly with no property-changed event, unlike the other settable properties
            // here.
            set { _isNewly = value; }
        }

        public VisualFormatCollectionVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value, "ParentViewModel"); }
        }

        [DefaultValue(InstanceInstructions.None)]
        public InstanceInstructions Instructions
        {
            get { return _instructions; }
            set { UpdateOnChangeAndRaise(ref _instructions, value, "Instructions"); }
        }

        #endregion

        #region methods

        #region overrides

        /// <summary>
        /// Overridden and extended in order to update <see cref="Name"/> and <see cref="IsEnabled"/> binding when switching models.
        /// </summary>
        public override void AttachModel(VisualFormat model, bool attachOwningThread)
        {
            // Re-attaching the same model returns early, so no base work and no notifications
            // happen.
            if (this.Model == model)
            {
                return;
            }

            base.AttachModel(model, attachOwningThread);

            // Name and IsEnabled both read from Model, so bindings must be told that both may now
            // have new values.
            RaisePropertiesChanged(new[] { "Name", "IsEnabled" });
        }

        #endregion

        /// <summary>
        /// Determines whether or not a given instruction is set.
        /// </summary>
        /// <param name="instruction">The instruction to query for.</param>
        /// <returns>True in case the instruction is set. Otherwise, false.</returns>
        public bool IsInstructed(InstanceInstructions instruction)
        {
            // True only when every bit of the queried value is set; for example, with Instructions
            // = EditWhenLoaded (1), querying EditWhenLoaded gives 1 & 1 == 1, true.
            return (instruction & Instructions) == instruction;
        }

        /// <summary>
        /// Resets given instructions.
        /// </summary>
        public void ResetInstructions(InstanceInstructions instructions)
        {
            // Clears only the given bits: with Instructions = 1, resetting EditWhenLoaded gives 1
            // & ~1 = 0, None. The assignment goes through the property setter.
            Instructions &= ~instructions;
        }

        #region commands

        #region remove command

        public GenericCommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    // Created on first access and reused afterwards; the first constructor
                    // argument is passed as null.
                    _removeCommand = new GenericCommand(null, RemoveCommand_Execute, RemoveCommand_CanExecute);
                }

                return _removeCommand;
            }
        }

        protected bool RemoveCommand_CanExecute(object parameter)
        {
            // Numeric mask formats cannot be removed through this command, even when a parent is
            // present.
            return this.ParentViewModel != null && !(this.Model is NumericMaskFormat);
        }

        protected object RemoveCommand_Execute(object parameter)
        {
            // The parent performs the removal; the command returns this instance as its result.
            this.ParentViewModel.Remove(this);
            return this;
        }

        #endregion

        #region edit command

        /// <summary>
        /// Representing the Edit-Command.
        /// </summary>
        public GenericCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new GenericCommand(
                        null,
                        EditCommand_Execute,
                        EditCommand_CanExecute);
                }

                return _editCommand;
            }
        }

        protected bool EditCommand_CanExecute(object parameter)
        {
            // Blocks re-entry while a previous execution is still building its collection.
            return this.ParentViewModel != null && !_isEditCommandPreparingData;
        }

        protected object EditCommand_Execute(object parameter)
        {
            // Set before any work so CanExecute turns false for the rest of this method.
            _isEditCommandPreparingData = true; 

            BindableCollection<VisualFormat> models = new BindableCollection<VisualFormat>();
            // Clone the Model:
            VisualFormat currentFormat = (VisualFormat)this.Model.Clone();
            // The clone, not this.Model, is the first entry, so the edit collection holds a
            // separate object from the one this view model wraps.
            models.Add(currentFormat);

            // A null parameter also lists the other formats the format provider supports for this
            // context; any non-null parameter leaves the clone as the only entry. The provider is
            // reached through four ParentViewModel levels, each of which must be non-null.
            if (parameter == null)
            {
                // Add other formats which might be supported by the proposed VisualFormat:
                models.AddRange(
                    from f in this.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.FormatProvider.GetSupportedVisualFormats(this.ParentViewModel.ParentViewModel.Model)
                    where f.GetType() != currentFormat.GetType()
                    select f);
            }

            // create a new collection vm with this model:
            VisualFormatCollectionVM visualFormats = new VisualFormatCollectionVM(models, this.Environment, this.ParentViewModel.ParentViewModel);
            // Reloads the expression contexts of every nested expression view model in the new
            // collection; the work is handed to ThreadTools.Run under the given name.
            ThreadTools.Run("VisualFormatVM_ReloadContext", () =>
            {
                // Reload Context of relevant expressions:
                visualFormats.ViewModels.
                    OfType<ConditionalFormatVM>().ToList().
                        ForEach(cfvm => 
                            {
                                // For a conditional format, each condition's expression is
                                // reloaded.
                                cfvm.
                                    Conditions.ViewModels.
                                        ToList().
                                            ForEach(cvm => { cvm.UalExpressionViewModel.ReloadContext(); });
                            });

                // Data bar formats reload the color part according to its kind, continuous or
                // conditional, and then always reload the double format's expression and every one
                // of its stops.
                visualFormats.ViewModels.
                    OfType<DataBarFormatVM>().ToList().
                        ForEach(dbf =>
                        {
                            // Color-Format:
                            if (dbf.IsContinuousColorFormat)
                            {
                                // A continuous color format has a main expression plus one
                                // expression per stop; both are reloaded.
                                dbf.ColorFormatViewModel.UalExpressionViewModel.ReloadContext();
                                dbf.ColorFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                            }
                            else if (dbf.IsConditionalColorFormat)
                            {
                                // A conditional color format holds one expression per condition
                                // instead of stops.
                                dbf.ColorConditionalFormatViewModel.Conditions.ViewModels.ForEach(vm => vm.UalExpressionViewModel.ReloadContext());
                            }

                            // Double-Format:
                            dbf.DoubleFormatViewModel.UalExpressionViewModel.ReloadContext();
                            dbf.DoubleFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                        });

                // Data circle formats follow the same pattern as data bars: color part by kind,
                // then the double format and its stops.
                visualFormats.ViewModels.
                    OfType<DataCircleFormatVM>().ToList().
                        ForEach(dcf =>
                        {
                            // Color-Format:
                            if (dcf.IsContinuousColorFormat)
                            {
                                dcf.ColorFormatViewModel.UalExpressionViewModel.ReloadContext();
                                dcf.ColorFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                            }
                            else if (dcf.IsConditionalColorFormat)
                            {
                                dcf.ColorConditionalFormatViewModel.Conditions.ViewModels.ForEach(vm => vm.UalExpressionViewModel.ReloadContext());
                            }

                            // Double-Format:
                            dcf.DoubleFormatViewModel.UalExpressionViewModel.ReloadContext();
                            dcf.DoubleFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                        });

                // Data square formats follow the same pattern once more.
                visualFormats.ViewModels.
                    OfType<DataSquareFormatVM>().ToList().
                        ForEach(dsf =>
                        {
                            // Color-Format:
                            if (dsf.IsContinuousColorFormat)
                            {
                                dsf.ColorFormatViewModel.UalExpressionViewModel.ReloadContext();
                                dsf.ColorFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                            }
                            else if (dsf.IsConditionalColorFormat)
                            {
                                dsf.ColorConditionalFormatViewModel.Conditions.ViewModels.ForEach(vm => vm.UalExpressionViewModel.ReloadContext());
                            }

                            // Double-Format:
                            dsf.DoubleFormatViewModel.UalExpressionViewModel.ReloadContext();
                            dsf.DoubleFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.UalExpressionVM.ReloadContext());
                        });
            });

            // 'EditedVisualFormatViewModel' will be given as reference to the original one which is to be edited by
            // the newly created collection VM:
            visualFormats.EditedVisualFormatViewModel = this;
            // Selects the clone so that the returned collection starts on the format being edited
            // rather than on one of the added alternatives.
            visualFormats.Select(currentFormat);

            // Cleared before returning, which re-enables the command for the next edit.
            _isEditCommandPreparingData = false;
            // The caller receives the new collection view model as the command result.
            return visualFormats;
        }

        #endregion

        #region save command

        /// <summary>
        /// Represnting the Save-Command.
        /// </summary>
        public GenericCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Lazily created and cached, like the other commands in this class.
                    _saveCommand = new GenericCommand(null, SaveCommand_Execute, SaveCommand_CanExecute);
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// Is being called to determine whether savecommand is valid or not.
        /// </summary>
        /// <param name="parameter">The originator's savecommand's param object.</param>
        /// <returns>True by default.</returns>
        public virtual bool SaveCommand_CanExecute(object parameter)
        {
            // The base always allows saving; derived view models can override this.
            return true;
        }

        public virtual object SaveCommand_Execute(object parameter)
        {
            // The base save does nothing and returns null; derived view models supply the real
            // behavior by overriding.
            return null;
        }

        #endregion

        #region prioritize command

        public GenericCommand PrioritizeCommand
        {
            get
            {
                if (_prioritizeCommand == null)
                {
                    _prioritizeCommand = new GenericCommand(null, PrioritizeCommand_Execute, PrioritizeCommand_CanExecute);
                }

                return _prioritizeCommand;
            }
        }

        protected bool PrioritizeCommand_CanExecute(object parameter)
        {
            // Whether the item can move up is decided by the parent, for example by its position
            // in the list.
            return ParentViewModel != null && ParentViewModel.IsPrioritizable(this);
        }

        protected object PrioritizeCommand_Execute(object parameter)
        {
            // Returns whatever the parent's Prioritize reports.
            return ParentViewModel.Prioritize(this);
        }

        #endregion

        #region deprioritize command

        public GenericCommand DeprioritizeCommand
        {
            get
            {
                if (_deprioritizeCommand == null)
                {
                    _deprioritizeCommand = new GenericCommand(null, DeprioritizeCommand_Execute, DeprioritizeCommand_CanExecute);
                }

                return _deprioritizeCommand;
            }
        }

        protected bool DeprioritizeCommand_CanExecute(object parameter)
        {
            // The parent decides whether this item can move down.
            return ParentViewModel != null && ParentViewModel.IsDeprioritizable(this);
        }

        protected object DeprioritizeCommand_Execute(object parameter)
        {
            // Returns the parent's Deprioritize result as the command result.
            return ParentViewModel.Deprioritize(this);
        }

        #endregion

        #endregion

        #endregion
    }
}

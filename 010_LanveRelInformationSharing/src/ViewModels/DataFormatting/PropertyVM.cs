/*
 * A base view model that shows one StyleProperty as bindable title, description, value, default
 * value and value type. Attaching a model fills these from the property's metadata, and attaching
 * null clears them. IsUpdated reports whether Value differs from DefaultValue, and both setters
 * raise IsUpdated so bindings re-evaluate it. EditCommand is created lazily around two virtual
 * handlers, and the base handler never allows execution, so a subclass has to override it to
 * enable editing.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using System;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class PropertyVM : ViewModel<Environment, StyleProperty>
    {
        private string _description;
        private object _value;
        private Type _valueType;
        private string _title;
        private object _defaultValue;

        public PropertyVM() { }
        public PropertyVM(StyleProperty model) : base(model) { }
        /// <summary>
        /// The base constructor takes the environment first and the model second.
        /// </summary>
        public PropertyVM(StyleProperty model, Environment env) : base(env, model) { }

        public virtual bool IsDescriptive { get { return true; } }        

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _description, value, "Description");
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _title, value, "Title");
            }
        }

        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Raises IsUpdated as well, because that property is derived from Value.
                UpdateOnChangeAndRaise(ref _value, value, "Value", "IsUpdated");
            }
        }

        public object DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _defaultValue, value, "DefaultValue", "IsUpdated");
            }
        }

        public Type ValueType
        {
            get
            {
                return _valueType;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _valueType, value, "ValueType");
            }
        }

        public virtual bool IsUpdated
        {
            get
            {
                // Values are compared with Equals, so an equal boxed value is not an update.
                return !object.Equals(this.Value, this.DefaultValue);
            }
        }

        public override void AttachModel(StyleProperty model, bool attachOwningThread)
        {
            // The base attach runs first, so the model is in place before the fields are filled or
            // reset.
            base.AttachModel(model, attachOwningThread);
            if (model == null)
            {
                Reset();
                return;
            }

            SetNonEmptyModel();
        }

        private void Reset()
        {
            this.Title = string.Empty;
            this.Description = string.Empty;
            this.ValueType = null;
            this.Value = null;
        }

        private void SetNonEmptyModel()
        {
            SetNonEmptyModel(this.Model);
        }

        private void SetNonEmptyModel(StyleProperty property)
        {
            this.Title = property.Metadata.Title;
            this.Description = property.Metadata.Description;
            // Value starts as the metadata default and goes through any overriding setter;
            // DefaultValue is not assigned here.
            this.Value = property.Metadata.DefaultValue;
            this.ValueType = property.ValueType;
        }

        private GenericCommand _editCommand;
        public GenericCommand EditCommand
        {
            get
            {
                // Built on first use, wired to the two virtual handlers below.
                if (_editCommand == null)
                    _editCommand = new GenericCommand(null, EditCommand_Execute, EditCommand_CanExecute);
                return _editCommand;
            }
        }

        protected virtual bool EditCommand_CanExecute(object parameter)
        {
            // The base class never allows editing.
            return false;
        }

        protected virtual object EditCommand_Execute(object parameter)
        {
            // Returns the view model itself as the command's result.
            return this;
        }

        private bool _isEditCommandPreparingData;
    }
}

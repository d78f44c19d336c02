/*
 * Presents a style property bag as named groups of properties for editing. Groups maps each
 * metadata group name to a collection of StyleProperty objects. That same collection is the model
 * of the PropertiesGroupVM added to GroupsViewModels, which is sorted by group name. Properties
 * come from two sources: the bag's own entries, set as values when a model is attached, and the
 * properties the format provider supports, added with their metadata defaults when ParentViewModel
 * is set. Save copies only the property view models marked IsUpdated back into the bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;

using LanveRel.InformationSourceManager.DataFormatting;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class GroupedPropertiesVM : ViewModel<Environment, StylePropertyBag>
    {
        #region Constructors
        public GroupedPropertiesVM() : base()
        { }

        public GroupedPropertiesVM(ExplicitFormatVM parentViewModel) : this()
        {
            ParentViewModel = parentViewModel;
        }

        public GroupedPropertiesVM(StylePropertyBag model) : base(model)
        { }

        public GroupedPropertiesVM(StylePropertyBag model, ExplicitFormatVM parentViewModel): this(model)
        {
            ParentViewModel = parentViewModel;
        }

        public GroupedPropertiesVM(StylePropertyBag model, Environment env) : base(env, model)
        { }

        /// <summary>
        /// Passes the model to the base before setting ParentViewModel, so the parent setter's
        /// supported-property pass runs second. That pass skips any property the earlier step
        /// already placed in a group.
        /// </summary>
        public GroupedPropertiesVM(StylePropertyBag model, Environment env, ExplicitFormatVM parentViewModel) : base(env, model)
        {
            ParentViewModel = parentViewModel;
        }
        #endregion // Constructors

        #region Properties
        private ExplicitFormatVM _parentViewModel = null;
        public ExplicitFormatVM ParentViewModel
        {
            get { return _parentViewModel; }
            set
            {
                // A null parent adds nothing, because SetSupported returns early on null
                // arguments. Otherwise the format provider and the metadata format are read from
                // ancestors several levels up the parent chain, and every link in that chain must
                // be non-null.
                if(value == null)
                    SetSupported(null, null);
                else
                    SetSupported(value.ParentViewModel.ParentViewModel.ParnetViewModel.ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.FormatProvider, value.ParentViewModel.ParentViewModel.ParnetViewModel.ParentViewModel.ParentViewModel.Model);
                UpdateOnChangeAndRaise(ref _parentViewModel, value);
            }   
        }

        private BindableCollection<PropertiesGroupVM> _groupsViewModels = null;
        public BindableCollection<PropertiesGroupVM> GroupsViewModels
        {
            get
            {
                if (_groupsViewModels == null)
                    _groupsViewModels = new BindableCollection<PropertiesGroupVM>() { Sorter = (g1, g2) => g1.Name.CompareTo(g2.Name) };

                return _groupsViewModels;
            }
            set
            {
                // Reapplies the sorter only when a different collection is assigned, because a
                // replacement collection does not carry the sorter over.
                if (!UpdateOnChangeAndRaise(ref _groupsViewModels, value))
                    return;
                _groupsViewModels.Sorter = (g1, g2) => g1.Name.CompareTo(g2.Name);
                
            }
        }

        private Dictionary<string, BindableCollection<StyleProperty>> _groups = null;
        protected Dictionary<string, BindableCollection<StyleProperty>> Groups
        {
            get
            {
                if (_groups == null)
                    _groups = new Dictionary<string, BindableCollection<StyleProperty>>();

                return _groups;
            }
            set
            {
                _groups = value;
            }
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
        protected bool SaveCommand_CanExecute(object parameter)
        {
            // An empty group list leaves nothing to save, so the command is disabled.
            return GroupsViewModels != null && GroupsViewModels.Count > 0;
        }

        protected object SaveCommand_Execute(object parameter)
        {
            // Writes back only the property view models flagged IsUpdated, so untouched defaults
            // are not copied into the bag. A NumericMask that ends up null is then removed from
            // the bag rather than stored as a null value.
            GroupsViewModels.ForEach(gvm => gvm.ViewModels.Where(pvm=>pvm.IsUpdated).ToList().ForEach(pvm => Model.SetValue(pvm.Model, pvm.Value)));
            if(Model.GetValue(StyleProperties.NumericMaskProperty) == null)
                Model.RemoveProperty(StyleProperties.NumericMaskProperty);
            return null;
        }
        #endregion // SaveCommand
        #endregion // CommandProperties

        #region Methods
        #region AttachModel
        /// <summary>
        /// Rebuilds the groups only when the attached instance actually changes. Re-attaching the
        /// same bag keeps the existing groups and any unsaved edits.
        /// </summary>
        public override void AttachModel(StylePropertyBag model, bool attachOwningThread)
        {
            var oldModel = Model;
            base.AttachModel(model, attachOwningThread);
            if (oldModel == Model)
                return;
            Reset();

            if (Model != null)
                SetNonEmptyModel();
        }

        #region Reset
        private void Reset()
        {
            // Empties each group collection before dropping the dictionary, so each
            // PropertiesGroupVM bound to one of those collections is emptied as well.
            Groups.Values.ToList().ForEach(g => g.Clear());
            Groups.Clear();
            GroupsViewModels.Clear();
        }
        #endregion

        private void SetNonEmptyModel()
        {
            SetNonEmptyModel(Model);
        }

        private void SetNonEmptyModel(StylePropertyBag model)
        {
            // Loads each entry the bag already holds as a current value, not as a default
            // (isDefaultValue false, isValue true).
            model.ToList().ForEach(pv => Set(pv.Property, model.GetValue(pv.Property), false, true));   
        }

        private void SetSupported(IVisualFormatProvider provider, MetadataFormat metadataFormat)
        {
            if (provider == null || metadataFormat == null)
                return;

            var supported = provider.GetSupportedExplicitFormatProperties(metadataFormat);
            // Adds a supported property only when no group already contains it, so values loaded
            // from the bag are not overwritten. New properties receive the metadata DefaultValue
            // as both their default and their current value.
            supported.ToList().ForEach(sp => { if (!Groups.Any(g => g.Value.Contains(sp))) Set(sp, sp.Metadata.DefaultValue, true, true); });
        }

        private void Set(StyleProperty property, object value, bool isDefaultValue, bool isValue)
        {
            // Registers the property in its group first. The SetDefaultValue and SetValue calls
            // below look up the group view model with First, which throws if no group with that
            // name exists.
            SetProperty(property);

            if (isDefaultValue)
                SetDefaultValue(property, value);
            if (isValue)
                SetValue(property, value);
        }

        private void SetProperty(StyleProperty property)
        {
            if (property == null)
                return;
            BindableCollection<StyleProperty> group = null;
            if (Groups.ContainsKey(property.Metadata.GroupName))
                group = Groups[property.Metadata.GroupName];
            if (group == null)
            {
                group = new BindableCollection<StyleProperty>();
                group.Add(property);
                Groups[property.Metadata.GroupName] = group;
                // Each new group name creates one PropertiesGroupVM over the same collection, so
                // later Adds to that group appear in the view model. For example, the first "Font"
                // property creates the "Font" group, and a second "Font" property is appended to
                // it.
                GroupsViewModels.Add(new PropertiesGroupVM(group, Environment));
            }
            else
            {
                // Duplicates are detected by property name, so a second property with a name
                // already in the group is ignored.
                if (!group.Any(p => p.Name.Equals(property.Name)))
                    group.Add(property);
            } 
        }

        private void SetValue(StyleProperty property, object value)
        {
            // The NumericMask property is edited through a MaskPropertyVM. Its value is attached
            // as a NumericMask model instead of being assigned to Value, and a value of any other
            // type attaches null.
            if (property == StyleProperties.NumericMaskProperty)
            {
                GroupsViewModels.First(gvm => gvm.Name.Equals(property.Metadata.GroupName)).ViewModels.OfType<MaskPropertyVM>().FirstOrDefault().AttachModel(value as NumericMask);
                return;
            }

            GroupsViewModels.First(gvm => gvm.Name.Equals(property.Metadata.GroupName)).ViewModels.FirstOrDefault(pvm => pvm.Model.Name.Equals(property.Name)).Value = value;
        }

        private void SetDefaultValue(StyleProperty property, object value)
        {
            // For the NumericMask property, the default is also attached to the MaskPropertyVM,
            // and then the property view model's DefaultValue is set as for any other property.
            if (property == StyleProperties.NumericMaskProperty)
                GroupsViewModels.First(gvm => gvm.Name.Equals(property.Metadata.GroupName)).ViewModels.OfType<MaskPropertyVM>().FirstOrDefault().AttachModel(value as NumericMask);
            GroupsViewModels.First(gvm => gvm.Name.Equals(property.Metadata.GroupName)).ViewModels.FirstOrDefault(pvm => pvm.Model.Name.Equals(property.Name)).DefaultValue = value;
        }
        #endregion
        #endregion // Methods
    }
}

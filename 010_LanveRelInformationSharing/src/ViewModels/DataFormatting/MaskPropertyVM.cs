/*
 * A style-property view model for a numeric display mask, in which being enabled simply means the
 * stored base Value is non-null. The mask data lives in a lazily created NumericMaskFormatVM, and
 * its Selected entry supplies the mask. This class listens to that model's PropertyChanged, so
 * picking another entry writes that entry's mask into Value. An incoming mask, whether through the
 * Value setter or AttachModel, selects the entry with the matching NumberStyle and copies the
 * mask's settings into it with Set.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class MaskPropertyVM : PropertyVM
    {
        private NumericMaskFormatVM _numericMaskViewModel;
        public MaskPropertyVM() { }
        public MaskPropertyVM(StyleProperty model) : base(model) { }
        public MaskPropertyVM(StyleProperty model, Environment env) : base(model, env) { }

        public bool IsEnabled
        {
            // Reads base.Value and not the overridden Value, because the override itself asks
            // IsEnabled and would otherwise recurse.
            get { return base.Value != null; }
            set
            {
                // Enabling stores the currently selected entry's mask in the base value, and
                // disabling clears it, which flips the getter above.
                if (value)
                    base.Value = this.NumericMaskViewModel.Selected.Mask;
                else
                    base.Value = null;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public override bool IsUpdated
        {
            get
            {
                // In case of Mask Property, when this property have been added ,
                // Datafotmatter view responds with the Mask property added to the server.
                // Hence, we need to return true, based on which the mask property is submitted to the server.
                return true;
            }
        }
        /// <summary>
        /// Overrides the base default of true.
        /// </summary>
        public override bool IsDescriptive { get { return false; } }

        public NumericMaskFormatVM NumericMaskViewModel
        {
            get
            {
                // The first access creates the format model, preselects its Numeric-style entry
                // (null if the list has none) and subscribes the handler at the end of this class.
                if (_numericMaskViewModel == null)
                {
                    _numericMaskViewModel = new NumericMaskFormatVM();
                    _numericMaskViewModel.Selected = _numericMaskViewModel.Masks.FirstOrDefault(m => m.NumberStyle == NumberStyle.Numeric);
                    _numericMaskViewModel.PropertyChanged += _numericMaskViewModel_PropertyChanged;
                }
                return _numericMaskViewModel;
            }
            set
            {
                if (_numericMaskViewModel == value)
                    return;

                if (value == null)
                {
                    _numericMaskViewModel.PropertyChanged -= _numericMaskViewModel_PropertyChanged;
                }
                _numericMaskViewModel = value;
                RaisePropertyChanged("NumericMaskViewModel");
            }
        }

        public override object Value
        {
            get
            {
                // While enabled, the value reported is always the selected entry's live mask, not
                // the object stored in the base.
                if (!IsEnabled)
                    return null;
                return this.NumericMaskViewModel.Selected.Mask;
            }
            set
            {
                // A null or non-NumericMask value is treated as turning the mask off.
                NumericMask mask = value as NumericMask;
                if (mask == null)
                {
                    this.IsEnabled = false;
                    return;
                }

                // Reselects the entry whose NumberStyle matches the incoming mask; changing
                // Selected also fires the handler below. Set then copies the incoming mask's
                // fields into that entry.
                this.NumericMaskViewModel.Selected = null;
                this.NumericMaskViewModel.Selected = this.NumericMaskViewModel.Masks.FirstOrDefault(m => m.NumberStyle == mask.NumberStyle);
                this.NumericMaskViewModel.Selected.Set(mask);

                this.IsEnabled = true;
            }
        }

        public void AttachModel(NumericMask model)
        {
            // The comparison is by reference, so assigning the mask object that is already current
            // does nothing.
            if (model == this.Value)
                return;
            this.Value = model;
        }

        public override void AttachModel(StyleProperty model, bool attachOwningThread)
        {
            // The base attach assigns the metadata default through the overridden Value setter, so
            // by this point Value already reflects that default.
            base.AttachModel(model, attachOwningThread);
            if (this.Value == null)
            {
                this.IsEnabled = false;
                return;
            }

            NumericMask mask = this.Value as NumericMask;
            this.NumericMaskViewModel.Selected = this.NumericMaskViewModel.Masks.FirstOrDefault(m => m.NumberStyle == mask.NumberStyle);
            this.NumericMaskViewModel.Selected.Set(mask);
            this.IsEnabled = true;
        }

        void _numericMaskViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of selection is forwarded. Edits inside the selected entry do not come
            // through this path.
            if (e.PropertyName == "Selected")
                this.Value = this.NumericMaskViewModel.Selected.Mask;
        }
    }
}

/*
 * Edits a numeric font size style property and offers a sorted list of common sizes. Any size that
 * is selected or loaded but missing from the list is inserted in sorted position, so the current
 * value can always be shown.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using System;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class FontSizePropertyVM : PropertyVM
    {
        #region Constructors
        
        public FontSizePropertyVM()
        {
        }
        public FontSizePropertyVM(StyleProperty model)
            : base(model)
        {
        }
        public FontSizePropertyVM(StyleProperty model, Environment env)
            : base(model, env)
        {
        }
        #endregion

        #region Properties

        BindableCollection<double> _fontSizes;
        public BindableCollection<double> FontSizes
        {
            get
            {
                // Stays in ascending order; EnsureExist and the bounds check both depend on that
                // order.
                if (_fontSizes == null)
                    _fontSizes = new BindableCollection<double>()
                    {
                        8,9,10,11,12,14,16,18,20,22,24,26,28,36,48,72
                    };
                return _fontSizes;
            }
        }

        public double Selected
        {
            get
            {
                // Falls back to the default value when Value is null. The getter inserts the
                // resolved size into the list as a side effect.
                double selected = Convert.ToDouble(DefaultValue);
                if (Value != null)
                    selected = Convert.ToDouble(Value);
                EnsureExist(selected);
                return selected;
            }
            set
            {
                if (value.Equals(this.Value))
                    return;
                // Values outside the current first and last list entries are ignored. Because a
                // loaded size such as 100 is inserted at the end, it widens the upper bound to
                // 100.
                if (IsOutBounds(value))
                    return;
                this.Value = value;
                EnsureExist(value);
                RaisePropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Inserts the size before the first larger entry. For example, 13 passes 8 through 12 and
        /// stops at index 5 (the 14), which gives the order 12, 13, 14.
        /// </summary>
        private void EnsureExist(double size)
        {
            if (FontSizes.Contains(size))
                return;
            int idx;
            for (idx = 0; idx < FontSizes.Count && FontSizes[idx] < size; idx++) ;
            FontSizes.Insert(idx, size);
        }

        private bool IsInBounds(double size)
        {
            return FontSizes[0] <= size && size <= FontSizes[FontSizes.Count - 1];
        }
        private bool IsOutBounds(double size)
        {
            return !IsInBounds(size);
        }
        #endregion
    }
}

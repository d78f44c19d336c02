using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.Resources;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class NumberMaskVM : NumericMaskVM
    {

        #region members

        #region fields

        /// <summary>
        /// Indicates the default value for <see cref="IsUsingThousandsSeperator"/> property.
        /// </summary>
        public const bool DEFAULT_IS_USING_SEPERATORS_VALUE = true;

        /// <summary>
        /// Null means not yet resolved; the Precision getter fills it lazily from the current
        /// culture, so setting null falls back to that culture's decimal digits on the next read.
        /// </summary>
        private int? _precision = null;
        /// <summary>
        /// Null means not yet resolved; the getter replaces it with
        /// DEFAULT_IS_USING_SEPERATORS_VALUE on first read, so it reads as true unless set
        /// otherwise.
        /// </summary>
        private bool? _isUsingThousandsSeperator = null;
        private bool _isPrecisionSet = false;

        /// <summary>
        /// Built on first access from base.Cultures and kept for the lifetime of this instance, so
        /// later changes to the base list are not picked up.
        /// </summary>
        private BindableCollection<CultureInfo> _cultures = null;

        #endregion

        #endregion

        #region construction

        public NumberMaskVM() : base() { }

        #endregion

        #region properties

        /// <summary>
        /// Gets the title of this ViewModel.
        /// </summary>
        public override string Title
        {
            get
            {
                return DataboundProperties.mask_numeric_number_name;
            }
        }

        /// <summary>
        /// Gets the list of supported <see cref="CultureInfo"/>s supported in this ViewModel.
        /// </summary>
        public override BindableCollection<CultureInfo> Cultures
        {
            get
            {
                if (_cultures == null)
                {
                    _cultures = new BindableCollection<CultureInfo>();
                    // Populate:
                    _cultures.AddRange(base.Cultures);
                    // sorter:
                    _cultures.Sorter = (c1, c2) => { return c1.Name.CompareTo(c2.Name); };
                }

                return _cultures;
            }
        }

        /// <summary>
        /// Gets the default precision of the current culture.
        /// </summary>
        public int CurrentCulturePrecision 
        {
            get { return CurrentNumberFormat.NumberDecimalDigits; }
        }

        /// <summary>
        /// Overridden to return <see cref="NumberStyle.Numeric"/> since this <see cref="NumericMaskVM"/> will 
        /// always address <see cref="NumberStyle.Numeric"/>.
        /// </summary>
        public override NumberStyle NumberStyle
        {
	        get 
	        {
		         // Fixed regardless of the mask passed to Set, so this model only ever describes
		         // plain numbers.
		         return NumberStyle.Numeric;
	        }
        }

        public int? Precision
        {
            get
            {
                // The resolved value is stored, so a later culture change does not alter a
                // precision that has already been read.
                if (!_precision.HasValue)
                {
                    _precision = this.CurrentCulturePrecision;
                }

                return _precision;
            }
            set
            {
                // MaskString is raised along with Precision because the mask text depends on the
                // decimal places.
                UpdateOnChangeAndRaise(ref _precision, value, new[] { "Precision", "MaskString" });
            }
        }

        public bool? IsUsingThousandsSeperator
        {
            get
            {
                if (!_isUsingThousandsSeperator.HasValue)
                {
                    _isUsingThousandsSeperator = DEFAULT_IS_USING_SEPERATORS_VALUE;
                }

                return _isUsingThousandsSeperator;
            }
            set
            {
                // MaskString is raised too because the mask text depends on whether separators are
                // shown.
                UpdateOnChangeAndRaise(ref _isUsingThousandsSeperator, value, new[] { "IsUsingThousandsSeperator", "MaskString" });
            }
        }

        #endregion

        #region methods

        #region public 

        public override void Set(NumericMask mask) 
        {
            // A null mask resets both values to their defaults on next read and leaves
            // SelectedCulture unchanged.
            if (mask == null)
            {
                Precision = null;
                IsUsingThousandsSeperator = null;
            }
            else
            {
                this.Precision = mask.DecimalPlaces;
                this.IsUsingThousandsSeperator = mask.ShowCommaSeparators;
                // The culture is assigned last, after precision and separators, and only when a
                // mask is given.
                SelectedCulture = mask.Culture;
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// Overridable function that applies the mask properties of this ViewModel on a given mask object.
        /// </summary>
        /// <param name="mask">The mask to apply the change onto.</param>
        protected override void ApplyOn(NumericMask mask) 
        {
            mask.DecimalPlaces = Precision;
            mask.ShowCommaSeparators = IsUsingThousandsSeperator;
            // SelectedCulture must be non-null here, or reading LCID throws.
            mask.LCID = SelectedCulture.LCID;
        }

        #endregion 

        #endregion
    }
}

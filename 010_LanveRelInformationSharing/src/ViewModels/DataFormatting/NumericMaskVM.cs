/*
 * Editors for the numeric masks used by the formatting UI. The abstract base owns a lazily created
 * NumericMask stamped with the subclass's NumberStyle, a selected culture that falls back to the
 * current culture, and a process-wide list of non-neutral cultures. Subclasses implement Set,
 * which copies a mask into the editor fields, and ApplyOn, which writes those fields back into the
 * mask. MaskString and Save both call ApplyOn first, so the mask and its preview string always
 * follow the current editor state. The custom editor ties a free format string to a list of
 * predefined formats, while the currency and percent editors hold a precision and a culture.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public abstract class NumericMaskVM : BindableObject
    {
        private NumericMask _mask;
        private CultureInfo _selectedCulture;

        public NumericMaskVM() : base(ThreadContextType.Creation) { }

        public abstract string Title { get; }
        public abstract NumberStyle NumberStyle { get; }

        protected CultureInfo CurrentCulture
        {
            get
            {
                // Read fresh on every call, so it follows any later change to the thread's
                // culture.
                return CultureInfo.CurrentCulture;
            }
        }

        public CultureInfo SelectedCulture
        {
            get
            {
                // Assigning null is allowed: the next read falls back to the current culture, and
                // the currency editor relies on this when it resets.
                if (_selectedCulture == null)
                    _selectedCulture = CurrentCulture;
                return _selectedCulture;
            }
            set
            {
                // Also raises MaskString, because the culture feeds the preview.
                UpdateOnChangeAndRaise(ref _selectedCulture, value, "SelectedCulture", "MaskString");
            }
        }

        /// <summary>
        /// Static, so all instances of every subclass share one list, built once. It holds all
        /// non-neutral cultures and so includes the invariant culture.
        /// </summary>
        private static BindableCollection<CultureInfo> _cultures;
        public virtual BindableCollection<CultureInfo> Cultures
        {
            get
            {
                if (_cultures == null)
                {
                    _cultures = new BindableCollection<CultureInfo>();
                    CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => c.IsNeutralCulture == false).ToList().ForEach(c =>
                    {
                        _cultures.Add(c);
                    });
                }
                return _cultures;
            }
        }

        protected NumberFormatInfo CurrentNumberFormat
        {
            get
            {
                return CurrentCulture.NumberFormat;
            }
        }

        public NumericMask Mask
        {
            get
            {
                if (_mask == null)
                {
                    // The new mask takes its NumberStyle from the subclass override and its
                    // initial LCID from System.Culture.Current.
                    _mask = new NumericMask() { NumberStyle = NumberStyle };
                    _mask.LCID = System.Culture.Current.LCID;
                }
                return _mask;
            }
        }

        public string MaskString
        {
            get
            {
                if (Mask == null)
                    return string.Empty;
                // This getter has a side effect: every read first writes the editor fields into
                // the shared mask.
                ApplyOn(Mask);
                return Mask.MaskString;
            }
        }

        public void Save()
        {
            ApplyOn(Mask);
        }

        public abstract void Set(NumericMask mask);
        protected abstract void ApplyOn(NumericMask mask);
    }

    /// <summary>
    /// Edits a free-form .NET custom numeric format string and keeps it in step with a list of
    /// predefined formats.
    /// </summary>
    public class CustomNumericMaskVM : NumericMaskVM
    {
        private string _format;
        private MaskTupleVM _selectedFormat;
        private BindableCollection<MaskTupleVM> _predefinedFormats;

        public CustomNumericMaskVM() { }

        public override string Title { get { return Resources.DataboundProperties.mask_numeric_custom_name; } }
        public override NumberStyle NumberStyle { get { return NumberStyle.Custom; } }

        private BindableCollection<CultureInfo> _cultures;
        /// <summary>
        /// Builds this instance's own name-sorted copy, so the shared base list keeps its original
        /// order.
        /// </summary>
        public override BindableCollection<CultureInfo> Cultures
        {
            get
            {
                if (_cultures == null)
                {
                    _cultures = new BindableCollection<CultureInfo>();
                    _cultures.AddRange(base.Cultures);
                    _cultures.Sorter = (c1, c2) => c1.Name.CompareTo(c2.Name);
                }
                return _cultures;
            }
        }

        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                // Returns early when the value has not changed; this stops the two-way sync with
                // SelectedFormat from looping.
                if (!UpdateOnChangeAndRaise(ref _format, value, "Format", "MaskString"))
                    return;

                // Selects the predefined entry whose format matches exactly, or null for a format
                // that is not predefined.
                this.SelectedFormat = this.PredefinedFormats.FirstOrDefault(pm => pm.Format.Equals(value));
            }
        }

        public MaskTupleVM SelectedFormat
        {
            get
            {
                return _selectedFormat;
            }
            set
            {
                // Example: picking "#.00" sets Format to "#.00", which looks up the same entry and
                // assigns it back. That assignment reports no change, so the cycle ends.
                if (!UpdateOnChangeAndRaise(ref _selectedFormat, value, "SelectedFormat"))
                    return;
                if (value != null)
                    this.Format = value.Format;
            }
        }

        public BindableCollection<MaskTupleVM> PredefinedFormats
        {
            get
            {
                if (_predefinedFormats == null)
                {
                    // A sample number that each format is rendered with to build its preview text,
                    // using the culture current when the list is first built. For example,
                    // "#,000.00" gives 1,234.12 under en-US, "0.###E-000" gives 1.234E003, "# %"
                    // multiplies by 100 to give 123412 %, and "$#" keeps the dollar sign as a
                    // literal to give $1234.
                    var val = 1234.123;
                    _predefinedFormats = new BindableCollection<MaskTupleVM>()
                    {
                        new MaskTupleVM("#", val.ToString("#")),
                        new MaskTupleVM("#.0", val.ToString("#.0")),
                        new MaskTupleVM("#.00", val.ToString("#.00")),
                        new MaskTupleVM("#,000", val.ToString("#,000")),
                        new MaskTupleVM("#,000.0", val.ToString("#,000.0")),
                        new MaskTupleVM("#,000.00", val.ToString("#,000.00")),
                        new MaskTupleVM("0.###E-000", val.ToString("0.###E-000")),
                        new MaskTupleVM("0.###e-000", val.ToString("0.###e-000")),
                        new MaskTupleVM("# %", val.ToString("# %")),
                        new MaskTupleVM("#.0 %", val.ToString("#.0 %")),
                        new MaskTupleVM("#.00 %", val.ToString("#.00 %")),
                        new MaskTupleVM("#,000 %", val.ToString("#,000 %")),
                        new MaskTupleVM("#,000.0 %", val.ToString("#,000.0 %")),
                        new MaskTupleVM("#,000.00 %", val.ToString("#,000.00 %")),
                        new MaskTupleVM("0.###E-000 %", val.ToString("0.###E-000 %")),
                        new MaskTupleVM("0.###e-000 %", val.ToString("0.###e-000 %")),
                        new MaskTupleVM("$#", val.ToString("$#")),
                        new MaskTupleVM("$#.0", val.ToString("$#.0")),
                        new MaskTupleVM("$#.00", val.ToString("$#.00")),
                        new MaskTupleVM("$#,000", val.ToString("$#,000")),
                        new MaskTupleVM("$#,000.0", val.ToString("$#,000.0")),
                        new MaskTupleVM("$#,000.00", val.ToString("$#,000.00")),
                        new MaskTupleVM("$0.###E-000", val.ToString("$0.###E-000")),
                        new MaskTupleVM("$0.###e-000", val.ToString("$0.###e-000")),
                    };
                }
                return _predefinedFormats;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _predefinedFormats, value, "PredefinedFormats");
            }
        }

        public override void Set(NumericMask mask)
        {
            // A null mask clears both the selection and the format string.
            if (mask == null)
            {
                this.SelectedFormat = null;
                this.Format = string.Empty;
                return;
            }

            // The mask's format string becomes Format, and the Format setter then picks the
            // matching predefined entry, if any.
            this.Format = mask.MaskString;
        }

        protected override void ApplyOn(NumericMask mask)
        {
            mask.MaskString = this.Format;
        }
    }

    /// <summary>
    /// Edits the precision and culture of a currency mask.
    /// </summary>
    public class CurrencyMaskVM : NumericMaskVM
    {
        private int? _precision;
        private BindableCollection<CultureInfo> _cultures;

        public CurrencyMaskVM() { }

        /// <summary>
        /// The current culture's NumberDecimalDigits, for example 2 under en-US.
        /// </summary>
        public int CurrentCulturePrecision { get { return CurrentNumberFormat.NumberDecimalDigits; } }

        public override string Title { get { return Resources.DataboundProperties.mask_numeric_currency_name; } }
        public override NumberStyle NumberStyle { get { return NumberStyle.Currency; } }

        public override BindableCollection<CultureInfo> Cultures
        {
            get
            {
              
                if (this._cultures == null)
                {
                    _cultures = new BindableCollection<CultureInfo>();
                    List<RegionInfo> regions = new List<RegionInfo>();
                    // The invariant culture is left out because RegionInfo cannot be built from
                    // its empty name. For each distinct pair of currency symbol and English
                    // currency name, only the first culture seen is kept, so each currency appears
                    // once.
                    base.Cultures.Except(new[] { CultureInfo.InvariantCulture }).ToList().ForEach(c =>
                    {
                        RegionInfo rInfo = new RegionInfo(c.Name);
                        if (!regions.Any(r => r.CurrencySymbol == rInfo.CurrencySymbol && r.CurrencyEnglishName == rInfo.CurrencyEnglishName))
                        {
                            regions.Add(rInfo);
                            _cultures.Add(c);
                        }
                    });
                    // Sorted by the English currency name, building two RegionInfo objects for
                    // each comparison.
                    _cultures.Sorter = (c1, c2) => new RegionInfo(c1.Name).CurrencyEnglishName.CompareTo(new RegionInfo(c2.Name).CurrencyEnglishName);
                }                
                return _cultures;
            }
        }

        public int? Precision
        {
            get
            {
                // A null precision falls back to the current culture's digits on the next read.
                if(!_precision.HasValue)
                    _precision = CurrentCulturePrecision;
                return _precision;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _precision, value, "Precision", "MaskString");
            }
        }

        public int LCID { get { return SelectedCulture.LCID; } }

        public override void Set(NumericMask mask)
        {
            if (mask == null)
            {
                // Both fields go back to their lazy current-culture defaults.
                this.Precision = null;
                this.SelectedCulture = null;
                return;
            }
            this.Precision = mask.DecimalPlaces;
            this.SelectedCulture = mask.Culture;
        }

        protected override void ApplyOn(NumericMask mask)
        {
            mask.DecimalPlaces = this.Precision;
            mask.LCID = this.LCID;
        }
    }

    /// <summary>
    /// Edits the precision and culture of a percentage mask, offering every shared culture sorted
    /// by name.
    /// </summary>
    public class PercentMaskVM : NumericMaskVM
    {
        private int? _precision;
        private BindableCollection<CultureInfo> _cultures;

        public PercentMaskVM() { }

        public int CurrentCulturePrecision { get { return CurrentNumberFormat.NumberDecimalDigits; } }

        public override string Title { get { return Resources.DataboundProperties.mask_numeric_percentage_name; } }
        public override NumberStyle NumberStyle { get { return NumberStyle.Percentage; } }

        public override BindableCollection<CultureInfo> Cultures
        {
            get
            {
                if (this._cultures == null)
                {
                    _cultures = new BindableCollection<CultureInfo>();
                    _cultures.AddRange(base.Cultures);
                    _cultures.Sorter = (c1, c2) => c1.Name.CompareTo(c2.Name);
                }
                return _cultures;
            }
        }

        public int? Precision
        {
            get
            {
                if (!_precision.HasValue)
                    _precision = CurrentCulturePrecision;
                return _precision;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _precision, value, "Precision", "MaskString");
            }
        }

        public override void Set(NumericMask mask)
        {
            if (mask == null)
            {
                // Unlike the currency editor, a null mask resets only the precision and leaves the
                // selected culture as it was.
                this.Precision = null;
                return;
            }
            this.Precision = mask.DecimalPlaces;
            this.SelectedCulture = mask.Culture;
        }

        protected override void ApplyOn(NumericMask mask)
        {
            mask.DecimalPlaces = this.Precision;
            mask.LCID = this.SelectedCulture.LCID;
        }
    }
}

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Applications.Desktop.Common.Resources.Localized;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Converters
{
    // Takes a compilation state value and converts it into an appropriate Uri to display with
    public class CompiledStateToUriConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance so XAML can bind with x:Static instead of declaring a resource per view.
        /// </summary>
        public static CompiledStateToUriConverter Instance = new CompiledStateToUriConverter();

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture
            )
        {
            // Null or unset input yields UnsetValue so the binding falls back rather than showing
            // a broken image.
            if (value == null || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            // A non-null value that is not a CompilationState throws an InvalidCastException here.
            switch ((UalExpressionVM.CompilationState)value)
            {
                // Only a failed compile gets an icon; success, untested and unknown states all
                // show nothing.
                case UalExpressionVM.CompilationState.Failure: return new Uri("pack://application:,,,/Prism.Applications.Desktop.Common;component/Resources/images/DataFormatting/exclamation_diamond.png");
                case UalExpressionVM.CompilationState.Success: return DependencyProperty.UnsetValue;
                case UalExpressionVM.CompilationState.Untested: return DependencyProperty.UnsetValue;
                default: return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            // One-way only; a TwoWay binding through this converter throws.
            throw new NotImplementedException();
        }
    }

    // Takes a continuous format stop value and returns a caption derived from it's associated view model
    public class StopToTitleConverter : IValueConverter
    {
        public static StopToTitleConverter Instance = new StopToTitleConverter();

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return string.Empty;

            // Colour and number stops share the same caption rules but have no common type here,
            // so each is handled separately.
            if (value is ContinuousFormatColorStopVM)
            {
                ContinuousFormatColorStopVM colorStopVM = value as ContinuousFormatColorStopVM;

                // If we don't have a parent, then check out of here
                if (colorStopVM.ParentViewModel == null)
                    return string.Empty;

                // Extract the index of this item
                int i = colorStopVM.ParentViewModel.ViewModels.IndexOf(colorStopVM);

                // If -1 the item no longer exists in the parent collection, so bail
                if (i < 0)
                    return string.Empty;

                // The first stop is checked before the last, so a parent holding a single stop
                // captions it as first.
                if (i == 0)
                    return Resources.Localized.DataFormatting.stopIndexCaption_first;

                if (i == (colorStopVM.ParentViewModel.ViewModels.Count - 1))
                    return Resources.Localized.DataFormatting.stopIndexCaption_last;

                // Middle captions are 1-based: the stop at index 2 of five is shown with the
                // number 3.
                return string.Format(Resources.Localized.DataFormatting.stopIndexCaption_middle, i + 1);
            }
            else if (value is ContinuousFormatDoubleStopVM)
            {
                ContinuousFormatDoubleStopVM doubleStopVM = value as ContinuousFormatDoubleStopVM;

                // If we don't have a parent, then check out of here
                if (doubleStopVM.ParentViewModel == null)
                    return string.Empty;

                // Extract the index of this item
                int i = doubleStopVM.ParentViewModel.ViewModels.IndexOf(doubleStopVM);

                // If -1 the item no longer exists in the parent collection, so bail
                if (i < 0)
                    return string.Empty;

                if (i == 0)
                    return Resources.Localized.DataFormatting.stopIndexCaption_first;

                if (i == (doubleStopVM.ParentViewModel.ViewModels.Count - 1))
                    return Resources.Localized.DataFormatting.stopIndexCaption_last;

                return string.Format(Resources.Localized.DataFormatting.stopIndexCaption_middle, i + 1);
            }
            else
                return string.Empty;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Inverts a visibility: hidden or collapsed input becomes Visible, and Visible input becomes
    /// the configured invisible state.
    /// </summary>
    public class NegativeVisibilityConverter : IValueConverter
    {
        public enum InvisibilityType
        {
            Hidden,
            Collapsed
        }
        
        public static NegativeVisibilityConverter CollapsedInstance = new NegativeVisibilityConverter(InvisibilityType.Collapsed);
        public static NegativeVisibilityConverter HiddenInstance = new NegativeVisibilityConverter(InvisibilityType.Hidden);

        private InvisibilityType _invisibleType;

        public NegativeVisibilityConverter(InvisibilityType invisibleType)
        {
            Invisible = invisibleType;
        }

        public InvisibilityType Invisible
        {
            get { return _invisibleType; }
            set { _invisibleType = value; }
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture
            )
        {
            // Missing input counts as invisible, so the inverted result is Visible.
            if (value == null || value == DependencyProperty.UnsetValue)
                return Visibility.Visible;

            // A non-null value that is not a Visibility throws an InvalidCastException here.
            switch ((Visibility)value)
            {
                case Visibility.Hidden:
                case Visibility.Collapsed: return Visibility.Visible;
                case Visibility.Visible: 
                    {
                        // Collapsed frees the layout space; Hidden keeps the space but draws
                        // nothing.
                        if (Invisible == InvisibilityType.Collapsed)
                            return Visibility.Collapsed;

                        return Visibility.Hidden;
                    }
                default: return Visibility.Visible;
            }
        }

        public object ConvertBack(
            object value,
            Type targetType, 
            object parameter,
            CultureInfo culture
            )
        {
            throw new NotImplementedException();
        }
    }

    // Used by the splitter in the value matches tab of the rule editor during initial layout to represent
    // a seemingly hidden selector when collapsed
    public class SplitterVisibilityToMinWidth : IValueConverter
    {
        /// <summary>
        /// Widths in device-independent units applied when the bound element is visible; anything
        /// not visible maps to 0.
        /// </summary>
        public const double MIN = 40;
        public const double MAX = 150;

        public enum ModeType
        {
            Min,
            Max
        }

        public static SplitterVisibilityToMinWidth MinInstance = new SplitterVisibilityToMinWidth(ModeType.Min);
        public static SplitterVisibilityToMinWidth MaxInstance = new SplitterVisibilityToMinWidth(ModeType.Max);

        private ModeType _mode;

        public SplitterVisibilityToMinWidth(ModeType mode)
        {
            Mode = mode;
        }

        public ModeType Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture
            )
        {
            // Control requires a non-null value or a value of unset or else it is in error. We always want
            // to keep the control's min width property to zero. It must be zero otherwise it will push down
            // the minimum width of the splitter and not allow it to stretch to the desired width. Even though we
            // force the width of the left column, it looks cleaner visually if the splitter is as close to the left
            // hand side as possible.
            if (value == null || value == DependencyProperty.UnsetValue)
                return (double)0;

            // A non-null value that is not a Visibility throws an InvalidCastException here.
            switch ((Visibility)value)
            {
                case Visibility.Hidden:
                case Visibility.Collapsed: return (double)0;
                case Visibility.Visible:
                    switch (Mode)
                    {
                        case ModeType.Max: return MAX;
                        case ModeType.Min: return MIN;
                        default: return (double)0;
                    }
                default: return (double)0;
            }
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture
            )
        {
            // Returns null instead of throwing, so a two-way binding back through this converter
            // writes null rather than failing.
            return null;
        }
    }

    // Converts a culture into some specified display detail
    public class CultureToDisplayConverter : IValueConverter
    {
        public enum Modes
        {
            Display,
            ShortDisplay,
            CurrencySymbol,
            CurrencyCaption
        }

        public static CultureToDisplayConverter DisplayInstance = new CultureToDisplayConverter(Modes.Display);
        public static CultureToDisplayConverter ShortDisplayInstance = new CultureToDisplayConverter(Modes.ShortDisplay);
        public static CultureToDisplayConverter CurrencySymbolInstance = new CultureToDisplayConverter(Modes.CurrencySymbol);
        public static CultureToDisplayConverter CurrencyCaptionInstance = new CultureToDisplayConverter(Modes.CurrencyCaption);

        private Modes _mode;

        public CultureToDisplayConverter()
        {
        }

        public CultureToDisplayConverter(Modes mode) : this()
        {
            Mode = mode;
        }

        public Modes Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            // Anything that is not a CultureInfo, null included, gives an empty caption instead of
            // throwing.
            if (value == null || value == DependencyProperty.UnsetValue || (!(value is CultureInfo)))
                return string.Empty;

            CultureInfo ci = value as CultureInfo;

            switch (Mode)
            {
                case Modes.Display: return ci.DisplayName;
                // ShortDisplay currently returns the same full display name as Display.
                case Modes.ShortDisplay: return ci.DisplayName;
                // RegionInfo is built from the culture's name; a culture with no specific region,
                // such as a neutral or invariant one, makes this constructor throw an
                // ArgumentException.
                case Modes.CurrencySymbol: return new RegionInfo(ci.Name).CurrencySymbol;
                // The currency caption is the English name whatever the UI culture.
                case Modes.CurrencyCaption: return new RegionInfo(ci.Name).CurrencyEnglishName;
                default: return string.Empty;
            }
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            throw new NotImplementedException();
        }
    }

    //Converter that Returns the DependencyProperty.UnsetValue when the value is null.
    public class NullToUnsetConverter : IValueConverter
    {
        public static NullToUnsetConverter Instance = new NullToUnsetConverter();

        public object Convert(
            object value, 
            Type targetType, 
            object parameter,
            System.Globalization.CultureInfo culture
            )
        {
            // Null becomes UnsetValue so the target property uses its default or fallback value
            // instead of being set to null.
            return value != null ? value : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(
            object value, 
            Type targetType,
            object parameter, 
            System.Globalization.CultureInfo culture
            )
        {
            // Reverses Convert, so UnsetValue written back from the target reaches the source as
            // null.
            return (value == DependencyProperty.UnsetValue) ? null : value;
        }
    }

    //returns whether the CompilationState value matches the state this converter was created for.
    public class CompileStateToBoolConverter : IValueConverter
    {
        public static CompileStateToBoolConverter FailInstance = new CompileStateToBoolConverter(UalExpressionVM.CompilationState.Failure);
        public static CompileStateToBoolConverter SuccessInstance = new CompileStateToBoolConverter(UalExpressionVM.CompilationState.Success);

        private UalExpressionVM.CompilationState _state;

        public CompileStateToBoolConverter(UalExpressionVM.CompilationState state)
        {
            State = state;
        }

        public UalExpressionVM.CompilationState State
        {
            get { return _state; }
            // The state is fixed at construction; each instance answers for one state only.
            private set { _state = value; }
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            // Missing input counts as no match.
            if (value == null || value == DependencyProperty.UnsetValue)
                return false;

            return ((UalExpressionVM.CompilationState)value) == State;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
            )
        {
            throw new NotImplementedException();
        }
    }
}

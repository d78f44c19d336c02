using Prism.Setup.UX.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// This will convert a summary state to the status card background brush
    /// </summary>
    public class CardBackProvider : IValueConverter
    {
        /// <summary>
        /// Colours the expiry card: attention in the last week, error once expired.
        /// </summary>
        public static CardBackProvider ExpiredInstance = new CardBackProvider(ValidationTypes.Expiration);
        /// <summary>
        /// Colours the trial card red while the licence is a trial.
        /// </summary>
        public static CardBackProvider TrialInstance = new CardBackProvider(ValidationTypes.Trial);

        public enum ValidationTypes
        {
            Expiration,
            Trial
        }

        /// <summary>
        /// Brushes are static and shared by all instances; each is created once, on first use.
        /// </summary>
        private static Brush _defaultBrush;
        private static Brush _erroredBrush;
        private static Brush _attentionBrush;

        private ValidationTypes _validationType;
        public ValidationTypes ValidationType 
        {
            get { return _validationType; } 
            set { _validationType = value; }
        }

        public Brush DefaultBrush 
        {
            get 
            {
                if (_defaultBrush == null)
                {
                    _defaultBrush = new SolidColorBrush(Color.FromArgb(0xE6, 0x33, 0x9D, 0xD6));
                    // Frozen brushes are immutable and can be shared across elements and threads.
                    _defaultBrush.Freeze();
                }

                return _defaultBrush;
            }
        }

        public Brush ErroredBrush
        {
            get
            {
                if (_erroredBrush == null)
                {
                    _erroredBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xF1, 0x5A, 0x31));
                    _erroredBrush.Freeze();
                }

                return _erroredBrush;
            }
        }

        public Brush AttentionBrush
        {
            get
            {
                if (_attentionBrush == null)
                {
                    _attentionBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xFC, 0x95, 0x3C));
                    _attentionBrush.Freeze();
                }

                return _attentionBrush;
            }
        }

        public CardBackProvider(ValidationTypes type)
        {
            ValidationType = type;
        }

        /// <summary>
        ///   Converts a value for the binding target. The data binding engine calls this method when it propagates the value from the binding source to the binding target.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
        ///   indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
        ///   indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || (value == DependencyProperty.UnsetValue) || !(value is SummaryViewModel))
                return DefaultBrush;

            SummaryViewModel vm = value as SummaryViewModel;

            // The last-week check runs before the expired check, so if both flags are set, the
            // attention colour wins.
            if (ValidationType == ValidationTypes.Expiration &&
                (vm.IsLastWeek))
                return AttentionBrush;

            if ((ValidationType == ValidationTypes.Trial && vm.IsTrial) ||
                (ValidationType == ValidationTypes.Expiration && vm.IsExpired))
                return ErroredBrush;
            
            return DefaultBrush;
        }

        /// <summary>
        ///   Converts a binding target value to the source binding value.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A value that has been converted from the target value back to the source value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Turns a Boolean, or the presence of a value, into a Visibility for one-way data binding.
 * BoolToVisibilityConverter does the work and also offers shared preset instances. Of the two
 * markup extensions, one builds a fresh converter from its own settings and the other returns the
 * shared reversed preset.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter()
        {
            this.ValueIfFalse = Visibility.Collapsed;
        }

        public BoolToVisibilityConverter(Boolean reverse)
        {
            this.Reverse = reverse;
            this.ValueIfFalse = Visibility.Collapsed;
        }

        public Visibility ValueIfFalse
        {
            get;
            set;
        }

        public Boolean Reverse
        {
            get;
            set;
        }

        //If set, true makes Null Visible and false makes non-Null Visible
        public Nullable<Boolean> NullConversion
        {
            get;
            set;
        }

        /// <summary>
        /// Order of decisions: when NullConversion is set, it decides alone and ignores both
        /// Reverse and the type of the value. Otherwise null gives Collapsed, even when
        /// ValueIfFalse is Hidden, and any other non-Boolean throws InvalidOperationException. A
        /// Boolean maps true to Visible and false to ValueIfFalse, and then Reverse swaps the two.
        /// </summary>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Visibility result;

            //Null is Visible?
            if (this.NullConversion.HasValue == true)
            {
                if ((this.NullConversion.Value == true && value == null) ||
                    (this.NullConversion.Value == false && value != null))
                    return Visibility.Visible;
                else
                    return this.ValueIfFalse;
            }
            else if (value == null)
            {
                return Visibility.Collapsed;
            }

            if (!(value is Boolean))
                throw new InvalidOperationException();

            result = this.ValueIfFalse;
            if ((Boolean)value == true)
                result = Visibility.Visible;

            // Example: with ValueIfFalse set to Hidden and Reverse set, an input of true gives
            // Visible first and then Hidden, and an input of false gives Hidden first and then
            // Visible.
            if (this.Reverse == true)
            {
                if (result == Visibility.Visible)
                    result = this.ValueIfFalse;
                else
                    result = Visibility.Visible;
            }
            return result;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every binding that uses one of these presets shares it, and their properties stay
        /// settable, so changing one changes all of those bindings.
        /// </summary>
        public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();
        public static readonly BoolToVisibilityConverter NullInstance = new BoolToVisibilityConverter() { ValueIfFalse = Visibility.Collapsed, NullConversion = true };
        public static readonly BoolToVisibilityConverter NotNullInstance = new BoolToVisibilityConverter() { ValueIfFalse = Visibility.Collapsed, NullConversion = false };
        /// <summary>
        /// False gives Hidden, which keeps the layout space, while null still gives Collapsed.
        /// </summary>
        public static readonly BoolToVisibilityConverter HiddenInstance = new BoolToVisibilityConverter() { ValueIfFalse = Visibility.Hidden };
        public static readonly BoolToVisibilityConverter ReversedInstance = new BoolToVisibilityConverter(true);
    }

    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class BoolToVisibility : MarkupExtension
    {
        public BoolToVisibility()
        {
            // Defaults
            this.Reverse = false;
            this.ValueIfFalse = Visibility.Collapsed;
        }

        public Visibility ValueIfFalse
        {
            get;
            set;
        }

        public Boolean Reverse
        {
            get;
            set;
        }

        //If set, true makes Null Visible and false makes non-Null Visible
        public Nullable<Boolean> NullConversion
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new converter on each call, so every use in XAML gets its own copy of the
        /// settings as they stand when the value is provided.
        /// </summary>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return new BoolToVisibilityConverter() { ValueIfFalse = this.ValueIfFalse, Reverse = this.Reverse, NullConversion = this.NullConversion };
        }
    }

    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class BoolToVisibilityReversed : MarkupExtension
    {
        /// <summary>
        /// Returns the shared ReversedInstance instead of a new converter, so true gives Collapsed
        /// and false gives Visible.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BoolToVisibilityConverter.ReversedInstance;
        }
    }
}

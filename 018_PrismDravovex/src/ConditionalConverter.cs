/*
 * Bridges the IfBase condition chain into bindings. Used as a markup extension, it returns a fresh
 * converter holding the same If chain and the service provider. On each Convert the bound value
 * becomes the chain's Argument before the chain picks the result.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prism.Dravovex
{
    [MarkupExtensionReturnType(typeof(object))]
    public class ConditionalConverter : MarkupExtension, IValueConverter
    {
        public ConditionalConverter()
        {
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public IfBase If { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            if (If == null)
                return null;

            // ProvideValue shares the If chain rather than copying it, so its Argument is
            // overwritten on every conversion.
            If.Argument = value;

            return If.ProvideValue(ServiceProvider);
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported; a binding that converts back gets this
            // exception.
            throw new NotImplementedException();
        }

        #endregion

        #region Overrides

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new ConditionalConverter
                        {
                            ServiceProvider = serviceProvider, 
                            If = If
                        };
        }

        #endregion
    }

}

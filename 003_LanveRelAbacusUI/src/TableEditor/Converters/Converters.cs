/*
 * Supplies value converters for the table editor's bindings. A factory picks a string-to-number
 * converter from an enum. AddressStateToMessage turns the editor's server-addressing state into a
 * localized status message.
 */
using System.Windows.Data;
using System;
using System.Globalization;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;

namespace LanveRel.Abacus.UI.TableEditor.Converters
{
    public class Converters
    {
        public enum ConverterTypes {String2Int, String2Double, editCustomColumnBoolToVisibility}

        public static IValueConverter GetConverter(ConverterTypes type)
        {

            // Only String2Double gets its own converter. Every other value,
            // editCustomColumnBoolToVisibility included, falls through to a new
            // String2IntConverter.
            switch(type)
            {
                case ConverterTypes.String2Int: return new String2IntConverter();
                case ConverterTypes.String2Double: return new String2DoubleConverter();
                default: return new String2IntConverter();
            }
        }
    }

    public class AddressStateToMessage : IValueConverter
    {
        /// <summary>
        /// A shared instance, so XAML can reference it statically instead of creating one per
        /// binding.
        /// </summary>
        public static AddressStateToMessage Instance = new AddressStateToMessage();

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty or unset binding source gives an empty message instead of failing the enum
            // cast below.
            if (value == null || value == System.Windows.DependencyProperty.UnsetValue)
                return string.Empty;
            
            switch ((vmTableEditorBase.AddressServerType)value)
            {
                case vmTableEditorBase.AddressServerType.FetchShema:
                    return SqlTableEditor.serverAddressing_getTableSchema;
                case vmTableEditorBase.AddressServerType.GetRowCount:
                    return SqlTableEditor.serverAddressing_countRows;
                case vmTableEditorBase.AddressServerType.CheckTableOnServer:
                    return SqlTableEditor.serverAddressing_checkTableOnServer;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A one-way converter: binding it TwoWay would throw as soon as the target pushes a value
        /// back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

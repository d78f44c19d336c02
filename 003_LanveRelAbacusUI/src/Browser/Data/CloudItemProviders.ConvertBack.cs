using System;
using System.Globalization;

namespace LanveRel.Abacus.UI.Browser.Data
{
    // The cloud item providers are one-way multi-value converters (browser item caption, font weight,
    // foreground); converting back is not supported, as in the other converters of this part.

    public partial class CloudItemCaptionProvider
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public partial class CloudItemFontWeightProvider
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public partial class CloudItemForegroundColorProvider
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Holds one AvailableCloud in a bindable dependency property, so XAML can hand the cloud being
 * renamed to CloudAliasRules through its CloudWrap property.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class AvailableCloudWrap : DependencyObject
    {
        public AvailableCloudWrap()
        {   
        }

        public AvailableCloud Cloud
        {
            get { return (AvailableCloud)GetValue(CloudProperty); }
            set { SetValue(CloudProperty, value); }
        }

        public static DependencyProperty CloudProperty = DependencyProperty.Register("Cloud", typeof(AvailableCloud), typeof(AvailableCloudWrap), new PropertyMetadata(null));
    }
}

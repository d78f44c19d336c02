/*
 * Chooses the color editor template for a data element format by its two color-format flags. Items
 * that are not DataElementFormatVM, and containers that are not FrameworkElements, get null.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Continuous
{
    class DataElementColorTemplateSelector : DataTemplateSelector
    {
        public DataElementColorTemplateSelector()
        {

        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null || !(container is FrameworkElement))
                return null;

            var cvm = item as DataElementFormatVM;
            if (cvm == null)
                return null;

            // The conditional flag is checked first, so an item with both flags set gets the
            // conditional template.
            if (cvm.IsConditionalColorFormat)
                return (container as FrameworkElement).FindResource("conditionalColorFormatTemplate") as DataTemplate;
            else if (cvm.IsContinuousColorFormat)
                return (container as FrameworkElement).FindResource("continuousColorFormatTemplate") as DataTemplate;
            
            // With neither flag set, the base selector decides.
            return base.SelectTemplate(item, container);
        }

        public static DataElementColorTemplateSelector Instance = new DataElementColorTemplateSelector();
    }
}

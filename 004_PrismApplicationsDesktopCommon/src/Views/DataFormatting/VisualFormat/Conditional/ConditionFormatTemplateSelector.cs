/*
 * Chooses the template for a condition by the type of its model's format. A Color attribute format
 * gets the color picker template, and an explicit format gets the element preview template. Any
 * other format is passed to the base selector. Missing conditions, models or formats, and
 * containers that are not FrameworkElements, get no template.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.DataFormatting;
using System.Windows.Media;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Conditional
{
    class ConditionFormatTemplateSelector : DataTemplateSelector
    {
        public ConditionFormatTemplateSelector()
        {

        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(container is FrameworkElement))
                return null;

            var cvm = item as ConditionVM;
            if (cvm == null || cvm.Model == null || cvm.Model.Format == null)
                return null;                

            var format = cvm.Model.Format;
            // The check matches GenericAttributeFormat<Color> exactly. An attribute format of
            // another value type falls through to the base selector.
            if (format is GenericAttributeFormat<Color>)
                return (container as FrameworkElement).FindResource("colorPickerTemplate") as DataTemplate;
            else if (format is ExplicitFormat)
                return (container as FrameworkElement).FindResource("elementPreviewTemplate") as DataTemplate;

            return base.SelectTemplate(item, container);
        }

        public static ConditionFormatTemplateSelector Instance = new ConditionFormatTemplateSelector();
    }
}

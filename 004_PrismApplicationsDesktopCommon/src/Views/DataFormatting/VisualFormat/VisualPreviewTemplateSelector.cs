/*
 * Chooses a preview template for data-formatting model objects, not view models, by runtime type.
 * The container is searched for a resource key per type, and the selector is shared through a
 * static Instance.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Dravovex;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   public class VisualPreviewTemplateSelector : DataTemplateSelector
   {
      public static VisualPreviewTemplateSelector Instance = new VisualPreviewTemplateSelector();

      #region DataTemplateSelector

      /// <summary>
      /// ConditionalFormat is checked first, then ExplicitFormat, then Condition. An object
      /// matching several of these gets the first template.
      /// </summary>
      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         if (item is ConditionalFormat)
         {
            return (container as FrameworkElement).FindResource("itemsTemplate") as DataTemplate;
         }
         else if (item is ExplicitFormat)
         {
            return (container as FrameworkElement).FindResource("explicitTemplate") as DataTemplate;
         }
         else if (item is LanveRel.InformationSourceManager.DataFormatting.Condition)
         {
            return (container as FrameworkElement).FindResource("conditionTemplate") as DataTemplate;
         }

         // Other items get no template.
         return null;
      }

      #endregion // DataTemplateSelector
   }
}

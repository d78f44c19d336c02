/*
 * Chooses the editor template for a visual-format view model by its runtime type. Each supported
 * type maps to a resource key looked up from the container. It is exposed as a shared static
 * Instance for use from XAML.
 */
using LanveRel.InformationSharing.ViewModels;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   internal class VisualFormatEditorContentTemplateSelector : DataTemplateSelector
   {
      public static VisualFormatEditorContentTemplateSelector Instance = new VisualFormatEditorContentTemplateSelector();

      #region DataTemplateSelector

      /// <summary>
      /// The checks run in order and the first match wins. A view model type derived from an
      /// earlier-listed type therefore gets the earlier template.
      /// </summary>
      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         // FindResource needs a FrameworkElement to search from, so any other kind of container
         // gets no template.
         if (!(container is FrameworkElement))
            return null;

         Window mainWindow = Application.Current.MainWindow;

         if (item is IconPackFormatVM)
            return (container as FrameworkElement).FindResource("iconPackFormatTemplate") as DataTemplate;

         if (item is ConditionalFormatVM)
            return (container as FrameworkElement).FindResource("conditionalFormatTemplate") as DataTemplate;

         if (item is DataBarFormatVM)
            return (container as FrameworkElement).FindResource("dataBarFormatTemplate") as DataTemplate;

         if (item is DataCircleFormatVM)
            return (container as FrameworkElement).FindResource("dataCircleFormatTemplate") as DataTemplate;

         if (item is DataSquareFormatVM)
            return (container as FrameworkElement).FindResource("dataSquareFormatTemplate") as DataTemplate;

         if (item is NumericMaskFormatVM)
            return (container as FrameworkElement).FindResource("numericMaskFormatTemplate") as DataTemplate;

         // Unrecognised items fall back to the base DataTemplateSelector behaviour.
         return base.SelectTemplate(item, container);
      }
      #endregion // DataTemplateSelector
   }
}

/*
 * Picks the data template for a numeric mask item by its view model type and looks the template up
 * by resource key from the container. The keys must therefore be reachable in the container's
 * resource scope.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Mask
{
	public class NumericMaskTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// One shared instance that markup can reference as a static value.
		/// </summary>
		public static NumericMaskTemplateSelector Instance = new NumericMaskTemplateSelector();

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var element = container as FrameworkElement;
			if (element == null)
			{
				return null;
			}
			_ = Application.Current.MainWindow;

			// Checks run in this order and the first type match wins. An item of no listed type
			// goes to the base selector, and FindResource throws if a key is missing.
			if (item is NumberMaskVM)
			{
				var resourceKey = "numberMaskTemplate";
				return (container as FrameworkElement).FindResource(resourceKey) as DataTemplate;
			}
			if (item is CurrencyMaskVM)
			{
				var resourceKey = "currencyMaskTemplate";
				return (container as FrameworkElement).FindResource(resourceKey) as DataTemplate;
			}
			if (item is PercentMaskVM)
			{
				var resourceKey = "percentageMaskTemplate";
				return (container as FrameworkElement).FindResource(resourceKey) as DataTemplate;
			}
			if (item is CustomNumericMaskVM)
			{
				var resourceKey = "customNumericMaskTemplate";
				return (container as FrameworkElement).FindResource(resourceKey) as DataTemplate;
			}

			return base.SelectTemplate(item, container);
		}
	}
}

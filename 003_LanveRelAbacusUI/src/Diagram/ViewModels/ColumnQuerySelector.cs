/*
 * Template selector that gives TableWhereColumnQuery items the twqc_template resource found from
 * their container, and returns null in every other case.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Libraries.QuestionComposition.Databases;


namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnQuerySelector : DataTemplateSelector
	{
		public static ColumnQuerySelector Instance = new ColumnQuerySelector();

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (!AbacusSettings.Instance.IsSlidingAccumulateSupported)
			{
				return null; // Force usage of default template
			}

			TableWhereColumnQuery q = item as TableWhereColumnQuery;

			FrameworkElement element = container as FrameworkElement;
			if (q == null || element == null)
			{
				return null;
			}
			else
			{
				// FindResource searches upward from the container and throws if no resource has
				// that key.
				return (DataTemplate)element.FindResource("twqc_template");
			} 
		}
	}
}

/*
 * Chooses the popup toolbar template for each item from its command type, whether it is a
 * separator or a check item, and whether its depth makes it horizontal or vertical.
 */
using LanveRel.InformationSharing.UICommands;
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.InformationSharing.Resources
{
	public class PopupTooltulItemTemplateSelector : DataTemplateSelector
	{
		public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			Item item2 = (Item)item;
			// These commands always get a toggle button, before any depth or separator test.
			if (item2.Command is GridSort || item2.Command is MeasureQuickFunction || item2.Command is GridSubtotal || item2.Command is GridRowBasedSort)
			{
				return WpfTooltulResources.VerticalToggleButtonTemplate;
			}
			// Odd depths are laid out horizontally and even depths vertically, so nested levels
			// alternate direction.
			if (item2.Depth % 2 == 1)
			{
				if (item2 is SeparatorItem)
				{
					return WpfTooltulResources.HorizontalSeparatorTemplate;
				}
				return WpfTooltulResources.HorizontalButtonTemplate;
			}
			if (item2 is SeparatorItem)
			{
				return WpfTooltulResources.VerticalSeparatorTemplate;
			}
			if (item2 is CheckItem)
			{
				return WpfTooltulResources.VerticalToggleButtonTemplate;
			}
			return WpfTooltulResources.VerticalButtonTemplate;
		}
	}
}

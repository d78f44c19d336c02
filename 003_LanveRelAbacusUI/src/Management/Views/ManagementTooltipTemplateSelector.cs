/*
 * Picks the tooltip template for AvailableServer items by looking up "server_template" from the
 * ToolTip that contains the container. Any other item, or a container outside a ToolTip, gets
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Management.Views
{
	public class ManagementTooltipTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var server = item as AvailableServer;
			var fe = container as FrameworkElement;

			if (server == null || fe == null)
				return null;

			var tt = container.FindAncestor<ToolTip>();

			if (tt == null)
				return null;

			// FindResource throws if no resource with this key can be reached from the ToolTip.
			return (DataTemplate)tt.FindResource("server_template");
		}

		#region Singleton

		static ManagementTooltipTemplateSelector()
		{
			Instance = new ManagementTooltipTemplateSelector();
		}
		public static readonly ManagementTooltipTemplateSelector Instance;

		#endregion Singleton
	}
}

/*
 * A menu check item that takes its image, caption, tooltip, Command and checked state from a
 * GridSubtotal command.
 */
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.UICommands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
	public class GridSubtotalCheckedItem : CheckItem
	{
		public GridSubtotalCheckedItem(GridSubtotal command)
			: base(command.ImageUri, command.Caption, command.Tooltip)
		{
			Command = command;
			IsChecked = command.IsChecked;
		}
	}
}

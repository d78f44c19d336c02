/*
 * A menu check item that takes its image, caption, tooltip, Command and checked state from a
 * GridSort command.
 */
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.UICommands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
	public class GridSortCheckedItem : CheckItem
	{
        public GridSortCheckedItem(GridSort command)
			: base(command.ImageUri, command.Caption, command.Tooltip)
		{
			Command = command;
			IsChecked = command.IsChecked;
		}
	}
}

/*
 * A collapse menu item with one Collapse command for each expanded level, starting at the given
 * set item and moving up through its parents. The item's own Command is the first child, which is
 * the nearest expanded level. When no level is expanded, there are no children and Command stays
 * unset.
 */
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
	public class CollapseRootItem : Item
	{
		#region members

		private Environment _env;
        private SetItem _setItem;
        private ICommandHierarchyMember _host;

		#endregion members

		#region constructors

		public CollapseRootItem(Environment env, SetItem setItem, ICommandHierarchyMember host)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(setItem, "setItem");

			_env = env;
            _host = host;
            _setItem = setItem;

			Tooltip = WpfTooltulItems.CollapseTooltip;
			ImageUri = Collapse.ItemImageUri;

			InitChildren();

			if (!Items.IsEmpty)
			{
				Command = Items[0].Command;
			}
		}

		#endregion constructors

		#region methods

		private void InitChildren()
		{
			if (_setItem.IsExpanded)
			{
				Items.Add(new UICommandItem(new Collapse(_env, _setItem,_host)));
			}

            // Each Parent is cast to SetItem, and the walk ends when Parent is null.
            for (SetItem parent = (SetItem)_setItem.Parent; parent != null; parent = (SetItem)parent.Parent)
			{
                if (parent.IsExpanded)
				{
					Items.Add(new UICommandItem(new Collapse(_env, parent,_host)));
				}
			}
		}

		#endregion methods
	}
}

/*
 * A menu item that lays out its child items side by side in a DotNetBar ItemContainer with
 * horizontal orientation. CreateDotNetBarItem supplies the container, UpdateDotNetBarItem applies
 * the shared attributes and records it as UIItem, and Clone copies the item together with deep
 * copies of its children.
 */
using System;
using System.Reflection;

using DevComponents.DotNetBar;

using Prism.Runtime.Base.Exceptions;

using DNBBaseItem  = DevComponents.DotNetBar.BaseItem;

namespace Prism.Runtime.Common.Menus
{
  /// <summary>
  /// Class MenuContainerItem.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class HContainerItem : PrismContextMenuItem
  {
    /// <summary>
    /// The default caption is "HContainer" and each instance gets a fresh GUID as its unique ID.
    /// </summary>
    public HContainerItem() : this("HContainer", Guid.NewGuid().ToString()) { }
    public HContainerItem(string caption, string uniqueId) : base(caption, uniqueId)
    {
      // Children live in their own collection with a generated GUID key.
      Items = new PrismCustomContextMenuItems("HContainerChildren", Guid.NewGuid().ToString());
    }

    protected override DNBBaseItem CreateDotNetBarItem(DevComponents.DotNetBar.DotNetBarManager dnbmanager)
    {
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

      ItemContainer res = null;

      // Either copies the item registered under UniqueID in the DotNetBarManager or builds a new
      // container named UniqueID; both get horizontal layout.
      if (GetFromToolbarsManager)
      {
        ItemContainer found = dnbmanager.GetItem(UniqueID, true) as ItemContainer;
        res = ((DNBBaseItem)found).Copy() as ItemContainer;
      }
      else
      {
        res = new ItemContainer();
        res.Name = UniqueID;
      }

      res.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Horizontal;

      return res;
    }

    /// <summary>
    /// This method will fill in common attributes of "item" which must be not null
    /// </summary>
    protected override DNBBaseItem UpdateDotNetBarItem(DotNetBarManager dnbmanager, DNBBaseItem item)
    {
      PrismNullArgumentException.VerifyNotNull(item, "item");
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

      ItemContainer result = item as ItemContainer;
      // The item must be an ItemContainer; any other type fails this check.
      PrismNullArgumentException.VerifyNotNull(result, "result");

      SetCommonAttributes(dnbmanager, result);

      UIItem = result;

      return result;
    }

    public override PrismContextMenuItem Clone()
    {
      HContainerItem h = new HContainerItem(Caption, UniqueID);
      h.Enabled = Enabled;
      h.GetFromToolbarsManager = this.GetFromToolbarsManager;
      h.Image = Image;
      h.IsFirstInGroup = this.IsFirstInGroup;
      h.Tag = Tag;
      h.Tooltip = Tooltip;
      h.ExecutionCallback = this.ExecutionCallback;
      h._restriction = this._restriction;
      if (Items != null)
      {
        // The children collection keeps the name and key that the clone's constructor generated,
        // and each child is cloned in turn, so the copy shares no child items with the original.
        h.Items = new PrismCustomContextMenuItems(h.Items.Name, h.Items.Key);

        for (int i = 0; i < Items.Count; i++)
          h.Items.Add(Items[i].Clone());
      }
      return h;
    }
  }
}

/*
 * A menu item shown as a DotNetBar LabelItem with fixed colours and a single bottom border line;
 * VirtualGroup uses it as its group header. Every constructor sets AutoCollapsOnClick to false.
 * The label is either copied from the DotNetBarManager or created fresh, and UpdateDotNetBarItem
 * then applies the common attributes and records it as UIItem.
 */
using System.Drawing;
using System.Reflection;

using Prism.Runtime.Base.Exceptions;

using DNBBaseItem  = DevComponents.DotNetBar.BaseItem;
using DNBLabelItem = DevComponents.DotNetBar.LabelItem;
using DevComponents.DotNetBar;

namespace Prism.Runtime.Common.Menus
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class PrismLabelItem : PrismContextMenuItem
  {
    bool _isPrismStyle;

    public PrismLabelItem(string caption, string uniqueId)
      : base(caption, uniqueId )
    {
      AutoCollapsOnClick = false;
    }
    public PrismLabelItem(string caption)
      : base(caption)
    {
      AutoCollapsOnClick = false;
    }

    public PrismLabelItem(string caption, bool isFirstInGroup)
      : this(caption)
    {
      IsFirstInGroup = isFirstInGroup;
    }


    public bool IsPrismStyle
    {
      set { _isPrismStyle = value; }
      get { return _isPrismStyle; }
    }

    protected override DNBBaseItem CreateDotNetBarItem(DevComponents.DotNetBar.DotNetBarManager dnbmanager)
    {
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");
      DevComponents.DotNetBar.LabelItem res = null;
      
			// A copy takes the manager's item as its template; a new label uses the caption for
			// both its name and its text.
			if (GetFromToolbarsManager)
			{
				DevComponents.DotNetBar.LabelItem found = dnbmanager.GetItem(UniqueID, true) as DevComponents.DotNetBar.LabelItem;
				res = ((DNBBaseItem)found).Copy() as DevComponents.DotNetBar.LabelItem;
			}
			else
				res = new DevComponents.DotNetBar.LabelItem(Caption, Caption);

      // The colours and the border are applied in both branches, overriding any that the copied
      // template carried.
      res.BackColor = Color.FromArgb(221, 231, 238);
      res.ForeColor = Color.FromArgb(0, 21, 110);
      res.SingleLineColor = Color.FromArgb(197, 197, 197);
      res.BorderType = eBorderType.SingleLine;
      res.BorderSide = eBorderSide.Bottom;

      return res;
    }

    /// <summary>
    /// This method will fill in common attributes of "item" which must be not null
    /// </summary>
    protected override DNBBaseItem UpdateDotNetBarItem(DotNetBarManager dnbmanager, DNBBaseItem item)
    {
      PrismNullArgumentException.VerifyNotNull(item, "item");
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

      DNBLabelItem result = item as DNBLabelItem;
      // Fails when the item is not a DotNetBar LabelItem.
      PrismNullArgumentException.VerifyNotNull(result, "result");

      SetCommonAttributes(dnbmanager, result);

      // Only a newly built label takes this item's Image; a copy keeps the one from the manager's
      // template.
      if (!GetFromToolbarsManager)
        result.Image = this.Image;
      UIItem = result;

      return result;
    }

    public override PrismContextMenuItem Clone()
    {
      // The clone goes through the two-argument constructor, so AutoCollapsOnClick is false again;
      // when Items is set, children are cloned one by one into a fresh collection.
      PrismLabelItem l = new PrismLabelItem(Caption, UniqueID);
      l.Enabled = Enabled;
      l.GetFromToolbarsManager = this.GetFromToolbarsManager;
      l.Image = Image;
      l.IsFirstInGroup = this.IsFirstInGroup;
      l.Tag = Tag;
      l.Tooltip = Tooltip;
      l.ExecutionCallback = this.ExecutionCallback;
      l._restriction = this._restriction;
      if (Items != null)
      {
        l.Items = new PrismCustomContextMenuItems(l.Items.Name, l.Items.Key);

        for (int i = 0; i < Items.Count; i++)
          l.Items.Add(Items[i].Clone());
      }
      return l;
    }
  }
}

/*
 * A named group of menu items inside a GroupedMenu; its Items start out with a PrismLabelItem
 * captioned with the group name.
 */
using System.Reflection;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class VirtualGroup
  {
    private GroupedMenu _host;
    private string _name;
    private ItemsCollection _items;

    internal VirtualGroup(GroupedMenu host, string name)
    {
      // Argument check
      PrismNullArgumentException.VerifyNotNull(name, "name");
      PrismNullArgumentException.VerifyNotNull(host, "host");

      _host = host;
      _name = name;
      _items = new ItemsCollection();
      // The header label comes first, so items added later follow it.
      _items.Add(new PrismLabelItem(name));
    }

    internal VirtualGroup(GroupedMenu host, string name, ItemsCollection items)
      : this(host, name)
    {
      // A null items argument leaves only the header.
      if (items != null)
        _items.Add(items);
    }

    public string Name
    {
      get { return _name; }
    }

    public ItemsCollection Items
    {
      get { return _items; }
    }
  }
}

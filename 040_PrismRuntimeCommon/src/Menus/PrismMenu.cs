/*
 * A concrete PrismCustomContextMenuItems that adds nothing of its own: each constructor forwards
 * its arguments unchanged to the matching base constructor, so names, keys, callbacks and copying
 * behave exactly as in the base.
 */
using System;
using System.Reflection;

namespace Prism.Runtime.Common.Menus
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class PrismMenu : PrismCustomContextMenuItems
  {
    public PrismMenu() : base() { }

    public PrismMenu(string name, string key) : base(name, key) { }
	  public PrismMenu(string name, string key, EventHandler callback) : base(name, key, callback) { }
	  public PrismMenu(string name, string key, EventHandler callback, EventHandler mouseEnterCallback, EventHandler mouseLeaveCallback) : base(name, key, callback, mouseEnterCallback, mouseLeaveCallback) { }
	  /// <summary>
	  /// Copies another collection's callbacks, name, key and items.
	  /// </summary>
	  public PrismMenu(PrismCustomContextMenuItems items) : base(items) { }
	  public PrismMenu(string name, string key, EventHandler callback, EventHandler menuClosedCallback) : base(name, key, callback, menuClosedCallback) { }

  }
}

/*
 * Event data that carries a PrismCustomContextMenuItems menu, exposed read-only through Menu.
 */
using System;
using System.Reflection;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CustomMenuArgs : EventArgs
  {
    protected PrismCustomContextMenuItems _menu;

    public CustomMenuArgs(PrismCustomContextMenuItems menu)
    {
      // Null is rejected here through Exceptions.NullReference, so Menu never returns null.
      if (menu == null)
        throw Exceptions.NullReference("menu");

      _menu = menu;
    }
    public PrismCustomContextMenuItems Menu
    {
      get { return _menu; }
    }
  }
}

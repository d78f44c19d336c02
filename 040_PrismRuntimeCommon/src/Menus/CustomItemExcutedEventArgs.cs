/*
 * Event data holding the PrismContextMenuItem given at construction, exposed read-only; a null
 * item is stored unchanged.
 */
using System;

namespace Prism.Runtime.Common.Menus
{
  public class CustomItemExcutedEventArgs : EventArgs
  {
    private PrismContextMenuItem oContextMenuItem;

    public CustomItemExcutedEventArgs(PrismContextMenuItem item)
    {
      oContextMenuItem = item;
    }

    public PrismContextMenuItem ContextMenuItem
    {
      get { return oContextMenuItem; }
    }
  }
}

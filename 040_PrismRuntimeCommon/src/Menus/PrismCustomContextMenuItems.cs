/*
 * An item collection that also carries a menu's name, key and event callbacks (click, mouse enter
 * and leave, menu closed, root menu closed) and raises ItemAddedEvent when an item is added. Name
 * and key are either given, and then must be non-null, or both set to one new GUID string. Only
 * MenuClosedCallback and RootMenuClosedCallback can change after construction.
 */
using System;
using System.Reflection;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class PrismCustomContextMenuItems : ItemsCollection
	{
		protected string oKey;
		protected string oName;

		protected EventHandler oCallback;
		protected EventHandler oMouseEnterCallback;
		protected EventHandler oMouseLeaveCallback;
		protected EventHandler oMenuClosedCallback;
		protected EventHandler oRootMenuClosedCallback;

		public PrismCustomContextMenuItems()
		{
			oKey = oName = Guid.NewGuid().ToString();
		}
		public PrismCustomContextMenuItems(string name, string key)
		{
      PrismNullArgumentException.VerifyNotNull(name, "name");
      PrismNullArgumentException.VerifyNotNull(key, "key");

			oKey = key;
		  oName = name;
		}

		public PrismCustomContextMenuItems(string name, string key, EventHandler callback)
			: this (name, key)
		{
			oCallback = callback;
		}

		public PrismCustomContextMenuItems(string name, string key, EventHandler callback, EventHandler mouseEnterCallback, EventHandler mouseLeaveCallback)
			: this(name, key, callback)
		{
			oMouseEnterCallback = mouseEnterCallback;
			oMouseLeaveCallback = mouseLeaveCallback;
		}
		/// <summary>
		/// Copies the callbacks, key and name from items and then adds its contents; a null
		/// argument fails on the first field access.
		/// </summary>
		public PrismCustomContextMenuItems(PrismCustomContextMenuItems items)
		{
			oMouseEnterCallback = items.oMouseEnterCallback;
			oMouseLeaveCallback = items.oMouseLeaveCallback;
			oRootMenuClosedCallback = items.oRootMenuClosedCallback;
			oMenuClosedCallback = items.MenuClosedCallback;
			oCallback = items.oCallback;

			oKey = items.oKey;
			oName = items.oName;

			// No handler can be subscribed yet, so ItemAddedEvent does not fire for the copied
			// items.
			Add(items);
		}

		public PrismCustomContextMenuItems(string name, string key, EventHandler callback, EventHandler menuClosedCallback)
			: this(name, key, callback)
		{
			oMenuClosedCallback = menuClosedCallback;
		}
    
		public string Name
		{
			get { return oName; }
		}

		public string Key
		{
			get { return oKey; }
		}

		public EventHandler Callback
		{
			get { return oCallback; }
		}

		public EventHandler MenuClosedCallback
		{
			get { return oMenuClosedCallback; }
			set { oMenuClosedCallback = value; }
		}
		
    public EventHandler RootMenuClosedCallback
		{
			get { return oRootMenuClosedCallback; }
			set { oRootMenuClosedCallback = value; }
		}

		public EventHandler MouseEnterCallback
		{
			get { return oMouseEnterCallback; }
		}

		public EventHandler MouseLeaveCallback
		{
			get { return oMouseLeaveCallback; }
		}

    public delegate void ItemAdd(PrismContextMenuItem item);
    private ItemAdd itemAdded;

    /// <summary>
    /// Subscriptions are changed under a lock on this instance.
    /// </summary>
    public event ItemAdd ItemAddedEvent
    {
      add
      {
        lock (this)
        {
          itemAdded += value;
        }
      }
      remove
      {
        lock (this)
        {
          itemAdded -= value;
        }
      }
    }

    /// <summary>
    /// The event fires after the base add, and only for a non-null item.
    /// </summary>
    public override void Add(PrismContextMenuItem item)
    {
      base.Add(item);
      if (itemAdded != null && item != null)
        itemAdded(item);
    }

		///<summary>
		/// Utility data for additional flexibility
		///</summary>
		public object Tag { set; get; }
	}
}

/*
 * Shows a WPF ContextMenu built from PrismCustomContextMenuItems and routes its clicks and its
 * closing back to the item callbacks. The public items overload wraps the items in a new
 * collection, builds a MenuItem tree in BuildMenu with each model in its Tag, and opens the menu
 * at the mouse. A click finds its handler through GetCallback and runs it inside an
 * ExceptionHandler. Closing the menu fires the closed callbacks and detaches every Click handler.
 * _visibleContextMenu and _currContextMenuItems describe the one menu open at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Windows;

namespace Prism.Dravovex.Windows.Menus
{
	public class DummyContextMenuHost: IContextMenuHost
	{
		#region Retrieving context menus

		/// <summary>
		/// Supplies the style given to label items.
		/// </summary>
		static Menus _resources = new Menus();
				
		private AppWindow _window;

		private PrismCustomContextMenuItems _currContextMenuItems = null;

		/// <summary>
		/// Menu currently shown. ContextMenu_Closed ignores a close from any other menu and clears
		/// this field.
		/// </summary>
		private ContextMenu _visibleContextMenu;

		internal DummyContextMenuHost(AppWindow window)
		{
			this._window = window;
		}

		/// <summary>
		/// Collects, depth first, every PrismCustomContextMenuItems kept in a Tag, starting with
		/// menuItem itself. Children that are not ItemsControls, such as separators, become null
		/// and are skipped.
		/// </summary>
		private void GetAllChildPrismCustomContextMenuItems(IList<PrismCustomContextMenuItems> items, ItemsControl menuItem)
		{
			if (menuItem == null)
				return;
			
			if ((menuItem.Tag != null) && (menuItem.Tag is PrismCustomContextMenuItems))
			{
				items.Add(menuItem.Tag as PrismCustomContextMenuItems);
			}

			for (int i = 0; i < menuItem.Items.Count; i++)
			{
				GetAllChildPrismCustomContextMenuItems(items, menuItem.Items[i] as ItemsControl);
			}
		}

		/// <summary>
		/// Resolves the handler for a clicked item. Example: for leaf L under submenu M under a
		/// menu tagged with custom items, L's own callback wins. Otherwise M is passed over, and at
		/// the menu level its Callback is used, or else the entry whose Tag is M.
		/// </summary>
		public static EventHandler GetCallback(Control item)
		{
			// Primero lo busco en el tag del control...
			if (item == null)
				return null;

			if (item.Tag is PrismContextMenuItem)
			{
				PrismContextMenuItem menuItem = item.Tag as PrismContextMenuItem;
				if (menuItem.HasExecutionCallback)
					return menuItem.ExecutionCallback;
			}

            //If falha, sé que el item ejecutado esta debajo de un PrismCustomContextMenuItems, por lo que paso hacia arriba hasta encontrarlo
            for (Control parentMenu = item.Parent as Control; parentMenu != null; parentMenu = parentMenu.Parent as Control)
            {
                if (parentMenu.Tag is PrismCustomContextMenuItems)
                {
                    PrismCustomContextMenuItems parentCustomItem = parentMenu.Tag as PrismCustomContextMenuItems;
                    //si el padre tiene callback, lo uso
                    if (parentCustomItem.Callback != null)
                        return parentCustomItem.Callback;
                    //sino buscamos en la collection del parent el item correspondiente
                    for (int i = 0; i < parentCustomItem.Count; i++)
                    {
                        if (parentCustomItem[i].Tag == item)
                        {
                            var ecb = parentCustomItem[i].ExecutionCallback;
                            if (ecb != null)
                                return parentCustomItem[i].ExecutionCallback;
                        }
                    }
                }
                // Keeps item as the child on the path below the next parent, which is what the
                // entry search compares against.
                item = parentMenu;
            }
			return null;
		}

		/// <summary>
		/// Records the menu as visible before checking it, so an empty menu still goes through
		/// ContextMenu_Closed and releases its items. Otherwise the menu opens at the mouse
		/// pointer.
		/// </summary>
		void ShowContextMenu(ContextMenu item, System.Drawing.Point position)
		{
			_visibleContextMenu = item;
			_currContextMenuItems = item.Tag as PrismCustomContextMenuItems;

			if (item == null || item.Items.Count == 0)
			{
				ContextMenu_Closed(item, null);
				return;
			}
			
			item.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
			item.IsOpen = true;
		}

		/// <summary>
		/// Recursively detaches Click and clears each item's UIItem link. Children are visited only
		/// when their parent had a MenuItem.
		/// </summary>
		private void UnregisterContextMenuEvents(PrismCustomContextMenuItems items)
		{
			IEnumerator it = items.GetEnumerator();

			while (it.MoveNext())
			{
				PrismContextMenuItem pitem = it.Current as PrismContextMenuItem;
				MenuItem citem = pitem.UIItem as MenuItem;
				pitem.UIItem = null;

				if (citem != null)
				{
					// A new delegate for the same instance method compares equal, so this removes
					// the handler BuildMenu added.
					citem.Click -= new RoutedEventHandler(ContextMenuItem_Click);

					if (pitem.HasItems)
					{
						UnregisterContextMenuEvents(pitem.Items);
					}
				}
			}
		}

		void BuildMenu(PrismContextMenuItem item, ItemsControl parent)
		{
			
			if (item is PrismComboItem || item is PrismTextboxItem || item.GetFromToolbarsManager)
			{
				throw new NotImplementedException("god damn it!");
			}

			// Builds the MenuItem for item and, recursively, its children before adding it to
			// parent. A separator goes in first when the item starts a group.
			MenuItem menu = new MenuItem();
			menu.Header = item.Caption;
			menu.ToolTip = item.Tooltip;
			menu.Tag = item;
			menu.IsEnabled = item.Enabled;

			item.UIItem = menu;

			if (item.HasItems)
			{
				IEnumerator i = item.Items.GetEnumerator();

				while (i.MoveNext())
				{
					BuildMenu(i.Current as PrismContextMenuItem, menu);
				}
			}

			// Label items get the label style and no Click handler. Other items get Click and
			// become checkable when they track state.
			if (item is PrismLabelItem)
			{
				menu.Style = _resources.LabelItemTemplate;
			}
			else
			{
				menu.Click += new RoutedEventHandler(ContextMenuItem_Click);

				if (item.IsStateControl)
				{
					menu.IsCheckable = true;
					menu.IsChecked = item.Checked;
				}
			}

			if (item.IsFirstInGroup)
				parent.Items.Add(new Separator());
			
			parent.Items.Add(menu);
		}

		public string CurrentContextMenuKey
		{
			get
			{
				if (_visibleContextMenu == null)
					return null;

				return _visibleContextMenu.Name;
			}
		}

		public bool IsContextMenuVisible
		{
			get
			{
				return (_visibleContextMenu != null);
			}
		}

		/// <summary>
		/// Closing raises Closed, which runs ContextMenu_Closed and clears the visible menu.
		/// </summary>
		public void CloseContextMenu()
		{
			if (!this.IsContextMenuVisible)
				return;

			_visibleContextMenu.IsOpen = false;
		}

		public virtual PrismContextMenuItem GetContextMenu(string name)
		{
			throw new NotImplementedException("if this is implementation is needed - i guess we did something wrong ;)");
		}

		#endregion

		#region Showing/setting context menus

		public void ShowContextMenu(string menuName)
		{
			throw new NotImplementedException("if this is implementation is needed - i guess we did something wrong ;)");
		}

		public void ShowContextMenu(string menuName, Point position)
		{
			throw new NotImplementedException("if this is implementation is needed - i guess we did something wrong ;)");
		}

		public void ShowContextMenu(string menuName, System.Windows.Forms.Control ctrl)
		{
			throw new NotImplementedException("if this is implementation is needed - i guess we did something wrong ;)");
		}

		public void ShowContextMenu(string menuName, System.Windows.Forms.Control ctrl, Point position)
		{
			throw new NotImplementedException("if this is implementation is needed - i guess we did something wrong ;)");
		}

		public void ShowContextMenu(PrismCustomContextMenuItems items, System.Windows.Forms.Control ctrl)
		{
			this.ShowContextMenu(items, ctrl, System.Windows.Forms.Cursor.Position);
		}

		public void ShowContextMenu(PrismCustomContextMenuItems items, System.Windows.Forms.Control ctrl, string existingMenu)
		{
			this.ShowContextMenu(items, ctrl, existingMenu, System.Windows.Forms.Cursor.Position);
		}

		public void ShowContextMenu(PrismCustomContextMenuItems items, System.Windows.Forms.Control ctrl, System.Drawing.Point position)
		{
			this.ShowContextMenu(items, ctrl, null, position);
		}

		/// <summary>
		/// Every other items overload ends here; when no position is given, they pass the cursor
		/// position.
		/// </summary>
		public void ShowContextMenu(PrismCustomContextMenuItems items, System.Windows.Forms.Control ctrl, string existingMenu, System.Drawing.Point position)
		{
			items = new PrismCustomContextMenuItems(items);

			ContextMenu menu = new ContextMenu();
			menu.HasDropShadow = true;
			menu.Tag = items;
			menu.Closed += new RoutedEventHandler(ContextMenu_Closed);

			_currContextMenuItems = items;

			IEnumerator it = items.GetEnumerator();

			while (it.MoveNext())
			{
				BuildMenu(it.Current as PrismContextMenuItem, menu);
			}

			ShowContextMenu(menu, position);

		}

		#endregion

		#region Events

		/// <summary>
		/// Ignores submenu headers and items without a model. The callback is resolved first, and
		/// the model's Checked copies the MenuItem's new state. The callback then runs under
		/// ExceptionHandler.RunSafe, or for a restricted user the landing page is opened instead.
		/// Nothing runs when no callback is found.
		/// </summary>
		protected void ContextMenuItem_Click(object sender, EventArgs e)
		{
			MenuItem itemClicked = sender as MenuItem;

			if (itemClicked == null ||
				itemClicked.Items.Count > 0)
				return;

			PrismContextMenuItem citem = itemClicked.Tag as PrismContextMenuItem;

			if (citem == null)
				return;

			EventHandler exeCallback = DummyContextMenuHost.GetCallback(itemClicked);

			if (citem.IsStateControl)
			{
				citem.Checked = itemClicked.IsChecked;
			}

			new ExceptionHandler("ContextMenu." + citem.Caption, true,
				"AutoNotif: Crashed with CUSTOM execution of " + citem.Caption + "/ " + citem.Key).RunSafe(new NullHandler(
					delegate()
					{
						// we have a callback
						if (exeCallback != null)
						{
							//If it's a restricted user, don't execute the custom callback
							if (citem.Restriction == null || !citem.Restriction.IsRestrictedUser)
							{
								//Execute the callback
								exeCallback(citem, new CustomItemExcutedEventArgs(citem));
							}
							else
							{
								citem.Restriction.BrowseToLandingPage();
							}
						}
					}));
		}

		/// <summary>
		/// Unsubscribes first so the handler runs once per menu. RootMenuClosedCallback fires for
		/// every custom collection in the tree, the root's included, then MenuClosedCallback fires
		/// only for the root's. After that the Click handlers are removed and the state is cleared.
		/// </summary>
		void ContextMenu_Closed(object sender, RoutedEventArgs e)
		{
			ContextMenu unused = sender as ContextMenu;
			unused.Closed -= new RoutedEventHandler(ContextMenu_Closed);

			if (_visibleContextMenu != unused)
				return;

			IList<PrismCustomContextMenuItems> items = new List<PrismCustomContextMenuItems>();

			this.GetAllChildPrismCustomContextMenuItems(items, unused);

			foreach (PrismCustomContextMenuItems ccmi in items)
			{
				if (ccmi.RootMenuClosedCallback != null)
					ccmi.RootMenuClosedCallback(ccmi, EventArgs.Empty);
			}

			if (unused.Tag is PrismCustomContextMenuItems)
			{
				PrismCustomContextMenuItems ccmi = unused.Tag as PrismCustomContextMenuItems;
				if (ccmi.MenuClosedCallback != null)
					ccmi.MenuClosedCallback(ccmi, EventArgs.Empty);
			}

			UnregisterContextMenuEvents(_currContextMenuItems);

			_currContextMenuItems = null;

			_visibleContextMenu = null;
		}

		#endregion
	}
}

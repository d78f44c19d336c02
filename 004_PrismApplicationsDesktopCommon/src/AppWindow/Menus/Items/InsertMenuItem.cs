/*
 * Keeps an Insert drop-down's own sub-items and, when it opens on a page type different from the
 * last one, appends entries for that page type. SheetPageType pages get slicer entries from the
 * task pane's FiltersView, and ReportPageType pages get widget entries from its WidgetsView. Each
 * list is turned into DotNetBar items once and then reused. Each built item and its source entry
 * point at each other, so a click finds the source entry through Tag. The click goes to that
 * entry's own ExecutionCallback, or else to the Callback of the list for the current page type.
 * Dispose detaches the popup handler and disposes the wrapped button and both cached arrays.
 */
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;
using System;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.InformationSharing.Views.WidgetsView;
using LanveRel.InformationSharing.Views.FiltersView;
using LanveRel.InformationSharing.Views;
using Prism.Runtime.Common.Menus;
using System.Reflection;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public class InsertMenuItem : IDynamicItem, IDisposable
	{
		
		/// <summary>
		/// Gives access to the environment, its window's task pane and the current page context
		/// used by every method here.
		/// </summary>
		private IMenuManager                           _host;

		private DevComponents.DotNetBar.ButtonItem     _insertItem;

		/// <summary>
		/// Cached DotNetBar items for each page type, null until first built; GetDynamicItems
		/// returns the same array on later popups.
		/// </summary>
		private DevComponents.DotNetBar.BaseItem[]     _insertSlicersItems;
		private DevComponents.DotNetBar.BaseItem[]     _insertWidgetItems;

		//Custom
		private PrismCustomContextMenuItems            _customInsertWidgetItems;
		private PrismCustomContextMenuItems            _customInsertSlicersItems;

		/// <summary>
		/// Page type the sub-items were last rebuilt for; it starts at the enum's zero value, so
		/// the first popup rebuilds only if the current page type differs from that.
		/// </summary>
		private IntelliPageType                        _lastPageInsert;

		/// <summary>
		/// Number of sub-items the button had at construction; these leading entries survive every
		/// rebuild, for example 3 fixed items stay at indices 0 to 2 with dynamic entries after
		/// them.
		/// </summary>
		private int				                       _insersionIndex;

		public           InsertMenuItem( IMenuManager host, DevComponents.DotNetBar.BaseItem item )
		{
			PrismNullArgumentException.VerifyNotNull( host, "host" );
			PrismNullArgumentException.VerifyNotNull( item, "item" );
			// Throws unless item is a ButtonItem, so the as cast below cannot yield null.
			TypeErrorException.CheckType<DevComponents.DotNetBar.ButtonItem>( item );

			_host                    = host;
			_insertItem              = item as ButtonItem;
			
			// Read once here; anything later added past this index is dropped at the next rebuild.
			_insersionIndex = _insertItem.SubItems.Count;

			_insertItem.PopupOpen   += _insertItem_PopupOpen;
		}

		/// <summary>
		/// Question pages (SheetPageType) get slicer entries and sheets (ReportPageType) get widget entries; any other page type
		/// gets none. Each list is built once from its task-pane view, then cached and reused.
		/// </summary>
		private BaseItem[] GetDynamicItems()
		{
			// With no task pane there is no view to ask, so nothing is added and nothing is
			// cached.
			if ( _host.Environment.GetEnvironmentWindow().Taskpane == null)
			{
				return new BaseItem[ 0 ];
			}

			if ( _lastPageInsert == IntelliPageType.SheetPageType ) 
			{
				if ( _insertSlicersItems == null )
				{
					FiltersView view = _host.Environment.GetEnvironmentWindow().Taskpane.GetView( typeof( FiltersView ) ) as FiltersView;
					if ( view == null )
					{
						return new BaseItem[ 0 ];
					}

					this._customInsertSlicersItems = view.CreateInsertSlicerMenu();
					// Heading entry for the slicer list; being a PrismLabelItem, it becomes a
					// plain label rather than a button.
					PrismLabelItem testogg = new PrismLabelItem("Slicers" , "Slicers");					
					
					// Inserting at index 0 changes the stored source list itself, so its entries
					// shift down by one and the label leads the built array.
					_customInsertSlicersItems.Insert(0,testogg);

					_insertSlicersItems = CreateDynmicItems( _customInsertSlicersItems );
				}

				return _insertSlicersItems;
			}
			else if ( _lastPageInsert == IntelliPageType.ReportPageType ) 
			{
				if ( _insertWidgetItems == null )
				{
					WidgetsView view = _host.Environment.GetEnvironmentWindow().Taskpane.GetView( typeof( WidgetsView ) ) as WidgetsView;
					if ( view == null )
					{
						return new BaseItem[ 0 ];
					}

					this._customInsertWidgetItems = view.CreateInsertWidgetMenu();

					_insertWidgetItems = CreateDynmicItems( _customInsertWidgetItems );
				}

				return _insertWidgetItems;

			}

			return new BaseItem[0];
		}

		/// <summary>
		/// Builds one item per entry, in order. PrismLabelItem entries become labels with no click
		/// handler, and other entries become buttons wired to item_Click, named from Key and given
		/// the entry's image when it has one.
		/// </summary>
		private BaseItem[] CreateDynmicItems( PrismCustomContextMenuItems items )
		{	
			BaseItem item;
			BaseItem[] insertItems = new BaseItem[items.Count];

			for ( int i=0; i<items.Count; ++ i )
			{	
				
				if ( items[i] is PrismLabelItem )
				{
					item = Tools.CreateLabelItem( items[i].UniqueID );
				}
				else 
				{
					item = new ButtonItem( items[ i ].UniqueID);

					item.Click              += item_Click;
					item.AutoCollapseOnClick = true;
					item.GlobalName			 = items[i].Key.ToString();
					

					if(items[i].Image != null)
					(item as ButtonItem).Image				 = items[i].Image;
				}

				item.Text                = items[ i ].Caption;
				item.GlobalItem          = false;
				item.Tag                 = items[ i ];
				item.BeginGroup          = items[i].IsFirstInGroup;
				item.Tooltip			 = items[i].Tooltip;

				// Back-reference from the source entry to its built item, matching the Tag link
				// set just above.
				items[i].UIItem = item;

				insertItems[ i ] = item;
			}

			return insertItems;
		}

		/// <summary>
		/// Only buttons get this handler; a Tag that is not a PrismContextMenuItem is ignored.
		/// </summary>
		private void item_Click( object sender, EventArgs e )
		{
			ButtonItem itemClicked = sender as ButtonItem;

			if ( itemClicked == null )
			{
				return;
			}

			PrismContextMenuItem contextItem = itemClicked.Tag as PrismContextMenuItem;
			if ( contextItem == null )
			{
				return;
			}

			// An entry's own callback takes precedence, and the list-level Callback is not called
			// for it.
			if ( contextItem.ExecutionCallback !=null )
			{				
				contextItem.ExecutionCallback(contextItem,EventArgs.Empty);

				return;
			}

			// Chooses the list by the page type the menu was last rebuilt for, which is the type
			// whose items are showing.
			if ( _lastPageInsert == IntelliPageType.ReportPageType)
			{
				this._customInsertWidgetItems.Callback(contextItem,EventArgs.Empty);
			}
			else if ( _lastPageInsert == IntelliPageType.SheetPageType )
			{	
				this._customInsertSlicersItems.Callback(contextItem,EventArgs.Empty);
			}

		}
			
		/// <summary>
		/// Rebuilds only on a page-type change. It copies the first _insersionIndex sub-items,
		/// clears all, re-adds the copies, then appends the dynamic items. For example, 2 fixed
		/// items on a sheet page with 4 slicers give 2 + 1 label + 4 = 7 entries.
		/// </summary>
		private void _insertItem_PopupOpen( object sender, DevComponents.DotNetBar.PopupOpenEventArgs e )
		{	
			if ( _lastPageInsert == _host.Environment.IntelliContext.PageType )
			{
				return;
			}

			BaseItem[] items = new BaseItem[ _insersionIndex ];

			int i;

			for ( i=0; i<_insersionIndex; ++i)
			{
				items[ i ] = _insertItem.SubItems[ i ];
			}
			
			_insertItem.SuspendLayout = true;
			// Set before GetDynamicItems runs, so if that returns empty, a later popup on the same
			// page type returns early and does not retry.
			_lastPageInsert = _host.Environment.IntelliContext.PageType;
			_insertItem.SubItems.Clear();
			_insertItem.SubItems.AddRange( items );

			BaseItem[] insertItems = GetDynamicItems();
			
			if ( insertItems!=null && insertItems.Length > 0 )
			{
				_insertItem.SubItems.AddRange( insertItems );
			}


			_insertItem.SuspendLayout = false;	
		}

		#region IDynamicMenuItem Members
		public string   Key      
		{ 
			get
			{
				return "InsertMenu";
			}
		}
		
		public bool     Enabled  
		{ 
			get
			{
				return _insertItem != null && _insertItem.Enabled;
			}
			set
			{
				if ( _insertItem == null )
				{
					return;
				}
			
				_insertItem.Enabled = value;
			}
		}
		

		public BaseItem WrappedItem
		{ 
			get
			{
				return _insertItem;
			}
		}


		public void Refresh()
		{
			// The && chain stops at the first false test, so a null host never reaches the
			// Environment reads.
			Enabled = _host != null && 
						Tools.IsValidEnvironment( _host.Environment ) && 
						!_host.Environment.IntelliContext.ActiveEnvDocument.ReadOnly &&
						!_host.Environment.CommandManager.AllHandlersDisabled &&
						!_host.Environment.IntelliContext.IsRestrictedContext;			
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			if ( _insertItem != null )
			{
				_insertItem.PopupOpen   -= _insertItem_PopupOpen;

				_insertItem.Dispose();
				_insertItem = null;
			}

			if ( _insertSlicersItems != null )
			{
				for ( int i=0; i<_insertSlicersItems.Length; ++i )
				{
					_insertSlicersItems[ i ].Dispose();
				}

				_insertSlicersItems = null;
			}

			if ( _insertWidgetItems != null )
			{
				for ( int i=0; i<_insertWidgetItems.Length; ++i )
				{
					_insertWidgetItems[ i ].Dispose();
				}

				_insertWidgetItems = null;
			}

			// The source lists are only dropped, not disposed; their built items were disposed
			// through the arrays above.
			_customInsertWidgetItems  = null;
			_customInsertSlicersItems = null;
		}
		#endregion
	}
}

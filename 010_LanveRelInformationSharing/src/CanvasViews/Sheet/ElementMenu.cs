/*
 * Builds the context menu shown for a widget document and keeps its check states in step with that
 * document. The constructor decides which items exist: lock and header toggles for every host, an
 * auto-refresh toggle only for selection widgets, and edit commands plus the Data and Settings
 * groups only for writable hosts, with the last two also gated by the requested group flags.
 * UpdateItems then copies the host's current flags into whichever toggles were created and
 * rebuilds the scope item in the Data group. All members read the same host reference, which the
 * constructor sets once.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Описывает элемент меню, к которому привязан прямоугольник
	/// </summary>
	public class ElementMenu : GroupedMenu
	{
		#region группы
		/// <summary>
		/// Group names are the keys passed to AddGroup and GetGroup, so DataGroup and SettingsGroup
		/// find their groups by these exact strings.
		/// </summary>
		public const string GroupName_Data = "Data";
		public const string GroupName_Settings = "Widget Settings";
		public const string GroupName_TopContainer = "Quick Shortcuts";
		#endregion
		#region элементы
		protected PrismContextMenuItem _copy;
		protected PrismContextMenuItem _cut;
		protected PrismContextMenuItem _delete;
		protected PrismContextMenuItem _ordering;
		protected PrismContextMenuItem _refresh;

		/// <summary>
		/// Horizontal container holding copy, cut, delete and ordering; it stays null for a
		/// read-only host.
		/// </summary>
		protected HContainerItem _topContainer;
		#endregion
		#region данные меню
		/// <summary>
		/// Set once in the constructor and read by UpdateItems, UpdateScopeItem and the auto-update
		/// callback.
		/// </summary>
		protected ElementDocument _host;	// should not be other than LanveRel.InformationSharing.Documents.ElementDocument!
		#endregion
		#region for deletion
		/// <summary>
		/// Replaced by a fresh item on each UpdateScopeItem call, so RemoveScopeItem always removes
		/// the most recently created one.
		/// </summary>
		protected PrismContextMenuItem _scopeItem;
		protected PrismContextMenuItem _lockItem;
		protected PrismContextMenuItem _showHeaderItem;
		protected PrismContextMenuItem _showTitleItem;
		protected PrismContextMenuItem _isAutoUpdatingItem;
		#endregion

		/// <summary>
		/// Construct an instance of LanveRel.InformationSharing.CanvasViews.Sheet.ElementMenu class.
		/// </summary>
		/// <param name="host">
		/// The widget document the menu would be applied to.
		/// </param>
		/// <param name="groups">
		/// Menu groups created on instance initialization.
		/// </param>
		public ElementMenu(ElementDocument host, ElementMenuGroups groups)
			: base("EM", "EM."+host.DID)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(host, "host");
			
			_host = host;
			
			// Lock and header toggles are created for every host, read-only ones included, but no
			// group is given them here; UpdateItems still refreshes their Checked state.
			_lockItem = LockElementItem.Create(host);
			_showHeaderItem = ShowShortcutsHeader.Create(host);
			
			// The auto-refresh toggle exists only for hosts implementing ISelectionWidget; the
			// casts in UpdateItems and OnAutoUpdatingItemExecuted run only when this item is
			// non-null.
			if(host is LanveRel.IntelliAppServices.ISelectionWidget)
			{
				_isAutoUpdatingItem = new PrismContextMenuItem("Automatically Refresh Affected Widgets", "Un/Check whether the widgets, affected by this widget, <br></br>should be automatically updated when the widget value was changed.", "autoRefreshOutputs");

				// A state control that stays open on click, so the user toggles a check mark whose
				// value the callback writes back to the host.
				_isAutoUpdatingItem.IsStateControl = true;
				_isAutoUpdatingItem.AutoCollapsOnClick = false;
				_isAutoUpdatingItem.ExecutionCallback = OnAutoUpdatingItemExecuted;
			}

			// Editing commands are offered only for writable hosts.
			if(!host.ReadOnly)
			{
				_topContainer = new HContainerItem();
				
				var group = base.AddGroup(GroupName_TopContainer);
				
				group.Items.Add(_topContainer);
			
				_copy = new PrismContextMenuItem("Copy", "Copy");
				// Copy, cut and delete take their action from the toolbars manager by command name
				// and refresh their state from that command.
				_copy.GetFromToolbarsManager = true;
				_copy.RefreshFromCommand = true;
				
				_cut = new PrismContextMenuItem("Cut", "Cut");
				_cut.GetFromToolbarsManager = true;
				_cut.RefreshFromCommand = true;
				
				_delete = new PrismContextMenuItem("Delete", "RemoveElements");
				_delete.GetFromToolbarsManager = true;
				_delete.RefreshFromCommand = true;

				_ordering = new PrismContextMenuItem("Ordering", "menu:Element_Ordering_Menu");
				_ordering.GetFromToolbarsManager = true;
				_ordering.IsFirstInGroup = true;
				
				_topContainer.Items.Add(_copy);
				_topContainer.Items.Add(_cut);
				_topContainer.Items.Add(_delete);
				_topContainer.Items.Add(_ordering);
			}
			
			// The groups argument is a bit set, so groups = Data | Settings passes both tests; a
			// read-only host never gets either group.
			if((groups & ElementMenuGroups.Data)!=0 && !host.ReadOnly)
			{
				base.AddGroup(GroupName_Data);				
				// debug only until the feature is complete
				if(Prism.Runtime.Base.CommonConstants.IsDebug && host.ContextCommands.ContainsKey("ShowWidgetQuery"))
				{
					Prism.Runtime.AES.IntelliApp.CommandMenuItem query = new Prism.Runtime.AES.IntelliApp.CommandMenuItem("Get Query (internal)", host.ContextCommands["ShowWidgetQuery"]);
					base.AddToGroup(GroupName_Data, query);
				}
			}
			
			// The title toggle is added only when ShowHeaderItem.CanExecute accepts the host, so
			// the Settings group can stay empty.
			if((groups & ElementMenuGroups.Settings)!=0 && !host.ReadOnly)
			{
				var group = base.AddGroup(GroupName_Settings);
				
				if(ShowHeaderItem.CanExecute(host))
				{
					_showTitleItem = ShowHeaderItem.Create(host);

					group.Items.Add(_showTitleItem);
				}
			}
		}
		
		/// <summary>
		/// Gets container item for copy and cut commands.
		/// </summary>
		public HContainerItem TopContainer
		{
			// Null for read-only hosts, since the container is created only for writable ones.
			get{ return _topContainer; }
		}

		/// <summary>
		/// Gets Prism.Runtime.Common.Menus.VirtualGroup with name given
		/// by LanveRel.InformationSharing.CanvasViews.Sheet.ElementMenu.GroupName_Data
		/// constant.
		/// </summary>
		public VirtualGroup DataGroup
		{
			// UpdateScopeItem treats a null result as the Data group being absent.
			get{ return GetGroup(GroupName_Data); }
		}

		/// <summary>
		/// Gets Prism.Runtime.Common.Menus.VirtualGroup with name given
		/// by LanveRel.InformationSharing.CanvasViews.Sheet.ElementMenu.GroupName_Settings
		/// constant.
		/// </summary>
		public VirtualGroup SettingsGroup
		{
			get{ return GetGroup(GroupName_Settings); }
		}

		/// <summary>
		/// Updates LanveRel.InformationSharing.CanvasViews.Sheet.ElementMenu items below using
		/// data from attached LanveRel.InformationSharing.Documents.ElementDocument instance.
		/// </summary>
		public virtual void UpdateItems()
		{
			// Each toggle is updated only if the constructor created it.
			if(_lockItem!=null)
				_lockItem.Checked = _host.IsLocked;
			if(_showHeaderItem!=null)
				_showHeaderItem.Checked = _host.IsCanvasHeaderEnabled;
			if(_showTitleItem!=null)
				_showTitleItem.Checked = (_host as ElementWithHeaderDocument).ShowTitle;
			if(_isAutoUpdatingItem!=null)
				_isAutoUpdatingItem.Checked = (_host as LanveRel.IntelliAppServices.ISelectionWidget).IsAutoUpdateEnabled;
			
			// The scope item is rebuilt after the check states are copied.
			UpdateScopeItem();
			UpdateRefreshItem();
		}
		
		/// <summary>
		/// Updates LanveRel.InformationSharing.CanvasViews.Sheet.ElementMenu item below using
		/// data from attached LanveRel.InformationSharing.Documents.ElementDocument instance.
		/// </summary>
		public void UpdateRefreshItem()
		{
		}
		
		/// <summary>
		/// Removes "Set the Scope" menu item.
		/// </summary>
		public void RemoveScopeItem()
		{
			// Nothing to remove if UpdateScopeItem never created an item.
			if(_scopeItem==null)
				return;
			
			DataGroup.Items.Remove(_scopeItem);
		}
		
		/// <summary>
		/// Updates "Scope" menu item state.
		/// </summary>
		public virtual void UpdateScopeItem()
		{
			// Read-only hosts never get a Data group, so there is nothing to update for them.
			if(DataGroup==null || _host.ReadOnly)
				return;
				
			var widget = _host as LanveRel.IntelliAppServices.IWidget;
			
			if(widget==null)
				return;

			// The scope item comes from the menu creator of the app at the widget's root; a widget
			// whose root is not an IIntelliApp gets no scope item.
			var app = widget.Root as LanveRel.IntelliAppServices.IIntelliApp;
			
			if(app==null)
				return;
			
			_scopeItem = app.IntelliApp.IntelliMenuCreator.CreateW2WMenuItem(widget, LanveRel.IntelliAppServices.PanelType.Page);
			// Keeps the new item from starting a separate block inside the Data group.
			_scopeItem.IsFirstInGroup = false;
			
			DataGroup.Items.UpdateItem(_scopeItem);
		}
		
		/// <summary>
		/// Copies the toggle's Checked value into the host's IsAutoUpdateEnabled; it is wired only
		/// when the host is an ISelectionWidget.
		/// </summary>
		private void OnAutoUpdatingItemExecuted(object o, System.EventArgs e)
		{
			(_host as LanveRel.IntelliAppServices.ISelectionWidget).IsAutoUpdateEnabled = _isAutoUpdatingItem.Checked;
		}
	}
}

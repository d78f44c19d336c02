using System;
using System.Windows;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.UICommands;
using LanveRel.InformationSharing.Widgets.Settings;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Views.RenameView;
using DM = Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Context menu for a member list widget. Read-only hosts get only the copy and clear selection
	/// items; author hosts also get data, selection, total, search, formatting, rename and tooltip
	/// items.
	/// </summary>
	public class ListViewMenu : ElementMenu
	{
		private string _dataGroupName;
		private PrismContextMenuItem _rename;
		private PrismContextMenuItem _resetSelection;
		private TextSearchTypesMenu _searchType;
		private PrismContextMenuItem _showTotal;
		private PrismContextMenuItem _singleSelection;
		private PrismContextMenuItem _multiSelection;
		private PrismContextMenuItem _autoSelectFirst;
		private PrismContextMenuItem _autoSelectLast;
		private PrismContextMenuItem _autoSelectNone;
		private PrismContextMenuItem _autoSelectTotal;
		private PrismContextMenuItem _preferences;
		private PrismContextMenuItem _editToltip;
		public ListViewMenu(MembersListDocument host) : base(host, ElementMenuGroups.None)
		{
			// A read-only widget shows its data items under its own title instead of the shared
			// data group name.
			_dataGroupName = GroupName_Data;
			if (_host.ReadOnly)
				_dataGroupName = _host.Title;
			AddCommonItems();
			AddAuthorItems();
		}
		/// <summary>
		/// Returns early when the list panel is empty, so lPanel[0] is only read when at least one
		/// item exists. The measures flag it reads is not used further.
		/// </summary>
		private void UpdteMetadataItems()
		{
			MembersListDocument list = _host as MembersListDocument;
			LanveRel.IntelliAppServices.Data.Panels.ListPanel lPanel = list.ListPanel;
			if (lPanel.IsEmpty) return;
			LanveRel.IntelliAppServices.Data.Panels.Items.SetItem item = (LanveRel.IntelliAppServices.Data.Panels.Items.SetItem)(object)lPanel[0];
			bool isMeasures = item.IsMeasures;
		}
		private void AddCommonItems()
		{
			_resetSelection = new PrismContextMenuItem("Clear Selection");
			_resetSelection.ExecutionCallback = (s, e) =>
			{
				// Clears the selection with the selection source; the three boolean flags are
				// passed through to the host unchanged.
				((LanveRel.IntelliAppServices.ISelectionWidget)_host).ClearSelection(LanveRel.IntelliAppServices.Data.SelectionChangedSources.Selection, true, true, true);
			};
			_resetSelection.IsFirstInGroup = true;
			// Copy is added before Clear Selection, so Clear Selection ends up second in the data
			// group until the author items insert the data browser.
			AddToGroup(_dataGroupName, new CommandMenuItem("Copy Selected Text", _host.ContextCommands[LanveRel.InformationSharing.Commands.CopySelectedMembersTextCommand.Key]));			
			AddToGroup(_dataGroupName, _resetSelection);
		}
		private void AddAuthorItems()
		{
			// Every field set below stays null for read-only hosts, which is why
			// UpdatePreferencesItems checks _preferences before touching them.
			if (_host.ReadOnly) return;
			MembersListDocument doc = (MembersListDocument)_host;
			CommandMenuItem data_editor = new CommandMenuItem("Data Browser...", _host.ContextCommands["EditWidgetData"]);
			data_editor.GetFromToolbarsManager = false;
			data_editor.RefreshFromCommand = false;
			// Index 1 places the data browser between the copy item and Clear Selection. This
			// relies on AddCommonItems having already added both items to this group.
			GetGroup(_dataGroupName).Items.Insert(1, data_editor);
			UpdateScopeItem();
			_preferences = new PrismContextMenuItem("More Settings", "MoreSettings");
			_preferences.IsFirstInGroup = true;
			_preferences.Items.Add(new PrismLabelItem("Selection Type"));
			_singleSelection = new PrismContextMenuItem("Single Selection");
			_singleSelection.IsStateControl = true;
			_singleSelection.ExecutionCallback = (o, e) =>
			{
				// Each choice writes the widget's own setting and the shared default in one
				// chained assignment, so new lists start with the last choice made here.
				Settings__Widgets__List.Instance.Default_IsMultiSelection = doc.SelectionPanel.IsMultiSelection = !_singleSelection.Checked;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_singleSelection);
			_multiSelection = new PrismContextMenuItem("Multi Selection");
			_multiSelection.IsStateControl = true;
			_multiSelection.ExecutionCallback = (o, e) =>
			{
				// The two selection items are not linked to each other; their checked states are
				// only brought back in line by UpdatePreferencesItems on the next UpdateItems.
				Settings__Widgets__List.Instance.Default_IsMultiSelection = doc.SelectionPanel.IsMultiSelection = _multiSelection.Checked;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_multiSelection);
			_preferences.Items.Add(new PrismLabelItem("Automatically Select"));
			_autoSelectTotal = new PrismContextMenuItem("Total");
			_autoSelectTotal.IsStateControl = true;
			_autoSelectTotal.ExecutionCallback = (o, e) =>
			{
				// The four auto-select items behave like radio buttons only because
				// UpdatePreferencesItems checks exactly the one matching AutoSelectionMode.
				Settings__Widgets__List.Instance.Default_AutoSelectionMode = doc.SelectionPanel.AutoSelectionMode = LanveRel.IntelliAppServices.Data.SelectionMode.All;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_autoSelectTotal);
			_autoSelectFirst = new PrismContextMenuItem("First Member");
			_autoSelectFirst.IsStateControl = true;
			_autoSelectFirst.ExecutionCallback = (o, e) =>
			{
				Settings__Widgets__List.Instance.Default_AutoSelectionMode = doc.SelectionPanel.AutoSelectionMode = LanveRel.IntelliAppServices.Data.SelectionMode.FirstMember;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_autoSelectFirst);
			_autoSelectLast = new PrismContextMenuItem("Last Member");
			_autoSelectLast.IsStateControl = true;
			_autoSelectLast.ExecutionCallback = (o, e) =>
			{
				Settings__Widgets__List.Instance.Default_AutoSelectionMode = doc.SelectionPanel.AutoSelectionMode = LanveRel.IntelliAppServices.Data.SelectionMode.LastMember;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_autoSelectLast);
			_autoSelectNone = new PrismContextMenuItem("Disable auto-selection");
			_autoSelectNone.IsStateControl = true;
			_autoSelectNone.ExecutionCallback = (o, e) =>
			{
				Settings__Widgets__List.Instance.Default_AutoSelectionMode = doc.SelectionPanel.AutoSelectionMode = LanveRel.IntelliAppServices.Data.SelectionMode.None;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_autoSelectNone);
			_preferences.Items.Add(new PrismLabelItem("Misc Settings"));
			_showTotal = new PrismContextMenuItem("Show Total");
			_showTotal.IsStateControl = true;
			_showTotal.ExecutionCallback = (object o, EventArgs e) =>
			{
				// The Show Total item writes QueryBuilder.IsShowingSets on the document as well as
				// the shared default.
				Settings__Widgets__List.Instance.Default_IsShowingTotals = doc.QueryBuilder.IsShowingSets = _showTotal.Checked;
				doc.IsDirty = true;
			};
			_preferences.Items.Add(_showTotal);
			_searchType = new TextSearchTypesMenu(HandleSearchTypeChanged);
			_searchType.IsFirstInGroup = true;
			_preferences.Items.Add(_searchType);
			// The settings group has to exist before the SettingsGroup.Items.Add calls at the end
			// of this method.
			AddGroup(GroupName_Settings);
			_rename = new PrismContextMenuItem("Rename...", "RenameWidget");
			_rename.IsFirstInGroup = true;
			_rename.ExecutionCallback = (o, e) =>
			{
				RenameViewArgs args = new RenameViewArgs(_host.Title, "Change widget title", "Rename Widget", null);
				Prism.Runtime.Common.PrismDialogResultArgs dh = _host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(Views.RenameView.RenameView), args);
				if (dh.DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					RenameDocumentCommand command = (RenameDocumentCommand)_host.CreateContextCommand("Document_Rename");
					// The first return value of the rename dialog is taken as the new title and
					// must be a string, or this cast throws.
					command.Execute((string)dh.ReturnValues[0]);
				}
			};
			_editToltip = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
			_editToltip.GetFromToolbarsManager = false;
			_editToltip.IsFirstInGroup = false;
			_editToltip.ExecutionCallback = (object sender, EventArgs e) =>
			{
				Views.MarkupEditorView.Args args = new Views.MarkupEditorView.Args();
				args.Text = ((MembersListDocument)_host).Tooltip;
				args.FormCaption = "Set Tooltip Text";
				args.FormSubCaption = "the tooltip will be displayed over the [i] item";
				if (_host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(Views.MarkupEditorView), args).DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					((MembersListDocument)_host).Tooltip = args.Text;
					_host.IsDirty = true;
				}
			};
			// A new Guid is used as this item's key, so it is different on every menu instance.
			PrismContextMenuItem formatting = new PrismContextMenuItem("Manage Data Formatting...", "Add/Remove/Edit data formatting settings.", Guid.NewGuid().ToString());
			formatting.IsFirstInGroup = true;
			formatting.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage(EditFormatting.ItemImageUri);
			formatting.ExecutionCallback = (o, e) =>
			{
				EditFormatting command = new EditFormatting(_host.GetEnvironment(), doc, doc);
				command.Execute();
			};
			// The order of these additions is the order shown in the settings group.
			SettingsGroup.Items.Add(_lockItem);
			SettingsGroup.Items.Add(_showHeaderItem);
			SettingsGroup.Items.Add(formatting);
			SettingsGroup.Items.Add(_rename);
			SettingsGroup.Items.Add(_editToltip);
			SettingsGroup.Items.Add(_preferences);
		}
		private void UpdatePreferencesItems()
		{
			if (_preferences == null) return;
			MembersListDocument doc = (MembersListDocument)_host;
			// Syncs the check marks with the document each time the menu updates, because the item
			// callbacks do not uncheck sibling items.
			_singleSelection.Checked = !doc.SelectionPanel.IsMultiSelection;
			_multiSelection.Checked = doc.SelectionPanel.IsMultiSelection;
			_autoSelectTotal.Checked = doc.SelectionPanel.AutoSelectionMode == LanveRel.IntelliAppServices.Data.SelectionMode.All;
			_autoSelectFirst.Checked = doc.SelectionPanel.AutoSelectionMode == LanveRel.IntelliAppServices.Data.SelectionMode.FirstMember;
			_autoSelectLast.Checked = doc.SelectionPanel.AutoSelectionMode == LanveRel.IntelliAppServices.Data.SelectionMode.LastMember;
			_autoSelectNone.Checked = doc.SelectionPanel.AutoSelectionMode == LanveRel.IntelliAppServices.Data.SelectionMode.None;
			_showTotal.Checked = doc.QueryBuilder.IsShowingSets;
			_searchType.UpdateItems(doc.SearchType);
		}
		public override void UpdateItems()
		{
			base.UpdateItems();
			UpdteMetadataItems();
			MembersListDocument doc = (MembersListDocument)_host;
			// Clear Selection is enabled only when a query result exists and is not empty.
			_resetSelection.Enabled = doc.Data.QueryResult != null && doc.Data.QueryResult.IsEmpty == false;
			// The "General Behavior" label and the auto-update item are inserted once; the
			// Contains check stops repeat updates from inserting them again.
			if (_scopeItem != null && _isAutoUpdatingItem != null && !_scopeItem.Items.Contains(_isAutoUpdatingItem))
			{
				_scopeItem.Items.Insert(0, new PrismLabelItem("General Behavior"));
				_scopeItem.Items.Insert(1, _isAutoUpdatingItem);
			}
			UpdatePreferencesItems();
		}
		private void HandleSearchTypeChanged(TextSearchType t)
		{
			((MembersListDocument)_host).SearchType = t;
		}
	}
}

/*
 * Builds and refreshes the right-click menu for a members combo box document. The constructor
 * picks the name of the data group, then adds the data items and, unless the host is read-only,
 * the authoring items and the settings group. Every UpdateItems call re-reads the host, sets
 * checked, enabled and visible states, and builds or reloads the repository append and remove
 * groups from the current selection's member slicer. Most item callbacks do no work of their own:
 * they create or look up a context command on the host, set its State and run it, or write a host
 * property directly.
 */
using System;
using System.Linq;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;


using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Tools.MetadataMenu;

using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.RenameView;

using LanveRel.InformationSharing.Tools.MetadataMenu.Members;


using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager.Dimensions;
using System.Windows.Forms;
using LanveRel.InformationSharing.Common;
using LanveRel.Visualization;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Menu attached to a MembersComboBoxDocument, and the casts of _host to that type assume it.
    /// </summary>
    public class MembersComboMenu : ElementMenu
    {
        /// <summary>
        /// Group that holds the data items: GroupName_Data for editable hosts, otherwise the set
        /// caption or the host title.
        /// </summary>
        private string _dataGroupName;

        private GroupToRepositoryItem _groupToRepository;
        /// <summary>
        /// Both repository groups stay null until an UpdateItems call finds a valid selection, and
        /// are reused after that.
        /// </summary>
        private RemoveFromRepositoryGroup _removeFromRepGroup;
        private AppendToRepositoryGroup _appendToRepGroup;

        private PrismContextMenuItem _rename;
        private PrismContextMenuItem _resetSelection;
        private PrismContextMenuItem _invertSelection;
        private PrismContextMenuItem _editToltip;

        private TextSearchTypesMenu _searchType;
        private PrismContextMenuItem _preferences;
        private PrismContextMenuItem _showTotal;
        private PrismContextMenuItem _showDropDownArea;
        private PrismContextMenuItem _singleSelection;
        private PrismContextMenuItem _multiSelection;
        private PrismContextMenuItem _autoSelectFirstMember;
        private PrismContextMenuItem _autoSelectLastMember;
        private PrismContextMenuItem _autoSelectDisabled;
        private PrismContextMenuItem _switchToDatePicker;
        private PrismContextMenuItem _switchToDateRangePicker;
        private PrismLabelItem _switchToTitle;

        public MembersComboMenu( MembersComboBoxDocument host ) : base(host, ElementMenuGroups.None)
        {
            _dataGroupName = GroupName_Data;

            // A read-only host labels the data group with its set's caption, or with its title
            // when there is no set.
            if (host.ReadOnly)
            {
                if (host.Set != null)
                {
                    _dataGroupName = host.Set.Caption;
                }
                else
                {
                    _dataGroupName = host.Title;
                }
            }

            // AddCommonItems must run first: AddAuthorItems inserts at index 1 of the data group,
            // which needs the common items already there.
            AddCommonItems();
            AddAuthorItems();
        }

        /// <summary>
        /// Refreshes the repository groups from the first tuple of the host's current value; an
        /// empty or measures host returns at once and leaves both groups as they were.
        /// </summary>
        private void UpdteMetadataItems()
        {
            MembersComboBoxDocument host = _host as MembersComboBoxDocument;

            if (host.IsEmpty)
            {
                return;
            }
            if (host.IsMeasures)
            {
                return;
            }

            LanveRel.IntelliAppServices.Parameters.IntelliValue value = host.CurrentValue;
            

            bool setToNull = false;
            Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer memberSlicer = null;

            // A missing value, a null tuple or an empty tuple means there is nothing to offer, and
            // only element 0's Members is used.
            if( value == null || value.ValueAsTuple == null || value.ValueAsTuple.IsEmpty )
            {
                setToNull = true;
            }
            else
            {
                memberSlicer = value.ValueAsTuple[0].Members;
            }
            
            // A selected total or an invalid slicer is handled like an empty selection.
            if( memberSlicer == null  || host.IsTotalSelected || !memberSlicer.IsValid)
            {
                setToNull = true;
            }


            // The groups are hidden rather than removed, so a later call can reload the same
            // objects.
            if (setToNull)
            {
                if (_removeFromRepGroup != null)
                {
                    _removeFromRepGroup.Visible = false;
                }
                if (_appendToRepGroup != null)
                {
                    _appendToRepGroup.Visible = false;
                }
                return;
            }
            VirtualGroup group = GetGroup(_dataGroupName);

            // On first use the group is built from the slicer and added at the end of the data
            // group, since inserting at Items.Count appends.
            if (_appendToRepGroup == null)
            {
                _appendToRepGroup = new AppendToRepositoryGroup(host.GetEnvironment(), memberSlicer);
                _appendToRepGroup.IsFirstInGroup = true;
                group.Items.Insert(group.Items.Count, _appendToRepGroup);
            }
            else
            {
                _appendToRepGroup.LoadMembers(memberSlicer);
            }

            // Shown only when loading the slicer produced at least one item.
            _appendToRepGroup.Visible = !_appendToRepGroup.Items.IsEmpty;
            
            if (_removeFromRepGroup == null)
            {
                _removeFromRepGroup = new RemoveFromRepositoryGroup(host.GetEnvironment(), memberSlicer);
                group.Items.Insert(group.Items.Count, _removeFromRepGroup);
            }
            else
            {
                _removeFromRepGroup.LoadMembers(memberSlicer);
            }

            _removeFromRepGroup.Visible = !_removeFromRepGroup.Items.IsEmpty;
        }

        /// <summary>
        /// Adds four items to the data group in this order: Find Members, Copy Selected Text, Clear
        /// Selection and Invert Selection. The first two are bound to existing host commands; the
        /// last two call host methods directly.
        /// </summary>
        private void AddCommonItems()
        {
            _resetSelection = new PrismContextMenuItem("Clear Selection");
            _resetSelection.ExecutionCallback = delegate(object s, EventArgs e)
            {
                (_host as MembersComboBoxDocument).ClearSelection(SelectionChangedSources.Undefined, true, true, true);
                return;

            };
            // Clear Selection, the third item, is flagged first in its group.
            _resetSelection.IsFirstInGroup = true;

            _invertSelection = new PrismContextMenuItem("Invert Selection");
            _invertSelection.ExecutionCallback = delegate(object s, EventArgs e)
            {
                (_host as MembersComboBoxDocument).InvertSelection();
                return;

            };

            AddToGroup(_dataGroupName, new CommandMenuItem("Find Members...", _host.ContextCommands["Combo_ShowQuickFind"]));
            AddToGroup(_dataGroupName, new CommandMenuItem("Copy Selected Text", _host.ContextCommands["Widget_CopySelectionText"]));
            AddToGroup(_dataGroupName, _resetSelection);
            AddToGroup(_dataGroupName, _invertSelection);
        }
        

        /// <summary>
        /// Builds the author-only items: the Data Browser entry, the scope item, the More Settings
        /// submenu with its labeled sections, and the settings group. A read-only host gets none of
        /// these, and the fields they use stay null.
        /// </summary>
        private void AddAuthorItems()
        {
            if (_host.ReadOnly)
            {
                return;
            }

            CommandMenuItem editDataItem = new CommandMenuItem("Data Browser...", _host.ContextCommands["EditWidgetData"]);
            editDataItem.GetFromToolbarsManager = false;
            editDataItem.RefreshFromCommand = false;
            // Index 1 places Data Browser between Find Members and Copy Selected Text.
            GetGroup(_dataGroupName).Items.Insert(1, editDataItem);

            // Builds the base-class scope item, which UpdateItems later extends with the
            // auto-updating entry.
            UpdateScopeItem();

            _preferences = new PrismContextMenuItem("More Settings", "MoreSettings");
            _preferences.IsFirstInGroup = true;

            _preferences.Items.Add(new PrismLabelItem("Selection Type"));

            _singleSelection = new PrismContextMenuItem("Single Selection");
            _singleSelection.IsStateControl = true;
            // Always sends State = true. The checkmark is recomputed from host.ComboType in
            // UpdateItems, so the single and multi items behave as a pair in which only the
            // current type is checked.
            _singleSelection.ExecutionCallback = delegate(object o, EventArgs e)
            {
                UpdateComboToSingleSelectionCommand c = (UpdateComboToSingleSelectionCommand)_host.CreateContextCommand("UpdateComboToSingleSelection");
                c.State = true;
                c.Execute();
            };
            _preferences.Items.Add(_singleSelection);

            _multiSelection = new PrismContextMenuItem("Multi Selection");
            _multiSelection.IsStateControl = true;
            _multiSelection.ExecutionCallback = delegate(object o, EventArgs e)
            {
                UpdateComboToMultiSelectionCommand c = (UpdateComboToMultiSelectionCommand)_host.CreateContextCommand("UpdateComboToMultiSelection");
                c.State = true;
                c.Execute();
            };
            _preferences.Items.Add(_multiSelection);

            _preferences.Items.Add(new PrismLabelItem("Automatically Select"));

            _autoSelectFirstMember = new PrismContextMenuItem("First Member");
            _autoSelectFirstMember.IsStateControl = true;
            _autoSelectFirstMember.ExecutionCallback = delegate(object o, EventArgs e)
            {
                // Like the selection items, the auto-select commands are always run with State =
                // true, and their checks are recomputed from host.AutoselectionType.
                AutoSelectFirstMemberCommand c = (AutoSelectFirstMemberCommand)_host.CreateContextCommand("Combo_AutoSelectFirstMember");
                c.State = true;
                c.Execute();
            };
            _preferences.Items.Add(_autoSelectFirstMember);


            _autoSelectLastMember = new PrismContextMenuItem("Last Member");
            _autoSelectLastMember.IsStateControl = true;
            _autoSelectLastMember.ExecutionCallback = delegate(object o, EventArgs e)
            {
                AutoSelectLastMemberCommand c = (AutoSelectLastMemberCommand)_host.CreateContextCommand("Combo_AutoSelectLastMember");
                c.State = true;
                c.Execute();
            };
            _preferences.Items.Add(_autoSelectLastMember);

            _autoSelectDisabled = new PrismContextMenuItem("Disable auto-selection");
            _autoSelectDisabled.IsStateControl = true;
            // Turns auto-selection off by clearing the state of both auto-select commands and
            // setting the host's type to None, without running either command.
            _autoSelectDisabled.ExecutionCallback = delegate(object o, EventArgs e)
            {
                (_host.ContextCommands["Combo_AutoSelectFirstMember"] as IStateCommand).State = false;
                (_host.ContextCommands["Combo_AutoSelectLastMember"] as IStateCommand).State = false;
                (_host as MembersComboBoxDocument).UpdateAutoSelectionType( AutoSelectionType.None, false);
            };
            _preferences.Items.Add(_autoSelectDisabled);

            _preferences.Items.Add(new PrismLabelItem("Misc Settings"));

            _showTotal = new PrismContextMenuItem("Show Total");
            _showTotal.IsStateControl = true;
            // Unlike the selection items, this passes the item's current Checked value to the
            // command instead of a fixed true.
            _showTotal.ExecutionCallback = delegate(object o, EventArgs e)
            {
                ShowTotalCommand c = (ShowTotalCommand)_host.CreateContextCommand("Combo_ShowTotal");
                c.State = _showTotal.Checked;
                c.Execute();
            };
            _preferences.Items.Add(_showTotal);

            _showDropDownArea = new PrismContextMenuItem("Show Drop-Down Area");
            _showDropDownArea.IsStateControl = true;
            _showDropDownArea.ExecutionCallback = delegate(object o, EventArgs e)
            {
                ShowDropDownArrowCommand c = (ShowDropDownArrowCommand)_host.CreateContextCommand("Combo_ShowDropDownArrow");
                c.State = _showDropDownArea.Checked;
                c.Execute();
            };
            _preferences.Items.Add(_showDropDownArea);

            // Changes to the search type go to HandleSearchTypeChanged, which writes them to the
            // host.
            _searchType = new TextSearchTypesMenu(HandleSearchTypeChanged);
            _searchType.IsFirstInGroup = true; ;
            _preferences.Items.Add(_searchType);

            // The label and both picker items are hidden unless the set is a time dimension;
            // UpdateItems decides this.
            _switchToTitle = new PrismLabelItem("Change Picker To");
            _preferences.Items.Add(_switchToTitle);
            _switchToDatePicker = new PrismContextMenuItem("Date Picker");
            _switchToDatePicker.ExecutionCallback = delegate(object o, EventArgs e)
            {
                _host.CreateContextCommand("Combo_SwitchToDatetime").Execute();
            };
            _preferences.Items.Add(_switchToDatePicker);
            _switchToDateRangePicker = new PrismContextMenuItem("Date Range Picker");
            _switchToDateRangePicker.ExecutionCallback = delegate(object o, EventArgs e)
            {
                _host.CreateContextCommand("Combo_SwitchToDatetimeRange").Execute();
            };
            _preferences.Items.Add(_switchToDateRangePicker);

            // The settings group has to exist before items are added to SettingsGroup below.
            AddGroup(GroupName_Settings);
            
            _rename = new PrismContextMenuItem("Rename...", "RenameWidget");
            _rename.IsFirstInGroup = true;
            _rename.ExecutionCallback = delegate(object o, EventArgs e)
            {
                RenameViewArgs args = new RenameViewArgs(_host.Title, "Change widget title", "Rename Widget", null);

                // The modal receives the args in an object array. On OK, ReturnValues is read as
                // an object array whose element 0 is the new title string.
                PrismDialogResultArgs result = _host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(RenameView), new object[] { args });

                if (result.DialogResult == DialogResult.OK)
                {
                    Prism.Runtime.AES.Commands.RenameDocumentCommand command = (Prism.Runtime.AES.Commands.RenameDocumentCommand)_host.CreateContextCommand("Document_Rename");
                    command.Execute((string)((object[])result.ReturnValues)[0]);
                }
            };

            // Tooltip editor; the dialog writes the edited text back into the same args object,
            // which is read after OK.
            _editToltip = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
            _editToltip.GetFromToolbarsManager = false;
            _editToltip.IsFirstInGroup = false;
            _editToltip.ExecutionCallback = delegate(object sender, EventArgs e)
            {
                MarkupEditorView.Args args = new MarkupEditorView.Args();

                args.Text = ((MembersComboBoxDocument)_host).Tooltip;
                args.FormCaption = "Set Tooltip Text";
                args.FormSubCaption = "the tooltip will be displayed over the [i] item";
                PrismDialogResultArgs result = _host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(MarkupEditorView), new object[]{ args });

                if (result.DialogResult == DialogResult.OK)
                {
                    ((MembersComboBoxDocument)_host).Tooltip = args.Text;
                    // The tooltip is set directly rather than through a command, so the document
                    // is marked dirty here.
                    _host.IsDirty = true;
                }
            };

            // Settings group order: the base class's lock and show-header items, then Rename, Edit
            // Tooltip Text and More Settings.
            SettingsGroup.Items.Add(_lockItem);
            SettingsGroup.Items.Add(_showHeaderItem);
            SettingsGroup.Items.Add(_rename);
            SettingsGroup.Items.Add(_editToltip);
            SettingsGroup.Items.Add(_preferences);
        }

        /// <summary>
        /// Runs the base refresh first, then the repository groups, then the state of this menu's
        /// own items from the host.
        /// </summary>
        public override void UpdateItems()
        {
            base.UpdateItems();
            UpdteMetadataItems();

            MembersComboBoxDocument host = (MembersComboBoxDocument)_host;

            // Both selection items are enabled only when the set exists, has members, and its
            // "Members Of The Same Dimension" parameter is assigned; otherwise both are disabled
            // together.
            _resetSelection.Enabled = _invertSelection.Enabled = host.Set != null && host.Set.HasMembers && host.Set.Members.Parameters["Members Of The Same Dimension"].IsAssigned;

            // The Contains check makes this a one-time insertion. The first call adds the label at
            // index 0 and the auto-updating item at index 1; later calls find the item already
            // present and skip.
            if (_scopeItem != null && _isAutoUpdatingItem != null && !_scopeItem.Items.Contains(_isAutoUpdatingItem))
            {
                _scopeItem.Items.Insert(0, new PrismLabelItem("General Behavior"));
                _scopeItem.Items.Insert(1, _isAutoUpdatingItem);
            }

            // The items below exist only for editable hosts; on a read-only host they were never
            // created and would be null.
            if (!host.ReadOnly)
            {
                _searchType.UpdateItems(host.SearchType);
                _showTotal.Checked = host.ShowTotal;
                _showDropDownArea.Checked = host.IsDropdownArrowVisible;
                _singleSelection.Checked = host.ComboType == ComboType.SingleSelection;
                _multiSelection.Checked = host.ComboType == ComboType.MultiSelection;
                _autoSelectFirstMember.Checked = host.AutoselectionType == AutoSelectionType.FirstMember;
                _autoSelectLastMember.Checked = host.AutoselectionType == AutoSelectionType.LastMember;
                _autoSelectDisabled.Checked = host.AutoselectionType == AutoSelectionType.None;
                // The chained assignment gives the label and both picker items the same
                // visibility, true only for a time-dimension set.
                _switchToDateRangePicker.Visible = _switchToDatePicker.Visible = _switchToTitle.Visible = host.Set != null && DimensionSettings.IsTimeDimension(host.Set.Dimensionality);
           }
        }

        /// <summary>
        /// Callback passed to TextSearchTypesMenu; it stores the chosen type on the host.
        /// </summary>
        private void HandleSearchTypeChanged(TextSearchType t)
        {
            (_host as MembersComboBoxDocument).SearchType = t;
        }
    }
}

/*
 * Extends the table context menu of a grid document with action, data and settings items, and adds
 * them only when the document is not read-only. Most items are bound to commands by key and
 * refreshed from them. Others run callbacks that open the data hierarchy view, run the formatting
 * editor or apply fixed column widths. The Export to Excel submenu reads and writes an option
 * bitmask on the document's ExportWidgetsToExcel command, and its export item runs a new command
 * created with that mask. UpdateItems runs after the base update, shows or hides data-dependent
 * items and copies the current column widths into the text boxes.
 */
using System;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.UICommands;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Views;
using Prism.Runtime.Common;
using LanveRel.GridServices;
using LanveRel.Visualization.SIGrid;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class GridMenu : TableMenu
    {
        /// <summary>
        /// Each export item key is its caption followed by EXPORT_COMMAND_KEY, so "Merged" becomes
        /// "MergedExportWidgetsToExcel". ExportToExcelMenuItemExecuted tells the items apart by
        /// these keys.
        /// </summary>
        const string EXPORT_ITEM = "Export";
        const string MERGED_ITEM = "Merged";
        const string GROUPED_ITEM = "Grouped";
        const string ALL_CELLS_ITEM = "All Cells";

        const string FORMATING_ITEM = "Formating";

        const string EXPORT_COMMAND_KEY = "ExportWidgetsToExcel";

        /// <summary>
        /// These single-bit flags are combined in the export command's EnumValue. The choices 2, 4
        /// and 8 exclude each other, while 16 is kept alongside whichever one is chosen.
        /// </summary>
        const int MERGE_OPTION = 2;
        const int GROUPED_OPTION = 4;
        const int ALLCELLS_OPTION = 8;
        const int FORMATING_OPTION = 16;

        /// <summary>
        /// The constructor assigns these fields only in its non-read-only branch and leaves them
        /// null otherwise, so UpdateItems checks ReadOnly before using them.
        /// </summary>
        PrismContextMenuItem _copyData;
        PrismContextMenuItem _switchAxes;

        PrismContextMenuItem _attachChart;
        PrismContextMenuItem _editHierarchies;
        PrismContextMenuItem _saveToRepository;

        // Added for column widths
        PrismTextboxItem _leftColumnsWidth, _rightColumnsWidth;
        PrismContextMenuItem _applyColumnChanges;

        public GridMenu(GridDocument host)
            : base(host)
        {
            // A read-only document gets only the items of the base table menu.
            if (!host.ReadOnly)
            {
                VirtualGroup actionGroup = this.InsertGroup(2, "Actions");

                PrismContextMenuItem dataEditor = new PrismContextMenuItem(
                    "Show the Data Browser...",
                    "EditWidgetData");
                dataEditor.GetFromToolbarsManager = true;
                dataEditor.RefreshFromCommand = true;

                // Each insert uses the next index, so these action items follow each other in the
                // order they are created.
                actionGroup.Items.Insert(1, dataEditor);

                _attachChart = new PrismContextMenuItem("Create Linked Chart", "CreateGridChart");
                _attachChart.GetFromToolbarsManager = true;
                _attachChart.RefreshFromCommand = true;
                actionGroup.Items.Insert(2, _attachChart);

                _copyData = new PrismContextMenuItem("Copy Data-Behind", "Widget_CopyDataToClipboard");
                _copyData.GetFromToolbarsManager = true;
                _copyData.RefreshFromCommand = true;
                actionGroup.Items.Insert(3, _copyData);

                PrismContextMenuItem copyVisual = new PrismContextMenuItem("Copy as Image", "Widget_CopyVisualToClipboard");
                copyVisual.GetFromToolbarsManager = true;
                copyVisual.RefreshFromCommand = true;
                actionGroup.Items.Insert(4, copyVisual);

                // This item is bound directly to the document's context command instead of being
                // looked up by a command key.
                _saveToRepository =
                    new CommandMenuItem("Save to Repository", "Saves the Pivot to Repository.", host.ContextCommands["Sheet_SaveWidgetToRepisitory"]);
                _saveToRepository.Image = ResourceExtractor.GetImage("save_to_repository.png");
                actionGroup.Items.Insert(5, _saveToRepository);

                // The submenu reads the export command's EnumValue once, here, to set its first
                // check marks.
                var exportToExcelItem = AddExportToExcelItems();
                exportToExcelItem.GetFromToolbarsManager = true;
                exportToExcelItem.RefreshFromCommand = true;
                actionGroup.Items.Insert(6, exportToExcelItem);

                _switchAxes = new PrismContextMenuItem("Switch Axes", "SwitchAxes");
                _switchAxes.GetFromToolbarsManager = true;
                _switchAxes.RefreshFromCommand = true;
                this.DataGroup.Items.Insert(1, _switchAxes);

                _editHierarchies = new PrismContextMenuItem("Edit Data Hierarchies...", "EditHierarchies");
                _editHierarchies.Tooltip = "Open the Data Hierarchies editor.";
                _editHierarchies.GetFromToolbarsManager = false;
                _editHierarchies.ExecutionCallback =
                    delegate
                    {
                        host.GetEnvironment().FrameManager.ShowFloatingView(typeof(DataHierarchyView), null, new DataHierarchyViewModel(host));
                    };

                // It is also inserted at index 1, so it lands above Switch Axes.
                this.DataGroup.Items.Insert(1, _editHierarchies);

                // Starts a new visual group at the scope item when the base menu has created one.
                if (_scopeItem != null)
                {
                    _scopeItem.IsFirstInGroup = true;
                }

                // A new GUID serves as the key, which gives this item a unique key with no command
                // bound to it; its action comes from the callback below.
                PrismContextMenuItem editFormating =
                    new PrismContextMenuItem("Manage Data Formatting...", "Add/Remove/Edit data formatting settings.", Guid.NewGuid().ToString());
                editFormating.IsFirstInGroup = true;
                editFormating.Image = ResourceExtractor.GetImage(EditFormatting.ItemImageUri);
              
                // Each click creates and runs a new EditFormatting for this document.
                editFormating.ExecutionCallback =
                    delegate
                    {
                        EditFormatting newFormat =
                            new EditFormatting(_host.GetEnvironment(), (IWidgetV2)host);
                        newFormat.Execute();
                    };

                this.SettingsGroup.Items.Add(editFormating);
                
                #region Override table columns width 
                // A submenu holding a label, two width text boxes and an Apply item. The text
                // boxes do not collapse the menu on click, so values can be typed into them.
                PrismContextMenuItem colMenuLabel = new PrismContextMenuItem("Fixed Column Width");
                colMenuLabel.IsFirstInGroup = true;
                _rightColumnsWidth = new PrismTextboxItem("Right Column Group Width");
                _rightColumnsWidth.AutoCollapsOnClick = false;
                _leftColumnsWidth = new PrismTextboxItem("Left Column Group Width");
                _leftColumnsWidth.AutoCollapsOnClick = false;
                _applyColumnChanges = new PrismContextMenuItem("Apply");
                _applyColumnChanges.IsFirstInGroup = true;
                _applyColumnChanges.ExecutionCallback = ApplyColumnChanges;

                colMenuLabel.Items.Add((PrismContextMenuItem)new PrismLabelItem("<b>Select fixed column width values</b>. ('-1' to disable)"));
                colMenuLabel.Items.Add(_leftColumnsWidth);
                colMenuLabel.Items.Add(_rightColumnsWidth);
                colMenuLabel.Items.Add(_applyColumnChanges);

                this.SettingsGroup.Items.Add(colMenuLabel);
                #endregion
                }
        }

        private void OnNewFormatPivotMenuExecuted(object sender, EventArgs e)
        {
            ((_host as GridDocument).MembersDocument as ContextDocument).CreateContextCommand("FormatCells").Execute();
        }

        /// <summary>
        /// Parses both text boxes into the document's fixed column widths and uses -1 for any text
        /// that is not an integer: "120" gives 120, while "" or "12px" give -1. The view then
        /// recalculates row and column sizes and clears its cache so the grid redraws with the new
        /// widths.
        /// </summary>
        private void ApplyColumnChanges(object s, EventArgs e)
        {
            int leftColumnsWidth;
            // If no values then will use '-1' wich indicates NO fixed column width
            if (!int.TryParse(_leftColumnsWidth.Text, out leftColumnsWidth))
            {
                leftColumnsWidth = -1;
            }
            ((GridDocument)_host).LeftColumnsWidth = leftColumnsWidth;
            int rightColumnsWidth;
            if (!int.TryParse(_rightColumnsWidth.Text, out rightColumnsWidth))
            {
                rightColumnsWidth = -1;
            }
            ((GridDocument)_host).RightColumnsWidth = rightColumnsWidth;

            (_host.View as GridView).UpdateRowAndColumnSizeAfterExecutionFinished();
            (_host.View as GridView).InvalidateAllCache();
        }

        /// <summary>
        /// Runs the base update first, then hides the data items when the document has no data
        /// source document. The width text boxes are overwritten with the document's stored values,
        /// so any typing not yet applied is replaced on each update.
        /// </summary>
        public override void UpdateItems()
        {
            base.UpdateItems();
            if (!_host.ReadOnly)
            {
                var dsDoc = (_host as GridDocument).DataSourceDocument;
                _attachChart.Visible = dsDoc != null;
                _copyData.Visible = dsDoc != null;
                _switchAxes.Visible = dsDoc != null;
                _copyData.Visible = dsDoc != null;
                // Hierarchy editing is also hidden for OLAP data sources.
                _editHierarchies.Visible = dsDoc != null && !ProvidersService.ISOlapProvider(dsDoc.DataSource);
                _saveToRepository.Visible = dsDoc != null;
                if (_rightColumnsWidth != null)
                    _rightColumnsWidth.Text = ((GridDocument)_host).RightColumnsWidth.ToString();
                if (_leftColumnsWidth != null)
                    _leftColumnsWidth.Text = ((GridDocument)_host).LeftColumnsWidth.ToString();
            }
        }
        /// <summary>
        /// Builds the Export to Excel submenu: one export action and three checkable options. Each
        /// option's Tag holds its flag, and its check mark comes from that bit of the command's
        /// EnumValue. With EnumValue 6, Merged (6 &amp; 2) and Grouped (6 &amp; 4) are checked and
        /// All Cells (6 &amp; 8 = 0) is not.
        /// </summary>
        private PrismContextMenuItem AddExportToExcelItems()
        {
            PrismContextMenuItem menu = new PrismContextMenuItem("Export to Excel", "ExcelExportWidgets");
            menu.Enabled = true;

            // The document must provide an ExportWidgetsToExcel command of this type, because its
            // EnumValue is read below.
            ExportWidgetsToExcelCommand command =
                (_host as GridDocument).ContextCommands["ExportWidgetsToExcel"] as ExportWidgetsToExcelCommand;

            // Clears any existing items, or creates a fresh item collection with a unique key.
            if (menu.HasItems)
            {
                menu.Items.Clear();
            }
            else
            {
                menu.Items = new PrismCustomContextMenuItems("ExportWidgetToExcel", Guid.NewGuid().ToString());
            }

            PrismContextMenuItem export = new PrismContextMenuItem(
                EXPORT_ITEM, EXPORT_ITEM + EXPORT_COMMAND_KEY, ExportToExcelMenuItemExecuted);

            PrismContextMenuItem merged = new PrismContextMenuItem(
                MERGED_ITEM, MERGED_ITEM + EXPORT_COMMAND_KEY, ExportToExcelMenuItemExecuted);
            PrismContextMenuItem grouped = new PrismContextMenuItem(
                GROUPED_ITEM, GROUPED_ITEM + EXPORT_COMMAND_KEY, ExportToExcelMenuItemExecuted);

            PrismContextMenuItem all_cells = new PrismContextMenuItem(
                ALL_CELLS_ITEM, ALL_CELLS_ITEM + EXPORT_COMMAND_KEY, ExportToExcelMenuItemExecuted);
            PrismContextMenuItem formating = null;

            merged.IsFirstInGroup = true;
            merged.AutoCollapsOnClick = false;
            merged.Checked = (command.EnumValue & MERGE_OPTION) > 0;
            merged.IsStateControl = true;
            merged.Tag = MERGE_OPTION;

            grouped.AutoCollapsOnClick = false;
            grouped.IsFirstInGroup = false;
            grouped.Checked = (command.EnumValue & GROUPED_OPTION) > 0;
            grouped.IsStateControl = true;
            grouped.Tag = GROUPED_OPTION;

            all_cells.AutoCollapsOnClick = false;
            all_cells.IsFirstInGroup = false;
            all_cells.Checked = (command.EnumValue & ALLCELLS_OPTION) > 0;
            all_cells.IsStateControl = true;
            all_cells.Tag = ALLCELLS_OPTION;

            if (formating != null)
            {
                formating.AutoCollapsOnClick = false;
                formating.IsFirstInGroup = true;
                formating.Checked = (command.EnumValue & FORMATING_OPTION) > 0;
                formating.IsStateControl = true;
                formating.Tag = FORMATING_OPTION;
            }

            // The export action comes first, then the three options in flag order.
            menu.Items.Add(export);

            menu.Items.Add(merged); // there will be three new enum menu items
            menu.Items.Add(grouped);
            menu.Items.Add(all_cells);
            if (formating != null)
            {
                menu.Items.Add(formating);
            }

            return menu;
        }

        /// <summary>
        /// Handles clicks on every item of the export submenu. The export item runs a new command
        /// carrying the current mask. Any other item rewrites the mask on the stored command and
        /// refreshes its UI so the check marks follow.
        /// </summary>
        protected void ExportToExcelMenuItemExecuted(object sender, EventArgs e)
        {
            if (sender is PrismContextMenuItem)
            {
                PrismContextMenuItem contextMenu = sender as PrismContextMenuItem;
                GridDocument host = _host as GridDocument;
                ExportWidgetsToExcelCommand command =
                    host.ContextCommands["ExportWidgetsToExcel"] as ExportWidgetsToExcelCommand;

                // Export copies the mask from the stored command into a freshly created command
                // with undo turned off. It returns before any mask change or UI refresh.
                if (contextMenu.Key.Equals(EXPORT_ITEM + EXPORT_COMMAND_KEY))
                {
                    ExportWidgetsToExcelCommand execCommand = host.CreateContextCommand("ExportWidgetsToExcel") as ExportWidgetsToExcelCommand;
                    execCommand.EnumValue = command.EnumValue;
                    execCommand.SupportUndo = false;

                    execCommand.Execute();
                    return;
                }

                // While bit 16 is set, picking an option keeps it, so with EnumValue 18 (2 | 16) a
                // click on Grouped gives 20 (4 | 16). The formatting key clears bit 16 and leaves
                // the other bits alone.
                if ((command.EnumValue & FORMATING_OPTION) > 0)
                {
                    if (contextMenu.Key.Equals(FORMATING_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue &= ~FORMATING_OPTION;
                    }
                    else if (contextMenu.Key.Equals(MERGED_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue =
                            MERGE_OPTION |
                            FORMATING_OPTION;
                    }
                    else if (contextMenu.Key.Equals(GROUPED_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue = GROUPED_OPTION | FORMATING_OPTION;
                    }
                    else if (contextMenu.Key.Equals(ALL_CELLS_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue = ALLCELLS_OPTION | FORMATING_OPTION;
                    }
                }
                else
                {
                    // Without bit 16, an option replaces the whole mask, so with EnumValue 4 a
                    // click on Merged gives 2. The formatting key adds bit 16 to the current mask.
                    if (contextMenu.Key.Equals(FORMATING_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue |= FORMATING_OPTION;
                    }
                    else if (contextMenu.Key.Equals(MERGED_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue = MERGE_OPTION;
                    }
                    else if (contextMenu.Key.Equals(GROUPED_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue = GROUPED_OPTION;
                    }
                    else if (contextMenu.Key.Equals(ALL_CELLS_ITEM + EXPORT_COMMAND_KEY))
                    {
                        command.EnumValue = ALLCELLS_OPTION;
                    }
                }
                // Runs for every option click, including a click on the option already chosen,
                // which leaves the mask unchanged.
                command.RefreshUI();
            }
        }
    }
}

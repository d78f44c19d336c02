/*
 * Builds the right-click menu of a chart element on top of ElementMenu's Settings and Data groups,
 * and keeps its items in step with the chart whenever the menu is refreshed. The constructor
 * creates items only for a writable host chart. Some items are given command names, while others
 * open dialogs or change the chart through callbacks, and they are inserted at fixed positions
 * into the Settings and Data groups and a new Actions group. UpdateItems then shows or hides these
 * items depending on whether the chart has a data source, whether it is the parent of its linked
 * grid, and whether the grid's data holds a time dimension. UpdateScopeItem rebuilds the scope
 * item of the Data group from the IntelliApp that is the widget's root.
 */
using System;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class ChartMenu: ElementMenu
    {
        /// <summary>
        /// Items kept as fields so UpdateItems can later change their visibility, check state or
        /// tag; items that need no later change stay constructor locals.
        /// </summary>
        PrismContextMenuItem _copyData;
        PrismContextMenuItem _switchAxes;
        PrismContextMenuItem _editHierarchies;
        PrismContextMenuItem _saveToRepository;
        PrismContextMenuItem _changeOrdering;
        PrismContextMenuItem _showTooltips;
        PrismContextMenuItem _dateTimeFormatting;
        PrismContextMenuItem _editPageSettings;

        /// <summary>
        /// The base class is asked for the Settings and Data groups, which this constructor then
        /// extends.
        /// </summary>
        public ChartMenu(ChartDocument host) :
            base(host, ElementMenuGroups.Settings | ElementMenuGroups.Data)
        {
            // On a read-only chart no item fields are created, so they stay null afterwards;
            // UpdateItems returns early when they are missing.
            if (!host.ReadOnly)
            {
                // A state item whose check mark is copied to the host's tooltip flag on execution;
                // UpdateItems copies the flag back, so the two stay in step.
                _showTooltips = new PrismContextMenuItem(
                    "Show Tooltips", Guid.NewGuid().ToString());
                _showTooltips.IsStateControl = true;
                _showTooltips.ExecutionCallback += (o, e) =>
                {
                    host.IsShowingTooltip = _showTooltips.Checked;
                };

                _changeOrdering = new PrismContextMenuItem(
                    "Change Series Ordering",
                    "ChangeSeriesOrdering");
                _changeOrdering.GetFromToolbarsManager = true;
                _changeOrdering.RefreshFromCommand = true;
                _changeOrdering.IsFirstInGroup = true;

                _switchAxes = new PrismContextMenuItem(
                    "Switch Axes",
                    "FlipRowsAndColumns");
                _switchAxes.GetFromToolbarsManager = true;
                _switchAxes.RefreshFromCommand = true;

                _editHierarchies = new PrismContextMenuItem(
                    "Edit Data Hierarchies...",
                    "EditHierarchies");
                _editHierarchies.Tooltip = "Open the Data Hierarchies editor.";
                _editHierarchies.GetFromToolbarsManager = false;
                
                // Opens the data hierarchy editor as a floating view whose model is built on this
                // chart.
                _editHierarchies.ExecutionCallback = (sender, e) =>
                {
                    host.GetEnvironment().FrameManager.ShowFloatingView(
                        typeof(Views.DataHierarchyView), null, new Views.DataHierarchyViewModel(host));
                };

                _dateTimeFormatting = new PrismContextMenuItem(
                    "Date-time formatting");
                // The dimension to format comes from the item's Tag, which UpdateItems sets to the
                // time dimension with the most levels. The dialog receives the linked grid's date
                // format and culture, and the chart is refreshed only when the dialog returns OK.
                _dateTimeFormatting.ExecutionCallback = (o, e) =>
                {
                    GridDocument grid = ((ChartDocument)_host).LinkedGridDocument;
                    var result = _host.GetEnvironment().FrameManager.ShowFloatingModal(
                        "LanveRel.InformationSharing.Dialogs.DateTimeFormattingControl",
                        (IDimension)((PrismContextMenuItem)o).Tag, grid, grid.Report.Appearance.DateFormatInfo, grid.Report.Appearance.DateCultureInfo);

                    if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        Core.IntelliAppServices.RefreshCommand.Execute((ChartDocument)_host, true, false, false);
                    }
                };

                var customizeChartItem = new PrismContextMenuItem(
                    "Format Chart...",
                    "OpenChartCustomizeWindow");
                customizeChartItem.GetFromToolbarsManager = true;
                customizeChartItem.RefreshFromCommand = true;

                var customizeChartAxisItem = new PrismContextMenuItem(
                    "Format Chart Axes...",
                    "OpenChartCustomizeAxisWindow");
                customizeChartAxisItem.GetFromToolbarsManager = true;
                customizeChartAxisItem.RefreshFromCommand = true;

                PrismContextMenuItem dataFormattingItem
                = new PrismContextMenuItem("Manage Data Formatting...",
                    "Add/Remove/Edit data formatting settings.", Guid.NewGuid().ToString());
                dataFormattingItem.IsFirstInGroup = true;
                dataFormattingItem.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage(InformationSharing.UICommands.EditFormatting.ItemImageUri);
                // The formatting command works on the linked grid as its widget and on this chart
                // as its host.
                dataFormattingItem.ExecutionCallback += (o, e) =>
                {
                    UICommands.EditFormatting cmd =
                        new UICommands.EditFormatting(
                        _host.GetEnvironment(),
                        (Core.IntelliAppServices.Data.IWidgetV2)host.LinkedGridDocument,
                        host);

                    cmd.Execute();
                };

                _editPageSettings = new PrismContextMenuItem(
                    "Set Page Size...",
                    "Set the maximum number of result items to be shown on a single page.",
                    Guid.NewGuid().ToString());
                // On OK the grid's sorting is cleared before the element refresh command runs;
                // cancelling the dialog changes neither sorting nor data.
                _editPageSettings.ExecutionCallback += (o, e) =>
                {
                    Views.WidgetPagingSettingsModel model =
                        new Views.WidgetPagingSettingsModel(host.LinkedGridDocument);
                    Views.WidgetPagingSettingsWindow win = new Views.WidgetPagingSettingsWindow();
                    // The window is owned by the environment window and centred on it, so the
                    // modal dialog opens over the application.
                    win.SetOwner(host.GetEnvironment().GetEnvironmentWindow().Handle);
                    win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    win.DataContext = model;
                    if(win.ShowDialog()==true){
                        host.LinkedGridDocument.Report.Matrix.SortingInfoCollection.Clear();
                        host.CreateContextCommand(
                            "IntelliApp_RefreshElement")
                            .Execute();
                    }
                };

                var changeTypeItem = new PrismContextMenuItem(
                    "Change Type",
                    "ChangeChartType");
                changeTypeItem.GetFromToolbarsManager = true;
                changeTypeItem.RefreshFromCommand = true;
                changeTypeItem.IsFirstInGroup = true;
                var showLegendItem = new PrismContextMenuItem(
                    "Show Legend",
                    "ShowLegend");
                showLegendItem.GetFromToolbarsManager = true;
                showLegendItem.RefreshFromCommand = true;
                showLegendItem.IsFirstInGroup = true;

                // Each insert shifts the items after it. The tooltip item goes in last at index 2,
                // pushing the ordering item and everything after it down by one, so the tooltip
                // toggle ends up ahead of the other inserted settings.
                SettingsGroup.Items.Insert(2, _changeOrdering);
                SettingsGroup.Items.Insert(3, _dateTimeFormatting);
                SettingsGroup.Items.Insert(4, customizeChartItem);
                SettingsGroup.Items.Insert(5, customizeChartAxisItem);
                SettingsGroup.Items.Insert(6, dataFormattingItem);
                SettingsGroup.Items.Insert(7, _editPageSettings);
                SettingsGroup.Items.Insert(8, changeTypeItem);
                SettingsGroup.Items.Insert(2, _showTooltips);

                // Both items are inserted at index 1, so the hierarchies item, inserted second,
                // ends up before Switch Axes.
                DataGroup.Items.Insert(1, _switchAxes);
                DataGroup.Items.Insert(1, _editHierarchies);

                // The new Actions group is inserted at group index 2 and receives the data
                // browser, copy data, copy image and repository items in that order.
                VirtualGroup actionGroup = InsertGroup(2, "Actions");
                var dataBrowserItem = new PrismContextMenuItem(
                        "Show the Data Browser...",
                        "EditWidgetData");
                dataBrowserItem.GetFromToolbarsManager = true;
                dataBrowserItem.RefreshFromCommand = true;
                actionGroup.Items.Insert(1, dataBrowserItem);

                _copyData = new PrismContextMenuItem(
                        "Copy Data-Behind",
                        "Widget_CopyDataToClipboard");
                _copyData.GetFromToolbarsManager = true;
                _copyData.RefreshFromCommand = true;

                var imageItem = new PrismContextMenuItem(
                        "Copy as Image",
                        "Widget_CopyVisualToClipboard");
                imageItem.GetFromToolbarsManager = true;
                imageItem.RefreshFromCommand = true;

                actionGroup.Items.Insert(2, _copyData);
                actionGroup.Items.Insert(3, imageItem);

                // Unlike the other items, this one wraps the host's save-to-repository context
                // command directly, looked up by key while the menu is built.
                _saveToRepository = new CommandMenuItem(
                    "Save to Repository",
                    "Saves the Chart to Repository.",
                    host.ContextCommands["Sheet_SaveWidgetToRepisitory"]);
                _saveToRepository.Image = 
                    Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("save_to_repository.png");

                actionGroup.Items.Insert(4, _saveToRepository);
            }
        }

        #region ElementMenu Members

        public override void UpdateItems()
        {
            base.UpdateItems();

            // A null _switchAxes means the constructor ran for a read-only host and created no
            // items, so only the base update applies.
            if (_switchAxes == null)
            {
                return;
            }

            // Past the check above the item fields exist, as the host is writable.
            ChartDocument _chartDocument = (ChartDocument)_host;
            DataSourceDocument sourceDocument = (_host as ChartDocument).DataSourceDocument;

            // Items that act on the data source are hidden for a chart without one.
            _switchAxes.Visible
                = (sourceDocument != null);

            _copyData.Visible
                = (sourceDocument != null);

            _changeOrdering.Visible
                = (sourceDocument != null);

            // The hierarchy editor is also hidden when the data source is an OLAP provider.
            _editHierarchies.Visible =
                (sourceDocument != null) && (!ProvidersService.ISOlapProvider(sourceDocument.DataSource)); 

            _saveToRepository.Visible
                = (sourceDocument != null);

            // Page settings are offered only when this chart is the parent of its linked grid.
            _editPageSettings.Visible =
                _chartDocument.LinkedGridDocument.Parent == _chartDocument;

            if (_showTooltips != null)
            {
                _showTooltips.Checked = _chartDocument.IsShowingTooltip;
            }

            // Takes the dimensions of the grid's non-background panel items, keeps the time
            // dimensions and orders them by level count, so LastOrDefault gives the one with the
            // most levels or null when there is none. Example: time dimensions with 2 and 4 levels
            // select the 4-level one.
            IDimension date = _chartDocument.LinkedGridDocument.GetWidgetData()
                .Panels.EnumerateNonBackgroundItems()
                .Select(item => item.Dimensionality)
                .Where(d => DimensionSettings.IsTimeDimension(d))
                .OrderBy(d => d.Levels.Count)
                .LastOrDefault();

            // The date-time item is visible only when a time dimension exists, and its Tag hands
            // that dimension to the callback set in the constructor.
            _dateTimeFormatting.Visible = date != null;
            _dateTimeFormatting.Tag = date;
        }

        public override void UpdateScopeItem()
        {
            // Nothing to update when the base class created no Data group.
            if (DataGroup == null)
            {
                return;
            }

            Core.IntelliAppServices.IIntelliApp ia;
            Core.IntelliAppServices.IWidget widget;
            // The tests also assign widget (the host as IWidget) and ia (the widget's Root as
            // IIntelliApp); if the host is not a widget or its root is not an IIntelliApp, the
            // method returns and leaves the scope item as it was.
            if ((!(_host is Core.IntelliAppServices.IWidget)) ||
                (!((widget = _host as Core.IntelliAppServices.IWidget) is Core.IntelliAppServices.IWidget)) ||
                (!((ia = widget.Root as Core.IntelliAppServices.IIntelliApp) is Core.IntelliAppServices.IIntelliApp)))
                return;

            // A new scope item for the background panel is created on each call; any item with the
            // same caption is first removed from the Data group, and the new item then goes in
            // through UpdateItem.
            _scopeItem = ia.IntelliApp.IntelliMenuCreator.CreateW2WMenuItem(
                widget,
                LanveRel.IntelliAppServices.PanelType.Background);
            _scopeItem.IsFirstInGroup = true;
            DataGroup.Items.RemoveByCaption(_scopeItem.Caption);

            // The scope item is disabled on a chart that is not stand-alone, and a disabled scope
            // item, whatever the cause, loses its submenu items.
            if (!((ChartDocument)_host).IsStandAlone)
            {
                _scopeItem.Enabled = false;
            }

            if (!_scopeItem.Enabled)
            {
                _scopeItem.Items.Clear();
            }

            DataGroup.Items.UpdateItem(_scopeItem);
        }
        #endregion
    }
    
}

/*
 * Builds the context menu for header selections in a grid, with one static method for member
 * headers and one for field headers, each appending to a menu passed by reference. Each method
 * sorts its items into sections (Dimension, Member(s)/Measure(s) or Field(s), Layout & Formatting,
 * Selection) and keeps a counter per section. Once a section is filled, a bold label is inserted
 * at the menu count minus that counter, which puts it just before the items the section added.
 * Widget data panels are searched in COLUMNS first and then in ROWS. The document's read-only flag
 * holds back editing items. The wrap-text toggles write to the grid document's TextWrappedColumns
 * and then run a refresh command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.Tools;
using LanveRel.InformationSharing.Tools.MetadataMenu.Members;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.InformationSharing.CanvasViews.Sheet.Grid.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.iMenu.WidgetDrills;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Dundas.Charting.WinControl;
using LanveRel.IntelliAppServices.iMenu;
using Prism.Runtime.Common;

using CanvasGrid = LanveRel.Visualization.SIGrid.CanvasGrid;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Provides a CanvasGrid that adds information sharing capabilities.
    /// </summary>
    public partial class GridView : CanvasGrid, ITitledElement
    {

    /// <summary>
    /// Appends the required menu items to the specified <see cref="PrismContextMenuItem"/> when the <see cref="GridView.ExecuteMenu()"/> method is called.
    /// </summary>
    /// <param name="grid">The grid that called the menu.</param>
    /// <param name="selectedRanges">The <see cref="MatrixRange"/> collection containing the range selected.</param>
    /// <param name="isCurrentSelectionMenu"><c>True</c> if the current selection is being used to open the menu.</param>
    /// <param name="menu"><see cref="PrismContextMenuItem"/> to receive new items.</param>
    private static void AppendMembersMenu(GridView grid, MatrixRangeCollection selectedRanges, List<IDimension> dimensions, bool isCurrentSelectionMenu, ref PrismContextMenuItem menu)
    {
        // Parameter verification
        PrismNullArgumentException.VerifyNotNull(grid, "grid");
        // Every reference argument is checked before use, because all later steps read the grid's
        // document, the menu's item list and dimensions[0] without further null tests.
        PrismNullArgumentException.VerifyNotNull(menu, "menu");
        PrismNullArgumentException.VerifyNotNull(dimensions, "dimensions");
        PrismNullArgumentException.VerifyNotNull(selectedRanges, "selectedRanges");

        // Nothing selected? Return
        if (selectedRanges.Count == 0)
            return;
        
        // Only the first selected range is read as a MemberRange; its header orientation and
        // member drive the column and calculated-member decisions below.
        MemberRange memberRange = selectedRanges[0] as MemberRange;
        bool isSingleSelection = selectedRanges.Count == 1;
        bool isSingleDimension = dimensions.Count == 1;
        // True only when the first dimension implements ITimeDimension and reports date/time
        // members; any other dimension type yields false without a cast.
        bool isDateTimeDimension = ((dimensions[0] is ITimeDimension) ? ((ITimeDimension)dimensions[0]).HasDateTimeMembers : false);
        bool isColumnMemberHeader = memberRange.IsColumnHeader;
        bool isMeasureMemberHeader =  dimensions[0].DimensionType == DimensionTypes.Measure;
        // Offered for a single measure selection whose member is a CalculatedMember; this is what
        // gates the "Add to Repository" item further down.
        bool isElementMemberOfOneCalculatedMember = (isSingleSelection && isMeasureMemberHeader && memberRange.Member is CalculatedMember);
        // Span selection suppresses Expand/Collapse and Rename below.
        bool hasSpanSelection = grid.GridDocument.Selector.HasSpanSelection();

        // Added item counters
        int topItemsAdded = 0, dragableAdded = 0, bottomItemsAdded = 0, layoutItemsAdded = 0;

        #region Sorting Items
        // Sorting is offered only for one column header; both sort items go into the Dimension
        // section and are counted in topItemsAdded.
        if ((isSingleSelection) && isColumnMemberHeader)
        {
            // Create numeric sorting options
            PrismContextMenuItem sortColumnItem = new PrismContextMenuItem("&Sort Column Values", "GridElement_Sort");

            // Add the sorting item to the menu
            menu.Items.Add(sortColumnItem);
            // The submenu is filled after the parent item is already in the menu, using the first
            // dimension for the numeric sort options.
            CreateNumericSortingItems(grid, sortColumnItem, dimensions[0]);
            topItemsAdded++;

            PrismContextMenuItem atozSortItem = null;
            // Create A->Z sorting options
            if (dimensions[0].DimensionType == DimensionTypes.Time)
            {  
                // Time dimensions get a date/time caption for the same member sort, while other
                // types get the generic caption.
                atozSortItem = new PrismContextMenuItem("&Sort Date/Time Members", "GridElement_Sort");
            }
            else 
            {
                atozSortItem = new PrismContextMenuItem("&Sort Members", "GridElement_Sort");
            }
            menu.Items.Add(atozSortItem);
            
            CreateAtoZSortingItems(grid, atozSortItem, dimensions[0]);
            
            topItemsAdded++;
        }
        #endregion Sorting Items

        #region SubTotals
        if (isSingleSelection)
        {
            if (isColumnMemberHeader)
            {
                // Sub Totals joins the Dimension section for any single column header, so it
                // counts toward the Dimension label.
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("Sub &Totals", "GridElement_SubTotals"));
                topItemsAdded++;
            }
        }
        #endregion SubTotals

        #region Formatting Items
        if (!grid.Document.ReadOnly)
        {
            if (isColumnMemberHeader)
            {
                if (isSingleSelection)
                {
                    if (isDateTimeDimension)
                    {
                        // The third argument is the grid's handler for this item, and
                        // IsFirstInGroup starts a new group; this item is counted as a top item in
                        // this method but as a layout item in AppendFieldsMenu.
                        PrismContextMenuItem dateTimeFormattingMenu = new PrismContextMenuItem("Date && Time Formatting", "DateTimeStyleMenu", grid.DateTimeFormatMenuExecuted);
                        dateTimeFormattingMenu.IsFirstInGroup = true;
                        menu.Items.Add(dateTimeFormattingMenu);
                        topItemsAdded++;
                    }
                }
            }
        }
        #endregion Formatting Items

        // Dimensions title
        if (topItemsAdded > 0)
        {
            // Worked example: with 4 existing items and 3 top items added, Count is 7, so the
            // label goes in at index 4, directly above the first sort item.
            menu.Items.Insert(menu.Items.Count - topItemsAdded, new PrismLabelItem("<b>Dimension</b>"));
        }

        WidgetData widgetData = grid.GridDocument.GetWidgetData();

        #region Element Independent Tools
        // Check if the users are only working with a single dimension (in other words
        // some sort of 'Filter'). This prevents enabling inappropriate menus.
        if((isSingleDimension) && !isMeasureMemberHeader && widgetData != null)
        {
            // Check columns dimension to see if a member is found, otherwise fall back to look for it across rows
            DataPanelItem panelElement = widgetData.Panels["COLUMNS"][dimensions[0]];
            // A null COLUMNS lookup falls back to ROWS; if both miss, no navigation items are
            // added.
            if (panelElement == null)
                panelElement = widgetData.Panels["ROWS"][dimensions[0]];

            if (panelElement != null)
            {
                // Navigation menu items
                IEnumerable<IMember> members = selectedRanges.OfType<MemberRange>().Select(r => r.Member);
                // The navigation item is built from the panel's set item and every selected
                // member, and its child items are added, not the item itself.
                PrismContextMenuItem windowNavigation = new MembersNavigationItem((SetItem)panelElement, members);
                if (!windowNavigation.Items.IsEmpty)
                {
                    // These navigation items are not counted by any section, so they sit
                    // unlabelled just above the Member(s) section.
                    menu.Items.Add(windowNavigation.Items);
                }
            }
        }
        #endregion Element Independent Tools

        #region Measure Only Tools
        // Populate the quick function menu
        if (!grid.Document.ReadOnly)
        {
            if (isSingleSelection && isMeasureMemberHeader)
            {
                // The QuickFunctions menu comes from the environment window's context menu host by
                // name, and is skipped when the host has none.
                PrismContextMenuItem quickFunctionsMenu = grid.Environment.GetEnvironmentWindow().ContextMenuHost.GetContextMenu("QuickFunctions");
                if (quickFunctionsMenu != null)
                {
                    menu.Items.Add(quickFunctionsMenu);
                    // The returned state is written back to the grid so the next menu opening
                    // starts from it; the participating measures of the whole selection are passed
                    // as an array.
                    grid.quickFunctionsState = QuickFunctions.PrepareQuickFunctionsMenuForDisplay(menu,
                                                                                                  selectedRanges.GetParticipatingMeasures().ToArray(),
                                                                                                  grid.report,
                                                                                                  grid.quickFunctionsState);
                    dragableAdded++;
                }
            }
        }
        #endregion Measure Only Tools

        #region Member Metadata Menu
        if (!grid.Document.ReadOnly)
        {
            // HasSubtotal must report no subtotal in the selection, or the repository item is left
            // out.
            if (isElementMemberOfOneCalculatedMember && !HasSubtotal(selectedRanges))
            {
                dragableAdded++;
                // The member caption is wrapped in bold markup inside the caption text.
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager(("Add <b>" + memberRange.Member.Caption) + "</b> to Repository", "AddFormulaIntoRepository"));
            }
        }
        #endregion Member Metadata Menu

        #region Element Metadata Tools
        // Metadata Tools
        if (isSingleDimension && !isMeasureMemberHeader)
        {
            // A slicer built from the selection with no Dimensionality means there is nothing to
            // add, so the group is skipped.
            MemberSlicer slicer = MemberSlicerTools.Create(selectedRanges);
            if (slicer.Dimensionality != null)
            {
                AppendToRepositoryGroup dashboardGroup = new AppendToRepositoryGroup(grid.Environment, slicer);
                // New groups depend on the environment's read-only flag, not on the document's
                // flag checked elsewhere.
                dashboardGroup.ShowNewGroup = !grid.Environment.ReadOnly;
                if (!dashboardGroup.Items.IsEmpty)
                {
                    dragableAdded++;
                    menu.Items.Add(dashboardGroup);
                }
            }
        }

        if (isSingleDimension && !isMeasureMemberHeader)
        {
            // The debug constant lets the remove group appear even on a read-only document.
            if (!grid.Document.ReadOnly || CommonConstants.IsDebug)
            {
                // The slicer is rebuilt here, the same way as above, for the remove group.
                MemberSlicer slicer = MemberSlicerTools.Create(selectedRanges);
                if (slicer.Dimensionality != null)
                {
                    PrismContextMenuItem removeFromScorecard = new RemoveFromRepositoryGroup(grid.Environment, slicer);
                    if (!removeFromScorecard.Items.IsEmpty)
                    {
                        dragableAdded++;
                        menu.Items.Add(removeFromScorecard);
                    }
                }
            }
        }
        #endregion Element Metadata Tools

        #region Expand/Collapse
        // Expand/Collapse needs a single dimension, no span selection and more than two levels.
        if ((isSingleDimension) && !hasSpanSelection && (dimensions[0].Levels.Count > 2))
        {
            MemberRange mRange = selectedRanges[0] as MemberRange;
            // The member must exist and must not sit on the dimension's last level, which has
            // nothing below it to expand.
            if ((mRange.Member != null) && (!ReferenceEquals(mRange.Member.ParentLevel,mRange.Member.ParentDimension.LastLevel)))
            {
                dragableAdded++;
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("Expand/Collapse", "GridElement_ExpandCollapse"));
            }
        }
        #endregion Expand/Collapse

        #region Specific Members Options
        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            // Range Rename
            if (isSingleSelection && !hasSpanSelection)
            {
                dragableAdded++;
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("R&ename", "RenameRange", true));
            }
        }
        #endregion Specific Members Options

        #region Copy To Clipboard
        if (isSingleDimension)
        {
            PrismContextMenuItem copyToClipboardMenu = new PrismContextMenuItem("Copy To Clipboard", "CopyToClipboard");
            // The callback captures selectedRanges and copies each range's Value as CSV only when
            // clicked, not when the menu is built.
            copyToClipboardMenu.ExecutionCallback = (o, e) =>
            {
                CopyWidgetDataToClipboard.CopyCsvToClipboard(
                    selectedRanges.Cast<IMatrixRange>(), range => range.Value);
            };
            menu.Items.Add(copyToClipboardMenu);
            dragableAdded++;
        }
        #endregion Copy To Clipboard

        #region Allow To Remove
        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            if (isSingleDimension )
            {
                // The set is found by the first dimension; the slicer type test comes before the
                // cast because other slicer types are not MemberSlicer.
                Set slicerSet = grid.report.FindSetByDimensionality(dimensions[0]);

                // Check if the set is a member slicer. (Filters will throw an exception if such check isn't performed)
                if (slicerSet.Slicer is MemberSlicer)
                {
                    // The count of values in the "Members Of The Same Dimension" parameter is the
                    // upper bound for removal.
                    int numberOfSelectedRangesInSameDimension = ((MemberSlicer)slicerSet.Slicer).Parameters["Members Of The Same Dimension"].Value.Count;
                    // Example: with 3 values in the parameter, selecting 2 offers Remove, while
                    // selecting 3 does not.
                    if (selectedRanges.Count < numberOfSelectedRangesInSameDimension)
                    {
                        if (!HasSubtotal(selectedRanges))
                        {
                            dragableAdded++;
                            menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("Re&move", "RemoveMember"));
                        }
                    }
                }
            }
        }
        #endregion Allow To Remove


        // Selected items heading
        if (dragableAdded > 0)
        {
            // The section label defaults to members and becomes Measure(s) only for a single
            // measure dimension.
            string item = "<b>Member(s)</b>";
            // All dragable items were added in one unbroken run after the navigation items, so
            // Count minus dragableAdded is the index of the first one.
            int position = menu.Items.Count - dragableAdded;
            if (isSingleDimension)
            {
                if (isMeasureMemberHeader)
                {
                    item = "<b>Measure(s)</b>";
                }
            }
            menu.Items.Insert(position, new PrismLabelItem(item));
        }


        #region Special options
        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            // Add additional tools
            {
                ++layoutItemsAdded;
                // Wrap text is counted before it is added and stays open on click, since
                // AutoCollapsOnClick is false.
                var wrapTextMenu = new PrismContextMenuItem("Wrap text")
                {
                    Tooltip = WpfTooltulItems.GridLayout_WrapTextTooltip,
                    IsStateControl = true,
                    Checked = dimensions.All(d =>
                        {
                            // A dimension missing from TextWrappedColumns counts as unwrapped, so
                            // the box is checked only when every dimension has an entry set to
                            // true.
                            bool value;
                            if (!grid.GridDocument.TextWrappedColumns.TryGetValue(d.UniqueID, out value))
                                return false;
                            return value;
                        }),
                    AutoCollapsOnClick = false
                };
                wrapTextMenu.CheckedStateChanged += (o, e) =>
                {
                    // All is used here only to visit each dimension; the lambda always returns
                    // true, so none are skipped, and each gets the new checked state.
                    dimensions.All(d =>
                        {
                            grid.GridDocument.TextWrappedColumns[d.UniqueID] = wrapTextMenu.Checked;
                            return true;
                        });
                    // The refresh command runs once, after every dimension's flag has been
                    // written.
                    grid.GridDocument.Execute<RefreshElementCommand>();
                };
                menu.Items.Add(wrapTextMenu);
            }
        }

        if (layoutItemsAdded > 0)
        {
            string item = "<b>Layout && Formatting</b>";
            // Same label pattern: with one layout item, the label lands directly above Wrap text.
            menu.Items.Insert(menu.Items.Count - layoutItemsAdded, new PrismLabelItem(item));
        }
        #endregion Special options

        #region Selection tools
        if (isCurrentSelectionMenu)
        {
            // SelectColumns and SelectRows are both given the grid and the selection, and appear
            // only for the current-selection menu.
            menu.Items.Add(new SelectColumns(grid, selectedRanges));
            ++bottomItemsAdded;
        }

        if (isCurrentSelectionMenu)
        {
            menu.Items.Add(new SelectRows(grid, selectedRanges));
            ++bottomItemsAdded;
        }
        #endregion

        // Selection heading
        if (bottomItemsAdded > 0)
        {
            var item = "<b>Selection</b>";
            var position = menu.Items.Count - bottomItemsAdded;
            // The Selection label goes above the two selection items, which are the last ones
            // added.
            menu.Items.Insert(position, new PrismLabelItem(item));
        }
    }

    /// <summary>
    /// Appends the required menu items to the specified <see cref="PrismContextMenuItem"/> when the <see cref="CanvasGrid.ExecuteMenu()"/> method is called.
    /// </summary>
    /// <param name="grid">The grid that called the menu.</param>
    /// <param name="selectedRanges">The <see cref="MatrixRange"/> collection containing the range selected.</param>
    /// <param name="isCurrentSelectionMenu"><c>True</c> if the current selection is being used to open the menu.</param>
    /// <param name="menu"><see cref="PrismContextMenuItem"/> to receive new items.</param>
    private static void AppendFieldsMenu(GridView grid, MatrixRangeCollection selectedRanges, List<IDimension> dimensions, bool isCurrentSelectionMenu, ref PrismContextMenuItem menu)
    {
        // Parameter verification
        PrismNullArgumentException.VerifyNotNull(grid, "grid");
        PrismNullArgumentException.VerifyNotNull(menu, "menu");
        PrismNullArgumentException.VerifyNotNull(dimensions, "dimensions");
        PrismNullArgumentException.VerifyNotNull(selectedRanges, "selectedRanges");

        // Nothing selected? Return
        if (selectedRanges.Count == 0)
            return;

        // Conditions
        bool selectionInSameDimension = false; // Whether the current selection refers to multiple columns of one same dimension.
        bool isSingleSelection = selectedRanges.Count == 1;
        // A horizontal layout direction of the first range marks the selection as a column field.
        bool isColumn = selectedRanges[0].Direction == LayoutDirection.horizontal;
        // Date/time formatting depends on the same test as in the member menu.
        bool isDateTimeDimension = ((dimensions[0] is ITimeDimension) ? ((ITimeDimension)dimensions[0]).HasDateTimeMembers : false);
        bool hasSpanSelection = grid.GridDocument.Selector.HasSpanSelection();


        // Added item counters
        int topItemsAdded = 0, dragableAdded = 0, bottomItemsAdded = 0, layoutItemsAdded = 0;

        // Without widget data, setItems stays null, selectionInSameDimension stays false, and
        // navigation is skipped.
        WidgetData widgetData = grid.GridDocument.GetWidgetData();

        // Get the set item type
        List<SetItem> setItems = null;
        if (widgetData != null)
        {
            setItems = new List<SetItem>();
            SetItem setItem = null;
            foreach (var identifier in dimensions)
            {
                // Each dimension is looked up in COLUMNS, then ROWS; dimensions found in neither
                // panel are left out of setItems.
                setItem = (SetItem)widgetData.Panels["COLUMNS"][identifier];
                if (setItem == null) setItem = (SetItem)widgetData.Panels["ROWS"][identifier];
                if (setItem != null)
                {
                    // The list order follows the dimensions list, minus the dimensions that were
                    // not found.
                    setItems.Add(setItem);
                }
            }
            // Are there more than one element in the same dimension in the range selected?
            selectionInSameDimension = setItems.Count(i => !i.IsRoot) > 0;
        }

        #region Element Independent Tools
        // Navigation needs at least one resolved set item; its children are added unlabelled at
        // the top, before the Dimension section.
        if (widgetData != null && setItems != null && setItems.Count > 0)
        {
            var windowNavigation = new FieldsNavigationItem(setItems);
            if (!windowNavigation.Items.IsEmpty)
            {
                menu.Items.Add(windowNavigation.Items);
            }
        }
        #endregion Element Independent Tools

        #region Sorting Items

        // Field menus offer only the member sort, with no numeric sort submenu.
        if ((isSingleSelection) && (isColumn))
        {
            PrismContextMenuItem atozSortItem;

            // Create sorting options
            if (dimensions[0].DimensionType == DimensionTypes.Time)
            {
                atozSortItem = new PrismContextMenuItem("&Sort Date/Time Members", "GridElement_Sort");
            }
            else
            {
                atozSortItem = new PrismContextMenuItem("&Sort", "GridElement_Sort");
            }
            menu.Items.Add(atozSortItem);
            CreateAtoZSortingItems(grid, atozSortItem, dimensions[0]);
            
            topItemsAdded++;
        }
        #endregion Sorting Items

        #region Element Filter Items
        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            if (isSingleSelection)
            {
                if ((isColumn))
                {
                    // Filter is for non-measure single column fields, and only when no resolved
                    // set item is a non-root item.
                    if (dimensions[0].DimensionType != DimensionTypes.Measure)
                    {
                        // Inject the filter button next to column heading
                        if (!selectionInSameDimension)
                        {
                            menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("&Filter", "GridElement_Filter"));
                            topItemsAdded++;
                        }
                    }
                }
            }
        }
        #endregion Element Filter Items

        #region Sub Total Filter Items
        if (isSingleSelection)
        {
            if (isColumn)
            {
                // Sub Totals is added for any single column field, whether or not the document is
                // read-only.
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("Sub &Totals", "GridElement_SubTotals"));
                topItemsAdded++;
            }
        }
        #endregion Sub Total Filter Items

        // Dimensions title
        if (topItemsAdded > 0)
        {
            // The Dimension label counts sort, filter and subtotal items, which were added in one
            // run.
            menu.Items.Insert(menu.Items.Count - topItemsAdded, new PrismLabelItem("<b>Dimension</b>"));
        }

        #region Formatting Items
        if (!grid.Document.ReadOnly)
        {
            if (isSingleSelection)
            {
                if (isDateTimeDimension)
                {
                    // Unlike in the member menu, date/time formatting here is counted in the
                    // Layout section.
                    PrismContextMenuItem dateTimeFormattingMenu = new PrismContextMenuItem("Date && Time Formatting", "DateTimeStyleMenu", grid.DateTimeFormatMenuExecuted);
                    menu.Items.Add(dateTimeFormattingMenu);
                    layoutItemsAdded++;
                }
            }
        }

        if (isCurrentSelectionMenu && !(grid.Document.ReadOnly))
        {
            // Wrap text behaves as in the member menu: it is checked only when every dimension is
            // marked wrapped, and it writes all dimensions before a single refresh.
            ++layoutItemsAdded;
            var wrapTextMenu = new PrismContextMenuItem("Wrap text")
            {
                Tooltip = WpfTooltulItems.GridLayout_WrapTextTooltip,
                IsStateControl = true,
                Checked = dimensions.All(d =>
                    {
                        bool value;
                        if (!grid.GridDocument.TextWrappedColumns.TryGetValue(d.UniqueID, out value))
                            return false;
                        return value;
                    }),
                AutoCollapsOnClick = false
            };
            wrapTextMenu.CheckedStateChanged += (o, e) =>
            {
                dimensions.All(d =>
                    {
                        grid.GridDocument.TextWrappedColumns[d.UniqueID] = wrapTextMenu.Checked;
                        return true;
                    });
                grid.GridDocument.Execute<RefreshElementCommand>();
            };
            menu.Items.Add(wrapTextMenu);
        }

        if (layoutItemsAdded > 0)
        {
            string item = "<b>Layout && Formatting</b>";
            // With date/time formatting and wrap text both present, layoutItemsAdded is 2 and the
            // label goes above both.
            menu.Items.Insert(menu.Items.Count - layoutItemsAdded, new PrismLabelItem(item));
        }
        #endregion Formatting Items

        #region Selection tools

        // SelectColumns is added whatever isCurrentSelectionMenu is, so the Selection label always
        // appears in field menus.
        menu.Items.Add(new SelectColumns(grid, selectedRanges));
        ++bottomItemsAdded;

        // Selection heading
        if (bottomItemsAdded > 0)
        {
            var item = "<b>Selection</b>";
            var position = menu.Items.Count - bottomItemsAdded;
            // The Selection label is inserted before Rename and Remove are added, so those two
            // form their own section after it.
            menu.Items.Insert(position, new PrismLabelItem(item));
        }

        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            // Range Rename
            if (isSingleSelection && !hasSpanSelection && !selectionInSameDimension)
            {
                // Rename needs one selection, no span and no non-root set item among the resolved
                // fields.
                ++dragableAdded;
                menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("R&ename", "RenameRange"));
            }
        }

        // Special options
        if (isCurrentSelectionMenu && !grid.Document.ReadOnly)
        {
            // Window Field Remove
            {
                // Allow to remove only a column field while more row sets than selected dimensions exist
                if (isColumn && grid.report.RowSets.Count > dimensions.Count && (!selectionInSameDimension))
                {
                    ++dragableAdded;
                    menu.Items.Add(PrismContextMenuItem.CreateToGetFromManager("Re&move", "RemoveMember"));
                }
            }
        }

        #endregion Selection tools

        // Selected items heading
        if (dragableAdded > 0)
        {
            // The Field(s) label is placed above Rename and Remove, the last items added, which
            // makes it the final section.
            string item = "<b>Field(s)</b>";
            int position = menu.Items.Count - dragableAdded;
            menu.Items.Insert(position, new PrismLabelItem(item));
        }
    }
    }
}

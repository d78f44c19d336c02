/*
 * Build the menu models for the grid's row area: one for a row-field header and one for a row
 * member. Each constructor finds the ROWS panel entry for its range, from the field's
 * dimensionality or the member's parent dimension, and passes it to InitItems. After the base
 * fill, InitItems appends groups of entries. For fields these are navigation, sort, filter and
 * subtotals; for members they are navigation, data-bound formatting and quick functions. Each
 * Create method returns how many top-level entries it added, and InitItems computes separator
 * positions from those counts alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Visualization.SIGrid;
using LanveRel.GridServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.CanvasViews.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Sorting;
using LanveRel.InformationSharing.Documents.Widgets.Grid;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class GridTooltulRowFieldModel : GridTooltulModel
    {
        private DimensionFieldRange _range;

        public GridTooltulRowFieldModel(GridView view, DimensionFieldRange range, Position position)
            : base(view, position)
        {

            // A null range throws before any panel lookup or item building.
            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(range, "range");

            this._range = range;
            
            //set
            this.InitItems((SetItem)this.Grid.GetWidgetData().Panels["ROWS"][this._range.Dimensionality]);
        }

        /// <summary>
        /// Adds nothing for the measures set and returns 0. Otherwise it adds one top-level entry
        /// and returns 1. That entry is a Filter submenu with filter, edit and pop commands when
        /// the set is a filter with a slicer input parameter, and a single Filter command
        /// otherwise.
        /// </summary>
        int CreateFilterItems()
        {
            if(this.SetItem.IsMeasures)
                return 0;

            Runtime.Base.ObjectModel.Item itemFilterRoot = null;

            if (this.SetItem.IsFilter && this.SetItem.Set.Slicer.InputParameter != null)
            {
                
                itemFilterRoot = new Runtime.Base.ObjectModel.Item(UICommands.Filter.ItemImageUri,
                                                            Resources.WpfTooltulItems.FilterHeader,
                                                            Resources.WpfTooltulItems.FilterHeader);


                itemFilterRoot.Items.Add(new UICommandItem(new UICommands.Filter(this.Environment, this.SetItem, this)));
                itemFilterRoot.Items.Add(new UICommandItem(new UICommands.EditFilter(this.Environment, this.SetItem, this)));
                itemFilterRoot.Items.Add(new UICommandItem(new UICommands.PopFilter(this.Environment, this.SetItem, this)));
            }
            else
            {
                itemFilterRoot = new UICommandItem(new UICommands.Filter(this.Environment, this.SetItem, this));
            }
            
            this.Items.Add(itemFilterRoot);

            return 1;
        }

        /// <summary>
        /// Adds nothing for the measures set and returns 0. Otherwise it adds a Sort submenu with
        /// ascending and descending commands for this range and position and returns 1.
        /// </summary>
        int CreateSortItems()
        {
            if (this.SetItem.IsMeasures)
                return 0;
            Item itemSortRoot = new Item(UICommands.GridSort.SortImageUri,
                                                          Resources.WpfTooltulItems.SortHeader,
                                                          Resources.WpfTooltulItems.SortHeader);
            // ASC item
            itemSortRoot.Items.Add(new GridSortCheckedItem(new UICommands.GridSort(this.Environment, this.Grid, this._range, this.Position, SortingType.Ascending, this)));

            // DESC item
            itemSortRoot.Items.Add(new GridSortCheckedItem(new UICommands.GridSort(this.Environment, this.Grid, this._range, this.Position, SortingType.Descending, this)));

            // The row-based sort command, behind a separator, is offered only when the COLUMNS
            // panel holds exactly one entry.
            if (this.Grid.Data.Panels["COLUMNS"].Count == 1)
            {


                itemSortRoot.Items.Add(new SeparatorItem());
                // Row-based item
                itemSortRoot.Items.Add(new GridRowBasedSortCheckedItem(new UICommands.GridRowBasedSort(this.Environment, this.Grid, this)));
            }
            this.Items.Add(itemSortRoot);

            return 1;
        }

        /// <summary>
        /// Always adds one Subtotal submenu with sum, average, count, max and min commands on the
        /// set. InitItems ignores the returned 1.
        /// </summary>
        private int CreateSubtotalItems()
        {
            Item itemSubRoot = new Item(UICommands.GridSubtotal.SubtitalIamgeUri, Resources.WpfTooltulItems.GridSubtotal_Header, Resources.WpfTooltulItems.GridSubtotal_Header);
            itemSubRoot.Items.Add(new GridSubtotalCheckedItem(new UICommands.GridSubtotal(this.Environment, this.Grid, this.SetItem, "TotalSum", AggregationTypes.Sum, this)));
            itemSubRoot.Items.Add(new GridSubtotalCheckedItem(new UICommands.GridSubtotal(this.Environment, this.Grid, this.SetItem, "TotalAverage", AggregationTypes.Avg, this)));
            itemSubRoot.Items.Add(new GridSubtotalCheckedItem(new UICommands.GridSubtotal(this.Environment, this.Grid, this.SetItem, "TotalCount", AggregationTypes.Count, this)));
            itemSubRoot.Items.Add(new GridSubtotalCheckedItem(new UICommands.GridSubtotal(this.Environment, this.Grid, this.SetItem, "TotalMax", AggregationTypes.Max, this)));
            itemSubRoot.Items.Add(new GridSubtotalCheckedItem(new UICommands.GridSubtotal(this.Environment, this.Grid, this.SetItem, "TotalMin", AggregationTypes.Min, this)));

            this.Items.Add(itemSubRoot);

            return 1;
        }

		/// <summary>
		/// Collapse, drill-up and expand submenus are each added only when they have child items,
		/// so the result ranges from 0 to 3.
		/// </summary>
		private int CreateNavigationItems()
		{
			int i = 0;
            CollapseRootItem collapseRoot = new CollapseRootItem(this.Environment , SetItem , this);
            if (!collapseRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(collapseRoot);
            }
            DrillUpRootItem drillupRoot = new DrillUpRootItem(this.Environment, SetItem, this);
            if (!drillupRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(drillupRoot);
            }
            ExpandRootItem expandRoot = new ExpandRootItem(this.Environment, AvailableHierarchies, this.SetItem, WidgetDimensionsMap, this);
            if (!expandRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(expandRoot);
            }

			return i;
		}

        /// <summary>
        /// Example: navigation 2, sort 1 and filter 1. A separator is inserted at index 2 and i
        /// becomes 1. The filter separator then goes at 2 + 1 + 1 = 4, giving nav, nav, separator,
        /// sort, separator, filter.
        /// </summary>
        protected override void InitItems(SetItem setItem)
        {
            base.InitItems(setItem);

			int i = 0;
			int expanditems = CreateNavigationItems();
            int sortitems = CreateSortItems();
            int filteritems = CreateFilterItems();
            if (expanditems > 0 && sortitems > 0)
            {
                i++;
                this.Items.Insert(expanditems, new SeparatorItem());
            }

			if(filteritems > 0)
            {
                if(expanditems > 0 || sortitems > 0)
	                this.Items.Insert(expanditems + sortitems + i, new SeparatorItem());
            }
			
			// This separator and the subtotal submenu are appended whatever the earlier counts
			// were.
			this.Items.Add(new SeparatorItem());
            CreateSubtotalItems();
        }
    }

    public class GridTooltulRowMemberModel : GridTooltulModel
    {
        MemberRange _range;
        IMember _member;
        IDimension _dimension;
        SetItem _setItem;
        private IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> _hierarchies;

        /// <summary>
        /// The member is cast to IMemberExpression to reach its parent dimension; a member of
        /// another type throws InvalidCastException.
        /// </summary>
        public GridTooltulRowMemberModel(GridView view, MemberRange range, Position position)
            : base(view, position)
        {

            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(range, "range");

            this._range = range;
            this._member = range.Member;
            InitItems((SetItem)this.Grid.GetWidgetData().Panels["ROWS"][((IMemberExpression)this._member).ParentDimension]);
        }

		/// <summary>
		/// Like the field version, but expand and drill-down are built for just this member and
		/// drill-down is an extra group, so the result ranges from 0 to 4.
		/// </summary>
		private int CreateNavigationItems()
		{
			int i = 0;

			CollapseRootItem collapseRoot = new CollapseRootItem(this.Environment, SetItem, this);
            if (!collapseRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(collapseRoot);
            }
            DrillUpRootItem drillupRoot = new DrillUpRootItem(this.Environment, SetItem, this);
            if (!drillupRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(drillupRoot);
            }
			ExpandRootItem expandRoot = new ExpandRootItem(this.Environment, AvailableHierarchies, this.SetItem, WidgetDimensionsMap, Runtime.Base.Tools.Collections.CreateList<IMember>(this._member), this);
            if (!expandRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(expandRoot);
            }
            DrillDownRootItem drilldownRoot = new DrillDownRootItem(this.Environment, AvailableHierarchies, this.SetItem, WidgetDimensionsMap, Runtime.Base.Tools.Collections.CreateList<IMember>(this._member), this);
            if (!drilldownRoot.Items.IsEmpty)
            {
                i++;
                this.Items.Add(drilldownRoot);
            }
            return i;
        }

        /// <summary>
        /// The first separator goes at navigation + formatting count, only when both are nonzero.
        /// The second goes at that sum plus i when quick functions exist and an earlier group is
        /// nonempty. Here i accounts for a separator already inserted.
        /// </summary>
        protected override void InitItems(SetItem setItem)
        {
            base.InitItems(setItem);

			int i = 0;
			int expandde = CreateNavigationItems();
            int databoundFormattingItems =  CreateDataBoundFormattingItems( setItem, this._range);
            int quickFunctions = CreateQuickFunctionItems(setItem, this._range);

			if (databoundFormattingItems > 0 && expandde > 0)
            {
                this.Items.Insert(expandde + databoundFormattingItems, new SeparatorItem());    
                i++;
            }

            if (quickFunctions > 0)
            {
                if(expandde > 0 || databoundFormattingItems > 0)
                {
                    this.Items.Insert(expandde + databoundFormattingItems + i , new SeparatorItem());    
                    i++;
                }
            }
        }
    }

}

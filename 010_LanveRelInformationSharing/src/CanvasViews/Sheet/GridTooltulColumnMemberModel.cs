/*
 * Builds the context menu shown for a column member of a grid. The constructor checks and stores
 * the member range, looks up the member's set item in the widget's COLUMNS panel by parent
 * dimension, and passes it to InitItems. InitItems fills the menu in a fixed order: navigation
 * roots, the sort submenu, data-bound formatting items, then quick-function items. It then inserts
 * separators between the groups, using the counts that each builder returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.GridServices;
using LanveRel.InformationSharing.CanvasViews.Items;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Column member context menu model
    /// </summary>
    public class GridTooltulColumnMemberModel : GridTooltulModel
    {
        /// <summary>
        /// Range the menu was opened on; the sort, formatting and quick-function builders all act
        /// on it.
        /// </summary>
        private MemberRange _range;
        /// <summary>
        /// Member of that range; it selects the COLUMNS panel entry and is the only member offered
        /// to expand and drill down.
        /// </summary>
        private IMember _member;

        /// <summary>
        /// Constructor GridTooltulColumnMemberModel
        /// </summary>
        public GridTooltulColumnMemberModel(GridView view, MemberRange range, Position position)
            : base(view, position)
        {
            PrismNullArgumentException.VerifyNotNull(range, "range");

            // Both fields must be set before InitItems runs, because the builders it calls read
            // them.
            this._range = range;
            this._member = range.Member;

            this.InitItems((LanveRel.IntelliAppServices.Data.Panels.Items.SetItem)this.Grid.GetWidgetData().Panels["COLUMNS"][_member.ParentDimension]);
        }
        #region Creation of items

        /// <summary>
        /// Always adds exactly one Sort entry, holding descending then ascending sort commands, so
        /// it returns 1.
        /// </summary>
        private int CreateSortItems()
        {
            var item = new Item(LanveRel.InformationSharing.UICommands.GridSort.SortImageUri, LanveRel.InformationSharing.Resources.WpfTooltulItems.SortHeader, LanveRel.InformationSharing.Resources.WpfTooltulItems.SortHeader);
            item.Items.Add(new GridSortCheckedItem(new LanveRel.InformationSharing.UICommands.GridSort(this.Environment, this.Grid, this._range, this.Position, Prism.Runtime.Common.Sorting.SortingType.Descending, this)));
            item.Items.Add(new GridSortCheckedItem(new LanveRel.InformationSharing.UICommands.GridSort(this.Environment, this.Grid, this._range, this.Position, Prism.Runtime.Common.Sorting.SortingType.Ascending, this)));
            // Row-based sort is offered, after a separator, only when the COLUMNS panel holds a
            // single entry.
            if (this.Grid.Data.Panels["COLUMNS"].Count == 1)
            {
                item.Items.Add(new SeparatorItem());
                item.Items.Add(new GridRowBasedSortCheckedItem(new LanveRel.InformationSharing.UICommands.GridRowBasedSort(this.Environment, this.Grid, this)));
            }
            this.Items.Add(item);
            return 1;
        }

        /// <summary>
        /// Adds collapse, drill-up, expand and drill-down roots in that order, skipping any root
        /// that has no children, and returns how many were added, from 0 to 4.
        /// </summary>
        private int CreateNavigationItems()
        {
            var cnt = 0;
            var root = new CollapseRootItem(this.Environment, this.SetItem, this);
            if (!root.Items.IsEmpty)
            {
                cnt++;
                this.Items.Add(root);
            }

            var root1 = new DrillUpRootItem(this.Environment, this.SetItem, this);
            if (!root1.Items.IsEmpty)
            {
                cnt++;
                this.Items.Add(root1);
            }

            var root2 = new ExpandRootItem(this.Environment,
                                           this.AvailableHierarchies,
                                           this.SetItem,
                                           this.WidgetDimensionsMap,
                                           Collections.CreateList(this._member),
                                           this);
            if (!root2.Items.IsEmpty)
            {
                cnt++;
                this.Items.Add(root2);
            }

            var root3 = new DrillDownRootItem(this.Environment,
                                              this.AvailableHierarchies,
                                              this.SetItem,
                                              this.WidgetDimensionsMap,
                                              Collections.CreateList(this._member),
                                              this);
            if (!root3.Items.IsEmpty)
            {
                cnt++;
                this.Items.Add(root3);
            }
            return cnt;
        }

        /// <summary>
        /// InitItems
        /// </summary>
        protected override void InitItems(LanveRel.IntelliAppServices.Data.Panels.Items.SetItem setItem)
        {
            base.InitItems(setItem);
            var count = 0;
            // This call order fixes the positions used below: navigation first, then sort, then
            // formatting, then quick functions; the quick-function count is not used.
            var countNv = CreateNavigationItems();
            var countSrt = CreateSortItems();
            var countFrm = this.CreateDataBoundFormattingItems(setItem, _range);
            CreateQuickFunctionItems(setItem, _range);

            // Insert positions count from the start of Items and treat the navigation items as its
            // first entries; count adds the separators already inserted, so later positions shift
            // past them. With two navigation items and one sort item, the first separator goes to
            // index 2, between the two groups.
            if (countNv > 0 && countSrt > 0)
            {
                Items.Insert(countNv, new SeparatorItem());
                count++;
            }
            if (countFrm > 0)
            {
                if (countSrt > 0 || countNv > 0)
                {
                    Items.Insert(countNv + countFrm + count, new SeparatorItem());
                    count++;
                }
            }
            if (countSrt > 0)
            {
                if (countNv > 0 || countFrm > 0 || countNv > 0)
                {
                    Items.Insert(countNv + countSrt + countFrm + count, new SeparatorItem());
                    count++;
                }
            }
        }
        #endregion
    }
}

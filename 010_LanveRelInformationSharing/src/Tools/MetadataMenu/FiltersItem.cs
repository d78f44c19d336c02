/*
 * Builds the Filters submenu for one dimension of a data source document. It starts with a New
 * Filter entry, followed by that dimension's filter sets from SetItem.CreateItemsFor, with the
 * sets embedded in the current set checked. Last come a label and Union/Intersect toggles that
 * choose how several filters combine. The whole child list is built once, from the constructor,
 * and the Union and Intersect checks start from the current set's custom union and intersection
 * flags.
 */
using System;

using Prism.Runtime.Common.Menus;

using Prism.Runtime.Base.Online;

using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.InformationSharing.Tools.MetadataMenu.Resources;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSharing.Tools.MetadataMenu
{
    public class FiltersItem : PrismContextMenuItem
    {

        #region private fields

        /// <summary>
        /// Not null-checked; it goes to SetItem.CreateItemsFor as the existing set whose embedded
        /// filters start checked.
        /// </summary>
        Set _set;
        IDimension _dim;

        /// <summary>
        /// Filled as an out value of SetItem.CreateItemsFor; its count decides whether the join
        /// options are enabled.
        /// </summary>
        SetCollection _selectedSets;

        DataSourceDocument _dsdoc;

        PrismContextMenuItem _item_newFilter;

        PrismContextMenuItem _item_intersect;
        PrismContextMenuItem _item_union;

        PrismLabelItem _lbl_joinMode;

        #endregion

        public FiltersItem(DataSourceDocument dsdoc,
            									IDimension dim,
                        		Set set)
            : base("Filters", dim.UniqueID + ".Filters")
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            _set = set;
            _dim = dim;
            _dsdoc = dsdoc;

            LoadChildItems();
        }


        private void LoadChildItems()
        {
            #region created new filter item

            Items = new PrismCustomContextMenuItems();

            _item_newFilter = new PrismContextMenuItem("New Filter...");
            _item_newFilter.ExecutionCallback = Execution_NewFilter;

            #endregion

            #region filters

            bool isUnion, isIntersection;

            PrismCustomContextMenuItems existingFilters =
            SetItem.CreateItemsFor(_dsdoc, _dim, _set, Execution_Filter, out isUnion, out isIntersection, out _selectedSets);

            #endregion

            #region join label and combine option

            _lbl_joinMode = new PrismLabelItem("Join behavior for multiple filters");

            _item_intersect = new PrismContextMenuItem("Intersect");
            // State controls that keep the menu open when clicked, so Union and Intersect can be
            // toggled in place.
            _item_intersect.IsStateControl = true;
            _item_intersect.Checked = isIntersection;
            _item_intersect.AutoCollapsOnClick = false;
            _item_intersect.ExecutionCallback = Execution_Intersect;

            _item_union = new PrismContextMenuItem("Union");
            _item_union.IsStateControl = true;
            _item_union.Checked = isUnion;
            _item_union.AutoCollapsOnClick = false;
            _item_union.ExecutionCallback = Execution_Union;

            // Union and Intersect are enabled only when two or more filter sets are selected; with
            // none or one selected, both stay disabled.
            _item_union.Enabled = _item_intersect.Enabled = _selectedSets != null && _selectedSets.Count > 1;

            #endregion

            #region add elements to collection

            Items.Add(_item_newFilter);

            // The join label and options are added only when the dimension has filter items to
            // list; otherwise the submenu holds just New Filter.
            if (existingFilters != null && !existingFilters.IsEmpty)
            {
                // Flagging the first filter item starts a new group, which sets the filter list
                // apart from New Filter.
                existingFilters[0].IsFirstInGroup = true;
                Items.Add(existingFilters);

                Items.Add(_lbl_joinMode);
                Items.Add(_item_union);
                Items.Add(_item_intersect);
            }

            #endregion

        }

        #region execution

        private void Execution_Filter(object sender, EventArgs e)
        {

        }


        private void Execution_NewFilter(object sender, EventArgs e)
        {



        }

        private void Execution_Intersect(object sender, EventArgs e)
        {

        }

        private void Execution_Union(object sender, EventArgs e)
        {

        }

        #endregion


    }


}

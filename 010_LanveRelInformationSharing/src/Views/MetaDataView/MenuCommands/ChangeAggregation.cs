using System;
using System.Collections.Generic;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Repository.Interfaces;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// The change aggregation menu command base-class.
    /// </summary>
    public abstract class ChangeAggregation : CustomTreeMenuItem
    {
        #region Constants.

        /// <summary>
        /// Sum aggregation item key.
        /// </summary>
        public const string _SumKey = "Agg.Sum";
        /// <summary>
        /// Maximum aggregation item key.
        /// </summary>
        public const string _MaxKey = "Agg.Max";
        /// <summary>
        /// Minimum aggregation item key.
        /// </summary>
        public const string _MinKey = "Agg.Min";
        /// <summary>
        /// Average aggregation item key.
        /// </summary>
        public const string _AvgKey = "Agg.Avg";
        /// <summary>
        /// Count aggregation item key.
        /// </summary>
        public const string _CntKey = "Agg.Cnt";
        /// <summary>
        /// Distinct count aggregation item key.
        /// </summary>
        public const string _DCntKey = "Agg.Dsct";

        #endregion

        #region Members

        /// <summary>
        /// The current environment.
        /// </summary>
        protected Environment _env = null;

        /// <summary>
        /// The owner data explorer.
        /// </summary>
        protected DataExplorer _dataExplorer = null;

        /// <summary>
        /// The items map. Contains mapping between the aggregation types
        /// and their menu items.
        /// </summary>
        protected Dictionary<AggregationTypes, PrismContextMenuItem> _itemsMap = null;
        /// <summary>
        /// The sum menu item.
        /// </summary>
        protected PrismContextMenuItem _sumItem = null;
        /// <summary>
        /// The count menu item.
        /// </summary>
        protected PrismContextMenuItem _cntItem = null;
        /// <summary>
        /// The distinct count menu item.
        /// </summary>
        protected PrismContextMenuItem _dcntItem = null;
        /// <summary>
        /// The minimum menu item.
        /// </summary>
        protected PrismContextMenuItem _minItem = null;
        /// <summary>
        /// The maximum menu item.
        /// </summary>
        protected PrismContextMenuItem _maxItem = null;
        /// <summary>
        /// The average menu item.
        /// </summary>
        protected PrismContextMenuItem _avgItem = null;

        #endregion

        #region Construction.

        /// <summary>
        /// Creates a new ChangeAggregation object.
        /// </summary>
        /// <param name="env">The current environment.</param>
        /// <param name="dataExplorer">The owner data explorer.</param>
        internal ChangeAggregation(Environment env, DataExplorer dataExplorer, string key, string caption)
            : base(caption, null, key)
        {
            // The environment is required, but the data explorer may be null here.
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            // Subclasses can override this; ChangeMeasureAggregation sets it back to true.
            IsFirstInGroup = false;

            this._env = env;
            this._dataExplorer = dataExplorer;           
        }

        /// <summary>
        /// Creates a new ChangeAggregation object.
        /// </summary>
        /// <param name="env">The current environment.</param>
        /// <param name="dataExplorer">The owner data explorer.</param>
        internal ChangeAggregation(Environment env, DataExplorer dataExplorer, string key)
            : this(env, dataExplorer, key, "Change Aggregation")
        {
        }

        #endregion

        #region Aggregation items providing members.

        /// <summary>
        /// Updates (Refreshes) the captions of the aggregation items.
        /// </summary>
        /// <param name="dim">The dimension to get the name from.</param>
       protected  void UpdateItemCaptions(IDimension dim)
        {
            // With no dimension the captions stay bare, for example "Sum"; with a dimension
            // captioned "Price" they read "Sum Price".
            string caption=string.Empty;
            if(dim!=null)           
            { 
                caption = " " + dim.Caption;
            }
                       
            this._minItem.Caption = "Min" + caption;
            this._maxItem.Caption = "Max" + caption;
            this._avgItem.Caption = "Average" + caption;
            // Count keeps duplicates and is labelled so, while distinct count takes the plain
            // "Count" label; for "Price" these are "Count Price (duplicates)" and "Count Price".
            this._cntItem.Caption = "Count" + caption + " (duplicates)";
            this._dcntItem.Caption = "Count" + caption;
            this._sumItem.Caption = "Sum" + caption;
        }

        /// <summary>
        /// Creates the required aggregation menu items.
        /// </summary>
        protected void CreateItems(bool stateItems, bool autoCollapseOnClick)
        {
            // The items are built only once; later calls keep the first call's stateItems and
            // autoCollapseOnClick values.
            if (this._itemsMap != null)
            {
                return;
            }

            this._minItem = new PrismContextMenuItem("Min", _MinKey, ItemClicked);
            // The Tag holds the aggregation type that ItemClicked reads back from the clicked
            // item, so every item must carry one.
            this._minItem.Tag = AggregationTypes.Min;
            this._minItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._minItem.IsStateControl = stateItems;

            this._maxItem = new PrismContextMenuItem("Max", _MaxKey, ItemClicked);
            this._maxItem.Tag = AggregationTypes.Max;
            this._maxItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._maxItem.IsStateControl = stateItems;

            this._avgItem = new PrismContextMenuItem("Average", _AvgKey, ItemClicked);
            this._avgItem.Tag = AggregationTypes.Avg;
            this._avgItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._avgItem.IsStateControl = stateItems;

            this._cntItem = new PrismContextMenuItem("Count (duplicates)", _CntKey, ItemClicked);
            this._cntItem.Tag = AggregationTypes.Count;
            this._cntItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._cntItem.IsStateControl = stateItems;

            this._dcntItem = new PrismContextMenuItem("Count", _DCntKey, ItemClicked);
            this._dcntItem.Tag = AggregationTypes.DistinctCount;
            this._dcntItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._dcntItem.IsStateControl = stateItems;

            this._sumItem = new PrismContextMenuItem("Sum", _SumKey, ItemClicked);
            this._sumItem.Tag = AggregationTypes.Sum;
            this._sumItem.AutoCollapsOnClick = autoCollapseOnClick;
            this._sumItem.IsStateControl = stateItems;

            // The map covers all six types; a lookup with any other type, such as Unique, throws
            // KeyNotFoundException.
            this._itemsMap = new Dictionary<AggregationTypes, PrismContextMenuItem>(6);
            this._itemsMap.Add(AggregationTypes.Min, this._minItem);
            this._itemsMap.Add(AggregationTypes.Max, this._maxItem);
            this._itemsMap.Add(AggregationTypes.Avg, this._avgItem);
            this._itemsMap.Add(AggregationTypes.Sum, this._sumItem);
            this._itemsMap.Add(AggregationTypes.Count, this._cntItem);
            this._itemsMap.Add(AggregationTypes.DistinctCount, this._dcntItem);
        }

        #endregion

        #region Execution Members.
        /// <summary>
        /// Executes the change aggregation command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter,
            CustomSelectedNodes selection)
        {
        }
        /// <summary>
        /// Invoked when one of the aggregation items is clicked.
        /// Updates the aggregation type of the owner measure.
        /// </summary>
        /// <param name="sender">The owner data explorer.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void ItemClicked(object sender, EventArgs e)
        {         
        }
        #endregion
    }
}

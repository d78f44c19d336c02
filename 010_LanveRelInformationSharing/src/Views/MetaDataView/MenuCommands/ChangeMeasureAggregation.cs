using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Repository.Interfaces;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// Change measure aggregation menu command.
    /// </summary>
   public class ChangeMeasureAggregation:ChangeAggregation
    {
        #region Constants.
        /// <summary>
        /// Change measure aggregation type command key.
        /// </summary>
        public const string _Key = "DX_Menu_ChangeAggregation";
        #endregion Constants.

        #region Construction.
        /// <summary>
        /// Creates a new ChangeMeasureAggregation object.
        /// </summary>
        /// <param name="env">The current environment.</param>
        /// <param name="dataExplorer">The owner data explorer.</param>
        internal ChangeMeasureAggregation(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key)
        {
            // Items are built as checkable state items that collapse the menu when clicked.
            IsFirstInGroup = true;

            // Create the aggregation items.
            this.CreateItems(true, true);
        }
        #endregion

        #region Menu Update Members

        /// <summary>
        /// Rebuilds the submenu for the current tree selection. It is disabled unless exactly one
        /// editable, non-Unique measure is selected.
        /// </summary>
        public void UpdateMenu()
        {          
            if(this._dataExplorer.Tree.SelectedNodes.Count != 1)
            {
                // Not exactly one node is selected, clear the menu.
                Items = null;
                this.Enabled = false;
            }
            else if (!(this._dataExplorer.Tree.SelectedNodes[0] is MemberNode))
            {
                Items = null;
                this.Enabled = false;
            }
            else
            {
                MemberNode mn = this._dataExplorer.Tree.SelectedNodes[0] as MemberNode;

                //check if is a measure.
                if (!(mn.Member is IMeasure))
                {
                    // This is not a measure clear the menu.
                    Items = null;
                    this.Enabled = false;
                }
                else
                {
                    IMeasure measure = mn.Member as IMeasure;

                    // dim may be null; the captions then stay bare and the per-dimension exclusion
                    // below is skipped.
                    IDimension dim = measure.ParentDataSource.FindVisibleDimensionByBaseColumn(measure.BaseColumn);

                    // Disabling the menu when measure type is Unique.
                    if (measure.AggregationType == AggregationTypes.DistinctCount)
                    {
                        Items = null;
                        this.Enabled = false;
                        return;
                    }
                    else
                    {
                        // A data source that does not allow measures to be modified disables the
                        // menu.
                        if (!DimensionSettings.CanModifyMeasures(InformationSourceManagerDocument.GetManager().GetDataSource(measure.ParentDataSource)))
                        {
                            Items = null;
                            this.Enabled = false;
                            return;
                        }

                        else
                        {
                             this.Enabled = true;
                        }
                    }
                   
                    // Keep each item disabled until its state is resolved.
                    this._sumItem.Enabled = false;
                    // All items start disabled; the read-only branch leaves them so and shows only
                    // the current type.
                    this._avgItem.Enabled = false;
                    this._minItem.Enabled = false;
                    this._maxItem.Enabled = false;
                    this._cntItem.Enabled = false;
                    this._dcntItem.Enabled = false;
                    
                    UpdateItemCaptions(dim);
                    Items = new PrismCustomContextMenuItems(_Key, _Key);

                    // A read only measure shows only its own aggregation.
                    if (measure.ReadOnly)
                    {
                        // Assumes the measure's type is one of the six mapped types. Unique is
                        // ruled out above, and any other type throws.
                        Items.Add(_itemsMap[measure.AggregationType]);
                        _itemsMap[measure.AggregationType].Checked = true;
                    }
                    else
                    { 
                        // Handling non-numeric dimensions - ignoring Sum,Avg,Min,Max
                        if (((dim != null) && DimensionSettings.IsNumericDimension(dim)) || measure.IsNumeric)
                        {
                        // Sum, average, min and max are offered only for numeric data, either a
                        // numeric dimension or a numeric measure.
                        Items.Add(this._sumItem);
                        Items.Add(this._avgItem);
                        Items.Add(this._minItem);
                        Items.Add(this._maxItem);
                    }

                        Items.Add(this._cntItem);
                        Items.Add(this._dcntItem);
                        
                        // Checking the selected item
                        for(int i=0;i<Items.Count;i++)
                        {
                            // Exactly the item whose Tag equals the current aggregation is
                            // checked.
                            Items[i].Checked = measure.AggregationType == (AggregationTypes)Items[i].Tag;
                        }

                        this._sumItem.Enabled = true;
                        this._avgItem.Enabled = true;
                        this._minItem.Enabled = true;
                        this._maxItem.Enabled = true;
                        this._cntItem.Enabled = true;
                        this._dcntItem.Enabled = true;
                    
                        // Disable chosen items per dimension - cannot set 2 measures of the same dimension
                        // to the same
                        if (dim != null)
                        {
                            // Another visible measure on the same dimension keeps its aggregation
                            // type disabled, so two visible measures never share a type. Hidden
                            // ones leave it enabled.
                            List<IMeasure> measures = DimensionSettings.GetMeasures(dim);
                            for (int i = 0; i < measures.Count; i++)
                            {
                                if (measures[i] != measure)
                                {
                                    // This also disables items that were not added to the menu,
                                    // which has no visible effect.
                                    _itemsMap[measures[i].AggregationType].Enabled = !measures[i].Visible;
                                }
                            }
                    }
                }
            }
        }
        }

        #endregion

        /// <summary>
        /// Invoked when one of the aggregation items is clicked.
        /// Updates the aggregation type of the owner measure.
        /// </summary>
        /// <param name="sender">The owner data explorer.</param>
        /// <param name="e">The event arguments.</param>
        protected override void ItemClicked(object sender, EventArgs e)
        {
            PrismContextMenuItem item = sender as PrismContextMenuItem;
            // The selection is checked again because it can change between building the menu and
            // the click.
            if (this._dataExplorer.Tree.SelectedNodes.Count != 1)
            {
                return;
            }
            else if (!(this._dataExplorer.Tree.SelectedNodes[0] is MemberNode))
            {
                return;
            }
            MemberNode mn = this._dataExplorer.Tree.SelectedNodes[0] as MemberNode;

            //check if is a measure.
            if (!(mn.Member is IMeasure))
            {
                return;                
            }

            IMeasure measure = mn.Member as IMeasure;

            // If measure is read only quit immediately.
            if (measure.ReadOnly) return;

            // Tag was set to an AggregationTypes value in CreateItems.
            AggregationTypes newAggregation = (AggregationTypes)item.Tag;
            
            // Update the aggregation only, if the aggregation changed.
            if (newAggregation != measure.AggregationType)
            {
                // Choosing the aggregation the measure already has does nothing, so no update is
                // sent.
                this._dataExplorer.DataView.DataSourceCombo.CurrentDataSourceDocument.
                    UpdateMeasureAggregationType(measure, newAggregation);
            }
        }

        
    }
}

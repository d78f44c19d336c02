/*
 * Builds the Show/Hide Measures submenu for a dimension, with one item per aggregation the
 * dimension supports, and turns clicks on those items into creating or hiding measures on the
 * current data source document. UpdateMenu picks the dimension from the single selected node.
 * CreateMeasure takes it from a DimensionNode, while CreateMeasureFromMeasure takes the visible
 * dimension behind a selected measure's base column, and both hand it to UpdateItems. UpdateItems
 * stores it in _dimension, which ItemClicked later reads, and sets the check marks from the
 * dimension's visible measures.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Prism.Runtime.AES.Host;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;


using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceManager.Cache;

using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSourceManager.Dimensions;

using LanveRel.InformationSharing.Views.RenameView;

using Prism.Runtime.Common;

using LanveRel.InformationSourceManager;

using DevComponents.DotNetBar;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to create data measures for an existing dimension.
    /// </summary>
    public class CreateMeasure : ChangeAggregation
    {
        // Identifies the specific item on the menu. This is error free and easier
        // to edit than a hardcoded ID or some other static name
        public const string _Key = "DX_Menu_CreateMeasure";

        #region Constructors

        protected CreateMeasure(Environment env, DataExplorer dataExplorer, string key, string caption)
            : base(env, dataExplorer, key, caption)
        {
            IsFirstInGroup = false;

            CreateItems(true, false);
        }

        public CreateMeasure(Environment env, DataExplorer dataExplorer)
            : this(env, dataExplorer, _Key, "Show/Hide <b>&Measures</b>")
        {
        }

        #endregion

		/// <summary>
		/// This is the dimension the current submenu was built for. UpdateItems sets it, even to
		/// null, and ItemClicked reads it.
		/// </summary>
		IDimension _dimension;
		/* CreateMeasure */
		public virtual void UpdateMenu()
		{
			// Any selection other than exactly one DimensionNode removes the submenu and disables
			// the command.
			if (_dataExplorer.Tree.SelectedNodes.Count != 1)
			{
				Items = null;
				this.Enabled = false;
				return;
			}

			if (!(_dataExplorer.Tree.SelectedNodes[0] is DimensionNode))
			{
				Items = null;
				this.Enabled = false;
				return;
			}

			UpdateItems((_dataExplorer.Tree.SelectedNodes[0] as DimensionNode).Dimension);
		}

		/* CreateMeasure */
		protected void UpdateItems(IDimension dim)
        {
            // The dimension is stored before the null check, so a null dimension also makes later
            // clicks do nothing.
            _dimension = dim;

            if (dim == null)
            {
                Items = null;
                this.Enabled = false;
                return;
            }

            // _Key inside this method always means CreateMeasure._Key, since constants bind at
            // compile time, so CreateMeasureFromMeasure builds its submenu with the same
            // identifier.
            this.Enabled = true;
            // Rules for measures for a dimension
            Items = new PrismCustomContextMenuItems(_Key, _Key);

            // First item label
            PrismLabelItem li = new PrismLabelItem("Available Measures for <b>" + _dimension.Caption + "</b>");
            Items.Add(li);

			// Sum, average, min and max are offered only for numeric dimensions, _dcntItem only
			// when the connection is not OLAP, and _cntItem always. A non-numeric OLAP dimension
			// therefore lists only the label and _cntItem.
			if (DimensionSettings.IsNumericDimension(_dimension))
			{
				Items.Add(_sumItem);
				Items.Add(_avgItem);
				Items.Add(_minItem);
				Items.Add(_maxItem);
			}
			if (!dim.ParentDataSource.ParentConnection.IsOlap)
				Items.Add(_dcntItem);
			Items.Add(_cntItem);

            UpdateItemCaptions(dim);

            // All six check marks are cleared before re-marking, including items not added to this
            // submenu, so marks from a previously shown dimension do not carry over.
            _sumItem.Checked = false;
            _avgItem.Checked = false;
            _minItem.Checked = false;
            _maxItem.Checked = false;
            _cntItem.Checked = false;
			_dcntItem.Checked = false;

            List<IMeasure> measures = DimensionSettings.GetMeasures(_dimension);

            for (int i = 0; i < measures.Count; i++)
            {
                // Each visible measure checks the item mapped to its aggregation type; for
                // example, visible Sum and Count measures leave only _sumItem and _cntItem
                // checked.
                if (measures[i].Visible)
                    _itemsMap[measures[i].AggregationType].Checked = true;
            }
        }

		protected override void ItemClicked(object sender, EventArgs e)
        {
            if (_dimension == null)
				return;

            // The sender is the clicked aggregation item; its Tag must hold an AggregationTypes
            // value, and its caption becomes the measure name.
            PrismContextMenuItem item = sender as PrismContextMenuItem;

            string measureName = item.Caption;
            AggregationTypes type = (AggregationTypes)item.Tag;

			// The item's Checked state decides the action: checked creates the measure for
			// _dimension, unchecked hides that dimension's measure of this aggregation type.
			if (item.Checked)
				_dataExplorer.DataView.DataSourceCombo.CurrentDataSourceDocument.CreateMeasure(_dimension, measureName, type, true);
			else
				_dataExplorer.DataView.DataSourceCombo.CurrentDataSourceDocument.HideMeasure(_dimension, type, true);
		}
    }

	/// <summary>
	/// Offers the same submenu, reached from a selected measure instead of a dimension.
	/// </summary>
	public class CreateMeasureFromMeasure : CreateMeasure
	{
		// Identifies the specific item on the menu. This is error free and easier
		// to edit than a hardcoded ID or some other static name
        public new const string _Key = "DX_Menu_CreateMeasureFromMeasure";

		#region Constructors

        public CreateMeasureFromMeasure(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key, "Show/Hide <b>&Measures</b>")
		{
		}

		#endregion

		/* CreateMeasureFromMeasure*/
		public override void UpdateMenu()
		{
			if (_dataExplorer.Tree.SelectedNodes.Count != 1)
			{
				Items = null;
				this.Enabled = false;
				return;
			}

			if (!(_dataExplorer.Tree.SelectedNodes[0] is IMemberNode))
			{
				Items = null;
				this.Enabled = false;
				return;
			}

			IMember measure = (_dataExplorer.Tree.SelectedNodes[0] as IMemberNode).Member;

			if (!(measure is IMeasure))
			{
				Items = null;
				this.Enabled = false;
				return;
			}

			// Unlike the dimension variant, this one also requires the measure's data source to
			// allow measure changes.
			if (!DimensionSettings.CanModifyMeasures(Core.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(measure.ParentDataSource)))
			{
				Items = null;
				this.Enabled = false;
				return;
			}

            // If no visible dimension matches the base column, UpdateItems receives null and
            // disables the command.
            UpdateItems(measure.ParentDataSource.FindVisibleDimensionByBaseColumn((measure as IMeasure).BaseColumn));
		}
    }
}

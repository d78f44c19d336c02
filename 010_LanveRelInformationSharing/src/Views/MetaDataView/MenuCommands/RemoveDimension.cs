using System;
using System.Data;
using System.Linq.Expressions;

using System.Windows.Forms;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;

using Prism.Runtime.AES.Host;

using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;

using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Documents;


using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to hide dimensions.
    /// </summary>
    public class RemoveDimension : CustomTreeMenuItem
	{
		// Identifies the specific item on the menu. This is error free and easier
		// to edit than a hardcoded ID or some other static name
		public new const string _Key = "DX_Menu_RemoveDimension";

		private Environment _env;
		private DataExplorer _dexplorer;
		#region Constructors

		internal RemoveDimension(Environment env, DataExplorer dexplorer)
			: base("&Hide", null, _Key)
		{
			_env = env;
			_dexplorer = dexplorer;
		}
		#endregion

		#region CustomTreeMenuItem Members

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
		{
			// Only dimension selections are handled; any other filter does nothing.
			if (!(filter is DimensionSelectionFilter) && !(filter is MultiLevelDimensionSelectionFilter))
                return;

            DataSourceDocument currDS = _dexplorer.DataView.DataSourceCombo.CurrentDataSourceDocument;

            // Every selected node is hidden and each one must be a DimensionNode, because a node
            // of any other type fails the cast dereference.
            for (int i = 0; i < selection.Count; i++)
                currDS.HideDimension((selection[i] as DimensionNode).Dimension, true);

            // Focus goes back to the tree so keyboard navigation continues after the menu closes.
            tree.Focus();
		}
		#endregion
	}
}

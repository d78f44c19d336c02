using System;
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

using LanveRel.InformationSourceManager.Dimensions;

using LanveRel.InformationSourceManager.Controls.DimensionView;


using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to edit dimension.
    /// </summary>
    public class EditDimension : CustomTreeMenuItem
    {
		// Identifies the specific item on the menu. This is error free and easier
		// to edit than a hardcoded ID or some other static name
		public const string _Key = "DX_Menu_EditDimension";

		private Environment _env;
        private DataExplorer _dexplorer;
        #region Constructors

        internal EditDimension(Environment env, DataExplorer dexplorer)
            : base("Edi&t", null, _Key)
		{
            _env = env;
            _dexplorer = dexplorer;
            Tooltip = "Edit dimension properties.";
        }
		#endregion

		#region CustomTreeMenuItem Members

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
		{
            // Runs only for dimension selections; any other filter does nothing.
            if (!(filter is DimensionSelectionFilter) && !(filter is MultiLevelDimensionSelectionFilter))
                return;

            // Only the first selected node is edited. It is assumed to be a DimensionNode, and any
            // other node type fails on the next line.
            DimensionNode dimNode = selection[0] as DimensionNode;

            IDimension dim = dimNode.Dimension;

            DimensionViewArgs args = new DimensionViewArgs();

            // The dialog edits the settings that the active data source keeps for this dimension.
            args.DimensionSettings = _dexplorer.ActiveDatasource.GetDimensionSettings(dim);

            _env.FrameManager.ShowFloatingModal(typeof(DimensionView), new object[] { args });

		}
		#endregion
    }
}

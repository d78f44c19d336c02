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

using LanveRel.InformationSourceManager;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to hide measures.
    /// </summary>
    public class RemoveMeasure : CustomTreeMenuItem
	{
		// Identifies the specific item on the menu. This is error free and easier
		// to edit than a hardcoded ID or some other static name
        public new const string _Key = "DX_Menu_RemoveMeasure";

		private Environment _env;
		private DataExplorer _dexplorer;
		#region Constructors

		internal RemoveMeasure(Environment env, DataExplorer dexplorer)
			: base("&Hide", null, _Key)
		{
			_env = env;
			_dexplorer = dexplorer;
		}
		#endregion

		#region CustomTreeMenuItem Members

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
		{
            DataSourceDocument currDS = _dexplorer.DataView.DataSourceCombo.CurrentDataSourceDocument;
            IMeasure m;

            // The loop runs over a copy of the selection, so hiding measures cannot change the
            // collection being walked.
            CustomTreeNodeCollection filteredList = new CustomTreeNodeCollection(selection);

            for(int i = 0; i < filteredList.Count; i++)
            {
                // Selected nodes that are not measures are skipped, but every node must be a
                // MemberNode.
                m = (filteredList[i] as MemberNode).Member as IMeasure;

                if (m != null)
                    currDS.HideMeasure(m, false);
            }

            // Measures are hidden with false for the last argument and the data source is then
            // saved once, after all of them.
            LocalManagerService.SaveDatasource(currDS);

            tree.Focus();
		}
		#endregion
	}
}

/*
 * A folder node that groups dimension nodes under a name, which also serves as its Tag. Its null
 * Key means it is not found by key. It forwards ClearParentMemberNodes to each DimensionNode child
 * and skips children of any other type.
 */
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Resources;
using System.Drawing;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class DimensionGroupNode : CustomTreeNode, IDataExplorerNode
	{
		internal DimensionGroupNode( string name ) : base( name )
		{
			Tag = name;
			Key = null;
            AllowMultiSelection = false;
			ShowExpansionIndicator = true;
            Implementation = new FolderVI();
			Image = ResourceExtractor.GetImage("table.png");
            SelectionFilter = "DX.Filters.DimensionGroup";
        }

		#region Internal Methods

		internal virtual void ClearParentMemberNodes()
		{
			for ( int i = 0; i < Nodes.Count; i++ )
			{
				var dim = Nodes[i] as DimensionNode;
				if ( dim != null )
				{
					dim.ClearParentMemberNodes();
				}
			}
		}

		#endregion
	}
}

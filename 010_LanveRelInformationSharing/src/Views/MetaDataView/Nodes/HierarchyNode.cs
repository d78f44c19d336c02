/*
 * A folder-style tree node that groups the dimension nodes of a data source. Its constructor sets
 * the tag to the node's name, gives it a folder image and folder visual implementation, and
 * disallows multi-selection. ClearParentMemberNodes passes the clear request down to each
 * DimensionNode child and skips any other kind of child.
 */
using LanveRel.InformationSourceManager;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    /// <summary>Defines this as a node that holds the latest references to a datasources' dimensions.</summary>
    public class HierarchyNode
        : CustomTreeNode
        , IDataExplorerNode
    {

        internal HierarchyNode(string name)
            : base(name)
        {
            Tag = name;
            AllowMultiSelection = false;
            ShowExpansionIndicator = true;
            Image = ISImages.GetImage(ISImageTypes.Folder);
            Implementation = new FolderVI();
        }

        internal virtual void ClearParentMemberNodes()
        {
            for (int i = 0; i < Nodes.Count; i++)
			{
                // The as-cast gives null for children of other node types, so only DimensionNode
                // children are cleared.
                DimensionNode node = Nodes[i] as DimensionNode;
                if(node != null)
                    node.ClearParentMemberNodes();
            }
        }
    }
}

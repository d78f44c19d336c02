using System;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    /// <summary>
    /// Base filter for repository folder nodes. It keeps only RepositoryFilterNode entries in the
    /// selection.
    /// </summary>
    public abstract class RepositoryFilterSelectionFilter : SelectionFilterBase
    {
        CustomTreeNodeCollection _lastSelection = null;
        Prism.Runtime.AES.Host.Environment _env = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public RepositoryFilterSelectionFilter(Prism.Runtime.AES.Host.Environment env, string key) :
            base(key)
        {
            if (env == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");
            }
            _env = env;
        }

        /// <summary>
        /// The PRIZM environment this filter was created with.
        /// </summary>
        public Prism.Runtime.AES.Host.Environment Env
        {
            get
            {
                return _env;
            }
        }
        /// <summary>
        /// Last set of nodes selected and passed through this filter.
        /// </summary>
        public CustomTreeNodeCollection LastSelection
        {
            get
            {
                return _lastSelection;
            }
        }

        /// <summary>
        /// Updates the context menu passed as arguemnt with items specific
        /// to the nodes being selected at the moment.
        /// </summary>
        /// <param name="tree">The tree firing the context menu.</param>
        /// <param name="items">The items to be added to the context menu.</param>
        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {
            if (tree == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }
            if (tree.SelectedNodes.Count != 1)
            {
                return;
            }
            RepositoryFilterNode rfn = tree.SelectedNodes[0] as RepositoryFilterNode;
            if (rfn == null)
            {
                return;
            }
            // "Clear" is only offered when exactly one folder node is right-clicked. It is enabled
            // only if the folder holds children.
            items.Add(tree.MenuManager.Commands["DX_Menu_ClearFilterNode"]);
            items["DX_Menu_ClearFilterNode"].Enabled = rfn.HasNodes;
        }

        /// <summary>
        /// Called when a node is removed from the current selection.
        /// </summary>
        /// <param name="node">The node that was removed.</param>
        public override void RemovedFromSelection(CustomTreeNode node)
        {
        }

        /// <summary>
        /// Called when the filter has become inactive.
        /// </summary>
        public override void Deactivate()
        {
            // Deactivating drops both references, so a later menu or drag does not use a stale
            // selection.
            _generatedSelection = null;
            _lastSelection = null;
        }

        /// <summary>
        /// Called by the CustomTree when a new selection is made and this filter becomes current.
        /// Allows this filter to remark the nodes as selected. 
        /// </summary>
        /// <param name="selectedNodes">All selected nodes on the tree</param>
        /// <param name="nodes">The set of nodes selected by this filter, should be a sbuset of selected
        /// nodes</param>
        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // The index only advances when a node is kept, because RemoveAt shifts the following
            // items down.
            for (int i = 0; i < nodes.Count;)
            {
                if (!(nodes[i] is RepositoryFilterNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            // If nothing is left, the earlier selection state is kept rather than cleared.
            if (nodes.IsEmpty)
            {
                return;
            }
            _generatedSelection = null;
            // Holds the filtered collection passed in, not a copy, so later changes by the caller
            // show up here.
            _lastSelection = nodes;
            if (nodes.Count == 1)
            {
                // A generated selection exists only for a single folder. With several folders it
                // stays null.
                _generatedSelection = nodes[0].Tag;
            }
        }
    }
}

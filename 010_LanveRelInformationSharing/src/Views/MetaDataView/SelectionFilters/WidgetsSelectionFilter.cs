/*
 * Handles selections of widgets folder nodes. FilterSelection keeps only WidgetsNode entries,
 * records them as the last selection and exposes the single node's Tag as the generated selection.
 * The context menu offers a clear command for one selected folder, enabled only when the folder
 * has children. Deactivate forgets both the selection and the generated value.
 */
using System;

using Prism.Runtime.AES.Host;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class WidgetsSelectionFilter : SelectionFilterBase
    {
        public const string _Key = "DX.Filters.Widgets";
        CustomTreeNodeCollection _lastSelection = null;
        Prism.Runtime.AES.Host.Environment _env = null;

        public WidgetsSelectionFilter(Prism.Runtime.AES.Host.Environment env) :
            base(_Key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
        }

        public Prism.Runtime.AES.Host.Environment Env
        {
            get
            {
                return _env;
            }
        }

        public CustomTreeNodeCollection LastSelection
        {
            get
            {
                return _lastSelection;
            }
        }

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
            // The menu is built only for exactly one selected node that is a WidgetsNode; any
            // other selection adds no items.
            if (tree.SelectedNodes.Count != 1)
            {
                return;
            }
            WidgetsNode wn = tree.SelectedNodes[0] as WidgetsNode;
            if (wn == null)
            {
                return;
            }
            items.Add(new PrismLabelItem("Widget(s)"));
            items.Add(tree.MenuManager.Commands["DX_Menu_ClearWidgets"]);
            // Clearing is enabled only when the folder currently has child nodes.
            items["DX_Menu_ClearWidgets"].Enabled = wn.HasNodes;
        }

        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // Non-folder nodes are removed in place, and the index moves on only past kept nodes.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is WidgetsNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            // An empty result leaves the previous selection state in place.
            if (nodes.IsEmpty)
            {
                return;
            }
            _generatedSelection = null;
            _lastSelection = nodes;
            // With two or more folders selected the generated selection stays null, while
            // LastSelection still holds them all.
            if (nodes.Count == 1)
            {
                _generatedSelection = nodes[0].Tag;
            }
        }

        public override void RemovedFromSelection(CustomTreeNode node)
        {
        }

        public override void Deactivate()
        {
            _generatedSelection = null;
            _lastSelection = null;
        }
    }
}

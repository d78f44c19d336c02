/*
 * Handles selections of widget nodes. It keeps a WidgetsRepositoryWraps collection of the selected
 * widgets' data, which it hands out as the generated selection. The widget drag command is offered
 * only while that collection holds data. FilterSelection adds to the collection.
 * RemovedFromSelection and Deactivate take entries out and recompute or clear the drag offer. The
 * context menu offers rename and remove, and AllowRemoval reports whether any widget data is held.
 */
using System;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.Common.Menus;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class WidgetSelectionFilter : SelectionFilterBase, ISupportRemoval
    {
        public const string _Key = "DX.Filters.Widget";
        CustomTree _tree;
        /// <summary>
        /// Widget data of the selected nodes; the same instance is returned by Widgets and used as
        /// the generated selection.
        /// </summary>
        WidgetsRepositoryWraps _widgets;

        public WidgetSelectionFilter(Prism.Runtime.AES.Host.Environment env, CustomTree tree) :
            base (_Key)
        {
            PrismNullArgumentException.VerifyNotNull(tree, "tree");
            _tree = tree;
            _widgets = new WidgetsRepositoryWraps();
            DragCommands.Add(new DragWidget(env));
            AvailableDragCommands.Add(DragCommands[0]);
            // The drag command is made current at construction, before any widget has been
            // selected.
            CurrentDragCommand = AvailableDragCommands[0];
		}

        public WidgetsRepositoryWraps Widgets
        {
            get
            {
                return _widgets;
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
            // Rename is enabled only for exactly one selected node, while remove stays enabled for
            // any selection count.
            bool enabled = (tree.SelectedNodes.Count == 1);
            items.Add(new PrismLabelItem("Widget(s)"));
            items.Add(tree.MenuManager.Commands["DX_Menu_RenameWidget"]);
            items.Add(tree.MenuManager.Commands["DX_Menu_RemoveWidgets"]);

            items["DX_Menu_RenameWidget"].Enabled = enabled;
            items["DX_Menu_RemoveWidgets"].Enabled = true;
	    }

        public override void RemovedFromSelection(CustomTreeNode node)
        {
            // Non-widget nodes leave the collection unchanged, but the drag offer is still rebuilt
            // below.
            if (node is WidgetNode)
            {
                _widgets.Remove((node as WidgetNode).WidgetData);
            }
            AvailableDragCommands.Clear();
            CurrentDragCommand = null;
            // Once the last widget is removed, no drag command is offered and CurrentDragCommand
            // stays null.
            if (_widgets.IsEmpty)
            {
                return;
            }
            AvailableDragCommands.Add(DragCommands[0]);
            CurrentDragCommand = AvailableDragCommands[0];
        }
        
        public override void Deactivate()
        {
            _widgets.Clear();
            _generatedSelection = null;
            CurrentDragCommand = null;
            AvailableDragCommands.Clear();
        }

	    public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // Removes non-widget nodes in place; the index advances only when a node is kept, so
            // no element is skipped after a removal.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is WidgetNode))
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            // If no widget node was selected, the earlier selection and drag state are kept.
            if (nodes.IsEmpty)
            {
                return;
            }
            _generatedSelection = null;
            CurrentDragCommand = null;
            AvailableDragCommands.Clear();
            if (!nodes.IsEmpty)
            {
                WidgetNode wn;
                // _widgets is not cleared before this loop, so data from earlier selections stays
                // until RemovedFromSelection or Deactivate removes it.
                for (int i = 0; i < nodes.Count; i++)
                {
                    wn = nodes[i] as WidgetNode;
                    if (wn != null)
                    {
                        _widgets.Add(wn.WidgetData);
                    }
                }
                _generatedSelection = _widgets;
                if (!_widgets.IsEmpty)
                {
                    AvailableDragCommands.Add(DragCommands[0]);
                    CurrentDragCommand = DragCommands[0];
                }
            }
        }
        /// <summary>
        /// Removal is allowed whenever the filter holds any widget data; the tree and node
        /// arguments are not consulted.
        /// </summary>
        public bool AllowRemoval(CustomTree tree, CustomSelectedNodes nodes)
        {
            return !_widgets.IsEmpty;
        }
    }
}

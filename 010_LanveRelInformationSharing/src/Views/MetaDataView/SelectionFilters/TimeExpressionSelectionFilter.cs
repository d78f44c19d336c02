/*
 * Handles selections of time expression nodes. It takes the first selected node's expression as
 * the generated selection and offers the single drag command created in the constructor.
 * Deactivation drops both the selection and the drag offer.
 */
using System;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class TimeExpressionSelectionFilter : SelectionFilterBase
    {
        public const string _Key = "DX.Filters.TimeExp";
        
        public TimeExpressionSelectionFilter(Prism.Runtime.AES.Host.Environment env) :
            base(_Key)
        {
            DragCommands.Add(new DragTimeExpression(env));
        }

        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {
        }

        public override void RemovedFromSelection(CustomTreeNode node)
        {
        }

        public override void Deactivate()
        {
            _generatedSelection = null;
            // Clearing the available commands means no drag is offered until FilterSelection
            // accepts a time expression node again.
            AvailableDragCommands.Clear();
        }

        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            if (nodes.IsEmpty)
            {
                return;
            }
            // Only the first node is checked: if it is not a time expression node every node is
            // dropped, otherwise later nodes are left in the collection but not used.
            if (!(nodes[0] is TimeExpressionNode))
            {
                nodes.Clear();
                return;
            }
            _generatedSelection = (nodes[0] as TimeExpressionNode).Expression;
            AvailableDragCommands.Clear();
            AvailableDragCommands.Add(DragCommands[0]);
        }
    }
}

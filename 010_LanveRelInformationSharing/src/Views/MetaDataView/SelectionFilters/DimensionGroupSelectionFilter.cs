/*
 * A selection filter for dimension-group nodes. It prunes a selection down to DimensionGroupNode
 * entries. When exactly one group remains, it collects one dimension for each recognised child and
 * offers the DragAllDimensions command. DimensionNode children contribute their Dimension,
 * MultiLevelDimensionNode and TimeHierarchyNode children contribute their YearsDimension, and
 * other children are skipped. The list is stored in _generatedSelection, which Deactivate clears
 * together with the drag command state.
 */
using System.Collections.Generic;
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class DimensionGroupSelectionFilter
        : SelectionFilterBase
    {
        public const string _Key = "DX.Filters.DimensionGroup";

        private Environment _env;

        public DimensionGroupSelectionFilter(Environment env)
            : base(_Key)
        {
            _env = env;
            DragCommands.Add(new DragAllDimensions(env));
        }

        #region Overrides
        public override void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
        {

        }

        public override void RemovedFromSelection(CustomTreeNode node)
        {

        } 
        #endregion

        #region Implementation
        public override void Deactivate()
        {
            _generatedSelection = null;
            CurrentDragCommand = null;
            AvailableDragCommands.Clear();
        }

        public override void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes)
        {
            // The index advances only when a node is kept, because RemoveAt shifts the next node
            // into position i.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is DimensionGroupNode))
                    nodes.RemoveAt(i);
                else i++;
            }

            // When nothing remains, the earlier selection state is left untouched.
            if (nodes.IsEmpty)
                return;

            Deactivate();
            // With two or more groups selected, the filter stays deactivated and offers no drag
            // command.
            if (nodes.Count == 1)
            {
                List<IDimension> dims = new List<IDimension>();
                foreach (var node in nodes[0].Nodes)
                {
                    if (node is DimensionNode)
                    {
                        dims.Add((node as DimensionNode).Dimension);
                    }
                    else if (node is MultiLevelDimensionNode)
                    {
                        dims.Add((node as MultiLevelDimensionNode).YearsDimension);
                    }
                    else if (node is TimeHierarchyNode)
                    {
                        dims.Add((node as TimeHierarchyNode).YearsDimension);
                    }
                    
                }
                _generatedSelection = dims;
                // DragCommands[0] is the DragAllDimensions instance added in the constructor.
                AvailableDragCommands.Add(DragCommands[0]);
                CurrentDragCommand = DragCommands[0];
            }
        } 
        #endregion
    }
}

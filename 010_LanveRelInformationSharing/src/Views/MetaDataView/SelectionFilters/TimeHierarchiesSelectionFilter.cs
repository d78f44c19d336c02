/*
 * A selection filter that narrows a tree selection to TimeHierarchyNode entries. For a single
 * selected node, it exposes that node's years dimension through YearsDimension and offers the
 * DragYearsDimension command. The value comes from TimeHierarchyNode.YearsDimension, so it is null
 * when the node has no children.
 */
using LanveRel.InformationSharing.Views.MetaDataView.DragCommands;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    public class TimeHierarchiesSelectionFilter
        : SelectionFilterBase
    {
        public const string _Key = "DX.Filters.TimeHierarchy";

        private Environment _env;

        public TimeHierarchiesSelectionFilter(Environment env)
            : base(_Key)
        {
            _env = env;
            DragCommands.Add(new DragYearsDimension(env));
        }

        public IDimension YearsDimension
        {
            get
            {
                // Null whenever the filter is deactivated, because Deactivate clears
                // _generatedSelection.
                return _generatedSelection as IDimension;
            }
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
            // Advances only on kept nodes, because RemoveAt shifts the next one into position i.
            for (int i = 0; i < nodes.Count; )
            {
                if (!(nodes[i] is TimeHierarchyNode))
                    nodes.RemoveAt(i);
                else i++;
            }

            if (nodes.IsEmpty)
                return;

            Deactivate();
            // A selection of several nodes leaves the filter deactivated with no drag command.
            if (nodes.Count == 1)
            {
                _generatedSelection = (nodes[0] as TimeHierarchyNode).YearsDimension;
                AvailableDragCommands.Add(DragCommands[0]);
                CurrentDragCommand = DragCommands[0];

            }
        }
        #endregion
    }
}

/*
 * Menu command that collapses the parent of the first selected tree node; it does nothing when the
 * selection is null or empty, or the node has no parent.
 */
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class CollapseToParent : CustomTreeMenuItem
    {
        public new const string _Key = "DX_Menu_CollapseToParent";

        internal CollapseToParent()
            : base("&Collapse to Parent", null, _Key)
        {
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (selection == null || selection.IsEmpty)
            {
                return;
            }

            selection[0].Parent?.Collapse();
        }
    }
}

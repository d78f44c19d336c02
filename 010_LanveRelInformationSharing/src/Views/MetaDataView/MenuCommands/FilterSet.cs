/*
 * Supplies the filter input for the Filter menu command when sets are selected in the tree. A
 * single selected set is returned as is. Several sets are wrapped in a union slicer whose input
 * parameter is assigned every selected set. An empty selection or a non-set selection gives null.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Host;

    public class FilterSet : Filter
    {
        /// <summary>
        /// The key of the command that filters by the selected sets
        /// </summary>
        public const string _Key = "DX_Menu_FilterSet";

        internal FilterSet(Environment env, CustomTree tree)
            : base(env, tree, _Key)
        {
        }

        protected override object GetInput(ISelectionFilter filter)
        {
            if (!(filter is SetSelectionFilter))
            {
                return null;
            }

            object Input = null;
            SetCollection setCol = (filter as SetSelectionFilter).ClonedSets;

            if (!setCol.IsEmpty)
            {
                if (setCol.Count == 1)
                {
                    Input = setCol[0];                    
                }
                else
                {
                    // The sets are assigned to the union's input parameter as IAssignableWrapper
                    // items. For example, three selected sets fill a three-element array in
                    // selection order.
                    IAssignableWrapper[] assight = new IAssignableWrapper[setCol.Count];
                    for (int i = 0; i < setCol.Count; i++)
                    {
                        assight[i] = setCol[i];
                    }

                    UnionSlicer un = new UnionSlicer();
                    un.InputParameter.AssignWrappers(assight);

                    Input = un;
                }
            }

            return Input;
        }
    }
}

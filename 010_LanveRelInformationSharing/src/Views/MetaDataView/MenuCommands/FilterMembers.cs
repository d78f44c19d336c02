/*
 * Supplies the filter input for the Filter menu command when members are selected in the tree. The
 * selection's cloned member slicer is used as is. The exception is when the only assigned member
 * is the All member, which is replaced by a slicer over the whole dimension.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.AES.Host;


    public class FilterMembers : Filter
    {
        /// <summary>
        /// The key of the command that filters by the selected members
        /// </summary>
        public const string _Key = "DX_Menu_FilterMembers";

        internal FilterMembers(Environment env, CustomTree tree)
            : base(env, tree, _Key)
        {
        }

        protected override object GetInput(ISelectionFilter filter)
        {
            if (!(filter is MemberSelectionFilter))
            {
                return null;
            }

            MemberSlicer memberSlicer = (filter as MemberSelectionFilter).ClonedMembers;

            Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValue v = memberSlicer.Parameters["Members Of The Same Dimension"].Value;
            ISlicer Input = null;
            // For example, selecting only the All member gives a count of 1 holding an AllMember,
            // so the all-dimension slicer is used. Selecting All plus another member gives a count
            // of 2, so the member slicer is used.
            if ((v.Count == 1) && (v[0] is AllMember))
            {
                Input = FilterTools.CreateAllDimensionSlicer(memberSlicer.Dimensionality);
            }
            else
            {
                Input = memberSlicer;
            }

            return Input;
        }
    }
}

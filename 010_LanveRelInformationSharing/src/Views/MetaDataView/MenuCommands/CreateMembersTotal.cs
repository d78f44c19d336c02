/*
 * Builds a total calculation over the members selected in the data explorer tree. This is the
 * member-specific step of the Aggregate menu command. It aggregates the selection's cloned member
 * slicer. It returns null when the selection is not a member selection, the slicer is missing, or
 * no members are assigned.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Host;


    /// <summary>
    /// Creates a total calculation over the selected members
    /// </summary>
    public class CreateMembersTotal : Aggregate
    {
        /// <summary>
        /// The key of the command that creates a total of the selected members
        /// </summary>
        public const string _Key = "DX_Menu_CreateMembersTotal";

        internal CreateMembersTotal(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key)
        {
        }

        protected override CalculatedMember CreateAggregation(AggregationTypes type, string captionPostfix)
        {
            if (!(_dataExplorer.Tree.SelectionFilter is MemberSelectionFilter))
            {
                return null;
            }

            Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer memberSlicer = (_dataExplorer.Tree.SelectionFilter as MemberSelectionFilter).ClonedMembers;
           
            if ((memberSlicer == null) || (!memberSlicer.Parameters["Members Of The Same Dimension"].IsAssigned))
            {
                return null;
            }

            // The caption joins postfix and slicer caption with a space. For example, "Sum" and a
            // slicer captioned "Selected Members" give "Sum Selected Members".
            string cp = captionPostfix + " " + memberSlicer.Caption;

            CalculatedMember aggregate = memberSlicer.Aggregate(type, cp);

            return aggregate;
        }
    }

}

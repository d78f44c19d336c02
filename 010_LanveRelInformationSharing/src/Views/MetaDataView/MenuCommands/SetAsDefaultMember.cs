/*
 * Makes the single member selected in the data explorer tree the default member in its data source
 * document. Execute checks for a member selection holding exactly one node and deep-clones the
 * selected member. It finds the data source document through the information source manager, using
 * the member's data source tag. The clone is then passed to that document's SetDefaultMember.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Resources;
    using System.Windows.Forms;

    public class SetAsDefaultMember : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_SetAsDefaultMember";

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;


        internal SetAsDefaultMember(Environment env)
            : base("Set As Defa&ult", null, _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _env = env;
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is MemberSelectionFilter))
            {
                return;
            }

            if (selection.Count != 1)
            {
                return;
            }
                         
            // A clone that is not an IMember ends the command without any change.
            IMember member = (filter as MemberSelectionFilter).Member.DeepClone(true) as IMember;

            if (member == null)
            {
                return;
            }

            // The data source is found by the tag of the parent dimension's data source. This is
            // the same tag the metadata cache updates are keyed by.
            DataSourceDocument document = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(member.ParentDimension.ParentDataSource.Tag);

            document.SetDefaultMember(member);
        }
    }
}

/*
 * Loads the members of a dimension's last level under a multi-level all-member node. It reuses the
 * level reader's cached-or-queried path but replaces how members become nodes. LoadMembers clears
 * the parent and adds one multi-level member node per member. Each node is flagged with whether
 * its level is the last level of the visible dimension. Afterwards the parent is expanded, or its
 * expansion indicator is hidden when no members came back.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.IntelliAppServices.Query;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    public class MultiLevelAllMemberDataReader : LevelDataReader
    {
        public const string _Key = "DX.MultiLevelAllMemberDataReader";

        public MultiLevelAllMemberDataReader(DataExplorer dexplorer)
            : base(dexplorer, _Key)
        {
        }

        protected override void LoadMembers(Libraries.QuestionComposition.Data.MemberReadOnlyCollection members, CustomTreeNode parent, ILevel parentLevel)
        {
            System.Drawing.Image img = ISImages.GetMemberImageSmall(parentLevel.ParentDimension);

            // QueryLevel already wraps cached loads in BeginUpdate/EndUpdate. The current state is
            // therefore recorded, and the update pair is opened and closed here only when no
            // update is in progress.
            bool updating = _dexplorer.Tree.Updating;

            Prism.Libraries.QuestionComposition.Data.IDimension dimension = parentLevel.ParentDimension.ParentDataSource.FindVisibleDimensionByBaseColumn(parentLevel.ParentDimension.BaseColumn);
            // The level's ordinal is compared with the visible dimension's level count. For
            // example, ordinal 2 with 3 levels gives true, which is passed to every new node.
            bool isLastLevel = parentLevel.Ordinal >= dimension.Levels.Count - 1;

            if (!updating)
            {
                _dexplorer.Tree.BeginUpdate();
            }

            parent.Nodes.Clear();

            for (int i = 0; i < members.Count; i++)
                parent.Nodes.Add(new LanveRel.InformationSharing.Views.MetaDataView.Nodes.MultiLevelMemberNode(parent, members[i], img, isLastLevel));

            //if there are no node data then hide the expansion indicator
            if (members.Count == 0)
            {
                parent.ShowExpansionIndicator = false;
            }
            else if (!parent.IsExpanded)
            {
                parent.Expand();
            }

            if (!updating)
            {
                _dexplorer.Tree.EndUpdate();
            }
        }


        #region IDataReader Members

        public override void CreateNodes(CustomTreeNode parent, System.EventHandler callback)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            TypeErrorException.CheckType<MultiLevelAllMemberNode>(parent);

            IDimension parentDimension = (parent as MemberNode).Member.ParentDimension;
            // Levels[Count - 1] selects the last level of the member's dimension, not the next
            // level down.
            ILevel nextLevel = parentDimension.Levels[parentDimension.Levels.Count - 1];

            QueryLevel(parent, nextLevel, callback);
        }

        #endregion IDataReader Members
    }
}

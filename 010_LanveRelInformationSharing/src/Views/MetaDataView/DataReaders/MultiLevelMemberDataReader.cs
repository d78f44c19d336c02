/*
 * Expands a multi-level member node by querying the last level of the next dimension, restricted
 * by a member slicer built from the expanded member. The query runs through the base reader's
 * ProcessQueryWrap with the callback. LoadMembers then appends one multi-level member node per
 * returned member. When no tree update is running, LoadMembers begins one and records in
 * _endUpdate that it opened the update itself.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    public class MultiLevelMemberDataReader : MembersAbstractReader, IDataReader, IDictionaryElement
    {
        public const string _Key = "DX.MultiLevelMemberDataReader";

        public MultiLevelMemberDataReader(DataExplorer dexplorer)
            : base(dexplorer)
        {
        }

        protected override void LoadMembers(Libraries.QuestionComposition.Data.MemberReadOnlyCollection members, CustomTreeNode parent, Libraries.QuestionComposition.Data.ILevel level)
        {
            // Reset on every call, so the flag reflects only whether this call began the tree
            // update.
            _endUpdate = false;
            bool updating = _dexplorer.Tree.Updating;

            if (!updating)
            {
                _endUpdate = true;
                _dexplorer.Tree.BeginUpdate();
            }

            System.Drawing.Image img = ISImages.GetMemberImageSmall(level.ParentDimension);

            // get the correct dimension from the tree view, the dimension in this combination might not be the right one
            Prism.Libraries.QuestionComposition.Data.IDimension dimension = level.ParentDimension.ParentDataSource.FindVisibleDimensionByBaseColumn(level.ParentDimension.BaseColumn);
            // True when this level's ordinal reaches the last index of the visible dimension found
            // by base column. For example, ordinal 1 of 2 levels gives true.
            bool isLastLevel = level.Ordinal >= dimension.Levels.Count - 1;

            // Members are appended to the existing children; the parent is not cleared first here.
            for (int i = 0; i < members.Count; i++)
                parent.Nodes.Add(new LanveRel.InformationSharing.Views.MetaDataView.Nodes.MultiLevelMemberNode(parent, members[i], img, isLastLevel));
        }

        #region IDataReader Members

        public bool Asynch
        {
            get { return true; }
        }

        public void CreateNodes(CustomTreeNode parent, System.EventHandler callback)
        {
            // A null parent raises the NullReference exception from the shared Exceptions helper
            // instead of the argument check the other readers use.
            if (parent == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");

            TypeErrorException.CheckType<LanveRel.InformationSharing.Views.MetaDataView.Nodes.MultiLevelMemberNode>(parent);
            IMember parentMember = (parent as LanveRel.InformationSharing.Views.MetaDataView.Nodes.MultiLevelMemberNode).Member;

            // The document's next dimension after the member's own supplies the child level. Its
            // last level is queried, restricted by a slicer built from the expanded member.
            IDimension nextDimension = DataSourceDocument.GetNextDimension(parentMember.ParentDimension);

            MemberSlicer mSlicer = MemberSlicer.CreateFromMember(parentMember);

            LevelQueryWrap lq = new LevelQueryWrap(_dexplorer.Env, nextDimension.Levels[nextDimension.Levels.Count - 1], mSlicer);

            ProcessQueryWrap(parent, lq, callback);
        }

        #endregion IDataReader Members

        #region IDictionaryElement Members

        public object Key
        {
            // Always the class constant, since this reader has no per-instance key.
            get { return _Key; }
        }

        #endregion IDictionaryElement Members
    }
}

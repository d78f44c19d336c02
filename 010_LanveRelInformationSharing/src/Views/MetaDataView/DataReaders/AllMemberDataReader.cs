/*
 * Expands an all-member tree node by loading the members of the second level of that member's
 * dimension. It reuses the level reader's path, which loads cached members at once or queries them
 * otherwise.
 */
using System.Diagnostics.CodeAnalysis;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    public class AllMemberDataReader : LevelDataReader
    {
        public const string _Key = "DX.AllMemberDataReader";

        #region Constructors

        public AllMemberDataReader(DataExplorer dexplorer)
            : base(dexplorer, _Key)
        {
        }

        #endregion Constructors

        #region IDataReader Members

        public override void CreateNodes(CustomTreeNode parent, System.EventHandler callback)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            // The check requires an AllMemberNode, but the cast below reads it as a MemberNode.
            // Levels[1] skips the first level, so the member's dimension must have at least two
            // levels for the index to be valid.
            TypeErrorException.CheckType<AllMemberNode>(parent);

            IMemberExpression memberExp = (parent as MemberNode).Member;

            QueryLevel(parent, memberExp.ParentDimension.Levels[1], callback);
        }

        #endregion IDataReader Members
    }
}

/*
 * A leaf node for a time-expression Set, whose caption and key come from the set and whose image
 * comes from its dimensionality. The set is kept in Tag.
 */
using LanveRel.InformationSourceManager;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class TimeExpressionNode : CustomTreeNode, IDataExplorerNode
    {
        internal TimeExpressionNode(DimensionNode parentNode, Set timeExpression) : base(timeExpression.Caption, timeExpression.UniqueID)
        {
            Tag = timeExpression;

            SelectionFilter = "DX.Filters.TimeExp";

            Image = ISImages.GetMemberImageSmall(timeExpression.Dimensionality);

            ShowExpansionIndicator = false;

            AllowMultiSelection = false;

            Implementation = new DefaultVI();
        }

        public Set Expression { get { return Tag as Set; } }

        /// <summary>
        /// Calls IAssignable.DeepClone(false) on every access. A null Expression makes the call
        /// throw, and a set that does not implement IAssignable fails the cast.
        /// </summary>
        public Set ExpressionCloned { get { return ((IAssignable)Expression).DeepClone(false) as Set; } }
    }
}

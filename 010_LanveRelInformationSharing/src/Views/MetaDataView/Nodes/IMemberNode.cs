using System;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    /// <summary>
    /// Represents a member node, i.e. a node that holds a reference to a member.
    /// </summary>
    public interface IMemberNode
    {
        /// <summary>
        /// Updates a member on the node.
        /// </summary>
        /// <param name="m">Member to update the node with.</param>
        void UpdateMember(IMember m);

        /// <summary>
        /// Gets the member.
        /// </summary>
        IMember Member { get; }

        /// <summary>
        /// Gets the inner node member unique identifier.
        /// </summary>
        String MemberUniqueId { get; }

        /// <summary>
        /// Gets whether the member is default.
        /// </summary>
        Boolean IsDefault { get; }
    }
}

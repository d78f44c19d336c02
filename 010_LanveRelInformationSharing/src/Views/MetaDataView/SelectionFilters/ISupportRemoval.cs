using System;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters
{
    /// <summary>
    /// Represents a tree node filter that marks certain items as removable.
    /// </summary>
    public interface ISupportRemoval
    {
        /// <summary>
        /// Determines whether to allow removal to the nodes.
        /// </summary>
        /// <param name="tree">The tree the removal need to occur in.</param>
        /// <param name="nodes">The nodes to test their possibility removal.</param>
        /// <returns>True if the nodes can be removed, otherwise false.</returns>
        Boolean AllowRemoval(CustomTree tree, CustomSelectedNodes nodes);
    }
}

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Provides menu functionality to refresh the children of the selected <see cref="MemberNode"/>.
    /// </summary>
    public class RefreshMember : CustomTreeMenuItem
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RefreshMember";

        #endregion public interface
        #region private fields

        /// <summary>
        /// Holds the <see cref="Environment"/>.
        /// </summary>
        private Environment _env;

        #endregion private fields
        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshMember"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RefreshMember(Environment env) :
            base(
                "&Refresh Children",
                ISImages.GetImage(ISCommands.Refresh),
                _Key)
        {
            // The environment is required, so a missing one fails here at construction rather than
            // later.
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }
            _env = env;
        }

        #endregion internal interface

        #region public overrides

        /// <summary>
        /// Executes the menu command.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // Acts only on a single selected member node; anything else is ignored.
            if ((selection.Count != 1) ||
                !(selection[0] is MemberNode))
            {
                return;
            }
            if (!(filter is MemberSelectionFilter))
            {
                return;
            }

            MemberNode node = selection[0] as MemberNode;

            // Repaints stay suspended until EndUpdate, so the collapse, clear and reload appear as
            // one change.
            tree.BeginUpdate();
            // Records whether the node was open, so that reopening it after the reset shows
            // freshly loaded children.
            bool expand = false;
            //Remember expanded state
            if (node.IsExpanded)
            {
                expand = true;
                // Collapse it to remove the old nodes
                node.Collapse();
            }
            // Clear the nodes, this will result in a re load
            node.Nodes.Clear();
            // Refresh the members
            node.Member.Reset();
            // The All member stands for the whole dimension, so the dimension is reset as well as
            // the member.
            if (node is AllMemberNode)
            {
                node.Member.ParentDimension.Reset();
            }
            // Restore expanded state
            if (expand)
            {
                // Expanding after the resets reloads the children from the refreshed data.
                node.Expand();
            }
            tree.EndUpdate();
        }

        #endregion public overrides
    }
}

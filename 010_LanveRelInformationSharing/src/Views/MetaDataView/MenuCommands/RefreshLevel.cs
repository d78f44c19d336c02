namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Provides menu functionality to refresh the members of the selected <see cref="LevelNode"/>.
    /// </summary>
    public class RefreshLevel : CustomTreeMenuItem
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RefreshLevel";

        #endregion public interface
        #region private fields

        /// <summary>
        /// Holds the <see cref="Environment"/>.
        /// </summary>
        private Environment _env;

        #endregion private fields
        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshLevel"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RefreshLevel(Environment env) :
            base(
                "&Refresh",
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
            // Acts only on a single selected level node; multi-selection or other node kinds are
            // ignored.
            if ((selection.Count != 1) ||
                !(selection[0] is LevelNode))
            {
                return;
            }
            if (!(filter is LevelSelectionFilter))
            {
                return;
            }

            // Safe cast: the type check above guarantees a LevelNode.
            LevelNode node = selection[0] as LevelNode;

            // BeginUpdate suppresses repaints while nodes are collapsed, cleared and reloaded;
            // EndUpdate must follow on every path.
            tree.BeginUpdate();
            // Records whether the node was open, so that reopening it after the reset shows
            // freshly loaded members.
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
            node.Level.Reset();
            // Restore expanded state
            if (expand)
            {
                // Expanding after the level reset triggers the reload of the now-empty child list.
                node.Expand();
            }
            tree.EndUpdate();
        }

        #endregion public overrides
    }
}

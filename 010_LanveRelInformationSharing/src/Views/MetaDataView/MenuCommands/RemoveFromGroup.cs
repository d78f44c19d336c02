/*
 * Menu command captioned "Remove" that takes the selected members out of the repository group they
 * are shown under. Execute checks that the filter is a member selection with a generated
 * selection, that the selected nodes' parent is a SetNode, and that its original set is a group.
 * It then passes the environment, the node's cloned set and the filter's members to
 * RemoveFromRepositoryGroup.Run.
 */
using System;
using LanveRel.InformationSharing.Tools.MetadataMenu.Members;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class RemoveFromGroup : CustomTreeMenuItem
    {
        #region Constants.
        /// <summary>
        /// Remove from group command identifier.
        /// </summary>
        public const string _Key = "DX_Menu_RemoveFromGroup";
        #endregion Constants.

        #region Members.
        /// <summary>
        /// The current environment.
        /// </summary>
        private Environment _env = null;

        /// <summary>
        /// New set
        /// </summary>
        private Set _newSet = null;
        #endregion Members.

        #region Construction.
        /// <summary>
        /// Creates a new RemoveFromGroup object.
        /// </summary>
        internal RemoveFromGroup(Environment env)
            : base("&Remove", null, _Key)
        {
            // A null environment is rejected here; Execute passes it on to
            // RemoveFromRepositoryGroup.Run.
            if (env == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");
            }
            this._env = env;
        }
        #endregion

        #region Execution members.
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="tree">The owner tree.</param>
        /// <param name="filter">The selection filter.</param>
        /// <param name="selection">The nodes selection.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter,
            CustomSelectedNodes selection)
        {
            // Only member selections can be removed from a group; other filters end the command.
            if (!(filter is MemberSelectionFilter))
            {
                return;
            }

            // With no generated selection the command does nothing.
            if (filter.GeneratedSelection == null)
            {
                return;
            }          
            // The group is found from the parent of the tree's selected nodes, not from the
            // selection argument; a parent that is not a SetNode yields null.
            SetNode set = tree.SelectedNodes.ParentNode as SetNode;
            // Sets that are not groups are left untouched.
            if (set == null || !(set.GetOriginalSet().IsGroup))
            {
                return;
            }

            // The group test uses the original set, but Run receives the cloned set together with
            // every member the filter holds.
            RemoveFromRepositoryGroup.Run(_env, set.GetClonedSet(), (filter as MemberSelectionFilter).Members);
        }
        #endregion Execution members.
    }
}

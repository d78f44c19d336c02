namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSharing.Views.RenameView;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Controls;

    /// <summary>
    /// Renames a saved member set, refusing names already used by another set of the same
    /// dimensionality.
    /// </summary>
    public class RenameSet : Rename
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RenameSet";

        #endregion public interface

        #region private

        /// <summary>
        /// Holds the <see cref="Set"/> being edited.
        /// </summary>
        private Set _editedSet;

        /// <summary>
        /// Holds the <see cref="DataExplorer"/> instance.
        /// </summary>
        private DataExplorer _dexplorer;

        #endregion private

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameSet"/> class.
        /// </summary>
        /// <param name="dexplorer">The <see cref="DataExplorer"/>.</param>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RenameSet(DataExplorer dexplorer, Environment env) :
            base(env, "R&ename", _Key)
        {
            _dexplorer = dexplorer;
        }

        #endregion internal interface

        #region protected overrides

        /// <summary>
        /// Creates the <see cref="RenameViewArgs"/>.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        /// <returns>The <see cref="RenameViewArgs"/>.</returns>
        protected override RenameViewArgs CreateRenameViewArgs(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is SetSelectionFilter))
            {
                return null;
            }
            if (selection.Count != 1)
            {
                return null;
            }
            // The original set is captured for duplicate checking; ApplyRename works on a clone
            // instead.
            _editedSet = (selection[0] as SetNode).GetOriginalSet();
            string currentContent = _editedSet.Caption;
            BeforeAppliedHandler beforeHandler = new BeforeAppliedHandler(BeforeApplied);
            string title = "Assign new name for " + currentContent;
            string description = "Rename " + currentContent;
            return new RenameViewArgs(currentContent, title, description, beforeHandler);
        }

        /// <summary>
        /// Applies the rename operation.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        /// <param name="newCaption">The new caption.</param>
        protected override void ApplyRename(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection, string newCaption)
        {
            if (!(filter is SetSelectionFilter))
            {
                return;
            }
            if (selection.Count != 1)
            {
                return;
            }
            // The clone is renamed, so the original stays unchanged until the cache update.
            Set clonedSet = (selection[0] as SetNode).GetClonedSet();
            // Set new caption
            clonedSet.Caption = newCaption;
            // The slicer caption is kept equal to the set caption.
            clonedSet.Slicer.Caption = newCaption;

            // Jumping is turned off during the cache update so that re-adding the node does not
            // move the view; it is turned back on right after.
            _dexplorer.JumpWhenAddingRepositoryNodes = false;
            MetadataCache.Instance.UpdateSet(clonedSet);
            _dexplorer.JumpWhenAddingRepositoryNodes = true;
            // The node is found by the selected node's old caption, so it is looked up before that
            // caption changes.
            LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode node =
                _dexplorer.GetSetNode(clonedSet.Dimensionality.Caption, selection[0].Caption);
            if (node != null)
            {
                // The tree node is renamed by hand to match the new caption.
                node.Caption = newCaption;
                // Make sure it's visible
                _dexplorer.Tree.JumpTo(node, LanveRel.Visualization.CustomControls.CustomTree.ShowNodeType.EnsureVisible);
            }
        }
        #endregion protected overrides

        #region event handling

        /// <summary>
        /// Handles the <see cref="RenameView.BeforeApplied"/> event.
        /// <para>
        /// It severs as validation step in the renaming process. It validates the new caption against restrictions
        /// regarding duplicate hierarchy names within the current datasource.
        /// </para>
        /// <para>
        /// Sets the <see cref="BeforeAppliedArgs"/>.<see cref="BeforeAppliedArgs.Cancel"/> to <c>true</c> if
        /// the validation fails. When <c>true</c>, the rename won't be applied, and a message will
        /// be displayed to the user.
        /// </para>
        /// </summary>
        /// <param name="sender">The <see cref="RenameView"/> which fires the event.</param>
        /// <param name="e">Tne <see cref="BeforeAppliedArgs"/>.</param>
        private void BeforeApplied(RenameView sender, BeforeAppliedArgs e)
        {
            if (_editedSet == null)
            {
                return;
            }

            // Only sets of the same dimensionality are compared, so the same name may be used for
            // another dimension.
            SetCollection sets = MetadataCache.Instance.GetSets(_editedSet.Dimensionality);
            // Case-insensitive comparison: captions differing only in case clash.
            string test = e.NewCaption.ToLower();
            for (int i = 0; i < sets.Count; i++)
            {
                if (sets[i].Caption.ToLower().Equals(test))
                {
                    // The edited set itself is excluded through its unique ID.
                    if (!_editedSet.UniqueID.Equals(sets[i].UniqueID))
                    {
                        e.Cancel = true;
                        e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";
                        // The first conflict ends the check.
                        return;
                    }
                }
            }
        }
        #endregion event handling
    }
}

/*
 * Renames a calculated member from the metadata tree by opening a calculation dialog rather than
 * the plain rename flow. Execute is overridden and does not call the base implementation: it
 * builds the dialog arguments through CreateRenameViewArgs, shows the dialog, and, when a
 * calculation comes back, deletes the repository file of the selected node and stores the returned
 * calculation in the metadata cache. CreateRenameViewArgs writes _editedMember, which the
 * arguments it returns then wrap. ApplyRename has an empty body.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSharing.Views.RenameView;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.RepositoryServices;

    /// <summary>
    /// Provides menu functionality to rename a calculation.
    /// </summary>
    public class RenameCalculation : Rename
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RenameCalculation";

        #endregion public interface

        #region private

        /// <summary>
        /// Holds the <see cref="DataExplorer"/> instance.
        /// </summary>
        private DataExplorer _dexplorer;

        /// <summary>
        /// Holds the <see cref="CalculatedMember"/> being edited.
        /// </summary>
        private CalculatedMember _editedMember;

        #endregion private

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameCalculation"/> class.
        /// </summary>
        /// <param name="dexplorer">The <see cref="DataExplorer"/>.</param>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RenameCalculation(DataExplorer dexplorer, Environment env) :
            base(env, "Rena&me...", _Key)
        {
            _dexplorer = dexplorer;
            IsFirstInGroup = true;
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
            if (!(filter is MemberSelectionFilter))
            {
                return null;
            }
            if (selection.Count != 1)
            {
                return null;
            }
            // The captions shown in the dialog come from the node's original member, not from a
            // copy.
            _editedMember = (selection[0] as CalculatedMemberNode).GetOriginalMember();

            string currentContent = _editedMember.Caption;
            string title = "Assign new name for " + currentContent;
            string description = "Rename " + currentContent;

            // For a member captioned "Margin" this gives the title "Assign new name for Margin"
            // and the description "Rename Margin".
            CalculatedMeasureArgs args = new CalculatedMeasureArgs(_editedMember, title, description);
            return args;
        }

        /// <summary>
        /// Execute never calls this method, so the rename is stored only through the path in
        /// Execute.
        /// </summary>
        protected override void ApplyRename(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection, string newCaption)
        {
        }

        #endregion protected overrides

        #region public overrides

        /// <summary>
        /// The steps run in order: build the arguments, show the dialog, then change the repository
        /// and cache only if the dialog returns a calculation.
        /// </summary>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {

            CalculatedMeasureArgs args = CreateRenameViewArgs(tree, filter, selection) as CalculatedMeasureArgs;

            // If the dialog returns null, the repository and cache are left unchanged.
            CalculatedMember newCalc = CalculatedMeasureArgs.ShowDialog(_env, args);

            if (newCalc != null)
            {
                // The file behind the old calculation is removed with no confirmation prompt
                // before the returned calculation goes to the cache.
                LanveRel.RepositoryServices.RepositoryDocument.GetInstance().RemoveWithoutPrompt((selection[0] as CalculatedMemberNode).CachedObject.File);

                newCalc.Tag = string.Empty;
                // The returned calculation reaches the cache with its Tag set to an empty string.
                MetadataCache.Instance.UpdateCalculatedMember(newCalc);
            }

            // Focus goes back to the tree whether or not a calculation was returned.
            tree.Focus();
        }
        #endregion public overrides
    }
}

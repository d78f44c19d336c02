namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSharing.Views.RenameView;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Dimensions;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    /// <summary>
    /// Shows a dialog where a measure can be renamed.
    /// </summary>
    public class RenameMeasure : Rename
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RenameMeasure";

        #endregion public interface
        #region private

        /// <summary>
        /// Holds the <see cref="IMeasure"/> being edited.
        /// </summary>
        private IMeasure _editedMeasure;

        #endregion private

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameMeasure"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RenameMeasure(Environment env) :
            base(env, "Rena&me...", _Key)
        {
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
            // Only member selections are handled; null args mean the dialog is not shown.
            if (!(filter is MemberSelectionFilter))
            {
                return null;
            }
            if (selection.Count != 1)
            {
                return null;
            }
            // The field keeps the measure for the later validation and apply steps; a selected
            // member that is not a measure gives null and stops here.
            _editedMeasure = (selection[0] as MemberNode).Member as IMeasure;
            if (_editedMeasure == null)
            {
                return null;
            }
            string currentContent = _editedMeasure.Caption;
            // The handler validates the typed name before the rename is applied.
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
            // Nothing is applied if no measure was captured when the dialog was created.
            if (_editedMeasure == null)
            {
                return;
            }
            DataSourceDocument document = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(_editedMeasure.ParentDataSource);
            // The caption is changed through the owning data-source document, not on the measure
            // directly.
            document.UpdateCaption(_editedMeasure, newCaption);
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
            // Without a captured measure there is nothing to validate, so the rename is not
            // cancelled.
            if (_editedMeasure == null)
            {
                return;
            }
            DataSourceDocument document = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(_editedMeasure.ParentDataSource);

            // Captions are compared case-insensitively, so "Sales" and "sales" count as
            // duplicates.
            string test = e.NewCaption.ToLower();
            // Only members of the measure's own level are checked, not other levels or dimensions.
            MemberReadOnlyCollection members = _editedMeasure.ParentLevel.Members;
            for (int i = 0; i < members.Count; i++)
            {
                if (members[i].Caption.ToLower().Equals(test))
                {
                    // A match on the measure's own unique ID is allowed, so a case-only rename of
                    // the same measure passes.
                    if (!_editedMeasure.UniqueID.Equals(members[i].UniqueID))
                    {
                        e.Cancel = true;
                        // The typed name has illegal characters replaced before it goes into the
                        // bold-marked message.
                        e.ErrorMsg = "<b>" +
                            Prism.Runtime.Common.Controls.TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in " + _editedMeasure.ParentDimension.Caption + "</b>";
                    }
                }
            }
        }
        #endregion event handling
    }
}

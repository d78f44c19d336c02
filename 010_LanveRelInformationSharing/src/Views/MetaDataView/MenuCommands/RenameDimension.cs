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
    /// Shows a dialog where a dimension can be renamed.
    /// </summary>
    public class RenameDimension : Rename
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_RenameDimension";

        #endregion public interface

        #region private

        /// <summary>
        /// Holds the <see cref="IDimension"/> being edited.
        /// </summary>
        private IDimension _editedDimension;

        #endregion private

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameDimension"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        internal RenameDimension(Environment env) :
            base(env, "R&ename", _Key)
        {
        }

        #endregion internal interface

        /// <summary>
        /// True when another dimension in dims already uses the caption; caption must already be
        /// lower-cased by the caller.
        /// </summary>
        private bool HasCaption(string caption, DimensionReadOnlyCollection dims)
        {
            for (int i = 0; i < dims.Count; i++)
            {
                // Each dimension's caption is lower-cased, so the match is case-insensitive.
                if (dims[i].Caption.ToLower().Equals(caption))
                {
                    // A dimension on the same base column as the edited one is not a conflict.
                    if (!_editedDimension.BaseColumn.Equals(dims[i].BaseColumn))
                    {
                        // The edited dimension itself is never reported as its own duplicate.
                        if (!_editedDimension.UniqueID.Equals(dims[i].UniqueID))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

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
            // Both plain and multi-level dimension selections can be renamed.
            if (!(filter is DimensionSelectionFilter || filter is MultiLevelDimensionSelectionFilter))
            {
                return null;
            }
            if (selection.Count != 1)
            {
                return null;
            }
            // This cast assumes the single selected node is a DimensionNode.
            _editedDimension = (selection[0] as DimensionNode).Dimension;

            // The dialog opens with the caption minus its descriptive postfix.
            string currentContent = DimensionSettings.TrimDescriptivePostfix(_editedDimension.Caption);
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
            if (_editedDimension == null)
            {
                return;
            }
            DataSourceDocument document = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(_editedDimension.ParentDataSource);
            // Unlike the measure rename, this passes true as a third argument to UpdateCaption.
            document.UpdateCaption(_editedDimension, newCaption, true);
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
            // Without a captured dimension there is nothing to validate, so the rename is not
            // cancelled.
            if (_editedDimension == null)
            {
                return;
            }
            DataSourceDocument document = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(_editedDimension.ParentDataSource);

            // Lower-cased once here because HasCaption compares against lower-cased captions.
            string test = e.NewCaption.ToLower();
            // Measure dimensions are checked too, so a dimension cannot take the name of a measure
            // dimension.
            if (HasCaption(test, document.DataSource.Dimensions) || HasCaption(test, document.DataSource.MeasureDimensions))
            {
                e.Cancel = true;
                // The typed name goes into the message as entered, followed by the document title.
                e.ErrorMsg = "<b>" + e.NewCaption + " Already exists in " +
                    document.Title + "</b>";
            }
        }
        #endregion event handling
    }
}

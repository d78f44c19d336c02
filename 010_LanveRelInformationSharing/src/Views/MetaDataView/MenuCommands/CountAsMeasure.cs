/*
 * Base for menu commands that build a calculated member from the tree selection and save it as a
 * custom measure once the user names it. Execute asks the subclass's CreateAggregation for the
 * member, and a null result ends the command. Write stores the member in _editedMember before
 * opening the rename dialog, because the dialog's BeforeApplied validator reads that field to
 * reject duplicate captions. Only an OK result renames the member, gives it a unique name and
 * sends it to MetadataCache.
 */
using System;

using System.Windows.Forms;

using Prism.Runtime.AES.Host;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;

using LanveRel.InformationSharing.Views.RenameView;

using Prism.Runtime.Common;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public abstract class CountAsMeasure : CustomTreeMenuItem
    {
        private Environment _env;
        protected DataExplorer _dataExplorer;
        private CalculatedMember _editedMember = null;

        /// <summary>
        /// Subclasses return the member to save, or null to end the command without any dialog.
        /// </summary>
        protected abstract CalculatedMember CreateAggregation(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection );

        #region Constructors

        internal CountAsMeasure(Environment env, DataExplorer dataExplorer, string key)
            : base("Count as &Measure", null, key)
        {
            if (env == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");
            _env = env;
            _dataExplorer = dataExplorer;
        }
        #endregion

        private void Write(CalculatedMember member)
        {

            if (member == null)
                return;
            _editedMember = member;

            string caption = _editedMember.Caption;
            string msg = @"Assign a name for the newly created Custom Measure:";
            string captionW = "Add new Custom Measure";
            // The dialog starts with the member's current caption and runs BeforeApplied before it
            // accepts a new one.
            PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView), new RenameViewArgs(caption, msg, captionW, BeforeApplied));
            if (res.DialogResult == DialogResult.OK)
            {
                // ReturnValues[0] holds the accepted caption, and the unique name is derived only
                // after the caption changes; any other dialog result leaves the member unsaved.
                _editedMember.Caption = (string)res.ReturnValues[0];
                _editedMember.UniqueName = CMTools.GetUniqueId(_editedMember);
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
            }
        }


        #region CustomTreeMenuItem Members

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            CalculatedMember calcMem = CreateAggregation(tree, filter, selection);
            if (calcMem == null)
                return;
            Write(calcMem);
        }

        #endregion

        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            if (_editedMember == null)
                return;
			// These are the existing calculated measures of the member's data source, looked up by
			// its Tag.
			MemberCollection colection = MetadataCache.Instance.GetCalculatedMeasures(_editedMember.ParentDataSource.Tag);
            string toLowerName = e.NewCaption.ToLower();
            for (int i = 0; i < colection.Count; i++)
            {
                // Captions match case-insensitively, and the member itself is skipped by UniqueID.
                // So keeping its own caption in another casing passes, while matching another
                // measure's "SALES" with "sales" cancels with an error.
                if (colection[i].Caption.ToLower().Equals(toLowerName) && !_editedMember.UniqueID.Equals(colection[i].UniqueID))
                {
                    e.Cancel = true;
                    e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";
                    return;
                }
            }
        }
    }
}

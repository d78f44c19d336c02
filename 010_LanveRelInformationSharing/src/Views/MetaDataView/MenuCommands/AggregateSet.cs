#region Using Directives

using System.Linq;

using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;

#endregion

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// AggregateSet menu item
    /// </summary>
    public class AggregateSet : CustomTreeMenuItem
    {
        public const string _Caption = "Aggregate";
        public const string _Key = "DX_Menu_AggregateSet";

        #region Members

        private Environment _env;
        private DataExplorer _dataExplorer;
        private CalculatedMember _editedMember;

        /// <summary>
        /// Initializes a new instance of the AggregateSet menu item
        /// </summary>
        /// <param name="env">The host environment</param>
        /// <param name="dataExplorer">The data explorer</param>
        internal AggregateSet(Environment env, DataExplorer dataExplorer)
            : base(_Caption, null, _Key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(dataExplorer, "dataExplorer");

            _env = env;
            _dataExplorer = dataExplorer;
        }

        #endregion

        /// <summary>
        /// Updating the menu (using the given Set)
        /// </summary>
        /// <param name="set"></param>
        public void Update(Set set)
        {
            // Old entries are dropped first, so a null set leaves the menu empty and not stale.
            Items.Clear();
            if (set == null)
                return;
            // The child menu calls HandleAggregationCreated once the user has built an aggregation
            // from this set.
            Items = new SimpleSetToValueMenu(set, _env, null, HandleAggregationCreated);
        }

        /// <summary>
        /// Executing the menu item
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="filter"></param>
        /// <param name="selection"></param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {

        }

        /// <summary>
        /// Handles creation of aggregation object - validates uniqueness and allows renaming before applying changes.
        /// </summary>
        /// <param name="calcMember">Calculated member that was created.</param>
        private void HandleAggregationCreated(CalculatedMember calcMember)
        {
            // A null member means nothing was created, so no rename dialog is shown.
            if (calcMember == null)
                return;

            // Stored in a field so BeforeApplied, which the dialog calls back, can reach the
            // member being named.
            _editedMember = calcMember;
            string initialCaption = calcMember.Caption;
            string description = @"Assign a name for the newly created Aggregation:";
            string title = "Add new Aggregation";

            // The dialog is modal; BeforeApplied runs on each apply and can reject the name before
            // the dialog closes.
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView), new RenameViewArgs(initialCaption, description, title, BeforeApplied));

            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The first return value is taken as the accepted caption; the cast assumes the
                // dialog returns an object array.
                _editedMember.Caption = (string)((object[])result.ReturnValues)[0];
                // The unique name is rebuilt only after the caption is set, so the id is derived
                // from the final name.
                _editedMember.UniqueName = CMTools.GetUniqueId(_editedMember);
                // The cache is only updated on OK; if the user cancels, the member keeps its first
                // caption and is never stored.
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
            }
        }

        /// <summary>
        /// Validates uniqueness of the given name for use in new aggregation
        /// </summary>
        /// <param name="sender">The RenameView</param>
        /// <param name="e">Event arguments including the new name</param>
        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            // If the dialog calls back before a member was created, the check is skipped.
            if (_editedMember == null)
                return;

            var measures = MetadataCache.Instance.GetWrappedCalculatedMeasures(_editedMember.ParentDimension);
            // Names are compared without regard to case, so "Sales" and "SALES" count as the same;
            // the edited member's own entry is left out so its current name passes.
            var members = from member in measures
                          where member.Caption.Equals(e.NewCaption, System.StringComparison.OrdinalIgnoreCase) && !_editedMember.UniqueID.Equals(member.Key)
                          select member;

            if (members.Count() > 0)
            {
                // Cancelling keeps the dialog open with the error message shown, and the name is
                // not applied.
                e.Cancel = true;
                // The name is passed through ReplaceIllegalChars before it goes into the bold
                // markup.
                e.ErrorMsg = @"<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + @" Already exists in repository" + @"</b>";
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.Common;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Commands;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// an action that duplicates a destination sheet and then assigns a selection to it
    /// </summary>
    [DeclareParameter(_ParameterName_InputWidgets, "Input Widgets", "Select input widgets to define background on destination sheet", IntelliValueType.Member, true, true)]
    [DeclareParameter(_ParameterName_DestinationSheet, "Destination Sheet", "Select the destination sheet to be assigned with the selection", IntelliValueType.Sheet, true, false)]
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.drillTo.png")]
    public class ApplyScopeOnNewSheet : ActionBase
    {
        #region Constants
        /// <summary>
        /// name of input widget collection parameter
        /// </summary>
        public const string _ParameterName_InputWidgets = "Input widgets";

        /// <summary>
        /// name of destination sheet parameter
        /// </summary>
        public const string _ParameterName_DestinationSheet = "Destination sheet";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyScopeOnNewSheet"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public ApplyScopeOnNewSheet(Environment env) : base(env)
        {
            Caption = InformationSharing.Actions.Resources.ActionsResources.ApplyBackgroundOnNewSheetCaption;
            Tooltip = InformationSharing.Actions.Resources.ActionsResources.ApplyBackgroundOnNewSheetTooltip;
        }

        #endregion

        /// <summary>
        /// Gets the input widgets parameter.
        /// </summary>
        /// <value>
        /// The input widgets parameter.
        /// </value>
        public IntelliParameter InputWidgetsParameter { get { return Parameters[_ParameterName_InputWidgets]; } }

        /// <summary>
        /// Gets the destination sheet parameter.
        /// </summary>
        /// <value>
        /// The destination sheet parameter.
        /// </value>
        public IntelliParameter DestinationSheetParameter { get { return Parameters[_ParameterName_DestinationSheet]; } }

        #region ActionBase methods

        /// <summary>
        /// Clears parameter values after pasting
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ClearAfterPaste()"/>
        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();

            foreach (IntelliParameter prm in Parameters)
                prm.Clear(true);
        }

        /// <summary>
        /// sets the selection on a destination sheet
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            var sheet = DestinationSheetParameter.ResolvedValues.FirstOrDefault() as SheetDocument;
            if (sheet == null)
            {
                Env.FrameManager.ShowErrorMessageBox("Could not find destination sheet.", "Sheet not found", MessageBoxButtons.OK);
                return ActionResult.CreateError(this, "destination sheet not found");
            }

            // The cast assumes that the context command always comes back as a
            // DuplicatePageCommand.
            var dup = sheet.CreateContextCommand("Page_DuplicatePage") as DuplicatePageCommand;
            // Widgets on the copy are not refreshed during duplication. A single refresh runs
            // after the scope is applied, and only if the scope changed.
            dup.IsRefreshingWidgets = false;
            dup.Execute();

            // From here on, sheet refers to the new copy, so the scope is applied to the copy and
            // the original is left unchanged.
            sheet = dup.NewDocument as SheetDocument;
            if (sheet == null)
                return ActionResult.CreateError(this, "failed to duplicate sheet");

            // The copy is marked removable so that the user can delete it afterwards.
            sheet.IsRemovable = true;

            IntelliValue val;
            bool needsRefresh = false;

            foreach (SetCollection set in InputWidgetsParameter.ResolvedValues.OfType<SetCollection>())
            {
                // Empty collections are skipped because set[0] supplies the owner and would fail
                // on an empty collection.
                if (!set.IsEmpty)
                {
                    val = new IntelliValue(Env, IntelliValueType.Member, set, set[0].Owner);
                    // Each input is intersected with the existing scope. needsRefresh becomes true
                    // if any of the updates reports a change.
                    needsRefresh |= sheet.ScopeContainer.Update(val.SourceId, val, JoinBehavior.Intersection, true);
                }
            }
            if (needsRefresh)
                sheet.CreateContextCommand("IntelliApp_RefreshElement").Execute();

            return new ActionResult(this, true);
        }

        #endregion
    }
}

/*
 * Implements an action that copies selection sets into the scope of a destination sheet document.
 * The parameters declared by the attributes are read through the accessor properties.
 * ExecutionBody resolves the destination and, if asked, clears its scope. It then merges the input
 * widget sets with the current sheet's scope when requested, stamps each set with a fresh owner id
 * and pushes it into the destination scope container. Finally it brings the destination into its
 * parent context and refreshes widgets only when some update reported a change.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Actions
{
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.drillTo.png")]
    [DeclareParameter(_ParameterName_InputWidgets, "Input Selection Widgets", "Select input widgets to define background on destination sheet", IntelliValueType.DynamicObjectSelection, true, true)]
    [DeclareParameter(_ParameterName_DestinationSheet, "Destination Sheet", "Select the destination sheet to be assigned with the selection", IntelliValueType.CurrentSheet, true, false)]
    [DeclareParameter(ApplyScopeOnDocumentSheet._ParameterName_TakeGlobalScope, "Take Global Scope", "Takes the current global scope in addition to input widgets selection.", IntelliValueType.Bool, false, false)]
    [DeclareParameter(ApplyScopeOnDocumentSheet._ParameterName_ClearExistingScope, "Clear Destination Global Scope", "Select whether to clear the existing data attached to the global scope perior to updating.", IntelliValueType.Bool, false, false)]
    public class ApplyScopeOnDocumentSheet : ActionBase
    {
        #region Constants

        /// <summary>
        /// These strings key into Parameters and must match the names given in the DeclareParameter
        /// attributes above; the accessor properties look parameters up by these values.
        /// </summary>
        public const string _ParameterName_TakeGlobalScope = "Take Global Scope";
        public const string _ParameterName_ClearExistingScope = "Clear Destination Global Scope";
        public const string _ParameterName_DestinationSheet = "Destination sheet";
        public const string _ParameterName_InputWidgets = "Input widgets";

        #endregion

        public ApplyScopeOnDocumentSheet(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            Caption = ActionsResources.ApplyBackgroundOnSheetCaption;
            Tooltip = ActionsResources.ApplyBackgroundOnSheetTooltip;
        }

        #region Properties

        /// <summary>
        /// False when the parameter has no value; otherwise the first bool among the resolved
        /// values, so a non-empty parameter holding no bool makes First throw.
        /// </summary>
        public Boolean ClearExistingGlobalScope
        {
            get
            {
                if (ClearExistingGlobalScopeParameter.IsEmpty)
                    return false;
                else
                    return ClearExistingGlobalScopeParameter.ResolvedValues.OfType<bool>().First(); 
                
            }
        }

        /// <summary>
        /// Same rule as ClearExistingGlobalScope: an empty parameter reads as false.
        /// </summary>
        public Boolean TakeGlobalScope
        {
            get
            {
                if(TakeGlobalScopeParameter.IsEmpty)
                    return false;
                else 
                    return TakeGlobalScopeParameter.ResolvedValues.OfType<bool>().First();    
            }
        }

        public IntelliParameter TakeGlobalScopeParameter
        {
            get { return Parameters[_ParameterName_TakeGlobalScope]; }
        }

        public IntelliParameter ClearExistingGlobalScopeParameter
        {
            get { return Parameters[_ParameterName_ClearExistingScope]; }
        }

        public IntelliParameter InputWidgetsParameter
        {
            get { return Parameters[_ParameterName_InputWidgets]; }
        }

        public IntelliParameter DestinationSheetParameter
        {
            get { return Parameters[_ParameterName_DestinationSheet]; }
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// After the base paste handling, every parameter is cleared, so a pasted copy of the
        /// action starts without the source's selections.
        /// </summary>
        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();

            foreach (IntelliParameter p in Parameters)
            {
                p.Clear(true);
            }
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {

            // An unset destination ends the action with an error result before anything is
            // resolved; a set but unresolvable one is handled below with a message box.
            if (DestinationSheetParameter.IsEmpty)
                return ActionResult.CreateError(this, "no destination is set");

            SheetDocument destination = DestinationSheetParameter.ResolvedValues.FirstOrDefault() as SheetDocument;
            // The sheet hosting this action, looked up by SheedId; it is used only as a source of
            // global scope and may be null.
            var selfSheet = (SheetDocument)Env.RDT.GetDocument(SheedId);

            if (destination == null)
            {
                Env.FrameManager.ShowErrorMessageBox("Could not find destination sheet.", "Sheet not found",
                    MessageBoxButtons.OK);
                return ActionResult.CreateError(this, "destination sheet not found");
            }

            // Clearing happens before any update, so the sets written below are not removed by it.
            if (ClearExistingGlobalScope)
            {
                destination.ScopeContainer.ClearSets();
            }

            IntelliValue value;
		    bool refresh = false;
            List<string> ownersList = new List<string>();
            // Flattens every SetCollection among the resolved input values into one sequence of
            // sets, ignoring other value kinds; the query is lazy and is enumerated by the loop
            // below.
            IEnumerable<Set> finalset = InputWidgetsParameter.ResolvedValues.OfType<SetCollection>().SelectMany<SetCollection, Set>(c => c);

            if (TakeGlobalScope && selfSheet != null)
            {
                // Union drops sets that compare equal to ones already taken from the input
                // widgets, so a set present in both places is pushed once.
                finalset = finalset.Union(selfSheet.ScopeContainer.Sets);
            }

            foreach (var projectionItem in finalset)
            {
                // Each set gets a new GUID as Owner before being wrapped, so identifiers differ on
                // every run; this mutates the set objects themselves, including ones taken from
                // the hosting sheet's own scope.
                projectionItem.Owner = Guid.NewGuid().ToString();

                value = new IntelliValue(Env, IntelliValueType.DynamicObjectSelection, projectionItem, projectionItem.Owner);
                // The collected data-source ids later decide which destination widgets get
                // refreshed.
                ownersList.Add(value.DatasourceId);

                // refresh becomes true once any Update returns true and then stays true; with no
                // input sets it stays false and no refresh runs.
                refresh |= destination.ScopeContainer.Update(value.SourceId, value, JoinBehavior.Ignore, true);
            }

		// If the destination's DID is not among its parent context's documents, the
		// SetChildrenInContext command is run for it; the parent is cast to ContextDocument
		// directly.
		if (!((ContextDocument)destination.Parent).ContextDocuments.ContainsKey(destination.DID))
            {
                var setInContext = ((ContextDocument)destination.Parent).CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                setInContext.SetDocumentIDInContext(destination.DID);
                setInContext.Execute();
            }

            // The refresh is limited to the widgets that GetAffectedWidgets reports for the
            // collected ids.
            if (refresh)
                RefreshCommand.Execute(destination,
                    destination.ScopeContainer.GetAffectedWidgets(ownersList),true,true,true);

            return new ActionResult(this, true);
        }

        #endregion
    }
}

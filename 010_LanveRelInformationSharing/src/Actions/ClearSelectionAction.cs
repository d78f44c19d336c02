using System;
using System.Linq;
using System.Windows.Forms;

using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;

using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Collections;
using Prism.Runtime.Common;
using System.Collections.Generic;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// an action that clears a selection in a given widget.
    /// </summary>
    [DeclareParameter(Prm_Widgets, "Widgets", "Widgets to apply selection clear on.", IntelliValueType.Widget, true, true)]
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.clearSelection.png")]
    public class ClearSelectionAction : DataboundActionBase
    {
        /// <summary>
        /// Name of the parameter contains the widgets to be cleared 
        /// </summary>
        public const string Prm_Widgets = "Widgets";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearSelectionAction"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public ClearSelectionAction(Environment env) : base(env)
        {
            Caption = InformationSharing.Actions.Resources.ActionsResources.ClearSelectionCaption;
            Tooltip = InformationSharing.Actions.Resources.ActionsResources.ClearSelectionTooltip;
        }

        #endregion

        /// <summary>
        /// Clears widgets
        /// </summary>
        /// <param name="wgts">widgets to be cleared using the selection clear algorithm</param>
        /// <param name="refresh">whether to refresh the affected widgets</param>
        public static void Clear(IEnumerable<ISelectionWidget> wgts, bool refresh)
        {
            if (wgts == null) return;
            // The widgets are copied first, so clearing a widget cannot alter the sequence while
            // it is being iterated.
            foreach (var wgt in wgts.ToArray())
            {
                Clear(wgt, refresh);
            }

        }

        /// <summary>
        /// clears a widget selection using the official clear action algorithm
        /// </summary>
        /// <param name="wgt">widget to be cleared</param>
        /// <param name="refresh">whether to refresh the affected widgets</param>
        public static void Clear(ISelectionWidget wgt, bool refresh)
        {
            if (wgt == null) return;
            // The clear is recorded as a user change, the same as when the user clears it by hand.
            wgt.ClearSelection(SelectionChangedSources.User, true, true, false);
            if (refresh) 
            { 
                // The widgets to refresh are the cleared widget's outputs plus any widgets reached
                // through the first scope container host above it.
                var refreshwgts = (((IIntelliApp)wgt.Root).IntelliApp).GetOutputWidgets(wgt);
                refreshwgts.Add(ScopeContainer.GetFirstScopeContainerHost(wgt).ScopeContainer.GetAffectedWidgets(wgt));

                // The refresh context is the widget's parent; if that parent is not an IContext,
                // null is passed.
                if (!refreshwgts.IsEmpty)
                    RefreshCommand.Execute(wgt.Parent as IContext, refreshwgts,true, true, true);
            }
        }

        /// <summary>
        /// Gets the input widget.
        /// </summary>
        /// <value>
        /// The input widget.
        /// </value>
        public IntelliParameter WidgetsParameter { get { return Parameters[Prm_Widgets]; } }

        #region ActionBase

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
        /// clears selections of the given input widgets
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // The action works only on the sheet found by SheedId; without that sheet it fails
            // before anything is cleared.
            SheetDocument sheet = Env.RDT.GetDocument(SheedId) as SheetDocument;
            if (sheet == null) return ActionResult.CreateError(this, "sheet not found");

            var app = sheet.Root.IntelliApp;
            var wgts = WidgetsParameter.ResolvedValues.OfType<ISelectionWidget>().ToArray();
            foreach (var wgt in wgts)
            {
                // Each widget is cleared without its own refresh so that a single refresh can
                // cover all the affected widgets below.
                Clear(wgt, false);
            }

            var cmd = sheet.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            // The affected widgets are worked out from the app for the whole cleared set at once.
            cmd.Execute(app.GetAffectedWidgets(wgts));
            return new ActionResult(this, true);
        }
        #endregion
    }
}

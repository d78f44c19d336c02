using System;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;
using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// Action class for the "Refresh Sheet" action. <para />
    /// 
    /// This action re-calculates the selected sheet if called within a context menu.
    /// 
    /// </summary>
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.refresh.png")]
    public class RefreshSheet : ActionBase
    {
        #region Constructors
        /// <summary>
        /// Initializing a new instance of the <see cref="RefreshSheet"/> class. <para />
        /// Create the default instance of the Action
        /// </summary>
        public RefreshSheet(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            Caption = ActionsResources.RefreshSheetCaption;
            Tooltip = ActionsResources.RefreshSheetTooltip;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Handles the refresh for the Action
        /// </summary>
        public override void Refresh()
		{
			// The action is enabled only when an analytical sheet can be found above the host
			// container.
			base.Refresh();

			bool enabled = false;

			if (Host != null && SheetDocument.GetSheetFromAnalyticalPanelHeirarchy(Host.Container) != null)
			{
				enabled = true;
			}

			Enabled = enabled;
		}

        /// <summary>
        /// Executes the action's business logic.
        /// </summary>
        /// <param name="args">Action arguments</param>
        /// <returns>The result of the execution</returns>
        protected override ActionResult ExecutionBody(ActionArgs args)
		{
			// This depends on Refresh having enabled the action; with no sheet found, the lookup
			// here would be null and the next call would throw.
			var sheetToCalculate = SheetDocument.GetSheetFromAnalyticalPanelHeirarchy(Host.Container);
            // The refresh is made in the sheet's context, so only that sheet is recalculated.
            var cmd = sheetToCalculate.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
			cmd.Execute();

			return new ActionResult(this, true);
		}
		#endregion
    }
}

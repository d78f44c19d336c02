using System;
using System.Linq;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Actions
{
	/// <summary>
	/// Action class for the "Jump to Page" action. <para />
	/// 
	/// This action sets the sheet selected in the parameter in context.
	/// 
	/// </summary>
	[ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.jumpToPage.png")]
	[DeclareParameter(_ParameterName_DestinationPanel, "Sheet to Jump-To", "Select the destination sheet the action will jump to.", IntelliValueType.Sheet, true, false)]
	public class JumpToAction : ActionBase
	{
		#region
		/// <summary>Parameter name.</summary>
		public const string _ParameterName_DestinationPanel = "Destination sheet";
		#endregion

		#region Constructors
		/// <summary>
		/// Initializing a new instance of the <see cref="JumpToAction"/> class. <para />
		/// Create the default instance of the Action
		/// </summary>
		public JumpToAction(Prism.Runtime.AES.Host.Environment env) : base(env)
		{
			Caption = ActionsResources.JumpToPageCaption;
			Tooltip = ActionsResources.JumpToPageTooltip;
		}

		#endregion

		#region Properties
		#endregion

		#region Methods

		/// <summary>
        /// Handles the refresh for the Action
        /// </summary>
		public override void Refresh()
		{
			base.Refresh();
		}

        /// <summary>
        /// Executes the action's business logic.
        /// </summary>
        /// <param name="args">Action arguments</param>
        /// <returns>The result of the execution</returns>
		protected override ActionResult ExecutionBody(ActionArgs args)
		{
			// Only the first resolved SheetDocument is used.
			var destinationSheetDocument = Parameters[_ParameterName_DestinationPanel].ResolvedValues.OfType<SheetDocument>().FirstOrDefault();
			if (destinationSheetDocument == null)
			{
				// A missing sheet is reported twice, once in a message box for the user and once
				// in the error result.
				Env.FrameManager.ShowErrorMessageBox("Could not find destination sheet.", "Sheet not found", MessageBoxButtons.OK);
                return ActionResult.CreateError(this, "destination sheet not found");
			}

			// The jump happens by putting the destination sheet's children into context.
			SetChildrenInContextCommand.Execute(destinationSheetDocument);

			return new ActionResult(this, true);
		}
		#endregion
	}
}

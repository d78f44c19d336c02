using System;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Common.Tooltips
{
	/// <summary>Tooltip data for a visual representing an action has been applied to it</summary>
	public class ActionTooltipData: TooltipData 
	{
		#region === constructor and lifetime ===

		/// <summary>The action applied to this visual</summary>
		/// <param name="action">Action for the tooltip</param>
		public ActionTooltipData(ActionBase action): base(String.Empty)
		{
			if(action == null)
			{
				// With no action, only the title is set and the body text is left as it was.
				this.TitleText = "No Action Attached.";
			}
			else
			{
				// A fresh action of the same type supplies the caption and tooltip text for
				// display.
				ActionBase tempAction = ActionBase.CreateAction(action.Env, action.GetType());
				
				this.TitleText = tempAction.Caption;
				this.BodyText = tempAction.Tooltip;
			}
		}
		#endregion
	}
}

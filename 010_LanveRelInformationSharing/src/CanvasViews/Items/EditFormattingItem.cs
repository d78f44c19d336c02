/*
 * A menu item that wraps an EditFormatting command for a data panel item and copies the command's
 * caption, tooltip and image onto itself. The two constructors differ only in whether a
 * VisualFormatMetadata edit request is passed to the command. Both reject a null env or item
 * before creating the command.
 */
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.UICommands;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.InformationSharing.CanvasViews.Items
{
	public class EditFormattingItem : Item
	{
		#region members

		private Environment _env;
        private DataPanelItem _item;

		#endregion members

		#region constructors

		public EditFormattingItem(Environment env, DataPanelItem item)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(item, "item");

			_env = env;
            _item = item;

			EditFormatting command = new EditFormatting(env, item);

			Command = command;
			Caption = command.Caption;
			Tooltip = command.Tooltip;
			ImageUri = command.ImageUri;
		}

		/// <summary>
		/// editRequest is not null-checked here and is passed straight to EditFormatting.
		/// </summary>
		public EditFormattingItem(Environment env, DataPanelItem item, VisualFormatMetadata editRequest)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(item, "item");

			_env = env;
			_item = item;

			EditFormatting command = new EditFormatting(env, item, editRequest);

			Command = command;
			Caption = command.Caption;
			Tooltip = command.Tooltip;
			ImageUri = command.ImageUri;
		}

		#endregion constructors
	}
}

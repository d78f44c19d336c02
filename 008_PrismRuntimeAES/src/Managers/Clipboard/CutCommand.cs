/*
 * Cut command that inherits all behavior from CopyCommand, including the empty body and
 * CopiedInstance; only its Key constant, which hides the base one, differs.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using Prism.Runtime.AES.Commands;
	using DevComponents.DotNetBar;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using System.Windows;
	using Prism.Runtime.Base.ObjectModel;

	[CommandSettingsAttribute("Cut")]
	public class CutCommand : CopyCommand {
		#region FIELDS
		public const string Key = "Cut";
		#endregion
		#region CONSTRUCTION
		public CutCommand(AESClipboard doc) : base(doc) { }
		#endregion
	}
}

/*
 * Copy command bound to an AESClipboard document; its execution body is empty, so running it does
 * nothing by itself, and CopiedInstance only holds whatever IXmlAble a caller stores there.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.Base.ObjectModel;
	
	[CommandSettingsAttribute("Copy")]
	public class CopyCommand : ApplicationCommand {
		#region FIELDS
		public const string Key = "Copy";
		#endregion
		#region CONSTRUCTION
		public CopyCommand(AESClipboard doc) : base((ApplicationDocument)doc) { SupportUI = true; ShowHourGlass = true;  }
		#endregion
		#region PROPERTIES
		public IXmlAble CopiedInstance { get; set; }
		#endregion
		#region METHODS
		#region Public Methods
		public override void ExecutionBody() {}
		#endregion
		#endregion
	}
}

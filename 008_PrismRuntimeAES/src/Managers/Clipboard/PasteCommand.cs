/*
 * Sealed paste command for an AESClipboard document; like CopyCommand its execution body is empty,
 * and PastedInstance merely carries an IXmlAble that callers set and read.
 */
namespace Prism.Runtime.AES.Managers.Clipboard {
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Base.ObjectModel;


	[CommandSettingsAttribute("Paste")]
	public sealed class PasteCommand : ApplicationCommand {
		#region FIELDS
		public const string Key = "Paste";
		#endregion
		#region CONSTRUCTION
		public PasteCommand(AESClipboard doc) : base(doc) { SupportUI = true; ShowHourGlass = true;  }
		#endregion
		#region PROPERTIES
		public IXmlAble PastedInstance { get; set; }
		#endregion
		#region METHODS
		#region Public Methods
		public override void ExecutionBody() { }
		#endregion
		#endregion
	}
}

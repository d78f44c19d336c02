/*
 * Defines the "RefreshDocumentSerializationContext" command with undo support off and an empty
 * body. The two chart customize window commands create it from the document and execute it before
 * their dialogs open.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	#region RefreshDocumentSerializationContextCommand

	[CommandSettings("RefreshDocumentSerializationContext", true, true)]
	public class RefreshDocumentSerializationContextCommand : DocCommand
	{
		public RefreshDocumentSerializationContextCommand(IContext document) : base(document)
		{
			SupportUndo = false;
		}

		public RefreshDocumentSerializationContextCommand(IContext document, Object[] args) : base(document, args)
		{
			SupportUndo = false;
		}

		public override void ExecutionBody()
		{
		}
		/// <summary>
		/// The clone is a plain instance on the same document.
		/// </summary>
		public override Object Clone()
		{
			return new RefreshDocumentSerializationContextCommand(_document);
		}
	}
	#endregion
}

/*
 * Carries a new enabled state through the command framework without changing the document. Execute
 * stores the flag and runs the base Execute, whose body here is empty, and the flag is read back
 * through NewEnabledState. The command never supports undo.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("EnabledStateUpdated", true, true)]
	public class EnabledStateUpdatedCommand : DocCommand
	{
		public EnabledStateUpdatedCommand(IContext document)
			: base(document)
		{
			this._isChangingDocument = false;
			this.SupportUndo = false;
		}
		public EnabledStateUpdatedCommand(IContext document, object[] args)
			: base(document, args)
		{
			this._isChangingDocument = false;
			this.SupportUndo = false;
		}

		bool oEnabled = false;
		public void Execute(bool enabled)
		{
			this.oEnabled = enabled;
			base.Execute();
		}

		public override void ExecutionBody()
		{
		}
		public bool NewEnabledState
		{
			get
			{
				return this.oEnabled;
			}
		}

		#region ICommand Members

		public override object Clone()
		{
			return new EnabledStateUpdatedCommand(this._document);
		}

		#endregion


	}
}

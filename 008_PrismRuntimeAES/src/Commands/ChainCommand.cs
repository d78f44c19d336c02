/*
 * A document command base whose Execute and SilentExecute each run the base execution and then
 * call the ChainExecutionFinished hook, which is empty by default; History exposes an ArrayList
 * that subclasses can fill.
 */
using System.Collections;

using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Commands
{
	public abstract class ChainCommand : DocCommand
	{
		protected ArrayList _history = new ArrayList();
		public ArrayList History { get {return _history;} }

		#region -> Constructors <-
		public ChainCommand(IContext document) : base(document) {}
		public ChainCommand(IContext document, object[] args) : base(document, args) {}
		#endregion

		public override void Execute()
		{
			base.Execute();
			ChainExecutionFinished();
		}
		public override void SilentExecute()
		{
			base.SilentExecute();
			ChainExecutionFinished();
		}
		public virtual void ChainExecutionFinished() { }
	}
}

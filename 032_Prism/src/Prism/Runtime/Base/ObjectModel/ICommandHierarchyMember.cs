/*
 * A command-handling node that exposes its parent and receives notifications before and after
 * execution.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public interface ICommandHierarchyMember
	{
		/// <summary>
		/// The result has this same type, so callers can follow Parent repeatedly up the chain.
		/// </summary>
		ICommandHierarchyMember Parent
		{
			get;
		}

		void HandleCommandBeforeExecution(GenericCommandBeforeExecutionArgs e);

		void HandleCommandExecuted(GenericCommandExecutedArgs e);
	}
}

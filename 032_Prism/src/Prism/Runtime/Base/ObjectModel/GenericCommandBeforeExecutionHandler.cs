/*
 * Callback run before a generic command executes, with its arguments.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public delegate void GenericCommandBeforeExecutionHandler(GenericCommand command, GenericCommandBeforeExecutionArgs args);
}

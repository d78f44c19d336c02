/*
 * Callback run after a generic command has executed, with its results.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public delegate void GenericCommandExecutedHandler(GenericCommand command, GenericCommandExecutedArgs args);
}

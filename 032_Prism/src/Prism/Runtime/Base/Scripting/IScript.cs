/*
 * Runnable script that takes one argument object and returns one result object.
 */
namespace Prism.Runtime.Base.Scripting
{
	public interface IScript
	{
		object Run(object args);
	}
}

/*
 * Parameterless callback delegate that takes no arguments and returns nothing.
 */
namespace Prism.Runtime.Base.Exceptions
{
	public delegate void NullHandler();
}

/*
 * Transforms one string into another string.
 */
namespace Prism.Runtime.Base.Tools
{
	public interface IStringManipulator
	{
		string Manipulate(string text);
	}
}

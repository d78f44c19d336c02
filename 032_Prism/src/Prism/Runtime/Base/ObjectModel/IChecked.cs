/*
 * Exposes a read-only checked state for an object.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public interface IChecked
	{
		bool IsChecked
		{
			get;
		}
	}
}

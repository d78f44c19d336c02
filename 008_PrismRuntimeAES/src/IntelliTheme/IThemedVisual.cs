/*
 * Declares a visual with a read-only Theme, whereas IThemed's Theme can also be set.
 */
namespace Prism.Runtime.AES.IntelliTheme
{
	public interface IThemedVisual
	{
		Theme Theme { get;}
	}
}

/*
 * Menu callback with a sender and CustomMenuArgs, the same signature as CustomItemExcutedHandler.
 */
namespace Prism.Runtime.Common.Menus
{
	public delegate void CustomMenuHandler(object sender, CustomMenuArgs e);
}

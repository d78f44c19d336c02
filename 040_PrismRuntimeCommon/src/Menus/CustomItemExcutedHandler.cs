/*
 * Serializable menu item callback with a sender and CustomMenuArgs.
 */
using System;
namespace Prism.Runtime.Common.Menus
{
	[Serializable]
	public delegate void CustomItemExcutedHandler(object sender, CustomMenuArgs e);
}

/*
 * Declares a menu manager bound to an Environment, with an updating flag and RefreshAllItems.
 */
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Tools.Menus
{	
	public interface IMenuManager
	{
		Environment		Environment		{ get;}
		bool            IsUpdating      { get;set; }

		void RefreshAllItems();
	}
}

/*
 * Declares a disposable, keyed menu item that wraps a DotNetBar BaseItem and has an enabled flag
 * and Refresh.
 */
using System;
using DevComponents.DotNetBar;

namespace Prism.Runtime.AES.Tools.Menus
{
	public interface IDynamicItem : IDisposable
	{
		string       Key { get; }
		BaseItem	WrappedItem { get; }
		
		bool Enabled { get;  set; }
		void Refresh();
	}
}

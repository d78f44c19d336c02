using System;

namespace Prism.Runtime.Common
{
	/// <summary>
	/// Event arguments send to event handler for all global events.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class HookEventArgs : EventArgs
	{
		/// <summary>
		/// Public mutable fields with no constructor; each stays zero until assigned.
		/// </summary>
		public int			HookCode;	//Hook code
		public IntPtr		wParam;		//WPARAM argument
		public IntPtr		lParam;		//LPARAM argument
	}
}

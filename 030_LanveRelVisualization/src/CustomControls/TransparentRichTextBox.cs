namespace LanveRel.Visualization.CustomControls 
{
	using System;
	using System.Windows.Forms;
	using LanveRel.Visualization.CustomControls;
	using Prism.Runtime.Common.Win32;
	using VWin32 = Prism.Runtime.Base.Win32.VWin32;

	/// <summary>
	/// Prism Custom TransparentRichTextBox control has support for transparency
	/// </summary>
	public partial class TransparentRichTextBox : ExtendedRichTextBox 
	{
		public TransparentRichTextBox()
		{
		}

		/// <summary>
		/// Only the mouse-wheel message is filtered here; the Ctrl test below reads the live
		/// keyboard state, so Ctrl with any other modifiers also swallows the wheel.
		/// </summary>
		protected override void WndProc (ref Message m) 
		{
			// Swallow the mouse wheel while Ctrl is held.

			int msg = m.Msg;
			if (msg == VWin32.WM_MOUSEWHEEL) 
			{
				if ((Control.ModifierKeys & Keys.Control ) != 0)
					return;
			}

			base.WndProc(ref m);
		}


		protected override CreateParams CreateParams
		{
			get 
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x20; //WS_EX_TRANSPARENT

				// The RICHEDIT50W window class exists only after msftedit.dll is loaded; if
				// loading fails, the base class name is kept so the handle can still be created.
				if ( VWin32.LoadLibrary("msftedit.dll") != IntPtr.Zero)
					cp.ClassName= "RICHEDIT50W"; //STRING IS Case Sensitive Cannot use Constants Here

				return cp;
			}
		}
	}
}

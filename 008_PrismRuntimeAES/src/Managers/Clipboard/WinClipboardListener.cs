using System;
using System.Windows.Forms;
using System.Windows;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

namespace Prism.Runtime.AES.Managers.Clipboard
{
	/// <summary>
	/// This class provides notifications of new, changed, and deleted items that are put to the clipboard.
	/// </summary>
	public class WinClipboardListener : System.Windows.Forms.Control
	{
		/// <summary>
		/// Occurs when the clipboard content changed.
		/// </summary>
		public event EventHandler ClipboardContentChanged;

		/// <summary>
		/// Called when the clipboard changes. The method is called when the clipboard
		/// changes.
		/// </summary>
		protected void OnClipboardContentChanged()
		{
			// Notify subscribers.
			if (ClipboardContentChanged != null)
			{
				ClipboardContentChanged(this, EventArgs.Empty);
			}
		}

		#region clipboard chain methods


		/// <summary>Used to store the proceeding clipboard viewer.</summary>
		private IntPtr _nextClipboardViewer;

		/// <summary>Installs the application into the Clipboard chain.</summary>
		internal void RegisterClipboardViewer()
		{
			// The handle returned is the previous head of the chain; every message must be passed
			// on to it.
			_nextClipboardViewer = VWin32.SetClipboardViewer(Handle);
		}

		/// <summary>
		/// Removes thel application from the Clipboard chain so that it is
		/// no longer notified of changes.
		/// </summary>
		internal void UnregisterClipboardViewer()
		{
			// Leaves the chain by linking the previous viewer to the next one, so other viewers
			// keep getting notifications.
			VWin32.ChangeClipboardChain(Handle, _nextClipboardViewer);
			_nextClipboardViewer = IntPtr.Zero;
			// clear the clipboard
			System.Windows.Clipboard.Clear();
		}

		#endregion

		#region overridden control methods

		/// <summary>
		/// Releases the control, leaving the Clipboard chain first.
		/// </summary>
		/// <param name="disposing">
		/// If true, causes the Clipboard chain to be unregistered before this control releases
		/// its native resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Leaves the chain only once and only on explicit dispose, while the window handle
			// still exists.
			if (disposing && !IsDisposed)
			{
				// If the next item in the clipboard chain has not been
				// set then there is no need to unregister.
				if (_nextClipboardViewer != IntPtr.Zero)
				{
					UnregisterClipboardViewer();
				}
			}

			base.Dispose(disposing);
		}

        /// <summary>
        /// Handles the Windows messages needed to maintain the Clipboard chain.
        /// </summary>
        /// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// defined in winuser.h
			const int WM_DRAWCLIPBOARD = 0x308;
			const int WM_CHANGECBCHAIN = 0x030D;

			switch (m.Msg)
			{
				case WM_DRAWCLIPBOARD:
					// Passes the notification down the chain first, then tells this application's
					// subscribers.
					if (_nextClipboardViewer != IntPtr.Zero)
					{
						VWin32.SendMessage(_nextClipboardViewer, m.Msg, m.WParam, m.LParam);
					}
					OnClipboardContentChanged();
					break;

				case WM_CHANGECBCHAIN:
					// If the viewer being removed is our successor, its successor becomes the next
					// viewer; otherwise the message is forwarded.
					if (m.WParam == _nextClipboardViewer)
					{
						// clipboard viewer chain changed, need to fix it.
						_nextClipboardViewer = m.LParam;
					}
					else
					{
						// pass the message to the next control.
						VWin32.SendMessage(_nextClipboardViewer, m.Msg, m.WParam, m.LParam);
					}
					break;

				default:
					base.WndProc(ref m);
					break;
			}
		}

		#endregion
	}
}

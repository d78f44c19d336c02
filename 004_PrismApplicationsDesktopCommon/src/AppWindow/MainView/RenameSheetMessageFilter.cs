/*
 * Closes the sheet-rename textbox when any mouse button is pressed outside it, in the client or
 * non-client area. The filter reads the cursor position and calls back into the view to hide the
 * box. It always returns false, so every message still reaches its normal target. After Dispose,
 * or while the box is hidden, it passes messages through untouched.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Represents an instance of a message filter for the "sheet rename" textbox.
	/// </summary>
	public class RenameSheetMessageFilter : IMessageFilter, IDisposable
	{
		private MainView _desktopView;
		private TextBox _box;

		internal RenameSheetMessageFilter(MainView desktopView, TextBox box)
		{
			this._box = box;
			this._desktopView = desktopView;
		}

		internal TextBox Textbox
		{
			get
			{
				return this._box;
			}
		}

		public void Dispose()
		{
			this._box = null;
			this._desktopView = null;
		}

		public bool PreFilterMessage(ref Message m)
		{
			if (this._box == null || !this._box.Visible)
			{
				return false;
			}

			switch (m.Msg)
			{
				case 0xa1:	// 161	WM_NCLBUTTONDOWN
				case 0xa4:	// 164	WM_NCRBUTTONDOWN
				case 0xa7:	// 167	WM_NCMBUTTONDOWN
				case 0x201:	// 513	WM_LBUTTONDOWN
				case 0x204:	// 516	WM_RBUTTONDOWN
				case 0x207:	// 519	WM_MBUTTONDOWN
					Point p = _box.PointToClient(System.Windows.Forms.Cursor.Position);
					// A point exactly on the right or bottom edge still counts as inside.
					if (p.X < 0 || p.Y < 0 || p.X > _box.Width || p.Y > _box.Height)
						_desktopView.HideRenamePageBox();
					break;
			}

		  	return false;
		}
	}
}

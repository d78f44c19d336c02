using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>
	/// Provides data for Control.PopupClosing and Control.DroppingDown events
	/// </summary>
	public class PopupCancelEventArgs : EventArgs		
	{
		/// <summary>
		/// Cancel starts false; handlers set it to true to stop the popup action.
		/// </summary>
		private bool cancel;
		private Point location;
		private Form popup;
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="popup">code:Form</param>
		/// <param name="location">code:Point</param>
		public PopupCancelEventArgs(Form popup, Point location)
		{
			this.popup = popup;
			this.location = location;
			cancel = false;
		}


		/// <summary>
		/// Popup
		/// </summary>
		public Form Popup
		{
			get { return popup; }
		}


		/// <summary>
		/// The cursor location in coodrinates relative to the upper-left corner of the popup 
		/// </summary>
		public Point CursorLocation
		{
			// Returned exactly as given to the constructor; no conversion is done here.
			get { return location; }
		}

		/// <summary>
		/// Determines whether to cancel the action
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }

			set { cancel = value; }
		}
	}
}

using System;
using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// Provides data for Control.PopupClosed event
    /// </summary>
  public  class PopupClosedEventArgs : EventArgs		
	{
        /// <summary>
        /// Holds the form that was closed.
        /// </summary>
        private Form popup;

        /// <summary>
        /// Popup
        /// </summary>
        public Form Popup
        {
            get { return popup; }
        }
        /// <summary>
        /// PopupClosedEventArgs
        /// </summary>
        /// <param name="popup"></param>
        public PopupClosedEventArgs(Form popup)
        {
            this.popup = popup;
        }
    }
}

/*
 * Dismisses the canvas's inline text editor when a mouse button is pressed on the canvas window
 * itself. A non-zero TextBoxHandle arms the filter, and after hiding the editor the filter disarms
 * by zeroing the handle. It returns false in every case, so the press still reaches the canvas.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Win32;
using PInvoke = Prism.Runtime.Base.Win32.VWin32;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// CanvasTextboxMessageFilter
    /// </summary>
    public class CanvasRichTextboxMessageFilter : IMessageFilter
    {
        private IntPtr oBoxHandle = IntPtr.Zero;
        private Canvas oOwner;

        internal CanvasRichTextboxMessageFilter(Canvas owner)
        {
            oOwner = owner;
        }

        internal IntPtr TextBoxHandle 
        {
            get
            {
                return oBoxHandle;
            }
            set
            {
                oBoxHandle = value;
            }
        }

        /// <summary>
        /// PreFilterMessage
        /// </summary>
        /// <param name="m">message</param>
        public bool PreFilterMessage(ref Message m)
        {
            // Only whether the handle is zero matters; its value is never compared with a window.
            if (!oBoxHandle.Equals(IntPtr.Zero))
            {
                switch (m.Msg)
                {
                    case PInvoke.WM_NCLBUTTONDOWN:
                    case PInvoke.WM_NCRBUTTONDOWN:
                    case PInvoke.WM_NCMBUTTONDOWN:
                    case PInvoke.WM_LBUTTONDOWN:
                    case PInvoke.WM_RBUTTONDOWN:
                    case PInvoke.WM_MBUTTONDOWN:
                        if (m.HWnd.Equals(oOwner.Handle))
                        {
                            // Rich-edit mode takes precedence; the plain text box is hidden only
                            // when that mode is off and a text box exists.
                            if (oOwner.IsInRichEditMode)
                            {
                                oOwner.HideTXTextWrap();
                            }
                            else if (oOwner.InnerTextBox != null)
                            {
                                oOwner.HideTextBox();
                            }
                            oBoxHandle = IntPtr.Zero;
                        }
                        break;
                }
            }
            return false;
        }
    }
}

/*
 * Dismisses the canvas's inline text box or rich-edit editor when a mouse button is pressed on the
 * canvas window, then replays the press so the canvas handles it with the editor gone. A non-zero
 * TextBoxHandle arms the filter, and it is zeroed after each dismissal. A press made while the
 * current element is a container whose drilled sub-element is the editor's current text box passes
 * through untouched, which keeps the editor open and the filter armed.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Win32;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;
using PInvoke = Prism.Runtime.Base.Win32.VWin32;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// CanvasTextboxMessageFilter
    /// </summary>
    public class CanvasTextboxMessageFilter : IMessageFilter
    {
        private IntPtr oBoxHandle = IntPtr.Zero;
        private Canvas oOwner;

        internal CanvasTextboxMessageFilter(Canvas owner)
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
                        IntPtr hWnd = m.HWnd;
                        // Presses on any other window, including the editor's own, fall through
                        // and return false.
                        if (hWnd.Equals(oOwner.Handle))
                        {
                            if (oOwner.IsInRichEditMode)
                            {
                                if ((oOwner.CurrentElement is GraphicElementContainer) && ((oOwner.CurrentElement as GraphicElementContainer).DrilledSubElement ==
                                    oOwner.InnerTXTextWrap.CurrentTextBox))
                                {
                                    // Returning here skips the zeroing below, so the filter stays
                                    // armed.
                                    return false;
                                }
                                oOwner.HideTXTextWrap();
                            }
                            else if (oOwner.InnerTextBox != null)
                            {
                                if ((oOwner.CurrentElement is GraphicElementContainer) && ((oOwner.CurrentElement as GraphicElementContainer).DrilledSubElement ==
                                    oOwner.InnerTextBox.CurrentTextBox)  )
                                {
                                    return false;
                                }
                                var element = oOwner.ElementsManager.CurrentObject;
                                oOwner.HideTextBox();
                            }
                            hWnd = m.HWnd;
                            // The editor is hidden before the press is replayed with SendMessage,
                            // so the canvas processes the click with no editor in place; returning
                            // true then keeps the original press from being dispatched again.
                            VWin32.SendMessage(new IntPtr(hWnd.ToInt32()),
                            m.Msg,
                            m.WParam.ToInt32(),
                            new IntPtr(m.LParam.ToInt32()));
                            oBoxHandle = IntPtr.Zero;
                             
                            return true;
                        }
                        break;
                }
            }
            return false;
        }
    }
}

/*
 * Wraps an existing native window handle so it can be passed where an IWindow or IWin32Window is
 * expected. It reports a zero size, is always visible, and never requires Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Prism.Runtime.Common.Controls
{
	public class IWindowBase : IWindow, IWin32Window
	{
        private IntPtr _handle;
        public IWindowBase(IntPtr handle) { _handle = handle; }
        public IntPtr Handle { get { return _handle; } }
        /// <summary>
        /// Returns the point unchanged, with no screen-to-client conversion.
        /// </summary>
        public Point PointToClient(Point p) { return p; } 
        public virtual void Dispose() { }
        public object Invoke(Delegate method, params object[] args) { throw new NotImplementedException(); }
        public bool InvokeRequired { get { return false; } }
        public void Refresh() { throw new NotImplementedException(); }
        public Size Size { get { return Size.Empty; } }
        public bool Visible { get { return true; } }
        public void Show() { throw new NotImplementedException(); }
        public void Activate() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public void Hide() { throw new NotImplementedException(); }
    }
}

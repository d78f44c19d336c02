/*
 * Hosts a WPF floating view inside a top-level WinForms form that has no taskbar button, using an
 * ElementHost that fills the client area. RecalcFrameBounds sizes the form from the view's WPF
 * size and locks it by making the minimum and maximum sizes equal. UpdateFrameSize changes the
 * size while keeping any lock in place. The form's shown and closing events are passed on to the
 * view.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Integration;   //For ElementHost
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using System.Windows.Controls;
using LanveRel.Visualization;

namespace Prism.Applications.Desktop.Common.AppWindow.Floating
{
    /// <summary>
    /// Hosts a WPF element in a WinForms floating window. (unanchored dialog)
    /// </summary>
	public class WpfHostFrame : System.Windows.Forms.Form, IFloatingToolFrame
	{
		protected Prism.Runtime.AES.Host.Environment _env;
		protected IFloatingView _view;
		private ElementHost _wpfContainer;

		/// <summary>
		/// env must not be null. The view must be a FrameworkElement; it is pinned to the top left,
		/// and the ElementHost is stored on it through HostControlProperty.
		/// </summary>
		public WpfHostFrame(Prism.Runtime.AES.Host.Environment env, IFloatingView view)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");
			_env = env;
			_view = view;
			this.Text = _view.Title;
			this.ShowInTaskbar = false;
			this.TopLevel = true;
			_wpfContainer = new ElementHost();
			_wpfContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			System.Windows.UIElement wpf = _view as System.Windows.UIElement;
			System.Windows.FrameworkElement fw = wpf as System.Windows.FrameworkElement;
			fw.VerticalAlignment = System.Windows.VerticalAlignment.Top;
			fw.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			fw.SetValue(FloatingWpfView.HostControlProperty, _wpfContainer);
			this.Controls.Add(_wpfContainer);
			// The view's Width and Height are read before Child is assigned and written back
			// afterwards, so the view keeps the size it had before it was attached.
			System.Windows.Size s = new System.Windows.Size(fw.Width, fw.Height);
			_wpfContainer.Child = wpf;
			fw.Width = s.Width;
			fw.Height = s.Height;
		}

		#region IFloatingToolFrame Members






		/// <summary>
		/// The frame counts as locked when its minimum and maximum sizes are equal and not empty.
		/// Both limits are cleared so the new size is accepted, then locked again at that size. For
		/// example, a frame locked at 300x200 that is given 400x250 ends up locked at 400x250.
		/// </summary>
		public void UpdateFrameSize(System.Drawing.Size s)
		{
			bool locked = !this.MaximumSize.IsEmpty && this.MinimumSize == this.MaximumSize;
			this.MinimumSize = this.MaximumSize = System.Drawing.Size.Empty;
			this.Size = s;
			if (locked) { this.MinimumSize = this.MaximumSize = this.Size; }
		}

		/// <summary>
		/// The client area takes the view's WPF size, and the whole window size, borders included,
		/// becomes both the minimum and maximum, so the user cannot resize the frame.
		/// </summary>
		public void RecalcFrameBounds()
		{
            if (_view == null) { return; }
			System.Windows.FrameworkElement f = _view as System.Windows.FrameworkElement;
			this.ClientSize = Tools.Convert(f.Width, f.Height);
			this.MinimumSize = this.MaximumSize = this.Size;
		}

		public IFloatingView FloatingView {
			get { return _view; }
		}






		#endregion

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (_view != null)
			{
				_view.TriggerAfterShown();
			}
		}

		/// <summary>
		/// The view receives the same closing arguments before the base FormClosing handlers run.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (_view != null)
			{
				_view.TriggerBeforeClosure(this, e);
			}
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Calling Form.Close here raises OnFormClosing, so the view is notified.
		/// </summary>
		void IFloatingToolFrame.Close()
		{
			this.Close();
		}



    }
}

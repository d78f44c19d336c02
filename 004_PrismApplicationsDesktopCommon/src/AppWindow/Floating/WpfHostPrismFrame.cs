/*
 * A floating frame for views that are WPF FrameworkElements, hosted in a WinForms ElementHost that
 * fills the frame. The view is pinned to the top-left and receives a reference to its host through
 * an attached property. Its explicit width and height alone decide the frame size, which
 * RecalcFrameBounds sets as minimum, maximum and current size at once.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Prism.Applications.Desktop.Common.AppWindow;


using Prism.Service;
using Prism.Service.Migration;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Controls.Forms;
using Prism.Applications.Desktop;
using Prism.Applications.Desktop.Common;
using LanveRel.Visualization;
using Environment = Prism.Runtime.AES.Host.Environment;
using Size = System.Drawing.Size;

namespace Prism.Applications.Desktop.Common.AppWindow.Floating {
  public class WpfHostPrismFrame : PrismFrame {

	private System.Windows.Forms.Integration.ElementHost _wpfContainer;

	/// <summary>
	/// The base constructor only stores the environment, so this constructor does the view checks,
	/// titles and hosting itself.
	/// </summary>
	public WpfHostPrismFrame(Environment env, IFloatingView view)
	  : base(env) {
	  PrismNullArgumentException.VerifyNotNull(env, "env");
	  PrismNullArgumentException.VerifyNotNull(view, "view");

	  if(!(view is System.Windows.FrameworkElement)) {
		throw new ArgumentException("Floating tool support only UIElement based views!");
	  }

	  _env = env;
	  _view = view;

	  Text = _view.Title;
	  SubText = _view.SubTitle;

	  _wpfContainer = new System.Windows.Forms.Integration.ElementHost();
	  _wpfContainer.Dock = DockStyle.Fill;

	  var f = view as FrameworkElement;

	  f.VerticalAlignment = VerticalAlignment.Top;
	  f.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

	  f.SetValue(FloatingWpfView.HostControlProperty, _wpfContainer);

	  Controls.Add(_wpfContainer);

	  // Width and Height are captured before the element becomes the host's child and written back
	  // afterwards, so the view keeps the size it declared before hosting.
	  var oldSize = new System.Windows.Size(f.Width, f.Height);

	  _wpfContainer.Child = f;

	  f.Width = oldSize.Width;
	  f.Height = oldSize.Height;
	}


	#region IFloatingToolFrame members

	/// <summary>
	/// This method hides the base method rather than overriding it. Calls through
	/// IFloatingToolFrame still reach PrismFrame.UpdateFrameSize, while direct calls here set the
	/// size without fitting or touching the limits.
	/// </summary>
	public void UpdateFrameSize(System.Drawing.Size s) {
	  Size = s;
	}

	public override void RecalcFrameBounds() {
	  if(_view == null)
		return;

	  var f = _view as FrameworkElement;

	  // Pinning all three sizes to the element's width and height makes the frame non-resizable.
	  MinimumSize = MaximumSize = Size = GetFitSize(Tools.Convert(f.Width, f.Height));
	}


	#endregion

	protected override void OnSizeChanged(EventArgs e) {
	  base.OnSizeChanged(e);
	}
  }
}

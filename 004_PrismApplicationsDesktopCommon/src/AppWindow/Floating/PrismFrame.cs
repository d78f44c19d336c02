/*
 * Hosts a WinForms-based floating view in a top-level window and keeps the window's size limits
 * matched to what the view asks for. The public constructor docks the view to fill the frame and
 * copies its title and subtitle. The protected one only stores the environment, so a subclass can
 * attach a different kind of view. Popup open and close notifications go first to the base window
 * and then to the environment window. Shown and closing events reach the view before the base
 * handling runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Dravovex;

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
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.AppWindow.Floating {
	public class PrismFrame: TopLevelFormPrism, IFloatingToolFrame {
		protected Environment _env;
		protected IFloatingView _view;


		protected PrismFrame(Environment env) {
			PrismNullArgumentException.VerifyNotNull(env, "env");

			_env = env;
		}


		public PrismFrame(Environment env, IFloatingView view) {
			PrismNullArgumentException.VerifyNotNull(env, "env");
			PrismNullArgumentException.VerifyNotNull(view, "view");

			if(!(view is Control)) {
				throw new ArgumentException("Floating tool support only Control based views!");
			}

			_env = env;
			_view = view;
			Text = _view.Title;
			this.SubText = _view.SubTitle;
			(view as Control).Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(view as Control);

		}


		#region IFloatingToolFrame members

		/// <summary>
		/// A frame whose size equals its minimum or maximum has that limit moved to the new fitted
		/// size. A fixed-size frame, where both limits equal the size, therefore stays fixed at the
		/// new size instead of being clamped back.
		/// </summary>
		public void UpdateFrameSize(Size s) {
			s = GetFitSize(s);

			if(Size == MinimumSize) MinimumSize = s;
			if(Size == MaximumSize) MaximumSize = s;

			Size = s;
		}

		public virtual void RecalcFrameBounds() {
			if(_view == null)
				return;

			// The default size is applied before the limits are read, so the equal-limits case
			// below can pin both limits to it.
			Size = GetFitSize(ViewHandler.GetDefaultSize(_view));

			var minSize = GetFitSize(ViewHandler.GetMinimumSize(_view));
			var maxSize = GetFitSize(ViewHandler.GetMaximumSize(_view));

			// Equal minimum and maximum mean a fixed-size view, so both limits become the fitted
			// default size just set.
			if(minSize.Equals(maxSize))
				minSize = maxSize = Size;

			MinimumSize = minSize;
			MaximumSize = maxSize;
		}


		#endregion


		public IFloatingView FloatingView {
			get {
				return _view;
			}
		}

		#region IPopupOwnerWindow Members

		public override void TriggerBeforePopupOpen(object window) {
			base.TriggerBeforePopupOpen(window);

			// Frames built through the protected constructor still have an environment, but the
			// null check keeps forwarding optional.
			if(_env != null)
				_env.GetEnvironmentWindow().TriggerBeforePopupOpen(window);
		}

		public override void TriggerAfterPopupClose(object window) {
			base.TriggerAfterPopupClose(window);

			if(_env != null)
				_env.GetEnvironmentWindow().TriggerAfterPopupClose(window);
		}
		#endregion

		#region Event-In

		protected override void OnShown(EventArgs e) {
			if(_view != null)
				_view.TriggerAfterShown();

			base.OnShown(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			if(_view != null)
				_view.TriggerBeforeClosure(this, e);

			base.OnFormClosing(e);
		}

		#endregion

		#region IFloatingToolFrame Members

		/// <summary>
		/// The explicit interface member routes IFloatingToolFrame.Close to the form's own Close.
		/// </summary>
		void IFloatingToolFrame.Close() {
			base.Close();
		}

		#endregion
	}
}

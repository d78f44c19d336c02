/*
 * Shows a WelcomePicture in a borderless, topmost, translucent window that is sized to the picture
 * and never appears in the taskbar. When built with a parent form, it centres itself over that
 * parent and shows or hides whenever the parent does. Every desktop bounds or location change goes
 * through SetDesktopBounds. That method first scales the picture's device bounds into the padded
 * client area and then moves the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Prodige.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
	public class WelcomeForm : TranslucentForm {

		/// <summary>
		/// Kept so Dispose can unsubscribe from the parent's VisibleChanged event; it is null when
		/// the form is built without a parent.
		/// </summary>
		private Form _parent;

		#region Designer Fields

		private System.ComponentModel.Container components = null;

		#endregion

		private float pictureAspect;
		private bool pictureAspectInitialized;
		private WelcomePicture _picture;

		#region Constructor / Destructor

		public WelcomeForm()
		{
			InitializeComponent();
			base.Picture = _picture = new WelcomePicture();
			// Ceiling rounds a fractional picture size up so the whole picture fits, e.g. a width
			// of 312.2 gives 313.
			base.Size = new Size((int)Math.Ceiling(_picture.Width), (int)Math.Ceiling(_picture.Height));
		}

		public WelcomeForm(Form parent)
		{
			InitializeComponent();
			base.Owner = _parent = parent;
			base.Picture = _picture = new WelcomePicture();
			int width = (int)Math.Ceiling(_picture.Width);
			int height = (int)Math.Ceiling(_picture.Height);
			// Integer centring: a parent at Left 100 with Width 800 and a form width of 300 gives
			// x = 100 + 250 = 350.
			int x = parent.Left + (parent.Width - width) / 2;
			int y = parent.Top + (parent.Height - height) / 2;
			
			// Update the offscreen desktop bounds of the picture (so that
			// GDI+ antialiasing begins at the bounds of the picture)
			SetDesktopBounds(x, y, width, height);

			// Set the bounds of the translucent form
			base.UpdateBounds(x, y, width, height);

			parent.VisibleChanged += new EventHandler(parent_VisibleChanged);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
		}

		void parent_VisibleChanged(object sender, EventArgs e)
		{
			// Mirrors the parent's visibility, so hiding the parent also hides this form.
			base.Visible = (sender as Form).Visible;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}

				if (_parent != null)
				{
					// A fresh delegate still unsubscribes, because delegates compare equal by
					// target and method.
					_parent.VisibleChanged -= new EventHandler(parent_VisibleChanged);
					_parent = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer Code

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// WelcomeForm
			// 
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(313, 246);
			this.ControlBox = false;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "WelcomeForm";
			this.Padding = new System.Drawing.Size(8, 8);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WelcomeForm";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Desktop Bounds

		/// <summary>
		/// This class is not designed to support setting the desktop
		/// bounds independently of the desktop bounds of the picture.
		/// </summary>
		private float PictureAspect {
			get {
				if (!pictureAspectInitialized) {
					Check.Operation(this.Picture != null, "Picture property cannot be null.");
					Check.Operation(this.Picture.Width > 0 && this.Picture.Height > 0, "Picture Width and Height must both be non-zero.");
					this.pictureAspect = this.Picture.Width / this.Picture.Height;
					this.pictureAspectInitialized = true;
				}
				return this.pictureAspect;
			}
		}

		public void SetDesktopBounds(int x, int y, int width, int height) {
			Check.Argument(width > 0, "width", "Must be greater than 0.");
			Check.Argument(height > 0, "height", "Must be greater than 0.");
			Rectangle clientBounds = new Rectangle(x, y, width, height);
			// Returning early on unchanged bounds skips rescaling the picture and the layout pass.
			if (clientBounds == DesktopBounds) return;

			this.SuspendLayout();

			// Update bounds of image by performing a nonuniform
			// scaling and translation on the device bounds
			Picture picture = this.Picture;
			if (picture != null) {
				// Insets the picture area by the padding on every side; with padding 8, a 313x246
				// form gives (8, 8, 297, 230).
				FRectangle clientOffsetBounds = new FRectangle(
					this.Padding.Width,
					this.Padding.Height,
					width - 2 * this.Padding.Width,
					height - 2 * this.Padding.Height
					);
				FRectangle deviceBounds = picture.DeviceBounds;
				ScalingTranslation scalingTranslation = new ScalingTranslation(
					deviceBounds,
					clientOffsetBounds,
					true
					);
				// The picture's current device bounds are mapped onto the inset area, so it fills
				// the resized client area.
				picture.DeviceBounds = scalingTranslation.TransformRectangle(deviceBounds);
			}

			// Update bounds of control
			base.Bounds = clientBounds;

			this.ResumeLayout();
		}
		public new Rectangle DesktopBounds {
			get {
				return base.DesktopBounds;
			}
			set {
				// The setter routes through SetDesktopBounds so the picture is rescaled along with
				// the form.
				SetDesktopBounds(value.X, value.Y, value.Width, value.Height);
			}
		}

		public void SetDesktopLocation(int x, int y) {
			// Keeps the current width and height and changes only the position.
			SetDesktopBounds(x, y, DesktopBounds.Width, DesktopBounds.Height);
		}
		public new Point DesktopLocation {
			get {
				return base.DesktopLocation;
			}
			set {
				SetDesktopBounds(value.X, value.Y, DesktopBounds.Width, DesktopBounds.Height);
			}
		}

		#endregion

	}
	
}

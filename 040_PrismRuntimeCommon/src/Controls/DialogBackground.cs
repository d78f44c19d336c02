using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prodige.Drawing;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// Summary description for DialogBackground.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class DialogBackground : System.Windows.Forms.UserControl
	{
		Prodige.Drawing.Picture _pic;
		Image _image;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private bool _drawPrismTriangles = true;

		/// <summary>
		/// Initializes a new instance of the <b>DialogBackground</b> class.
		/// </summary>
		public DialogBackground()
		{
			// This call is required by the Windows.Forms Designer.
			BackColor = Color.White;
			// Created before InitializeComponent, whose size assignment raises OnSizeChanged; that
			// handler checks the picture for null and so already finds it present.
			_pic = new Drawing.DialogBackgroundPicture();
			InitializeComponent();
		}

		/// <summary>
		/// Renders new DialogBackgroundPicture and returns image.
		/// </summary>
		/// <param name="size">render size</param>
		/// <returns>image of render</returns>
		public static Bitmap RenderPicture(Size size)
		{
			Prism.Runtime.Common.Drawing.DialogBackgroundPicture pic = new Prism.Runtime.Common.Drawing.DialogBackgroundPicture();
			// The picture is one pixel smaller than the bitmap on each axis: a 522x332 request
			// renders a 521x331 picture into a 522x332 bitmap.
			pic.Size = new FSize(size - new Size(1,1));
			Bitmap result = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(result))
			{
				pic.RenderTo(g);
			}
			pic.Dispose();
			// The returned bitmap belongs to the caller, who must dispose it.
			return result;
		}

		/// <summary>
		/// Indicates whether triangles should be drawn or not.
		/// </summary>
		public bool DrawPrismTriangles
		{
			get
			{
				return _drawPrismTriangles;
			}
			set
			{
				_drawPrismTriangles = value;
			}
		}

		/// <summary>
		/// Forces the control to invalidate its client area and immediately redraw itself and any child controls.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (DrawPrismTriangles)
			{
				// The rendered bitmap is cached and redrawn unchanged on every paint until a size
				// change discards it.
				if (_image == null)
				{
					_pic.Size = new FSize(Size - new Size(1,1));
					_image = new Bitmap(Width, Height);
					using (Graphics g = Graphics.FromImage(_image))
					{
						_pic.RenderTo(g);
					}
				}
				e.Graphics.DrawImage(_image, Point.Empty);
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Raises the SizeChanged event. To use Windows Forms, override this method in a derived class and call the base class's method.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (_pic != null)
			{
				Size size = Size;
				// At a width or height of 1 or less the picture would be zero or negative in size,
				// so the old cache is kept.
				if (size.Width <= 1)
				{
					return;
				}
				if (Size.Height <= 1)
				{
					return;
				}
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if (_pic != null)
				{
					_pic.Dispose();
					_pic = null;
				}
				if (_image != null)
				{
					_image.Dispose();
					_image = null; 
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DialogBackground
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DialogBackground";
			this.Size = new System.Drawing.Size(522, 332);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

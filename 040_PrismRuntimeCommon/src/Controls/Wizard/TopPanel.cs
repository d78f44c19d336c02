/*
 * A wizard banner made of a bold header label, an indented sub-header label and a 56x56 stretched
 * image anchored to the top-right corner. WizardBase sets the header image and texts from its
 * class attributes at construction, then replaces the texts with each view's own when that view is
 * activated. The three properties read and write the child controls directly, so they only work
 * after InitializeComponent has created them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prism.Runtime.Common.Controls;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for TopPanel.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class TopPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private PictureBox _image;
		private Label _header;
		private Label _subHeader;

		/// <summary>
		/// Initializes a new instance of the <b>TopPanel</b> class.
		/// </summary>
		public TopPanel()
		{
			// This call is required by the Windows.Forms Designer.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// SupportsTransparentBackColor is enabled just above so this assignment is accepted.
			BackColor = Color.Transparent;
			InitializeComponent();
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
			this._image = new System.Windows.Forms.PictureBox();
			this._header = new System.Windows.Forms.Label();
			this._subHeader = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._image)).BeginInit();
			this.SuspendLayout();
			// 
			// _image
			// 
			this._image.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._image.BackColor = System.Drawing.Color.Transparent;
			this._image.Location = new System.Drawing.Point(460, 4);
			this._image.Name = "_image";
			this._image.Size = new System.Drawing.Size(56, 56);
			this._image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this._image.TabIndex = 0;
			this._image.TabStop = false;
			// 
			// _header
			// 
			this._header.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._header.BackColor = System.Drawing.Color.Transparent;
			this._header.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this._header.Location = new System.Drawing.Point(3, 13);
			this._header.Name = "_header";
			this._header.Size = new System.Drawing.Size(451, 16);
			this._header.TabIndex = 1;
			this._header.Text = "Header";
			// 
			// _subHeader
			// 
			this._subHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._subHeader.BackColor = System.Drawing.Color.Transparent;
			this._subHeader.Location = new System.Drawing.Point(19, 33);
			this._subHeader.Name = "_subHeader";
			this._subHeader.Size = new System.Drawing.Size(435, 20);
			this._subHeader.TabIndex = 2;
			this._subHeader.Text = "SubHeader";
			// 
			// TopPanel
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
			this.Controls.Add(this._header);
			this.Controls.Add(this._subHeader);
			this.Controls.Add(this._image);
			this.Name = "TopPanel";
			this.Size = new System.Drawing.Size(528, 64);
			((System.ComponentModel.ISupportInitialize)(this._image)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Sub-header text
		/// </summary>
		/// <value>sub-header text</value>
		public string SubHeaderText
		{
			get
			{
				return _subHeader.Text;
			}
			set
			{
				_subHeader.Text = value;
			}
		}

		/// <summary>
		/// Header text.
		/// </summary>
		/// <value>header text</value>
		public string HeaderText
		{
			get
			{
				return _header.Text;
			}
			set
			{
				_header.Text = value;
			}
		}

		/// <summary>
		/// Header image.
		/// </summary>
		/// <value>header image</value>
		public Image HeaderImage
		{
			get
			{
				return _image.Image;
			}
			set
			{
				// A null image is accepted and leaves the picture box empty; WizardBase's designer
				// code assigns null here.
				_image.Image = value;
			}
		}
	}
}

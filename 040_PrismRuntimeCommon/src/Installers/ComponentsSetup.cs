/*
 * Provides a fixed-size, non-resizable dialog whose whole client area is a ComponentsSetupControl,
 * which is a DialogBackground subclass that adds nothing of its own.
 */
using DevComponents.DotNetBar;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Controls;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

namespace Prism.Runtime.Common.Installers
{
	public class ComponentsSetupControl : DialogBackground
	{
		public ComponentsSetupControl()
			: base()
		{
		}
	}

	public class ComponentSetupForm : DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// This field is public so callers can reach the hosted control, for instance to add
		/// content to it before showing the form.
		/// </summary>
		public ComponentsSetupControl componentsSetupControl;

		public ComponentSetupForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Set after InitializeComponent, so the form opens centred over its owner rather than
			// at the default position.
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.componentsSetupControl = new Prism.Runtime.Common.Installers.ComponentsSetupControl();
			this.SuspendLayout();
			// 
			// componentsSetupControl
			// 
			this.componentsSetupControl.BackColor = System.Drawing.Color.White;
			this.componentsSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.componentsSetupControl.DrawPrismTriangles = true;
			this.componentsSetupControl.Location = new System.Drawing.Point(0, 0);
			this.componentsSetupControl.Name = "componentsSetupControl";
			this.componentsSetupControl.Size = new System.Drawing.Size(373, 233);
			this.componentsSetupControl.TabIndex = 1;
			// 
			// ComponentSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(373, 233);
			this.Controls.Add(this.componentsSetupControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ComponentSetupForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Data Source Required Components Setup";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

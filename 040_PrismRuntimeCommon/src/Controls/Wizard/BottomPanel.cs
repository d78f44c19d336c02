/*
 * Hosts the wizard's Back, Next, Finish and Cancel buttons and routes each click to its parent
 * form by casting Parent to WizardBase, so the panel must sit directly inside a WizardBase.
 * WizardBase reads the internal button properties to set visibility and enabled state for each
 * view. Next and Finish share one location, so which one shows depends on those visibility
 * settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prism.Runtime.Common.Controls;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for BottomPanel.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class BottomPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Button _finish;
		private Button _back;
		private Button _next;
		private Button _cancel;

		/// <summary>
		/// Initializes a new instance of the <b>BottomPanel</b> class.
		/// </summary>
		public BottomPanel()
		{
			// This call is required by the Windows.Forms Designer.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// Setting Color.Transparent throws unless SupportsTransparentBackColor is enabled
			// first. InitializeComponent then replaces this with a light grey, and WizardBase sets
			// Transparent again on its own instance.
			BackColor = Color.Transparent;
			InitializeComponent();

			// This must follow InitializeComponent, because the button fields are null until that
			// method creates them.
			VisualStylesPainter.SetVisualStyleSupport(_back, true);
			VisualStylesPainter.SetVisualStyleSupport(_next, true);
			VisualStylesPainter.SetVisualStyleSupport(_finish, true);
			VisualStylesPainter.SetVisualStyleSupport(_cancel, true);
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
			this._finish = new System.Windows.Forms.Button();
			this._back = new System.Windows.Forms.Button();
			this._next = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _finish
			// 
			this._finish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._finish.Location = new System.Drawing.Point(96, 12);
			this._finish.Name = "_finish";
			this._finish.Size = new System.Drawing.Size(78, 20);
			this._finish.TabIndex = 7;
			this._finish.Text = "Finish";
			this._finish.Click += new System.EventHandler(this._finish_Click);
			// 
			// _back
			// 
			this._back.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._back.Location = new System.Drawing.Point(8, 12);
			this._back.Name = "_back";
			this._back.Size = new System.Drawing.Size(78, 20);
			this._back.TabIndex = 6;
			this._back.Text = "< &Back";
			this._back.Click += new System.EventHandler(this._back_Click);
			// 
			// _next
			// 
			this._next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._next.Location = new System.Drawing.Point(96, 12);
			this._next.Name = "_next";
			this._next.Size = new System.Drawing.Size(78, 20);
			this._next.TabIndex = 5;
			this._next.Text = "&Next >";
			this._next.Click += new System.EventHandler(this._next_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.Location = new System.Drawing.Point(192, 12);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(78, 20);
			this._cancel.TabIndex = 4;
			this._cancel.Text = "Cancel";
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
			// 
			// BottomPanel
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(236)), ((System.Byte)(236)));
			this.Controls.Add(this._finish);
			this.Controls.Add(this._back);
			this.Controls.Add(this._next);
			this.Controls.Add(this._cancel);
			this.Name = "BottomPanel";
			this.Size = new System.Drawing.Size(280, 43);
			this.ResumeLayout(false);

		}
		#endregion
		#region props
		internal Button NextButton
		{
			get
			{
				return _next;
			}
		}

		internal Button CancelButton
		{
			get
			{
				return _cancel;
			}
		}

		internal Button FinishButton
		{
			get
			{
				return _finish;
			}
		}

		internal Button BackButton
		{
			get
			{
				return _back;
			}
		}
		#endregion
		#region event handlers

		/// <summary>
		/// The Cancel button closes the form without setting a Finished result.
		/// </summary>
		private void _cancel_Click(object sender, EventArgs e)
		{
			(Parent as WizardBase).Cancel();
		}

		private void _finish_Click(object sender, EventArgs e)
		{
			(Parent as WizardBase).Finish();
		}

		private void _back_Click(object sender, EventArgs e)
		{
			(Parent as WizardBase).Back();
		}

		private void _next_Click(object sender, EventArgs e)
		{
			(Parent as WizardBase).Next();
		}
		#endregion
	}
}

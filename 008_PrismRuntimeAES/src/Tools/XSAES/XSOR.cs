/*
 * Floating view for trying XS requests by hand: Run passes the text box to Data.Process and lists
 * the acquired node names sorted, or shows the message when nothing was acquired. Double-clicking
 * a listed name appends it plus a colon to the request and runs again, so clicking "settings"
 * after an empty run turns the request into "settings:" and lists the settings objects.
 */
namespace Prism.Runtime.AES.Tools.XSAES {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Views;
	using System.Collections.Generic;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using Environment = Prism.Runtime.AES.Host.Environment;

	public class XSOR : FloatingView {
		private IContainer components;
		TextBox _text;
		Button _run;
		ListView _list;
		ColumnHeader c;

		public XSOR()
			: base() {
			InitializeComponent();
			// Minimum and maximum both equal the designed size, so the view cannot be resized.
			this.MinSize = this.MaxSize = this.Size;
			this.Title = "XS0R";
			
		}

		public XSOR(Environment env)
			: base(env) {
			InitializeComponent();
			this.MinSize = this.MaxSize = this.Size;
			this.Title = "XS0R";
		}

		private void _run_Click(object sender, EventArgs e) {
			// Stretches the single headerless column to the list width so names are not cut off.
			c.Width = _list.Width;
			var result = Data.Process(_env, _text.Text);
			if(result.AquiredNodes != null) {
				_list.BeginUpdate();
				_list.Items.Clear();
				for (int i = 0; i < result.AquiredNodes.Count; i++)
					_list.Items.Add(new ListViewItem(result.AquiredNodes[i].Name));
				_list.Sort();
				_list.EndUpdate();
			} else if (result.Message.Length > 0) {
				MessageBox.Show(result.Message);
			}
		}

		private void _list_MouseDoubleClick(object sender, MouseEventArgs e) {
			var item = _list.GetItemAt(e.X, e.Y);
			c.Width = _list.Width;
			if (item == null) return;
			_text.AppendText(item.Text + ":");
			_run_Click(_run, EventArgs.Empty);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._text = new System.Windows.Forms.TextBox();
			this._run = new System.Windows.Forms.Button();
			this._list = new System.Windows.Forms.ListView();
			this.c = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// _text
			// 
			this._text.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._text.Location = new System.Drawing.Point(3, 7);
			this._text.Name = "_text";
			this._text.Size = new System.Drawing.Size(649, 20);
			this._text.TabIndex = 1;
			// 
			// _run
			// 
			this._run.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._run.Location = new System.Drawing.Point(577, 33);
			this._run.Name = "_run";
			this._run.Size = new System.Drawing.Size(75, 23);
			this._run.TabIndex = 2;
			this._run.Text = "Run";
			this._run.UseVisualStyleBackColor = true;
			this._run.Click += new System.EventHandler(this._run_Click);
			// 
			// _list
			// 
			this._list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.c});
			this._list.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._list.Location = new System.Drawing.Point(3, 33);
			this._list.MultiSelect = false;
			this._list.Name = "_list";
			this._list.Size = new System.Drawing.Size(568, 196);
			this._list.TabIndex = 4;
			this._list.UseCompatibleStateImageBehavior = false;
			this._list.View = System.Windows.Forms.View.Details;
			this._list.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._list_MouseDoubleClick);
			// 
			// XSOR
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._list);
			this.Controls.Add(this._run);
			this.Controls.Add(this._text);
			this.Name = "XSOR";
			this.Size = new System.Drawing.Size(655, 232);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#endregion
	}
}

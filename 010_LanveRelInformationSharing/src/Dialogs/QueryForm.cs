/*
 * Shows a block of query text in a read-only, scrollable window that stays on top of other
 * windows. ShowModal builds the form, puts the text into its single docked text box, blocks until
 * the user closes the window, and then disposes the form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Dialogs
{
    public class QueryForm : System.Windows.Forms.Form
    {
        private IContainer components;
        private TextBox textBox1;

        public QueryForm()
        {
            this.InitializeComponent();
        }

        public static void ShowModal(string query)
        {
            QueryForm f = new QueryForm();
            f.textBox1.Text = query;
            f.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is released here
            // once the dialog returns.
            f.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.BackColor = Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.HideSelection = false;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.MaxLength = 512000;
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(698, 496);
            this.textBox1.TabIndex = 0;
            // 
            // QueryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(698, 496);
            this.Controls.Add(this.textBox1);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.Name = "QueryForm";
            this.Text = "QueryForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

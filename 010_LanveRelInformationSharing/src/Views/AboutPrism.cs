using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSharing.Views;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views
{
    public class AboutPrism : Form
    {
        private System.Windows.Forms.Label _lblLicensedto;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label HeaderLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label LastUpdatelabel;
        private Environment _env;
        private System.Windows.Forms.Label _lblLicensedby;
        private System.Windows.Forms.Label _lblContactInfoValue;
        private System.ComponentModel.Container components = null;

        public AboutPrism(Environment env)
        {
            InitializeComponent();

            _env = env;

            // One button serves for both Enter and Escape; since its DialogResult is OK, either
            // key closes the form with OK.
            CancelButton = button1;
            AcceptButton = button1;

            // Runs after InitializeComponent so that its runtime texts replace the designer
            // placeholders.
            InitWindow();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutPrism));
            this._lblLicensedto = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.HeaderLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LastUpdatelabel = new System.Windows.Forms.Label();
            this._lblLicensedby = new System.Windows.Forms.Label();
            this._lblContactInfoValue = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.SuspendLayout();

            this._lblLicensedto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblLicensedto.BackColor = System.Drawing.Color.Transparent;
            this._lblLicensedto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblLicensedto.Location = new System.Drawing.Point(16, 11);
            this._lblLicensedto.Name = "_lblLicensedto";
            this._lblLicensedto.Size = new System.Drawing.Size(399, 18);
            this._lblLicensedto.TabIndex = 3;
            this._lblLicensedto.Text = "Licensed to:";
            this._lblLicensedto.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(9, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(373, 56);
            this.label3.TabIndex = 6;
            this.label3.Text = resources.GetString("label3.Text");

            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button1.Location = new System.Drawing.Point(480, 42);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(101, 23);
            this.button1.TabIndex = 8;
            this.button1.Text = "Ok";
            this.button1.UseVisualStyleBackColor = false;

            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.label3);
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel2.Location = new System.Drawing.Point(0, 83);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(593, 74);
            this.panel2.TabIndex = 10;

            this.HeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderLabel.BackColor = System.Drawing.Color.Transparent;
            this.HeaderLabel.Font = new System.Drawing.Font("Arial", 8.25F);
            this.HeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(50)))), ((int)(((byte)(98)))));
            this.HeaderLabel.Location = new System.Drawing.Point(421, 9);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(160, 20);
            this.HeaderLabel.TabIndex = 11;
            this.HeaderLabel.Text = "Version 0.80 ";
            this.HeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(0, 83);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(599, 2);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;

            this.LastUpdatelabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LastUpdatelabel.BackColor = System.Drawing.Color.Transparent;
            this.LastUpdatelabel.Font = new System.Drawing.Font("Arial", 8.25F);
            this.LastUpdatelabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(50)))), ((int)(((byte)(98)))));
            this.LastUpdatelabel.Location = new System.Drawing.Point(421, 29);
            this.LastUpdatelabel.Name = "LastUpdatelabel";
            this.LastUpdatelabel.Size = new System.Drawing.Size(160, 20);
            this.LastUpdatelabel.TabIndex = 27;
            this.LastUpdatelabel.Text = "Last Update:";
            this.LastUpdatelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this._lblLicensedby.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblLicensedby.BackColor = System.Drawing.Color.Transparent;
            this._lblLicensedby.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblLicensedby.Location = new System.Drawing.Point(16, 32);
            this._lblLicensedby.Name = "_lblLicensedby";
            this._lblLicensedby.Size = new System.Drawing.Size(399, 18);
            this._lblLicensedby.TabIndex = 28;
            this._lblLicensedby.Text = "Licensed by:";
            this._lblLicensedby.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this._lblContactInfoValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblContactInfoValue.AutoSize = true;
            this._lblContactInfoValue.BackColor = System.Drawing.Color.Transparent;
            this._lblContactInfoValue.Cursor = System.Windows.Forms.Cursors.Hand;
            this._lblContactInfoValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblContactInfoValue.ForeColor = System.Drawing.Color.Navy;
            this._lblContactInfoValue.Location = new System.Drawing.Point(16, 53);
            this._lblContactInfoValue.Name = "_lblContactInfoValue";
            this._lblContactInfoValue.Size = new System.Drawing.Size(53, 13);
            this._lblContactInfoValue.TabIndex = 30;
            this._lblContactInfoValue.Text = "contact@support.example";
            this._lblContactInfoValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lblContactInfoValue.Click += new System.EventHandler(this._lblContactInfoValue_Click);

            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(593, 157);
            this.Controls.Add(this._lblContactInfoValue);
            this.Controls.Add(this._lblLicensedby);
            this.Controls.Add(this.LastUpdatelabel);
            this.Controls.Add(this.HeaderLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._lblLicensedto);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Miriam", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutPrism";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.TopMost = true;
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private void InitWindow()
        {
            string verString = string.Empty;

            // Debug builds show the version with a debug marker; other builds show a product build
            // string followed by the version.
            if(CommonConstants.IsDebug)
            {
                verString = string.Format(@"Version {0} (debug)", CommonConstants.Version);
            }
            else
            {
                verString = @"Prism 10X - build " + CommonConstants.Version;
            }

            HeaderLabel.Text = verString;

            string firstName = OxygenLicense.Instance.Info.GetFirstNameOrDefault();
            // Trial licences get a suffix after the first name.
            if(OxygenLicense.Instance.Info.IsTrial)
                firstName += @" (Trial Account)";

            _lblLicensedto.Text = @"Licensed to: " + firstName;
            _lblLicensedby.Text = AppStatics.Copyright;
            _lblContactInfoValue.Text = Prism.Runtime.Common.Resources.Branding.Brand.Brand_supportEmail;
            DateTime updated = OxygenLicense.Instance.Info.Updated;
            string lastUpdated = string.Empty;
            // An update date equal to the calendar's minimum supported date is taken to mean no
            // date, and the label is left empty.
            if(updated.Equals(System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date))
                lastUpdated = @"";
            else
                lastUpdated = @"License Last Updated: " + updated.Day + @"-" + updated.GetMonthName() + @"-" + updated.Year;
            LastUpdatelabel.Text = lastUpdated;
        }

        private void _lblContactInfoValue_Click(object sender, EventArgs e)
        {
            // The link target is built from the label's current text, which InitWindow set to the
            // support address.
            Prism.Runtime.Base.Online.OnlineServices.BrowseTo(@"mailto:" + _lblContactInfoValue.Text);
        }

        private void ApplicationPictureBox_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }




    }
}

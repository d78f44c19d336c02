/*
 * Shows a restriction message in a top-level form, taking its title, subtitle, message text and
 * whether to offer an upgrade from a RestrictionArgs object. The argument constructor fills in the
 * controls only after InitializeComponent has created them. The Close button shuts the form, and
 * the Upgrade Account button calls OnlineServices.GotoPurchasePrism.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Prism.Runtime.Common.Controls.Forms;
using LanveRel.InformationSourceManager.Controls.Restrictions;
using Prism.Runtime.Base.Online;

namespace Prism.Applications.Desktop.Common.Controls
{
    public class RestrictionDialog : TopLevelFormPrism
    {
        private Container components = null;
        protected Button _okButton;
        protected LabelX _label;
        private Panel _backPanel;
        protected Button _purchase;

        public RestrictionDialog()
        {
            TopLevel = true;
            InitializeComponent();
        }

        /// <summary>
        /// Every control used below is created inside InitializeComponent, so that call has to come
        /// before any of the assignments that follow it.
        /// </summary>
        public RestrictionDialog(LanveRel.InformationSourceManager.Controls.Restrictions.RestrictionDialog.RestrictionArgs args)
        {
            TopLevel = true;
            InitializeComponent();
            Text = args.Title;
            SubText = args.SubTitle;

            // With this set, pressing Enter clicks the Close button.
            AcceptButton = _okButton;

            _label.AntiAlias = false;
            _label.WordWrap = true;

            _label.Text = args.Message;

            // When ShowUpgradeButton is false, only the Close button is shown next to the message.
            _purchase.Visible = args.ShowUpgradeButton;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this._okButton = new System.Windows.Forms.Button();
            this._label = new DevComponents.DotNetBar.LabelX();
            this._purchase = new System.Windows.Forms.Button();
            this._backPanel = new System.Windows.Forms.Panel();
            this._backPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(370, 154);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(78, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "&Close";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _label
            // 
            this._label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._label.BackColor = System.Drawing.Color.Transparent;
            this._label.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this._label.Location = new System.Drawing.Point(8, 8);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(438, 140);
            this._label.TabIndex = 8;
            this._label.Text = "...";
            //
            // _purchase
            // 
            this._purchase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._purchase.Location = new System.Drawing.Point(253, 154);
            this._purchase.Name = "_purchase";
            this._purchase.Size = new System.Drawing.Size(113, 23);
            this._purchase.TabIndex = 9;
            this._purchase.Text = "&Upgrade Account";
            this._purchase.Click += new System.EventHandler(this._purchase_Click);
            // 
            // _backPanel
            // 
            this._backPanel.Controls.Add(this._label);
            this._backPanel.Controls.Add(this._okButton);
            this._backPanel.Controls.Add(this._purchase);
            this._backPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._backPanel.Location = new System.Drawing.Point(0, 0);
            this._backPanel.Name = "_backPanel";
            this._backPanel.Size = new System.Drawing.Size(458, 186);
            this._backPanel.TabIndex = 10;
            // 
            // RestrictionDialog
            // 
            this.ClientSize = new System.Drawing.Size(458, 186);
            this.Controls.Add(this._backPanel);
            this.Name = "RestrictionDialog";
            this._backPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Leaves the dialog open, so the user still has to close it afterwards.
        /// </summary>
        private void _purchase_Click(object sender, EventArgs e)
        {
            OnlineServices.GotoPurchasePrism();
        }
    }
}

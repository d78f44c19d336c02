/*
 * A modal floating prompt that asks whether to connect to a data source that was updated or newly
 * added. It has Yes and No buttons and a checkbox to stop showing the prompt. LoadView takes one
 * Args, whose IsNew flag chooses the message and whose Datasource supplies the title. With the box
 * ticked, Yes stores true and No stores false in the dataView_autoConnectOnUpdate flag. Only Yes
 * sets a dialog result, and both buttons close the containing form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;
using System.Drawing.Text;
namespace LanveRel.InformationSharing.Views
{
    public class UpdateDatasourceFromDiskView
        : FloatingView
    {
        /// <summary>
        /// Load arguments: the data source named in the message, and whether it is new rather than
        /// updated.
        /// </summary>
        public class Args
        {
            public DataSourceDocument Datasource { get; set; }
            public bool IsNew { get; set; }
        }

        #region DataMembers(s)

        private System.ComponentModel.Container components;
        private Button _noBtn;
        protected Button _yesBtn;
        protected LabelX _label;
        private CheckBox _chk;
        protected Args _args;
        #endregion


        public UpdateDatasourceFromDiskView(Environment env) : base(env)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            // Setting the default, minimum and maximum sizes to the designed size fixes the dialog
            // at that size.
            this.ViewDefaultSize = Size;
            this.MaxSize = Size;
            this.MinSize = Size;

            Title = BrandStringFormatter.Convert("{0} Modified", Brand.Brand_rennetia);
            SubTitle = BrandStringFormatter.Convert("{0} was modified on {1}", Brand.Brand_rennetia, Brand.Brand_dataserver);
            FloatingFrameType = FloatingFrameType.ApplicationModal;

            _label.AntiAlias = false;
            // Maps the view's OK and Cancel roles to the Yes and No buttons.
            this.OKButton = _yesBtn;
            this.CancelButton = _noBtn;
        }

        #region Construction

        /// <summary>
        /// Builds only the controls, without the title, sizing and button roles set by the
        /// Environment overload.
        /// </summary>
        public UpdateDatasourceFromDiskView() {
            InitializeComponent();
        }

        #endregion Construction

        #region Destruction
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion 

        private void InitializeComponent() {
            this._noBtn = new System.Windows.Forms.Button();
            this._yesBtn = new System.Windows.Forms.Button();
            this._label = new LabelX();
            this._chk = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _noBtn
            // 
            this._noBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._noBtn.Location = new System.Drawing.Point(326, 92);
            this._noBtn.Name = "_noBtn";
            this._noBtn.Size = new System.Drawing.Size(78, 23);
            this._noBtn.TabIndex = 2;
            this._noBtn.Text = "No";
            this._noBtn.Click += new System.EventHandler(this._noBtn_Click);
            // 
            // _yesBtn
            // 
            this._yesBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._yesBtn.Location = new System.Drawing.Point(245, 92);
            this._yesBtn.Name = "_yesBtn";
            this._yesBtn.Size = new System.Drawing.Size(79, 23);
            this._yesBtn.TabIndex = 1;
            this._yesBtn.Text = "Yes";
            this._yesBtn.Click += new System.EventHandler(this._yesBtn_Click);
            // 
            // _label
            // 
            this._label.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this._label.BackColor = System.Drawing.Color.Transparent;
            this._label.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(DevComponents.DotNetBar.eBorderSide.None));
            this._label.Location = new System.Drawing.Point(16, 16);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(388, 70);
            this._label.TabIndex = 8;
            this._label.Text = "...";
            this._label.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // _chk
            // 
            this._chk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this._chk.AutoSize = true;
            this._chk.Location = new System.Drawing.Point(16, 94);
            this._chk.Name = "_chk";
            this._chk.Size = new System.Drawing.Size(185, 17);
            this._chk.TabIndex = 9;
            this._chk.Text = "Do not show me this dialog again.";
            this._chk.UseVisualStyleBackColor = true;
            this._chk.CheckedChanged += new System.EventHandler(this._chk_CheckedChanged);
            // 
            // UpdateDatasourceFromDiskView
            // 

            this.Controls.Add(this._chk);
            this.Controls.Add(this._label);
            this.Controls.Add(this._yesBtn);
            this.Controls.Add(this._noBtn);
            this.Name = "UpdateDatasourceFromDiskView";
            this.Size = new System.Drawing.Size(416, 124);
            this.ResumeLayout(false);
            this.PerformLayout();
        }



        //============================================================
        // Overrides

        protected override void OnParentChanged(EventArgs e) {
            base.OnParentChanged(e);

            if (DesignMode)
                return;

            if (this.Parent != null)
                ParentForm.BackColor = CColors.Control;
        }

        //============================================================
        // Public Interface
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            // assign argument
            InvalidLoadViewArgs.Verify(this, args, 1, new[] { typeof(Args) });
            _args = args[0] as Args;

            if (!_args.IsNew)
            {
                // The br pairs set the question apart from the message line.
                _label.Text = string.Format("'{0}' was recently updated.<br></br><br></br>"+
                    "Do you want to connect with it?", _args.Datasource.Title);
            }
            else
            { 
                _label.Text = BrandStringFormatter.Convert("'{0}' was recently added to {1}.<br></br><br></br>" +
                    "Do you want to connect with it?", _args.Datasource.Title, Brand.Brand_prism);
            }
            return true;
        }

        //============================================================
        // GUI Event Handlers
        private void _yesBtn_Click(object sender, EventArgs e) {
            if (_chk.Checked)
            {
                FlagsService.Set("dataView_autoConnectOnUpdate", true);
            }
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Yes);
            this.FindForm().Close();
        }
        private void _noBtn_Click(object sender, EventArgs e) {
            if (_chk.Checked)
            {
                // Unlike Yes, No closes without setting PrismDialogResult.
                FlagsService.Set("dataView_autoConnectOnUpdate", false);
            }
            this.FindForm().Close();
        }
        private void _chk_CheckedChanged(object sender, EventArgs e) {
        }
    }
}

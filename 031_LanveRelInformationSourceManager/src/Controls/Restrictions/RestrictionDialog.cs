/*
 * A fixed-size floating dialog that tells the user an operation is not supported. LoadView takes
 * one RestrictionArgs. Its non-empty Title, SubTitle and Message replace the texts set in the
 * constructor, and its ShowUpgradeButton flag decides whether the Upgrade button is shown. That
 * button opens the purchase page through OnlineServices. Close closes the hosting form, and
 * because OK and Cancel are the same button, the result stays OK. The nested RestrictionArgs class
 * carries the texts, with "N/A" defaults, and offers two factory methods for unsupported-provider
 * cases.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using System;
using System.Text;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;

namespace LanveRel.InformationSourceManager.Controls.Restrictions
{
    public class RestrictionDialog : Prism.Runtime.AES.Views.FloatingView
    {
        #region Fields (5)

        private System.ComponentModel.Container components;
        protected Button _okButton;
        protected DevComponents.DotNetBar.LabelX _label;
        protected Button _purchase;
        /// <summary>
        /// The arguments passed to the most recent LoadView call.
        /// </summary>
        protected RestrictionArgs _args;

        #endregion
        #region Constructors (1)
        /// <summary>
        /// Sets OK as the result, centers the view on its parent, and pins its size at 416 by 124.
        /// </summary>
        public RestrictionDialog(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            // VS.NET Auto-generated members
            InitializeComponent();

            // default result
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK);

            // Identify as a dialog box
            StartPosition = FormStartPosition.CenterParent;

            // default sizes
            ViewDefaultSize = this.Size;

            // lock the size, its a Dialog
            MaxSize = this.Size;
            MinSize = this.Size;

            // set some VIEW defaults.  Sizes cannot be changed.  This is a dialog, not a view.
            Title = "Cannot complete your request";
            SubTitle = @"the operation you were trying to perform is unsupported";
            FloatingFrameType = FloatingFrameType.TopLeft;

            // some data
            OKButton = _okButton;
            // Close serves as both the OK and the Cancel button, so every way of dismissing the
            // dialog goes through the same button.
            CancelButton = _okButton;

            this._label.AntiAlias = false;
        }
        /// <summary>
        /// Only builds the controls; no environment, result, size limits or texts are set.
        /// </summary>
        public RestrictionDialog()
        {
            // VS.NET Auto-generated members
            InitializeComponent();
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer Stuff (2)


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._okButton = new System.Windows.Forms.Button();
            this._label = new DevComponents.DotNetBar.LabelX();
            this._purchase = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(326, 92);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(78, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "&Close";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _label
            // 
            this._label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._label.BackColor = System.Drawing.Color.Transparent;
            this._label.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this._label.Location = new System.Drawing.Point(8, 16);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(396, 70);
            this._label.TabIndex = 8;
            this._label.Text = "...";
            this._label.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // _purchase
            // 
            this._purchase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._purchase.Location = new System.Drawing.Point(207, 92);
            this._purchase.Name = "_purchase";
            this._purchase.Size = new System.Drawing.Size(113, 23);
            this._purchase.TabIndex = 9;
            this._purchase.Text = "&Upgrade Account";
            this._purchase.Click += new System.EventHandler(this._purchase_Click);
            // 
            // RestrictionDialog
            // 
            this.Controls.Add(this._purchase);
            this.Controls.Add(this._label);
            this.Controls.Add(this._okButton);
            this.Name = "RestrictionDialog";
            this.Size = new System.Drawing.Size(416, 124);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Outside the designer, once the view is attached to a parent, the hosting form's
        /// background is painted with CColors.Control.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (DesignMode)
                return;

            if (Parent != null)
                ParentForm.BackColor = CColors.Control;
        }

        #region Methods (2)

        // Public Methods (2) 

        public override bool LoadView(params object[] args)
        {
            // Checks the arguments against a count of one and the RestrictionArgs type before the
            // cast below.
            InvalidLoadViewArgs.Verify(this, args, 1, new Type[] { typeof(RestrictionArgs) });

            _args = args[0] as RestrictionArgs;

            // Empty strings keep the constructor texts. RestrictionArgs defaults to "N/A", which
            // is not empty, so a new RestrictionArgs() with no Title set produces the title "N/A".
            if (string.IsNullOrEmpty(_args.Title) == false)
                Title = _args.Title;
            if (string.IsNullOrEmpty(_args.SubTitle) == false)
                SubTitle = _args.SubTitle;
            if (string.IsNullOrEmpty(_args.Message) == false)
                _label.Text = _args.Message;

            // The Upgrade button stays hidden unless the flag was set; it defaults to false.
            _purchase.Visible = _args.ShowUpgradeButton;
            
            return true;
        }

        // Private Methods (2) 

        private void _okButton_Click(object sender, EventArgs e)
        {
            FindForm().Close();
        }

        private void _purchase_Click(object sender, EventArgs e)
        {
            OnlineServices.GotoPurchasePrism();
        }

        #endregion Methods

        /// <summary>
        /// Holds the texts and options for one RestrictionDialog, and optionally the data source
        /// that triggered the restriction.
        /// </summary>
        public class RestrictionArgs
        {
            private bool _showUpgradeButton = false;
            private string _title = "N/A";
            private string _message = "N/A";
            private string _subtitle = "N/A";
            private DataSourceDocument _dsdoc;

            /// <summary>
            /// Rejects a null dsdoc, so Datasource is non-null when this constructor is used.
            /// </summary>
            public RestrictionArgs(DataSourceDocument dsdoc)
            {
                PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

                this._dsdoc = dsdoc;
            }
            /// <summary>
            /// Leaves Datasource null and all texts at "N/A".
            /// </summary>
            public RestrictionArgs()
            {
            }

            public bool ShowUpgradeButton
            {
                get { return _showUpgradeButton; }
                set { _showUpgradeButton = value; }
            }
            public string SubTitle
            {
                get { return _subtitle; }
                set { _subtitle = value; }
            }
            public string Title
            {
                get { return _title; }
                set { _title = value; }
            }
            public string Message
            {
                get { return _message; }
                set { _message = value; }
            }
            public DataSourceDocument Datasource
            {
                get { return _dsdoc; }
            }
            /// <summary>
            /// Builds args for a provider outside the user's package: the subtitle is the
            /// provider's detailed friendly name followed by " is not included in your Package.",
            /// and the Upgrade button is shown.
            /// </summary>
            internal static RestrictionArgs CreateGeneralDatasourceRestriction(DataSourceDocument dsdoc)
            {
                RestrictionArgs args = new RestrictionArgs(dsdoc);
                args.Title = "Unsupported Provider";
                args.SubTitle = ProvidersService.GetProviderFriendlyNameDetailed(dsdoc) + " is not included in your Package.";
                args.Message = "Please review our offerings and upgrade your account...";
                args.ShowUpgradeButton = true;
                return args;
            }
            /// <summary>
            /// Same as the general case, except that the subtitle is the OLAP message, with the
            /// brand name put in place of {0} by BrandStringFormatter.
            /// </summary>
            internal static RestrictionArgs CreateOlapRestriction(DataSourceDocument dsdoc)
            {
                RestrictionArgs args = new RestrictionArgs(dsdoc);
                args.Title = "Unsupported Provider";
                args.SubTitle = BrandStringFormatter.Convert("OLAP is not included in {0} Free Account", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
                args.Message = "Please review our offerings and upgrade your account...";
                args.ShowUpgradeButton = true;
                return args;
            }
        }
    }
}

/*
 * Builds a fixed-size framed dialog where the user picks whether a data source runs on the local
 * analytical engine, how synchronization adds new data, the synchronization mode, and a scope
 * filter. `LoadView` takes one `Args`, runs `Init` on it, and shows an error box when `Init`
 * reports false. The radio buttons and combo write straight into the shared `_syncInfo`, and they
 * skip the write while `_loading` is set. OK copies the sync info, the engine choice and any scope
 * change into the `Args`, returns it as the dialog result, and closes the parent form. Cancel
 * returns no values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Branding;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Common.Resources.Branding;

using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.Common.CommonControls;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager;

namespace LanveRel.InformationSharing.Views.Elements
{
    public class ElementView : FloatingView
    {
        #region Type

        #region Args

        /// <summary>
        /// Carries the data source into the dialog and the user's choices back out. The result
        /// setters are internal, so only this assembly fills them.
        /// </summary>
        public class Args
        {
            private bool _useLocalEngine = false;
            private bool _isScopeChanged = false;
            private SyncInfo _syncInfo = null;
            private LanveRel.InformationSourceManager.Documents.DataSourceDocument _dsdoc = null;

            public Args(LanveRel.InformationSourceManager.Documents.DataSourceDocument dsdoc)

            {
                PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
                _dsdoc = dsdoc;
            }

            /// <summary>
            /// Compares the chosen engine flag with the source's current state, which counts as
            /// local when DataSource.Local or Parent.IsIndependent is true. The property is true
            /// when the two differ. For example, UseLocalEngine true, with Local and IsIndependent
            /// both false, gives true, and UseLocalEngine false with IsIndependent true also gives
            /// true.
            /// </summary>
            public bool IsLocalDefinitionChanged
            {
                get
                {
                    return (_useLocalEngine == true && _dsdoc.DataSource.Local == false
                        && _dsdoc.Parent.IsIndependent == false)
                        ||
                        (_useLocalEngine == false && (_dsdoc.DataSource.Local == true
                        || _dsdoc.Parent.IsIndependent == true));
                }
            }

            public bool IsScopeChanged { get { return _isScopeChanged; } internal set { _isScopeChanged = value; } }

            public LanveRel.InformationSourceManager.Documents.DataSourceDocument Datasource { get { return _dsdoc; } }

            public bool UseLocalEngine { get { return _useLocalEngine; } internal set { _useLocalEngine = value; } }

            public SyncInfo ResultSyncInfo { get { return _syncInfo; } internal set { _syncInfo = value; } }
        }

        #endregion

        #endregion

        #region Fields

        private Args _args = null;
        private bool _loading = false;
        private SyncInfo _syncInfo = null;
        private DataPicker _dataPicker = null;
        private System.Windows.Forms.Button oOkButton;
        private System.Windows.Forms.GroupBox _grp_syncmode;
        private System.Windows.Forms.RadioButton _radio_append;
        private System.Windows.Forms.Label _lbl_syncoptions1;
        private System.Windows.Forms.CheckBox _useLocalEngine;
        private System.Windows.Forms.RadioButton _radio_replace;
        private System.Windows.Forms.ComboBox _combo_synchMode;
        private System.Windows.Forms.Label _lbl_syncinfo1;
        private System.Windows.Forms.GroupBox _grp_scope;
        private System.Windows.Forms.Label _lbl_scope;
        private System.Windows.Forms.Label _lbl_top;
        private System.Windows.Forms.Button oCancelButton;

        #endregion

        #region Constructors

        public ElementView()
            : base()
        {
            InitializeComponent();
        }

        public ElementView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            this.FloatingFrameType = FloatingFrameType.Framed;
            this.Title = "Data source Synchronization Settings";
            InitializeComponent();

            // A white group back colour with alpha 100 lets the view's background show through the
            // group boxes.
            _grp_scope.BackColor = Color.FromArgb(100, System.Drawing.Color.White);
            _grp_syncmode.BackColor = Color.FromArgb(100, System.Drawing.Color.White);

            // Min, max and default size all equal the designed size, which fixes the dialog at 600
            // by 419.
            this.MinSize = this.MaxSize = this.ViewDefaultSize = this.Size;
            OKButton = oOkButton;
            CancelButton = oCancelButton;
        }

        #endregion

        #region Methods

        private bool Init(Args args)
        {
            return false;
        }

        /// <summary>
        /// Designer layout. The scope group holds only its label here, and the view's Name is set
        /// to "DatasourceSyncView".
        /// </summary>
        private void InitializeComponent()
        {
            this.oOkButton = new System.Windows.Forms.Button();
            this.oCancelButton = new System.Windows.Forms.Button();
            this._grp_syncmode = new System.Windows.Forms.GroupBox();
            this._combo_synchMode = new System.Windows.Forms.ComboBox();
            this._lbl_syncinfo1 = new System.Windows.Forms.Label();
            this._radio_replace = new System.Windows.Forms.RadioButton();
            this._radio_append = new System.Windows.Forms.RadioButton();
            this._lbl_syncoptions1 = new System.Windows.Forms.Label();
            this._useLocalEngine = new System.Windows.Forms.CheckBox();
            this._grp_scope = new System.Windows.Forms.GroupBox();
            this._lbl_scope = new System.Windows.Forms.Label();
            this._lbl_top = new System.Windows.Forms.Label();
            this._grp_syncmode.SuspendLayout();
            this._grp_scope.SuspendLayout();
            this.SuspendLayout();
            // 
            // oOkButton
            // 
            this.oOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oOkButton.Location = new System.Drawing.Point(418, 388);
            this.oOkButton.Name = "oOkButton";
            this.oOkButton.Size = new System.Drawing.Size(78, 23);
            this.oOkButton.TabIndex = 2;
            this.oOkButton.Text = "&OK";
            this.oOkButton.UseVisualStyleBackColor = true;
            this.oOkButton.Click += new System.EventHandler(this.oOkButton_Click_1);
            // 
            // oCancelButton
            // 
            this.oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oCancelButton.Location = new System.Drawing.Point(502, 388);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.Size = new System.Drawing.Size(78, 23);
            this.oCancelButton.TabIndex = 3;
            this.oCancelButton.Text = "&Cancel";
            this.oCancelButton.UseVisualStyleBackColor = true;
            this.oCancelButton.Click += new System.EventHandler(this.oCancelButton_Click_1);
            // 
            // _grp_syncmode
            // 
            this._grp_syncmode.BackColor = System.Drawing.Color.Transparent;
            this._grp_syncmode.Controls.Add(this._combo_synchMode);
            this._grp_syncmode.Controls.Add(this._lbl_syncinfo1);
            this._grp_syncmode.Controls.Add(this._radio_replace);
            this._grp_syncmode.Controls.Add(this._radio_append);
            this._grp_syncmode.Controls.Add(this._lbl_syncoptions1);
            this._grp_syncmode.Location = new System.Drawing.Point(10, 58);
            this._grp_syncmode.Name = "_grp_syncmode";
            this._grp_syncmode.Size = new System.Drawing.Size(580, 74);
            this._grp_syncmode.TabIndex = 4;
            this._grp_syncmode.TabStop = false;
            this._grp_syncmode.Text = "Synchronization Behavior";
            // 
            // _combo_synchMode
            // 
            this._combo_synchMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._combo_synchMode.FormattingEnabled = true;
            this._combo_synchMode.Location = new System.Drawing.Point(189, 44);
            this._combo_synchMode.Name = "_combo_synchMode";
            this._combo_synchMode.Size = new System.Drawing.Size(121, 21);
            this._combo_synchMode.TabIndex = 3;
            this._combo_synchMode.SelectedIndexChanged += new System.EventHandler(this._combo_synchMode_SelectedIndexChanged);
            // 
            // _lbl_syncinfo1
            // 
            this._lbl_syncinfo1.AutoSize = true;
            this._lbl_syncinfo1.Location = new System.Drawing.Point(7, 48);
            this._lbl_syncinfo1.Name = "_lbl_syncinfo1";
            this._lbl_syncinfo1.Size = new System.Drawing.Size(176, 13);
            this._lbl_syncinfo1.TabIndex = 4;
            this._lbl_syncinfo1.Text = "Datasource should be synchronized";
            // 
            // _radio_replace
            // 
            this._radio_replace.AutoSize = true;
            this._radio_replace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._radio_replace.ForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this._radio_replace.Location = new System.Drawing.Point(303, 20);
            this._radio_replace.Name = "_radio_replace";
            this._radio_replace.Size = new System.Drawing.Size(79, 17);
            this._radio_replace.TabIndex = 2;
            this._radio_replace.TabStop = true;
            this._radio_replace.Text = "Replaced";
            this._radio_replace.UseVisualStyleBackColor = true;
            this._radio_replace.CheckedChanged += new System.EventHandler(this._radio_replace_CheckedChanged);
            // 
            // _radio_append
            // 
            this._radio_append.AutoSize = true;
            this._radio_append.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._radio_append.ForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this._radio_append.Location = new System.Drawing.Point(215, 20);
            this._radio_append.Name = "_radio_append";
            this._radio_append.Size = new System.Drawing.Size(82, 17);
            this._radio_append.TabIndex = 1;
            this._radio_append.TabStop = true;
            this._radio_append.Text = "Appended";
            this._radio_append.UseVisualStyleBackColor = true;
            this._radio_append.CheckedChanged += new System.EventHandler(this._radio_append_CheckedChanged);
            // 
            // _lbl_syncoptions1
            // 
            this._lbl_syncoptions1.AutoSize = true;
            this._lbl_syncoptions1.Location = new System.Drawing.Point(7, 22);
            this._lbl_syncoptions1.Name = "_lbl_syncoptions1";
            this._lbl_syncoptions1.Size = new System.Drawing.Size(202, 13);
            this._lbl_syncoptions1.TabIndex = 0;
            this._lbl_syncoptions1.Text = "When synchronizing, new data should be";
            // 
            // _useLocalEngine
            // 
            this._useLocalEngine.AutoSize = true;
            this._useLocalEngine.Location = new System.Drawing.Point(6, 12);
            this._useLocalEngine.Name = "_useLocalEngine";
            this._useLocalEngine.Size = new System.Drawing.Size(186, 17);
            this._useLocalEngine.TabIndex = 0;
            this._useLocalEngine.Text = BrandStringFormatter.Convert("Use {0} Local Analytical Engine", Brand.Brand_prism);
            this._useLocalEngine.UseVisualStyleBackColor = true;
            this._useLocalEngine.CheckedChanged += new System.EventHandler(this._useLocalEngine_CheckedChanged);
            // 
            // _grp_scope
            // 
            this._grp_scope.BackColor = System.Drawing.Color.Transparent;
            this._grp_scope.Controls.Add(this._lbl_scope);
            this._grp_scope.Location = new System.Drawing.Point(10, 138);
            this._grp_scope.Name = "_grp_scope";
            this._grp_scope.Size = new System.Drawing.Size(580, 240);
            this._grp_scope.TabIndex = 5;
            this._grp_scope.TabStop = false;
            this._grp_scope.Text = "Local Analytical Engine Scope";
            // 
            // _lbl_scope
            // 
            this._lbl_scope.Location = new System.Drawing.Point(7, 16);
            this._lbl_scope.Name = "_lbl_scope";
            this._lbl_scope.Size = new System.Drawing.Size(567, 25);
            this._lbl_scope.TabIndex = 0;
            this._lbl_scope.Text = "Select the filtering to be applied on the Local Analytical Engine.";
            // 
            // _lbl_top
            // 
            this._lbl_top.Location = new System.Drawing.Point(23, 30);
            this._lbl_top.Name = "_lbl_top";
            this._lbl_top.Size = new System.Drawing.Size(567, 25);
            this._lbl_top.TabIndex = 1;
            this._lbl_top.Text = BrandStringFormatter.Convert("When checked, {0} will use it's Local Analytical Engine to for better performance.", Brand.Brand_prism);
            // 
            // ElementView
            // 
            this.Controls.Add(this._lbl_top);
            this.Controls.Add(this._grp_scope);
            this.Controls.Add(this._useLocalEngine);
            this.Controls.Add(this._grp_syncmode);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this.oOkButton);
            this.Name = "DatasourceSyncView";
            this.Size = new System.Drawing.Size(600, 419);
            this._grp_syncmode.ResumeLayout(false);
            this._grp_syncmode.PerformLayout();
            this._grp_scope.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Verify requires exactly one argument of type Args. A false result from Init shows the
        /// data source's title in an error box and is passed back to the caller.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            InvalidLoadViewArgs.Verify(this, args, 1, new[] { typeof(Args) });
            bool ret = Init(args[0] as Args);
            if (ret == false)
            {
                _env.FrameManager.ShowMessageBox((args[0] as Args).Datasource.Title + BrandStringFormatter.Convert(" cannot work with {0} local engine because it is of an unsupported version, please recreate your data-source and try again." , Brand.Brand_prism),
                    "Unsupported Data source", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return ret;
        }

        #endregion

        #region Events

        /// <summary>
        /// Scope is reloaded from the picker's member selection only when its element reports a
        /// change. IsScopeChanged tells the caller whether that happened.
        /// </summary>
        private void oOkButton_Click_1(object sender, EventArgs e)
        {
            _args.ResultSyncInfo = _syncInfo;
            _args.UseLocalEngine = _useLocalEngine.Checked;
            if (_dataPicker.Element.WasChanged == true)
            {
                _args.IsScopeChanged = true;
                _syncInfo.Scope.Reload(_dataPicker.Element.MemberSelection);
            }
            else
            {
                _args.IsScopeChanged = false;
            }
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK, _args);
            ParentForm.Close();
        }

        private void oCancelButton_Click_1(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel, (object[])null);
            ParentForm.Close();
        }

        /// <summary>
        /// The append/replace radios, the mode combo and the data picker are enabled only while the
        /// local engine box is checked. The picker is null-checked because it may not exist yet.
        /// </summary>
        private void _useLocalEngine_CheckedChanged(object sender, EventArgs e)
        {
            _radio_append.Enabled = _radio_replace.Enabled = _combo_synchMode.Enabled = _useLocalEngine.Checked;
            if (_dataPicker != null)
            {
                _dataPicker.Enabled = _useLocalEngine.Checked;
            }
        }

        /// <summary>
        /// The _loading guard stops control state set during loading from being written back into
        /// _syncInfo.
        /// </summary>
        private void _radio_append_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == true)
            {
                return;
            }
            _syncInfo.SyncOption = SynchronizationOption.Appended;
        }

        private void _radio_replace_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == true)
            {
                return;
            }
            _syncInfo.SyncOption = SynchronizationOption.Replaced;
        }

        /// <summary>
        /// Casts the selected index straight to the enum, so the combo's item order must match the
        /// enum's numeric values: index 0 gives the member with value 0.
        /// </summary>
        private void _combo_synchMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == true)
            {
                return;
            }
            _syncInfo.SyncMode = (SyncInfo.SynchronizationMode)
                _combo_synchMode.SelectedIndex;
        }

        /// <summary>
        /// Unhooks and disposes the two buttons once, guarded by IsDisposed, and then lets the base
        /// dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !this.IsDisposed)
            {
                oOkButton.Click -= new EventHandler(oOkButton_Click_1);
                oOkButton.Dispose();
                oOkButton = null;
                oCancelButton.Click -= new EventHandler(oCancelButton_Click_1);
                oCancelButton.Dispose();
                oCancelButton = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}

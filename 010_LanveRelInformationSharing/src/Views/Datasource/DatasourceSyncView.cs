/*
 * Shows a fixed-size dialog where the user picks how a data source is synchronized: whether to use
 * the local engine, whether new data is appended or replaced, the synchronization mode, tracking
 * of missing data by a field, and a filter scope taken from a data picker. LoadView checks that it
 * received one Args and calls Init; when Init fails, the error text is shown in a message box. The
 * checkbox handlers cascade enabled state: the master update feeds the scope and missing-data
 * updates, and each of those ANDs its flag with its parent checkbox's Enabled. The radio and combo
 * handlers write into the working SyncInfo, and every handler does nothing while _loading is set.
 * OK copies the results into Args and returns them through PrismDialogResult, while Cancel returns
 * no payload.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSharing.Common.CommonControls;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSharing.Views.Datasource
{
    /// <summary>
    /// View for DataSource synchronization.
    /// </summary>
    public class DatasourceSyncView : FloatingView
    {
        /// <summary>
        /// Defines the arguments for the DataSource synchronization view.
        /// </summary>
        public class Args
        {
            /// <summary>
            /// Requested engine choice, compared against the data source's current state by
            /// IsLocalDefinitionChanged.
            /// </summary>
            private bool _useLocalEngine;
            private bool _isScopeChanged;

            /// <summary>
            /// Synchronization settings produced by the dialog; stays unset until the view's OK
            /// handler assigns it.
            /// </summary>
            private SyncInfo _syncInfo;
            private DataSourceDocument _dsdoc;

            /// <summary>
            /// Initializes a new instance.
            /// </summary>
            /// <param name="dsdoc">The data-source document.</param>
            public Args(DataSourceDocument dsdoc)
            {
                // Rejects a null document up front, because every property below dereferences it.
                PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
                this._dsdoc = dsdoc;
            }

            /// <summary>
            /// Gets the information whether any local definition changed.
            /// </summary>
            /// <value>True if any local definition changed, otherwise false.</value>
            public bool IsLocalDefinitionChanged
            {
                get
                {
                    // True when the requested engine differs from the current one, where the
                    // current engine counts as local if DataSource.Local or Parent.IsIndependent
                    // is set. Example: UseLocalEngine false, Local false, IsIndependent true gives
                    // true through the second term.
                    return (this._useLocalEngine && !this._dsdoc.DataSource.Local && !this._dsdoc.Parent.IsIndependent) ||
                           (!this._useLocalEngine && (this._dsdoc.DataSource.Local || this._dsdoc.Parent.IsIndependent));
                }
            }

            /// <summary>
            /// Gets the information whether scope changed or not.
            /// </summary>
            /// <value>True if scope changed.</value>
            public bool IsScopeChanged
            {
                get
                {
                    return this._isScopeChanged;
                }
                // Written only inside this assembly, from the view's OK handler.
                internal set
                {
                    this._isScopeChanged = value;
                }
            }

            /// <summary>
            /// Gets the data-source document for which the synchronization view is displaying.
            /// </summary>
            /// <value>Data source document.</value>
            public DataSourceDocument Datasource
            {
                get
                {
                    return this._dsdoc;
                }
            }

            /// <summary>
            /// Gets the information whether the data-source should use local engine or not.
            /// </summary>
            /// <value>True if the data-source should use local engine</value>
            public bool UseLocalEngine
            {
                get
                {
                    return this._useLocalEngine;
                }

                internal set
                {
                    this._useLocalEngine = value;
                }
            }

            /// <summary>
            /// Gets the updated data-source synchronization information.
            /// </summary>
            /// <value>The synchronization information.</value>
            public SyncInfo ResultSyncInfo
            {
                get
                {
                    return this._syncInfo;
                }

                internal set
                {
                    this._syncInfo = value;
                }
            }
        }

        /// <summary>
        /// Arguments for the current load; the OK handler writes the results back into this same
        /// object.
        /// </summary>
        private Args _args = null;
        /// <summary>
        /// While true, every change handler returns early, so changes made in code are not written
        /// back into the settings.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Working copy of the settings; the Append/Replace and mode handlers modify it, and OK
        /// hands it to Args.
        /// </summary>
        private SyncInfo _syncInfo;
        /// <summary>
        /// OK reads its Element's WasChanged and MemberSelection to decide whether the scope was
        /// edited.
        /// </summary>
        private DataPicker _dataPicker;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public DatasourceSyncView()
        {
            // Designer construction only; the title, dialog frame and fixed size are set only by
            // the environment constructor.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="env">Environment</param>
        public DatasourceSyncView(Runtime.AES.Host.Environment env)
            : base(env)
        {
            this.FloatingFrameType = FloatingFrameType.Dialog;
            this.Title = "Data Source Synchronization Settings";

            this.InitializeComponent();

            // Must follow InitializeComponent, which sets Size to 529x505; equal min and max sizes
            // stop the dialog from being resized.
            this.MinSize = this.MaxSize = this.ViewDefaultSize = this.Size;
            this.OKButton = this.oOkButton;
            this.CancelButton = this.oCancelButton;
        }

        #region Implementations

        /// <summary>
        /// Applies the master checkbox state to the dependent options. The checkbox itself stays
        /// enabled only for independent parent sources, whatever the value of flag.
        /// </summary>
        private void UpdateMasterEnabledState(bool flag)
        {
            this._useLocalEngine.Checked = flag;
            this._useLocalEngine.Enabled = this._args.Datasource.Parent.IsIndependent;
            this._workWithSpecificData.Enabled = flag;
            this._getOnlyNewData.Enabled = flag;
            this._radio_append.Enabled = this._radio_replace.Enabled = flag;
            this._combo_synchMode.Enabled = this._lbl_syncinfo1.Enabled = this._lbl_syncoptions1.Enabled = flag;
            // Runs after the dependent checkboxes get their new Enabled value, because both
            // sub-updates read that value.
            this.UpdateScopeEnabledState(this._workWithSpecificData.Checked);
            this.UpdateMissingDataRelatedEnabledState(this._getOnlyNewData.Checked);
        }

        private void UpdateScopeEnabledState(bool flag)
        {
            // A checked option whose checkbox is disabled must not enable the picker. Example:
            // Checked true and Enabled false give false.
            flag &= this._workWithSpecificData.Enabled;
            this._dataPicker.Enabled = flag;
        }

        private void UpdateMissingDataRelatedEnabledState(bool flag)
        {
            flag &= this._getOnlyNewData.Enabled;
            // Field selection controls follow the missing-data checkbox only while that checkbox
            // is itself enabled.
            this._selectFieldCombo.Enabled = this._dateField.Enabled = this._primaryKeyField.Enabled = this._selectFieldCombo.Enabled = flag;

            // The third field-type option is kept disabled whatever the flag is.
            this._otherFieldType.Enabled = false;
        }

        private bool Init(Args args, out string errorMsg)
        {
            // Prefixes the data source title to a branded message; LoadView shows this text when
            // the result is false.
            errorMsg = args.Datasource.Title +
                       BrandStringFormatter.Convert(" cannot work with {0} local engine because it is of an unsupported version, please recreate your data-source and try again.", Brand.Brand_prism);

            return false;
        }
        #endregion

        #region Code for InitializeComponent

        private Button oOkButton;
        private RadioButton _radio_append;
        private Label _lbl_syncoptions1;
        private RadioButton _radio_replace;
        private ComboBox _combo_synchMode;
        private Label _lbl_syncinfo1;
        private DevComponents.DotNetBar.Controls.CheckBoxX _getOnlyNewData;
        private DevComponents.DotNetBar.Controls.CheckBoxX _useLocalEngine;
        private DevComponents.DotNetBar.Controls.CheckBoxX _workWithSpecificData;
        private RadioButton _dateField;
        private RadioButton _primaryKeyField;
        private RadioButton _otherFieldType;
        private Panel _fieldTypePanel;
        private Label _selectFieldLbl;
        private ComboBox _selectFieldCombo;
        private Panel panel1;
        private Button oCancelButton;

        /// <summary>
        /// Designer layout; this is also the only place where the Click, CheckedChanged and
        /// SelectedIndexChanged handlers below are attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.oOkButton = new System.Windows.Forms.Button();
            this.oCancelButton = new System.Windows.Forms.Button();
            this._combo_synchMode = new System.Windows.Forms.ComboBox();
            this._lbl_syncinfo1 = new System.Windows.Forms.Label();
            this._radio_replace = new System.Windows.Forms.RadioButton();
            this._radio_append = new System.Windows.Forms.RadioButton();
            this._lbl_syncoptions1 = new System.Windows.Forms.Label();
            this._getOnlyNewData = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this._useLocalEngine = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this._workWithSpecificData = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this._dateField = new System.Windows.Forms.RadioButton();
            this._primaryKeyField = new System.Windows.Forms.RadioButton();
            this._otherFieldType = new System.Windows.Forms.RadioButton();
            this._fieldTypePanel = new System.Windows.Forms.Panel();
            this._selectFieldLbl = new System.Windows.Forms.Label();
            this._selectFieldCombo = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._fieldTypePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // oOkButton
            // 
            this.oOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oOkButton.Location = new System.Drawing.Point(347, 474);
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
            this.oCancelButton.Location = new System.Drawing.Point(431, 474);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.Size = new System.Drawing.Size(78, 23);
            this.oCancelButton.TabIndex = 3;
            this.oCancelButton.Text = "&Cancel";
            this.oCancelButton.UseVisualStyleBackColor = true;
            this.oCancelButton.Click += new System.EventHandler(this.oCancelButton_Click_1);
            // 
            // _combo_synchMode
            // 
            this._combo_synchMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._combo_synchMode.FormattingEnabled = true;
            this._combo_synchMode.Location = new System.Drawing.Point(217, 66);
            this._combo_synchMode.Name = "_combo_synchMode";
            this._combo_synchMode.Size = new System.Drawing.Size(121, 21);
            this._combo_synchMode.TabIndex = 3;
            this._combo_synchMode.SelectedIndexChanged += new System.EventHandler(this._combo_synchMode_SelectedIndexChanged);
            // 
            // _lbl_syncinfo1
            // 
            this._lbl_syncinfo1.AutoSize = true;
            this._lbl_syncinfo1.BackColor = System.Drawing.Color.Transparent;
            this._lbl_syncinfo1.Location = new System.Drawing.Point(35, 70);
            this._lbl_syncinfo1.Name = "_lbl_syncinfo1";
            this._lbl_syncinfo1.Size = new System.Drawing.Size(176, 13);
            this._lbl_syncinfo1.TabIndex = 4;
            this._lbl_syncinfo1.Text = "Datasource should be synchronized";
            // 
            // _radio_replace
            // 
            this._radio_replace.AutoSize = true;
            this._radio_replace.BackColor = System.Drawing.Color.Transparent;
            this._radio_replace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._radio_replace.Location = new System.Drawing.Point(89, 4);
            this._radio_replace.Name = "_radio_replace";
            this._radio_replace.Size = new System.Drawing.Size(65, 17);
            this._radio_replace.TabIndex = 2;
            this._radio_replace.TabStop = true;
            this._radio_replace.Text = "Replace";
            this._radio_replace.UseVisualStyleBackColor = false;
            this._radio_replace.CheckedChanged += new System.EventHandler(this._radio_replace_CheckedChanged);
            // 
            // _radio_append
            // 
            this._radio_append.AutoSize = true;
            this._radio_append.BackColor = System.Drawing.Color.Transparent;
            this._radio_append.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._radio_append.Location = new System.Drawing.Point(8, 4);
            this._radio_append.Name = "_radio_append";
            this._radio_append.Size = new System.Drawing.Size(62, 17);
            this._radio_append.TabIndex = 1;
            this._radio_append.TabStop = true;
            this._radio_append.Text = "Append";
            this._radio_append.UseVisualStyleBackColor = false;
            this._radio_append.CheckedChanged += new System.EventHandler(this._radio_append_CheckedChanged);
            // 
            // _lbl_syncoptions1
            // 
            this._lbl_syncoptions1.AutoSize = true;
            this._lbl_syncoptions1.BackColor = System.Drawing.Color.Transparent;
            this._lbl_syncoptions1.Location = new System.Drawing.Point(35, 40);
            this._lbl_syncoptions1.Name = "_lbl_syncoptions1";
            this._lbl_syncoptions1.Size = new System.Drawing.Size(187, 13);
            this._lbl_syncoptions1.TabIndex = 0;
            this._lbl_syncoptions1.Text = "When synchronizing, new data should";
            // 
            // _getOnlyNewData
            // 
            this._getOnlyNewData.BackColor = System.Drawing.Color.Transparent;
            this._getOnlyNewData.Location = new System.Drawing.Point(4, 105);
            this._getOnlyNewData.Name = "_getOnlyNewData";
            this._getOnlyNewData.Size = new System.Drawing.Size(439, 23);
            this._getOnlyNewData.TabIndex = 5;
            this._getOnlyNewData.Text = "<b>Get only new (missing) data</b>, by tracking a given field:";
            this._getOnlyNewData.TextColor = System.Drawing.Color.Black;
            this._getOnlyNewData.CheckedChanged += new System.EventHandler(this._getOnlyNewData_CheckedChanged);
            // 
            // _useLocalEngine
            // 
            this._useLocalEngine.BackColor = System.Drawing.Color.Transparent;
            this._useLocalEngine.Location = new System.Drawing.Point(4, 8);
            this._useLocalEngine.Name = "_useLocalEngine";
            this._useLocalEngine.Size = new System.Drawing.Size(356, 23);
            this._useLocalEngine.TabIndex = 6;
            this._useLocalEngine.Text = "Synchronize with your database server and fetch data locally.";
            this._useLocalEngine.TextColor = System.Drawing.Color.Black;
            this._useLocalEngine.CheckedChanged += new System.EventHandler(this._useLocalEngine_CheckedChanged);
            // 
            // _workWithSpecificData
            // 
            this._workWithSpecificData.BackColor = System.Drawing.Color.Transparent;
            this._workWithSpecificData.Location = new System.Drawing.Point(4, 212);
            this._workWithSpecificData.Name = "_workWithSpecificData";
            this._workWithSpecificData.Size = new System.Drawing.Size(439, 23);
            this._workWithSpecificData.TabIndex = 7;
            this._workWithSpecificData.Text = "<b>Work with specific data</b>, by the given filters:";
            this._workWithSpecificData.TextColor = System.Drawing.Color.Black;
            this._workWithSpecificData.CheckedChanged += new System.EventHandler(this._workWithSpecificData_CheckedChanged);
            // 
            // _dateField
            // 
            this._dateField.AutoSize = true;
            this._dateField.BackColor = System.Drawing.Color.Transparent;
            this._dateField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._dateField.Location = new System.Drawing.Point(26, 3);
            this._dateField.Name = "_dateField";
            this._dateField.Size = new System.Drawing.Size(73, 17);
            this._dateField.TabIndex = 8;
            this._dateField.TabStop = true;
            this._dateField.Text = "Date Field";
            this._dateField.UseVisualStyleBackColor = false;
            // 
            // _primaryKeyField
            // 
            this._primaryKeyField.AutoSize = true;
            this._primaryKeyField.BackColor = System.Drawing.Color.Transparent;
            this._primaryKeyField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._primaryKeyField.Location = new System.Drawing.Point(134, 3);
            this._primaryKeyField.Name = "_primaryKeyField";
            this._primaryKeyField.Size = new System.Drawing.Size(105, 17);
            this._primaryKeyField.TabIndex = 9;
            this._primaryKeyField.TabStop = true;
            this._primaryKeyField.Text = "Primary Key Field";
            this._primaryKeyField.UseVisualStyleBackColor = false;
            // 
            // _otherFieldType
            // 
            this._otherFieldType.AutoSize = true;
            this._otherFieldType.BackColor = System.Drawing.Color.Transparent;
            this._otherFieldType.Enabled = false;
            this._otherFieldType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._otherFieldType.Location = new System.Drawing.Point(273, 3);
            this._otherFieldType.Name = "_otherFieldType";
            this._otherFieldType.Size = new System.Drawing.Size(105, 17);
            this._otherFieldType.TabIndex = 10;
            this._otherFieldType.TabStop = true;
            this._otherFieldType.Text = "Primary Key Field";
            this._otherFieldType.UseVisualStyleBackColor = false;
            // 
            // _fieldTypePanel
            // 
            this._fieldTypePanel.BackColor = System.Drawing.Color.Transparent;
            this._fieldTypePanel.Controls.Add(this._otherFieldType);
            this._fieldTypePanel.Controls.Add(this._dateField);
            this._fieldTypePanel.Controls.Add(this._primaryKeyField);
            this._fieldTypePanel.Location = new System.Drawing.Point(4, 130);
            this._fieldTypePanel.Name = "_fieldTypePanel";
            this._fieldTypePanel.Size = new System.Drawing.Size(396, 25);
            this._fieldTypePanel.TabIndex = 11;
            // 
            // _selectFieldLbl
            // 
            this._selectFieldLbl.AutoSize = true;
            this._selectFieldLbl.BackColor = System.Drawing.Color.Transparent;
            this._selectFieldLbl.Location = new System.Drawing.Point(29, 164);
            this._selectFieldLbl.Name = "_selectFieldLbl";
            this._selectFieldLbl.Size = new System.Drawing.Size(65, 13);
            this._selectFieldLbl.TabIndex = 12;
            this._selectFieldLbl.Text = "Select Field:";
            // 
            // _selectFieldCombo
            // 
            this._selectFieldCombo.FormattingEnabled = true;
            this._selectFieldCombo.Location = new System.Drawing.Point(100, 161);
            this._selectFieldCombo.Name = "_selectFieldCombo";
            this._selectFieldCombo.Size = new System.Drawing.Size(183, 21);
            this._selectFieldCombo.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this._radio_replace);
            this.panel1.Controls.Add(this._radio_append);
            this.panel1.Location = new System.Drawing.Point(228, 33);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(172, 25);
            this.panel1.TabIndex = 12;
            // 
            // DatasourceSyncView
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._selectFieldCombo);
            this.Controls.Add(this._selectFieldLbl);
            this.Controls.Add(this._fieldTypePanel);
            this.Controls.Add(this._workWithSpecificData);
            this.Controls.Add(this._useLocalEngine);
            this.Controls.Add(this._getOnlyNewData);
            this.Controls.Add(this._combo_synchMode);
            this.Controls.Add(this._lbl_syncinfo1);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this._lbl_syncoptions1);
            this.Controls.Add(this.oOkButton);
            this.Name = "DatasourceSyncView";
            this.Size = new System.Drawing.Size(529, 505);
            this._fieldTypePanel.ResumeLayout(false);
            this._fieldTypePanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Verifies whether the data-source can use local engine or not.
        /// </summary>
        /// <param name="dsdoc">The data-source document to verify.</param>
        /// <returns>True if the data-source can use local engine, otherwise false.</returns>
        public static bool IsSupported(LanveRel.InformationSourceManager.Documents.DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            // Supported when the parent is a file provider or the document itself is a SQL
            // provider; the first test takes the parent and the second takes the document.
            return ProvidersService.IsFileProvider(dsdoc.Parent) || ProvidersService.IsSQLProvider(dsdoc);
        }

        /// <summary>
        /// Loads the DataSource synchronization view.
        /// </summary>
        /// <param name="args">The args (Args) needed for the DataSource synchronization view.</param>
        /// <returns>True if the DataSource synchronization view loaded successfully.
        /// False if the DataSource synchronization view was not loaded.</returns>
        public override bool LoadView(params object[] args)
        {
            // Requires exactly one argument, of type Args, so the cast below produces a non-null
            // value.
            InvalidLoadViewArgs.Verify(this, args, 1, new[] { typeof(Args) });
            string errMsg;
            bool flag = this.Init(args[0] as Args, out errMsg);

            // Display error message if synchronization view was not loaded.
            if (!flag)
            {
                // Uses the host frame manager so the message box is owned by the environment.
                _env.FrameManager.ShowMessageBox(errMsg, "Unsupported Data source",
                                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return flag;
        }

        /// <summary>
        /// Cleans up any resource being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard keeps a second call from touching the button fields after they
            // have been set to null.
            if (disposing && !this.IsDisposed)
            {
                // Detaches the handler before disposing, so the button holds no reference back to
                // this view.
                this.oOkButton.Click -= new EventHandler(this.oOkButton_Click_1);
                this.oOkButton.Dispose();
                this.oOkButton = null;

                this.oCancelButton.Click -= new EventHandler(this.oCancelButton_Click_1);
                this.oCancelButton.Dispose();
                this.oCancelButton = null;
            }
            // Runs on every path so that the base view also releases its resources.
            base.Dispose(disposing);
        }

        private void _useLocalEngine_CheckedChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }

            // Re-evaluates the whole dependent control tree from the new master state.
            this.UpdateMasterEnabledState(this._useLocalEngine.Checked);
        }

        private void oOkButton_Click_1(object sender, EventArgs e)
        {
            this._args.ResultSyncInfo = this._syncInfo;
            this._args.UseLocalEngine = this._useLocalEngine.Checked;

            // read to see what changed in the slicers in datapicker
            if (this._dataPicker.Element.WasChanged)
            {
                this._args.IsScopeChanged = true;
                this._syncInfo.Scope.Reload(this._dataPicker.Element.MemberSelection);
            }
            else
            {
                this._args.IsScopeChanged = false;
            }

            // The caller receives the updated Args as the result payload together with
            // DialogResult.OK.
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK, this._args);
            this.ParentForm.Close();
        }

        private void oCancelButton_Click_1(object sender, EventArgs e)
        {
            // Cancel carries a null payload, so callers must check the DialogResult before reading
            // any arguments.
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel, null);
            this.ParentForm.Close();
        }

        private void _getOnlyNewData_CheckedChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }
            this.UpdateMissingDataRelatedEnabledState(this._getOnlyNewData.Checked);
        }

        private void _workWithSpecificData_CheckedChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }
            this.UpdateScopeEnabledState(this._workWithSpecificData.Checked);
        }

        private void _radio_append_CheckedChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }
            // Records the Append choice in the working settings.
            this._syncInfo.SyncOption = SynchronizationOption.Append;
        }

        private void _radio_replace_CheckedChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }
            // Records the Replace choice in the working settings.
            this._syncInfo.SyncOption = SynchronizationOption.Replace;
        }

        private void _combo_synchMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._loading)
            {
                return;
            }
            // The item order must match the SynchronizationMode values: index 1 maps to value 1. A
            // cleared selection (-1) is cast to the value -1.
            this._syncInfo.SyncMode = (SyncInfo.SynchronizationMode)this._combo_synchMode.SelectedIndex;
        }
    }
}

/*
 * Floating dialog views for a data source that cannot connect or sync. ConnectionErrorArgs carries
 * the information source, an optional data source, the exception and display texts. The base
 * LoadView checks that it is the single argument, applies its titles and stores it in _args. The
 * Cancel and Retry buttons close the hosting form with that result. The edit button first sends a
 * messenger action: replacing embedded content for file sync errors, or editing the information
 * source otherwise. The three specific views call the base LoadView first and then fill the label
 * with their own message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Prism;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSourceManager.Controls.ISView;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceManager.Controls
{
    /// <summary>
    /// Base of the specific views. It holds the shared button layout and the PrismDialogResult
    /// handling.
    /// </summary>
    public class ConnectionErrorDialogBase : FloatingView
    {
        /// <summary>
        /// Argument bundle for LoadView. Only the information source is checked for null; the data
        /// source and exception may be null.
        /// </summary>
        public class ConnectionErrorArgs
        {
            private string _title;
            private string _subtitle;            
            private InformationSourceDocument _isdoc;
            private DataSourceDocument _dsdoc;
            private Exception _exception;
            /// <summary>
            /// When set on a source with a file provider, this switches the edit button to file
            /// replacement.
            /// </summary>
            private bool _isSyncError;

            public ConnectionErrorArgs(InformationSourceDocument isdoc, DataSourceDocument dsdoc, Exception exception)
            {
                PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");                                
                _exception = exception;
                _isdoc = isdoc;
                _dsdoc = dsdoc;
            }

            public ConnectionErrorArgs(InformationSourceDocument isdoc, Exception exception) : this(isdoc, null, exception) { }

            public string SubTitle
            {
                get
                {
                    return _subtitle;
                }
                set
                {
                    _subtitle = value;
                }
            }

            public string Title
            {
                get
                {
                    return _title;
                }
                set
                {
                    _title = value;
                }
            }

            public Exception Exception
            {
                get
                {
                    return _exception;
                }
            }

            public InformationSourceDocument Infosource
            {
                get
                {
                    return _isdoc;
                }
            }

            public DataSourceDocument Datasource
            {
                get
                {
                    return _dsdoc;
                }
            }


            public bool IsSyncError
            {
                get
                {
                    return _isSyncError;
                }
                set
                {
                    _isSyncError = value;
                }
            }

            /// <summary>
            /// True only for a sync error on a source whose provider ProvidersService reports as
            /// file-based.
            /// </summary>
            public bool IsFileSyncError
            {
                get
                {
                    return _isSyncError && ProvidersService.IsFileProvider(_isdoc.Provider);
                }
            }

            /// <summary>
            /// Optional ready-made text. Among these views only DatabaseLockedView reads it, and it
            /// uses it in place of its built message.
            /// </summary>
            public string Message { get; set; }
        }
        
        private System.ComponentModel.Container components;

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _retryButton;        
        /// <summary>
        /// Protected so the subclasses can disable, show or relabel the edit button and write the
        /// label.
        /// </summary>
        protected System.Windows.Forms.Button _editButton;
        protected DevComponents.DotNetBar.LabelX _label;

        /// <summary>
        /// Set by LoadView. The click handlers and subclass messages read it and expect LoadView to
        /// have run.
        /// </summary>
        protected ConnectionErrorArgs _args;

        /// <summary>
        /// Fixes the size by setting the default, minimum and maximum to the designer size, and
        /// sets the localized title and button texts. LoadView may later relabel the edit button.
        /// </summary>
        public ConnectionErrorDialogBase(Environment env)
            : base(env)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
                       
            this.StartPosition = FormStartPosition.CenterParent;
            this.ViewDefaultSize = this.Size;            
            this.MaxSize = this.Size;
            this.MinSize = this.Size;

            this.Title = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ConnectionError.Caption");
            this.SubTitle = "an error has occurred while trying to connect";

            FloatingFrameType = FloatingFrameType.Form;            
            _cancelButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
            _retryButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "RETRY");
            _editButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ConnectionError.EditConnection");
            _label.AntiAlias = false;            
        }

        /// <summary>
        /// Builds only the controls. No environment, localized texts or size limits are set.
        /// </summary>
        public ConnectionErrorDialogBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

        }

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

        /// <summary>
        /// Buttons are anchored bottom-right, with tab order Retry, Edit, Cancel. The label is
        /// anchored on all sides, so it grows with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this._cancelButton = new System.Windows.Forms.Button();
            this._editButton = new System.Windows.Forms.Button();
            this._retryButton = new System.Windows.Forms.Button();
            this._label = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Location = new System.Drawing.Point(326, 205);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(78, 23);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _editButton
            // 
            this._editButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._editButton.Location = new System.Drawing.Point(228, 205);
            this._editButton.Name = "_editButton";
            this._editButton.Size = new System.Drawing.Size(92, 23);
            this._editButton.TabIndex = 1;
            this._editButton.Text = "Edit Connection";
            this._editButton.Click += new System.EventHandler(this._editButton_Click);
            // 
            // _retryButton
            // 
            this._retryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._retryButton.Location = new System.Drawing.Point(144, 205);
            this._retryButton.Name = "_retryButton";
            this._retryButton.Size = new System.Drawing.Size(78, 23);
            this._retryButton.TabIndex = 0;
            this._retryButton.Text = "Retry";
            this._retryButton.Click += new System.EventHandler(this._retryButton_Click);
            // 
            // _label
            // 
            this._label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._label.BackColor = System.Drawing.Color.Transparent;
            this._label.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this._label.Location = new System.Drawing.Point(16, 16);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(388, 183);
            this._label.TabIndex = 8;
            this._label.Text = "...";
            this._label.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // ConnectionErrorDialogBase
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._retryButton);
            this.Controls.Add(this._editButton);
            this.Controls.Add(this._cancelButton);
            this.Name = "ConnectionErrorDialogBase";
            this.Size = new System.Drawing.Size(416, 237);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Once hosted, makes Retry the parent form's accept button (Enter) and Cancel its cancel
        /// button (Escape), and sets the form's background. None of this happens in design mode.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);          
            if (this.DesignMode)
            {
                return;
            }

            if (this.Parent != null)
            {
                this.ParentForm.AcceptButton = this._retryButton;
                this.ParentForm.CancelButton = this._cancelButton;
                this.ParentForm.BackColor = Prism.Runtime.Common.Drawing.CColors.Control;
            }
        }
        
        /// <summary>
        /// The base LoadView runs before the checks. Null args throw, a count other than one
        /// throws, and a first item that is not ConnectionErrorArgs throws a type error. A
        /// non-empty title or subtitle replaces the constructor default.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);
            if (args == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("args");
            }

            if (args.Length != 1)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.ArgumentException("args", "Expecting ConnectionErrorArgs");
            }

            if (!(args[0] is ConnectionErrorArgs))
            {
                throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(args[0].GetType(), typeof( ConnectionErrorArgs));
            }

            _args = args[0] as ConnectionErrorArgs;

            if (!string.IsNullOrEmpty(_args.Title))
            {
                this.Title = _args.Title;
            }

            if (!string.IsNullOrEmpty(_args.SubTitle))
            {
                this.SubTitle = _args.SubTitle;
            }

            if (_args.IsFileSyncError)
            {
                _editButton.Text = "Change File";
            }

            return true;
        }

        /// <summary>
        /// Both simple buttons store their result for the caller of the modal view and then close
        /// the hosting form.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
            this.FindForm().Close();
        }

        private void _retryButton_Click(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Retry);
            this.FindForm().Close();
        }

        /// <summary>
        /// For a file sync error it marks the DSD.Sync command as not running, sets Cancel and
        /// sends ISW_AutoReplaceEmbeddedContent with the data source. Otherwise it sends
        /// ISW_EditInfosource and sets Retry when the message returns non-null, or Cancel when it
        /// returns null. The form closes in both cases.
        /// </summary>
        private void _editButton_Click(object sender, EventArgs e)
        {
            if (_args.IsFileSyncError)
            {
                _args.Datasource.Commands["DSD.Sync"].Running = false;
                PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);

                 MessageParameters syncparams = Messenger.Instance.GetMessageParameters("ISW_AutoReplaceEmbeddedContent");
                syncparams.SetValue("AUTO_REPLCAE_EMBEDDED_CONTENT", _args.Datasource);
                Messenger.Instance.ExecuteMessage(syncparams, _env);
            }
            else
            {
                //normal case of handling any cannot connect issue to edit the infosource again
                MessageParameters isparams = Messenger.Instance.GetMessageParameters("ISW_EditInfosource");
                isparams.SetValue("IS", _args.Infosource);
                if (Messenger.Instance.ExecuteMessage(isparams, this._env) != null)
                {
                    PrismDialogResult = new PrismDialogResultArgs(DialogResult.Retry);
                }
                else
                {
                    PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
                }
            }

            this.FindForm().Close();
        }
    }

    //
    //
    // Specific Views
    //
    //

    public class CubeNotRunningView : ConnectionErrorDialogBase
    {
        /// <summary>
        /// Edit is disabled, so only Retry and Cancel are available in this view.
        /// </summary>
        public CubeNotRunningView(Environment env)
            : base(env)
        {
            _editButton.Enabled = false;
        }

        public CubeNotRunningView()
        {
            _editButton.Enabled = false;
        }

        /// <summary>
        /// Writes a message only for Abacus data sources; for any other source the label is
        /// emptied. A timeout inner exception adds its message after the cloud name, and any other
        /// exception reports the STOPPED state. For a cloud named Sales that timed out: branded
        /// prefix, &lt;b&gt;Sales&lt;/b&gt; - timeout message.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            StringBuilder message = new StringBuilder();
            if (_args.Datasource != null && _args.Datasource.IsAbacus)
            {
                if (_args.Exception.InnerException is TimeoutException)
                {
                    message.Append(BrandStringFormatter.Convert("Can't connect to {0}", Brand.Brand_rennetia));
                    message.Append(" <b>");
                    message.Append(_args.Datasource.AbacusData.Cloud.Name);
                    message.Append("</b> - ");
                    message.Append(_args.Exception.InnerException.Message);
                }
                else
                {
                    message.Append(BrandStringFormatter.Convert("Can't connect to {0}", Brand.Brand_rennetia));
                    message.Append(" <b>");
                    message.Append(_args.Datasource.AbacusData.Cloud.Name);
                    message.Append("</b> - it is in a 'STOPPED' state.");
                }
            }

            _label.Text = message.ToString();
            return true;
        }
    }

    public class DatabaseLockedView : ConnectionErrorDialogBase
    {
        public DatabaseLockedView(Environment env)
            : base(env)
        {
            // The edit button is made visible explicitly in both constructors.
            _editButton.Visible = true;
        }

        public DatabaseLockedView()
        {
            _editButton.Visible = true;
        }

        /// <summary>
        /// A non-empty Message is used as it stands. Otherwise Abacus sources get a notice that the
        /// cloud is processing, and any other source gets an empty label.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            if (string.IsNullOrEmpty(_args.Message))
            {
                StringBuilder message = new StringBuilder();
                if (_args.Datasource != null && _args.Datasource.IsAbacus)
                {
                    message.Append(BrandStringFormatter.Convert("The {0}", Brand.Brand_rennetia));
                    message.Append(", <b>");
                    message.Append(_args.Datasource.AbacusData.Cloud.Name);
                    message.Append("</b>, is currently Processing and cannot be Connected.");
                }

                _label.Text = message.ToString();
            }
            else
            {
                _label.Text = _args.Message;
            }

            return true;
        }
    }

    public class MissingTableView : ConnectionErrorDialogBase
    {
        public MissingTableView(Environment env)
            : base(env)
        {

        }

        public MissingTableView()
        {

        }

        /// <summary>
        /// Needs a non-null Datasource in the args. The table name is the schema's name when a
        /// schema exists, else the original table for embedded sources, else the physical name. For
        /// a table Orders the label reads: Table text, &lt;b&gt;Orders&lt;/b&gt;, not-found text.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);


            StringBuilder message = new StringBuilder();
            message.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "TableNotFound.Table"));
            message.Append(", <b>");

            if (_args.Datasource.DataSource.TableSchema != null)
            {
                message.Append(_args.Datasource.DataSource.TableSchema.TableName);
            }
            else if (_args.Datasource.DataSource is EmbeddedDataSource)
            {
                message.Append(_args.Datasource.DataSource.MetadataDefinition.OriginalTable);
            }
            else
            {
                message.Append(_args.Datasource.DataSource.PhysicalName);
            }

            message.Append("</b>, ");
            message.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ConnectionError.CouldNotBeFound"));

            _label.Text = message.ToString();
            return true;
        }
    }
}

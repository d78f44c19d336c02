/*
 * A fixed-size Yes/No floating dialog tells the user that a named host holds a newer version of a
 * data source and asks whether to update the existing one. LoadView takes a single Args, asks the
 * manager which open documents use that data source, and builds bold and line-break marked-up text
 * for the LabelX label. A note about closing is added only when such documents exist. Yes sends a
 * close command to each of them and reports Yes only if every close ran. No, Escape and failed
 * closes leave the preset No. LoadView must run before Yes is clicked, since the Yes handler uses
 * the list it fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceManager.Controls
{
    public class NewerDatasourceAttached : FloatingView
    {
        /// <summary>
        /// Immutable argument pair for LoadView; both the host name and the data source document
        /// must be non-null when constructed.
        /// </summary>
        public class Args
        {
            private string _hostName;
            private DataSourceDocument _dsdoc;

            public Args(string hostName, DataSourceDocument dsdoc)
            {
                PrismNullArgumentException.VerifyNotNull(hostName, "hostName");
                PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

                _hostName = hostName;
                _dsdoc = dsdoc;
            }

            public string HostName
            {
                get
                {
                    return _hostName;
                }
            }

            public DataSourceDocument DatasourceDocument
            {
                get
                {
                    return _dsdoc;
                }
            }
        }

        private Button _yesButton;
        private Button _noButton;
        private System.ComponentModel.Container components;
        private DevComponents.DotNetBar.LabelX _content;
        /// <summary>
        /// Open documents that use the data source, filled by LoadView and walked by the Yes
        /// handler.
        /// </summary>
        private List<EnvironmentDocument> _prismDocumentsToClose;

        /// <summary>
        /// Locks the dialog to its designer size and presets No, so only a full run of the Yes
        /// handler reports Yes.
        /// </summary>
        public NewerDatasourceAttached(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            this.ViewDefaultSize = this.Size;
            this.MaxSize = this.Size;
            this.MinSize = this.Size;
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.No);
            FloatingFrameType = FloatingFrameType.Normal;
            Title = "Newer Datasource Attached";
            SubTitle = "document is embedded with a newer datasource version";

            _yesButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "YES");
            _noButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "NO");
        }

        public NewerDatasourceAttached()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._yesButton = new System.Windows.Forms.Button();
            this._noButton = new System.Windows.Forms.Button();
            this._content = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // _yesButton
            this._yesButton.Location = new System.Drawing.Point(228, 104);
            this._yesButton.Name = "_yesButton";
            this._yesButton.Size = new System.Drawing.Size(78, 23);
            this._yesButton.TabIndex = 1;
            this._yesButton.Text = "Yes";
            this._yesButton.Click += new System.EventHandler(_yesButton_Click);
            // _noButton
            this._noButton.Location = new System.Drawing.Point(312, 104);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new System.Drawing.Size(78, 23);
            this._noButton.TabIndex = 2;
            this._noButton.Text = "No";
            this._noButton.Click += new System.EventHandler(_noButton_Click);
            // _content
            this._content.AntiAlias = false;
            this._content.BackColor = System.Drawing.Color.Transparent;
            this._content.Location = new System.Drawing.Point(11, 13);
            this._content.Name = "_content";
            this._content.Size = new System.Drawing.Size(387, 85);
            this._content.TabIndex = 5;
            this._content.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this._content.WordWrap = true;
            // NewerDatasourceAttached
            this.Controls.Add(this._content);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._yesButton);
            this.Name = "NewerDatasourceAttached";
            this.Size = new System.Drawing.Size(408, 136);
            this.ResumeLayout(false);

        }

        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            if (args == null)
                throw Exceptions.NullReference("args");
            // Requires exactly one argument, and it must be an Args instance.
            if (args.Length != 1 || !(args[0] is Args))
                throw Exceptions.ArgumentException("args", "Expecting NewerDatasourceAttached.Args");
            Args opts = args[0] as Args;
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            // These root consumers decide both whether the closing note is shown and which
            // documents Yes will try to close.
            _prismDocumentsToClose = manager.GetRootConsumers(opts.DatasourceDocument);

            StringBuilder builder = new StringBuilder();

            // The label text uses bold and line-break markup, which the LabelX control renders
            // rather than showing the tags.
            builder.Append("<b>");
            builder.Append(opts.HostName);
            builder.Append("</b>");
            builder.Append(" contains a newer version of ");
            builder.Append("<b>");
            builder.Append(opts.DatasourceDocument.Title);
            builder.Append("</b>.");
            builder.Append("<br></br>");

            builder.Append("<br></br>");

            builder.Append("Do you wish to update your existing Data source?");

            builder.Append("<br></br>");

            builder.Append("<br></br>");

            // The warning appears only when at least one open document would be closed.
            if (_prismDocumentsToClose.Count > 0)
            {
                builder.Append("<b>Note: All opened documents which use the Data source will be closed.</b>");
            }

            // Antialiasing, off in the designer setup, is switched on together with the text.
            _content.AntiAlias = true;
            _content.Text = builder.ToString();

            return true;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (Parent != null)
            {
                ParentForm.AcceptButton = this._yesButton;
                ParentForm.CancelButton = this._noButton;
                ParentForm.BackColor = CColors.Control;
            }
        }

        private void _yesButton_Click(object sender, EventArgs e)
        {
            // Documents are closed one at a time, in list order.
            for (int i = 0; i < _prismDocumentsToClose.Count; ++i)
            {
                Prism.Runtime.AES.Commands.ICommand close = _prismDocumentsToClose[i].CreateContextCommand("ClosePrismDocument");
                close.Execute();

                // If a close reports it did not run, the dialog closes at once with the result
                // still No. Documents later in the list are not tried, and those closed earlier
                // stay closed.
                if (close.AlreadyExecuted == false)
                {
                    FindForm().Close();
                    return;
                }
            }

            // Reached only after every listed document's close command reported it ran, including
            // when the list is empty.
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Yes);
            FindForm().Close();
        }
        /// <summary>
        /// Closes with the No result preset in the constructor.
        /// </summary>
        private void _noButton_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }
    }
}

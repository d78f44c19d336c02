/*
 * Shows a modal, topmost dialog in the desktop host that lets the user describe a failure and send
 * a wrapped exception to ErrorReporting. ShowWindow checks the host type and whether support
 * access is allowed, then validates its arguments. If the call came from another thread, it
 * re-enters itself through Invoke; otherwise it builds the form and runs ShowDialog inside an
 * ExceptionHandler. The form keeps the exception wrap for its two buttons. Send reports it with
 * the user's text and then disables itself, and Close reports it with a cancel marker only if Send
 * was never used.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using DevComponents.DotNetBar;
using Prism.Runtime.Common.Controls.Forms;
using System.Text;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

namespace Prism.Runtime.AES.Tools
{
    public class ExceptionWindow : TopLevelFormPrism
    {
        /// <summary>
        /// Matches the four-argument ShowWindow so that overload can be passed to Invoke and
        /// re-entered on the instance's thread.
        /// </summary>
        delegate void ShowWindowDelegate(PrismExceptionWrap exwrap, string text, string title, string subtitle);

        /// <summary>
        /// Set only by the argument constructor, then read by both button handlers when they
        /// report.
        /// </summary>
        PrismExceptionWrap _exceptionWrap;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel TopPanel;
        internal PictureBox picMsgPicture;
        private TextBox _userComment;
        private Label label3;
        private LabelX _label;
        private LabelX labelX4;
        private Button _sendreport;
        private Button _close;

        /// <summary>
        /// Only the designer may use this constructor; at run time outside design mode it throws.
        /// </summary>
        protected ExceptionWindow()
        {
            if (!DesignMode)
                throw new InvalidOperationException("Cannot create an ExceptionWindow without Arguments");

            InitializeComponent();

            this.Text = "Opps.. it looks like a BUG";
            SubText = "sorry for the inconvenience";
        }

        protected ExceptionWindow(PrismExceptionWrap exwrap, string text)
        {
            InitializeComponent();

            _exceptionWrap = exwrap;
            _label.Text = text;
            this.AcceptButton = _sendreport;
            this.CancelButton = _close;
            // SetFocus needs a window handle, so focusing the comment box waits for HandleCreated
            // instead of happening here.
            _userComment.HandleCreated += UserComment_HandleCreated;
        }

        public static void ShowWindow(PrismExceptionWrap exwrap, string text, string title, string subtitle)
        {
            // Non-desktop hosts get no dialog and no report.
            if (ApplicationInstance.Instance.ApplicationType != HostApplicationType.Desktop)
                return;

            if (!AppStatics.IsSupportWebsiteAccessAllowed)
                return;

            PrismNullArgumentException.VerifyNotNull(text, "text");
            PrismNullArgumentException.VerifyNotNull(exwrap, "exwrap");
            PrismNullArgumentException.VerifyNotNull(title, "title");
            PrismNullArgumentException.VerifyNotNull(subtitle, "subtitle");

            if (ApplicationInstance.Instance != null && ApplicationInstance.Instance.InvokeRequired)
            {
                // Runs the same method again through Invoke with identical arguments, then
                // returns, so the form is built only on the non-invoking pass.
                ApplicationInstance.Instance.Invoke(new ShowWindowDelegate(ShowWindow), exwrap, text, title, subtitle);
                return;
            }

            ExceptionWindow form = new ExceptionWindow(exwrap, text);
            form.ShowInTaskbar = ApplicationInstance.Instance == null;

            form.Text = title;
            form.SubText = subtitle;

            ExceptionHandler keh = new ExceptionHandler("ExceptionWindow.Show", true, false);

            if (!keh.RunSafe(delegate
            {
                form.ShowDialog();
                form.Dispose();
            }))
            {
                // if an error occured when showing this window then report the 2 expetions to the website
                ErrorReporting.ReportException(exwrap);
                ErrorReporting.ReportException(keh.LastExceptionWrap);
            }
        }

        public static void ShowWindow(PrismExceptionWrap exwrap, string text)
        {
            ShowWindow(exwrap, text, "A bug was encountered.", "sorry for the inconvenience");
        }

        private void UserComment_HandleCreated(object sender, EventArgs e)
        {
            // Unsubscribing first means focus is forced only on the first handle creation, not on
            // any later recreation.
            _userComment.HandleCreated -= UserComment_HandleCreated;

            VWin32.SetFocus(_userComment.Handle);
        }

        private void _close_Click(object sender, EventArgs e)
        {
            // Read before Close: Send disables itself after reporting, so Enabled still true means
            // nothing was sent yet.
            bool isreport = _sendreport.Enabled;
            Close();

            if (isreport)
            {
                // For example, a user who closes without sending still has the wrap reported,
                // carrying only this marker and none of their text.
                _exceptionWrap.UserComment = "[CANCELED-REPORT]";
                ErrorReporting.ReportException(_exceptionWrap);
            }
        }

        private void _sendreport_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("[EXPLICIT-REPORT]");
            sb.Append(Environment.NewLine);

            // With an empty box the comment is just the marker and a newline.
            if (!string.IsNullOrEmpty(_userComment.Text))
                sb.Append(_userComment.Text);

            _exceptionWrap.UserComment = sb.ToString();

            ErrorReporting.ReportException(_exceptionWrap);

            _sendreport.Text = "Thanks!!";
            // Disabling blocks a second explicit report and tells _close_Click not to send the
            // cancel report.
            _sendreport.Enabled = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionWindow));
            this.TopPanel = new System.Windows.Forms.Panel();
            this._label = new DevComponents.DotNetBar.LabelX();
            this.picMsgPicture = new System.Windows.Forms.PictureBox();
            this._userComment = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this._sendreport = new System.Windows.Forms.Button();
            this._close = new System.Windows.Forms.Button();
            this.TopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMsgPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(240)))), ((int)(((byte)(243)))));
            this.TopPanel.Controls.Add(this._label);
            this.TopPanel.Controls.Add(this.picMsgPicture);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(451, 254);
            this.TopPanel.TabIndex = 17;
            this.TopPanel.Controls.Add(this._close);
            this.TopPanel.Controls.Add(this._sendreport);
            this.TopPanel.Controls.Add(this.labelX4);
            this.TopPanel.Controls.Add(this._userComment);
            this.TopPanel.Controls.Add(this.label3);
            // 
            // _label
            // 
            this._label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._label.AntiAlias = false;
            this._label.BackColor = System.Drawing.Color.Transparent;
            this._label.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._label.ForeColor = System.Drawing.Color.Black;
            this._label.Location = new System.Drawing.Point(8, 12);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(339, 100);
            this._label.TabIndex = 15;
            this._label.Text = "CUSTOM ERROR MSG";
            this._label.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this._label.WordWrap = true;
            // 
            // picMsgPicture
            // 
            this.picMsgPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picMsgPicture.Image = ((System.Drawing.Image)(resources.GetObject("picMsgPicture.Image")));
            this.picMsgPicture.Location = new System.Drawing.Point(353, 5);
            this.picMsgPicture.Name = "picMsgPicture";
            this.picMsgPicture.Size = new System.Drawing.Size(88, 88);
            this.picMsgPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picMsgPicture.TabIndex = 12;
            this.picMsgPicture.TabStop = false;
            // 
            // _userComment
            // 
            this._userComment.AcceptsReturn = true;
            this._userComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._userComment.Location = new System.Drawing.Point(5, 135);
            this._userComment.Multiline = true;
            this._userComment.Name = "_userComment";
            this._userComment.Size = new System.Drawing.Size(442, 76);
            this._userComment.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(4, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(279, 15);
            this.label3.TabIndex = 20;
            this.label3.Text = "Please tell us in your own words what went wrong:";
            // 
            // labelX4
            // 
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.labelX4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.labelX4.Location = new System.Drawing.Point(7, 224);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(210, 18);
            this.labelX4.TabIndex = 19;
            this.labelX4.Text = "<b>* Personal information will not be sent.</b>";
            this.labelX4.WordWrap = true;
            // 
            // _sendreport
            // 
            this._sendreport.Location = new System.Drawing.Point(223, 221);
            this._sendreport.Name = "_sendreport";
            this._sendreport.Size = new System.Drawing.Size(108, 24);
            this._sendreport.TabIndex = 21;
            this._sendreport.Text = "Send Error Report";
            this._sendreport.UseVisualStyleBackColor = true;
            this._sendreport.Click += new System.EventHandler(this._sendreport_Click);
            // 
            // _close
            // 
            this._close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._close.Location = new System.Drawing.Point(333, 221);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(108, 24);
            this._close.TabIndex = 22;
            this._close.Text = "Close";
            this._close.UseVisualStyleBackColor = true;
            this._close.Click += new System.EventHandler(this._close_Click);
            // 
            // ExceptionWindow
            // 
            this.AcceptButton = this._sendreport;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this._close;
            this.ClientSize = new System.Drawing.Size(451, 253);
            this.Controls.Add(this.TopPanel);
            this.Name = "ExceptionWindow";
            this.TopMost = true;
            this.TopPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMsgPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
}
}

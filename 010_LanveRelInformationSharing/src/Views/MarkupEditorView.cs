/*
 * Shows a fixed-size framed dialog with a multiline text box for editing markup text. `LoadView`
 * fills the box, title and subtitle from one `Args`, and that same instance is returned as the OK
 * result. OK turns each line break into an HTML break pair before closing. When the text box's
 * handle is created, a one-time hook selects all the text and gives the box focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

namespace LanveRel.InformationSharing.Views
{
    public class MarkupEditorView : FloatingView
    {
        #region Type

        /// <summary>
        /// Each setter turns null into an empty string, so every property reads back non-null.
        /// </summary>
        public class Args
        {
            private string _text = string.Empty;

            private string _formCaption = string.Empty;

            private string _formSubCaption = string.Empty;

            public Args()
            {
            }

            public string FormCaption
            {
                get
                {
                    return _formCaption;
                }
                set
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    _formCaption = value;
                }
            }

            public string FormSubCaption
            {
                get
                {
                    return _formSubCaption;
                }
                set
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    _formSubCaption = value;
                }
            }

            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    _text = value;
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private TextBox _tbox = null;

        private Button _cancel = null;

        private Button _ok = null;

        private Args _args = null;

        #endregion

        #region Constructors

        public MarkupEditorView()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog's size is fixed to its designed size and it is centred on its parent. The
        /// HandleCreated hook runs the initial select-and-focus once the native handle exists.
        /// </summary>
        public MarkupEditorView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            OKButton = _ok;
            CancelButton = _cancel;
            this.ViewDefaultSize = this.MaxSize = this.MinSize = this.Size;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FloatingFrameType = FloatingFrameType.Framed;
            _tbox.HandleCreated += new EventHandler(_tbox_HandleCreated);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Verify requires exactly one Args argument. The reference is kept so OK can write the
        /// edited text into it.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            InvalidLoadViewArgs.Verify(this, args, 1, new[] { typeof(Args) });
            _args = args[0] as Args;
            _tbox.Text = _args.Text;
            Title = _args.FormCaption;
            SubTitle = _args.FormSubCaption;
            return true;
        }

        /// <summary>
        /// The handler unsubscribes itself first so it runs only once. SetFocus is given the native
        /// handle, which exists by the time this event is raised.
        /// </summary>
        private void _tbox_HandleCreated(object sender, EventArgs e)
        {
            _tbox.HandleCreated -= new EventHandler(_tbox_HandleCreated);
            _tbox.SelectAll();
            VWin32.SetFocus(_tbox.Handle);
        }

        private void _tbox_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Args reference goes into the result and then receives the converted text. For
        /// example, "a" + NewLine + "b" becomes "a&lt;br&gt;&lt;/br&gt;b".
        /// </summary>
        private void _ok_Click(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK, _args);
            _args.Text = _tbox.Text.Replace(System.Environment.NewLine, "<br></br>");
            ParentForm.Close();
        }

        private void _cancel_Click(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
            ParentForm.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here, when it was created. Child controls
            // are left to the base dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._tbox = new System.Windows.Forms.TextBox();
            this._cancel = new System.Windows.Forms.Button();
            this._ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _tbox
            // 
            this._tbox.AcceptsReturn = true;
            this._tbox.AcceptsTab = true;
            this._tbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbox.Location = new System.Drawing.Point(4, 4);
            this._tbox.Multiline = true;
            this._tbox.Name = "_tbox";
            this._tbox.Size = new System.Drawing.Size(432, 104);
            this._tbox.TabIndex = 0;
            this._tbox.TextChanged += new System.EventHandler(this._tbox_TextChanged);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.Location = new System.Drawing.Point(361, 117);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(73, 23);
            this._cancel.TabIndex = 2;
            this._cancel.Text = "Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            this._cancel.Click += new System.EventHandler(this._cancel_Click);
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.Location = new System.Drawing.Point(282, 117);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(73, 23);
            this._ok.TabIndex = 1;
            this._ok.Text = "OK";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // MarkupEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ok);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._tbox);
            this.Name = "MarkupEditorView";
            this.Size = new System.Drawing.Size(440, 145);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}

/*
 * Offers a fixed-size floating view where the user edits a caption and confirms or cancels it.
 * LoadView must be called with one RenameViewArgs, which supplies the titles, the starting caption
 * and an optional validation callback. Each text change checks for an empty caption, then
 * forbidden characters, then asks the callback when IsValidatingOnTextChange is set. The result
 * enables OK and shows or hides the message label. OK runs the callback once more before returning
 * the caption through PrismDialogResult and closing the parent form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Win32;

using Environment=Prism.Runtime.AES.Host.Environment;
using Keys=System.Windows.Forms.Keys;
using Prism.Runtime.Base.Win32;

namespace LanveRel.InformationSharing.Views.RenameView
{
    public class RenameView : FloatingView
    {
        private TextBox oCaptionBox;
        private Button oOkButton;
        private Button oCancelButton;
        private DevComponents.DotNetBar.LabelX _alreadyExistsLbl;

        private RenameViewArgs _args = null;
        private BeforeAppliedHandler _beforeAppliedHandler = null;

        /// <summary>
        /// Creates the controls only; Enter and Escape handling, localized button texts and the
        /// size limits are set up only by the environment constructor.
        /// </summary>
        public RenameView():
            base()
        {
            this.InitializeComponent();
        }

        public RenameView(Environment env)
            : base(env)
        {
            this.FloatingFrameType = FloatingFrameType.Positive;

            this.InitializeComponent();

            // Min, max and default size all equal the designed size, so the view keeps that size.
            MinSize = MaxSize = ViewDefaultSize = this.Size;
            _alreadyExistsLbl.ForeColor = CColors.ErrorText;
            oOkButton.Text = ResourceExtractor.GetString( "Prism.Runtime.Common.Resources.UI.Common", "OK" );
            oCancelButton.Text = ResourceExtractor.GetString( "Prism.Runtime.Common.Resources.UI.Common", "CANCEL" );
            oCaptionBox.KeyDown += new KeyEventHandler(oCaptionBox_KeyDown);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.oCaptionBox = new System.Windows.Forms.TextBox();
            this.oOkButton = new System.Windows.Forms.Button();
            this.oCancelButton = new System.Windows.Forms.Button();
            this._alreadyExistsLbl = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // oCaptionBox
            // 
            this.oCaptionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.oCaptionBox.Location = new System.Drawing.Point(14, 11);
            this.oCaptionBox.Name = "oCaptionBox";
            this.oCaptionBox.Size = new System.Drawing.Size(397, 20);
            this.oCaptionBox.TabIndex = 0;
            this.oCaptionBox.TextChanged += new System.EventHandler(this.oCaptionBox_TextChanged);
            // 
            // oOkButton
            // 
            this.oOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oOkButton.Enabled = false;
            this.oOkButton.Location = new System.Drawing.Point(237, 86);
            this.oOkButton.Name = "oOkButton";
            this.oOkButton.Size = new System.Drawing.Size(78, 23);
            this.oOkButton.TabIndex = 2;
            this.oOkButton.UseVisualStyleBackColor = true;
            this.oOkButton.Click += new System.EventHandler(this.oOkButton_Click_1);
            // 
            // oCancelButton
            // 
            this.oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oCancelButton.Location = new System.Drawing.Point(321, 86);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.Size = new System.Drawing.Size(78, 23);
            this.oCancelButton.TabIndex = 3;
            this.oCancelButton.UseVisualStyleBackColor = true;
            this.oCancelButton.Click += new System.EventHandler(this.oCancelButton_Click_1);
            // 
            // _alreadyExistsLbl
            // 
            this._alreadyExistsLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._alreadyExistsLbl.BackColor = System.Drawing.Color.Transparent;
            this._alreadyExistsLbl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._alreadyExistsLbl.ForeColor = System.Drawing.Color.Green;
            this._alreadyExistsLbl.Location = new System.Drawing.Point(14, 36);
            this._alreadyExistsLbl.Name = "_alreadyExistsLbl";
            this._alreadyExistsLbl.Size = new System.Drawing.Size(397, 44);
            this._alreadyExistsLbl.TabIndex = 4;
            this._alreadyExistsLbl.Text = "<b>Already exists</b>";
            this._alreadyExistsLbl.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this._alreadyExistsLbl.Visible = false;
            // 
            // RenameView
            // 
            this.Controls.Add(this._alreadyExistsLbl);
            this.Controls.Add(this.oCaptionBox);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this.oOkButton);
            this.Name = "RenameView";
            this.Size = new System.Drawing.Size(427, 117);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region FloatingView Members

        public override bool LoadView(params object[] args)
        {
            if (args.Length != 1)
            {
                throw new ArgumentException("Invalid Argumets at RenameView.LoadView");
            }

            if (args[0] is RenameViewArgs == false)
            {
                throw new ArgumentException("Invalid Arguments at RenameView.LoadView, Expecting RenameViewArgs got " + args[0].ToString());
            }

            // _args and the callback are stored before the caption is assigned, because that
            // assignment can raise TextChanged, which reads both.
            this._args = args[0] as RenameViewArgs;

            this.Title = _args.ViewTitle;
            this.SubTitle = _args.RenameCaption;
            _beforeAppliedHandler = _args.BeforeAppliedCallback;
            oCaptionBox.Text = _args.CurrentCaption;

            // Selection and focus wait for the native handle, which may not exist yet while the
            // view loads.
            oCaptionBox.HandleCreated += new EventHandler(oCaptionBox_HandleCreated);

            // Runs validation directly because assigning the same text can skip TextChanged, for
            // example an empty caption into an empty box; this sets the starting OK and label
            // state.
            this.oCaptionBox_TextChanged(oCancelButton, EventArgs.Empty);

            return true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers and disposes the three input controls before the base class
            // disposes the rest.
            if (disposing && !this.IsDisposed)
            {
                oCaptionBox.KeyDown -= new KeyEventHandler(this.oCaptionBox_KeyDown);
                oCaptionBox.Dispose();
                oCaptionBox = null;

                oOkButton.Click -= new EventHandler(this.oOkButton_Click_1);
                oOkButton.Dispose();
                oOkButton = null;

                oCancelButton.Click -= new EventHandler(this.oCancelButton_Click_1);
                oCancelButton.Dispose();
                oCancelButton = null;
            }

            base.Dispose(disposing);
        }

        private void oCaptionBox_HandleCreated(Object sender, EventArgs e)
        {
            // Unsubscribes itself first, so selection and focus happen once even if the handle is
            // recreated.
            oCaptionBox.HandleCreated -= new EventHandler(this.oCaptionBox_HandleCreated);

            oCaptionBox.SelectAll();
            VWin32.SetFocus(oCaptionBox.Handle);
        }

        private void oCaptionBox_TextChanged(object sender, EventArgs e)
        {
            bool showLabel, okEnabled;

            if (oCaptionBox.Text.Length == 0)
            {
                okEnabled = false;
                showLabel = true;
                _alreadyExistsLbl.Text = "<b>Caption must be non-empty</b>";
            }
            else if (oCaptionBox.Text.IndexOfAny(Core.InformationSharing.Tools.SetTools.InvalidCaptionChars) > -1)
            {
                // Lists every forbidden character separated by commas, so a set of a, b and c
                // reads a, b, c inside the bold tags.
                StringBuilder sb = new StringBuilder();
                sb.Append("<b>A caption must not contain any of the following characters: ");  
                for (int i=0; i<Core.InformationSharing.Tools.SetTools.InvalidCaptionChars.Length; i++)
                {
                    sb.Append(Core.InformationSharing.Tools.SetTools.InvalidCaptionChars[i]);
                    if (i < (Core.InformationSharing.Tools.SetTools.InvalidCaptionChars.Length -1))
                    {
                        sb.Append(", ");
                    }
                }
                sb.Append("</b>");

                _alreadyExistsLbl.Text = sb.ToString();
                okEnabled = false;
                showLabel = true;
            }
            else if (_args.IsValidatingOnTextChange && _beforeAppliedHandler != null)
            {
                // Asks the callback on every edit; a Cancel from it disables OK and shows its
                // ErrorMsg.
                BeforeAppliedArgs eBeforeAppliedArgs = new BeforeAppliedArgs(oCaptionBox.Text);
                _beforeAppliedHandler(this, eBeforeAppliedArgs);

                if (eBeforeAppliedArgs.Cancel)
                {
                    okEnabled = false;
                    showLabel = true;
                    _alreadyExistsLbl.Text = eBeforeAppliedArgs.ErrorMsg;
                }
                else
                {
                    okEnabled = true;
                    showLabel = false;
                }
            }
            else
            {
                okEnabled = true;
                showLabel = false;
            }

            // Properties are written only when the state changes.
            if (oOkButton.Enabled != okEnabled)
                oOkButton.Enabled = okEnabled;
            if (_alreadyExistsLbl.Visible != showLabel)
                _alreadyExistsLbl.Visible = showLabel;
        }

        private void oCaptionBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms only while OK is enabled, so a rejected caption cannot be submitted
            // from the keyboard; Escape always cancels.
            if (e.KeyData == Keys.Return && oOkButton.Enabled)
            {
                oOkButton_Click_1(oOkButton, EventArgs.Empty);
            }
            else if (e.KeyData == Keys.Escape)
            {
                oCancelButton_Click_1(oCancelButton, EventArgs.Empty);
            }
        }


        private void oOkButton_Click_1(object sender, EventArgs e)
        {

			// Checks again here because the callback skips text changes when
			// IsValidatingOnTextChange is false. A rejection keeps the view open, shows the
			// message and disables OK until the next edit re-evaluates it.
			if (_beforeAppliedHandler != null)
			{
                BeforeAppliedArgs eBeforeAppliedArgs = new BeforeAppliedArgs(oCaptionBox.Text);

                _beforeAppliedHandler(this, eBeforeAppliedArgs);

                if (eBeforeAppliedArgs.Cancel)
                {
                    _alreadyExistsLbl.Text = eBeforeAppliedArgs.ErrorMsg;
                    _alreadyExistsLbl.Visible = true;
                    oOkButton.Enabled = false;
                    return;
                }
			}

            // The accepted caption travels back to the caller as the payload of PrismDialogResult.
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK, oCaptionBox.Text);
            this.ParentForm.Close();
        }

        private void oCancelButton_Click_1(object sender, EventArgs e)
        {
            // Cancel carries no caption.
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel, null);
            this.ParentForm.Close();
        }
    }
}

/*
 * A fixed-size floating login dialog for one InformationSourceDocument. It shows the document's
 * title and server, and pre-fills the user name, password and authentication mode from the
 * document's LoginData. LoadView must run before either button is used, because it sets the
 * _infoSource and _loginData fields that Login relies on. Login writes the chosen mode and
 * credentials back into that same LoginData object, may persist them through the parent's LDT, and
 * reports Retry. Cancel closes the form and leaves the No result set by the constructor. The two
 * radio buttons switch the credential inputs on and off.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Win32;

using InformationSourceManagement = LanveRel.InformationSourceManager;

namespace LanveRel.InformationSourceManager.Controls
{
    public class EnterUsernamePasswordView : Prism.Runtime.AES.Views.FloatingView
    {
        private System.Windows.Forms.Label _informationSourceLabel;
        private System.Windows.Forms.Label _informationSourceNameLabel;
        private System.Windows.Forms.Label _usernameLabel;
        private System.Windows.Forms.Label _passLabel;
        private System.Windows.Forms.TextBox _passBox;
        private System.Windows.Forms.TextBox _userBox;
        private System.Windows.Forms.CheckBox _savePass;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _loginButton;
        private System.Windows.Forms.PictureBox _pic;
        private System.ComponentModel.Container components;
        private InformationSourceDocument _infoSource;
        private System.Windows.Forms.RadioButton _useLoginInfo;
        private System.Windows.Forms.RadioButton _useWindows;
        private System.Windows.Forms.Label _servernameLabel;
        private System.Windows.Forms.Label label2;
        private LoginData _loginData;

        /// <summary>
        /// Four pixels left of the information source label; with the designer location x = 84 this
        /// is 80.
        /// </summary>
        private int LinesLeftX
        {
            get
            {
                return _informationSourceLabel.Location.X - 4;
            }
        }
        /// <summary>
        /// Four pixels right of the user box's right edge; with the designer values 224 + 198 this
        /// is 426.
        /// </summary>
        private int LinesRightX
        {
            get
            {
                return _userBox.Right + 4;
            }
        }

        /// <summary>
        /// Builds the dialog for a host environment, fills every caption from the
        /// InformationSourceManager and Common resource tables, and locks the size.
        /// </summary>
        public EnterUsernamePasswordView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;

            ViewDefaultSize = this.Size;

            // Equal min and max sizes pin the view at its designer size of 431 by 227.
            MaxSize = this.Size;
            MinSize = this.Size;

            // No is what the dialog reports unless Login replaces it with Retry.
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.No);

            _informationSourceLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "BadLogin.InformationSource");
            _passLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "BadLogin.Password");
            _usernameLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "BadLogin.UserName");
            _savePass.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "BadLogin.SavePassword");

            Title = "Login";
            SubTitle = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "BadLogin.Text");

            FloatingFrameType = FloatingFrameType.TopLeft;

            _cancelButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
            _loginButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "LOGIN");

            // The login and cancel buttons are registered as the view's OK and Cancel buttons.
            OKButton = this._loginButton;
            CancelButton = this._cancelButton;
        }

        /// <summary>
        /// Only builds the controls; no environment, captions, size limits or default result are
        /// set here.
        /// </summary>
        public EnterUsernamePasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterUsernamePasswordView));
            this._cancelButton = new System.Windows.Forms.Button();
            this._loginButton = new System.Windows.Forms.Button();
            this._informationSourceLabel = new System.Windows.Forms.Label();
            this._savePass = new System.Windows.Forms.CheckBox();
            this._informationSourceNameLabel = new System.Windows.Forms.Label();
            this._usernameLabel = new System.Windows.Forms.Label();
            this._passLabel = new System.Windows.Forms.Label();
            this._passBox = new System.Windows.Forms.TextBox();
            this._userBox = new System.Windows.Forms.TextBox();
            this._pic = new System.Windows.Forms.PictureBox();
            this._useLoginInfo = new System.Windows.Forms.RadioButton();
            this._useWindows = new System.Windows.Forms.RadioButton();
            this._servernameLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pic)).BeginInit();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Location = new System.Drawing.Point(340, 197);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(78, 23);
            this._cancelButton.TabIndex = 4;
            this._cancelButton.Text = "button1";
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _loginButton
            // 
            this._loginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._loginButton.Location = new System.Drawing.Point(252, 197);
            this._loginButton.Name = "_loginButton";
            this._loginButton.Size = new System.Drawing.Size(78, 23);
            this._loginButton.TabIndex = 3;
            this._loginButton.Text = "button2";
            this._loginButton.Click += new System.EventHandler(this._loginButton_Click);
            // 
            // _informationSourceLabel
            // 
            this._informationSourceLabel.BackColor = System.Drawing.Color.Transparent;
            this._informationSourceLabel.Location = new System.Drawing.Point(84, 15);
            this._informationSourceLabel.Name = "_informationSourceLabel";
            this._informationSourceLabel.Size = new System.Drawing.Size(104, 20);
            this._informationSourceLabel.TabIndex = 4;
            this._informationSourceLabel.Text = "Information Source:";
            this._informationSourceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _savePass
            // 
            this._savePass.BackColor = System.Drawing.Color.Transparent;
            this._savePass.Location = new System.Drawing.Point(129, 166);
            this._savePass.Name = "_savePass";
            this._savePass.Size = new System.Drawing.Size(104, 24);
            this._savePass.TabIndex = 2;
            this._savePass.Text = "Save password";
            this._savePass.UseVisualStyleBackColor = false;
            // 
            // _informationSourceNameLabel
            // 
            this._informationSourceNameLabel.AutoEllipsis = true;
            this._informationSourceNameLabel.BackColor = System.Drawing.Color.Transparent;
            this._informationSourceNameLabel.Location = new System.Drawing.Point(189, 15);
            this._informationSourceNameLabel.Name = "_informationSourceNameLabel";
            this._informationSourceNameLabel.Size = new System.Drawing.Size(229, 20);
            this._informationSourceNameLabel.TabIndex = 6;
            this._informationSourceNameLabel.Text = "www";
            this._informationSourceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _usernameLabel
            // 
            this._usernameLabel.BackColor = System.Drawing.Color.Transparent;
            this._usernameLabel.Location = new System.Drawing.Point(128, 112);
            this._usernameLabel.Name = "_usernameLabel";
            this._usernameLabel.Size = new System.Drawing.Size(80, 20);
            this._usernameLabel.TabIndex = 7;
            this._usernameLabel.Text = "User name:";
            this._usernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _passLabel
            // 
            this._passLabel.BackColor = System.Drawing.Color.Transparent;
            this._passLabel.Location = new System.Drawing.Point(128, 136);
            this._passLabel.Name = "_passLabel";
            this._passLabel.Size = new System.Drawing.Size(80, 20);
            this._passLabel.TabIndex = 8;
            this._passLabel.Text = "Password:";
            this._passLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _passBox
            // 
            this._passBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._passBox.Location = new System.Drawing.Point(224, 136);
            this._passBox.MaxLength = 256;
            this._passBox.Name = "_passBox";
            this._passBox.PasswordChar = '*';
            this._passBox.Size = new System.Drawing.Size(198, 20);
            this._passBox.TabIndex = 1;
            // 
            // _userBox
            // 
            this._userBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._userBox.Location = new System.Drawing.Point(224, 112);
            this._userBox.Name = "_userBox";
            this._userBox.Size = new System.Drawing.Size(198, 20);
            this._userBox.TabIndex = 0;
            // 
            // _pic
            // 
            this._pic.BackColor = System.Drawing.Color.Transparent;
            this._pic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_pic.BackgroundImage")));
            this._pic.Location = new System.Drawing.Point(12, 8);
            this._pic.Name = "_pic";
            this._pic.Size = new System.Drawing.Size(64, 64);
            this._pic.TabIndex = 11;
            this._pic.TabStop = false;
            // 
            // _useLoginInfo
            // 
            this._useLoginInfo.AutoSize = true;
            this._useLoginInfo.BackColor = System.Drawing.Color.Transparent;
            this._useLoginInfo.Location = new System.Drawing.Point(91, 87);
            this._useLoginInfo.Name = "_useLoginInfo";
            this._useLoginInfo.Size = new System.Drawing.Size(227, 17);
            this._useLoginInfo.TabIndex = 13;
            this._useLoginInfo.TabStop = true;
            this._useLoginInfo.Text = "Use the following user name and password";
            this._useLoginInfo.UseVisualStyleBackColor = false;
            this._useLoginInfo.CheckedChanged += new System.EventHandler(this._useLoginInfo_CheckedChanged);
            // 
            // _useWindows
            // 
            this._useWindows.AutoSize = true;
            this._useWindows.BackColor = System.Drawing.Color.Transparent;
            this._useWindows.Location = new System.Drawing.Point(91, 66);
            this._useWindows.Name = "_useWindows";
            this._useWindows.Size = new System.Drawing.Size(158, 17);
            this._useWindows.TabIndex = 12;
            this._useWindows.TabStop = true;
            this._useWindows.Text = "Use windows authentication";
            this._useWindows.UseVisualStyleBackColor = false;
            this._useWindows.CheckedChanged += new System.EventHandler(this._useWindows_CheckedChanged);
            // 
            // _servernameLabel
            // 
            this._servernameLabel.AutoEllipsis = true;
            this._servernameLabel.BackColor = System.Drawing.Color.Transparent;
            this._servernameLabel.Location = new System.Drawing.Point(189, 36);
            this._servernameLabel.Name = "_servernameLabel";
            this._servernameLabel.Size = new System.Drawing.Size(229, 20);
            this._servernameLabel.TabIndex = 15;
            this._servernameLabel.Text = "www";
            this._servernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(84, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 20);
            this.label2.TabIndex = 14;
            this.label2.Text = "Server Name:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EnterUsernamePasswordView
            // 
            this.Controls.Add(this._servernameLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._useLoginInfo);
            this.Controls.Add(this._useWindows);
            this.Controls.Add(this._userBox);
            this.Controls.Add(this._passBox);
            this.Controls.Add(this._passLabel);
            this.Controls.Add(this._usernameLabel);
            this.Controls.Add(this._informationSourceNameLabel);
            this.Controls.Add(this._savePass);
            this.Controls.Add(this._informationSourceLabel);
            this.Controls.Add(this._loginButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._pic);
            this.Name = "EnterUsernamePasswordView";
            this.Size = new System.Drawing.Size(431, 227);
            ((System.ComponentModel.ISupportInitialize)(this._pic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Requires LoadView to have run first, since _loginData and _infoSource are null until
        /// then.
        /// </summary>
        private void Login()
        {
            // In credentials mode, Windows authentication is turned off and both text boxes are
            // written to the LoginData. Otherwise only the flag is set to true, and any stored
            // user name and password are left as they were.
            if (_useLoginInfo.Checked)
            {
                _loginData.UpdateUseWinAuthentication(_infoSource.UalConnection, false);
                _loginData.UpdateUsername(_infoSource.UalConnection, _userBox.Text);
                _loginData.UpdatePassword(_infoSource.UalConnection, _passBox.Text);
            }
            else
                _loginData.UpdateUseWinAuthentication(_infoSource.UalConnection, true);

            // The data is persisted only when the save box is ticked or Windows authentication is
            // on. For example, with credentials mode and the box unticked, the in-memory LoginData
            // still changes and Retry is still returned, but UpdateLoginData is not called.
            if (_savePass.Checked || _loginData.UseWindowsAuthentication)
            {
                _infoSource.Parent.LDT.UpdateLoginData(_loginData, true);
            }
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Retry);
            FindForm().Close();
        }

        /// <summary>
        /// Closing here keeps the No result set in the constructor.
        /// </summary>
        private void Cancel()
        {
            FindForm().Close();
        }

        /// <summary>
        /// Accepts exactly one argument, which must be an InformationSourceDocument, and copies its
        /// data into the controls.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            // check to make sure view loading is proper
            base.LoadView(args);

            if (args == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("args");

            if (args.Length != 1 )
                throw Prism.Runtime.Base.Exceptions.Exceptions.ArgumentException("args", "Expecting Data source name");

            if (!(args[0] is InformationSourceDocument) )
                throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate(args[0].GetType(), typeof(InformationSourceDocument));

            // set args 
            _infoSource = args[0] as InformationSourceDocument;
            _loginData = _infoSource.LoginData;
            _informationSourceNameLabel.Text = _infoSource.Title;
            _servernameLabel.Text = _infoSource.Server;
            _userBox.Text = _loginData.User;
            _passBox.Text = _loginData.Password;
            // Both radio buttons are set explicitly so that exactly one is checked, and their
            // CheckedChanged handlers then enable or disable the credential inputs to match.
            _useWindows.Checked = _loginData.UseWindowsAuthentication;
            _useLoginInfo.Checked = !_loginData.UseWindowsAuthentication;


            // When a user name is already filled in and credentials mode is active, focus goes to
            // the password box. This is deferred to HandleCreated because the Win32 SetFocus call
            // needs the box's window handle.
            if (_userBox.Text.Length > 0 && this._useLoginInfo.Checked)
                _passBox.HandleCreated += new EventHandler(_passBox_HandleCreated);

            return true;
        }

        private void _cancelButton_Click(object sender, System.EventArgs e)
        {
            this.Cancel();
        }

        private void _loginButton_Click(object sender, System.EventArgs e)
        {
            this.Login();
        }

        private void _passBox_HandleCreated(object sender, EventArgs e)
        {
            // only set focus on the box, if there is some text there.
            Prism.Runtime.Base.Win32.VWin32.SetFocus(this._passBox.Handle);
        }

        /// <summary>
        /// Acts only when this button becomes checked; the paired handler for _useLoginInfo
        /// re-enables the inputs, so together the two handlers toggle them.
        /// </summary>
        private void _useWindows_CheckedChanged(object sender, EventArgs e)
        {
            if (this._useWindows.Checked)
            {
                this._userBox.Enabled = false;
                this._passBox.Enabled = false;
                this._savePass.Enabled = false;
            }
        }

        /// <summary>
        /// Re-enables the user, password and save inputs when credentials mode is chosen.
        /// </summary>
        private void _useLoginInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (this._useLoginInfo.Checked)
            {
                this._userBox.Enabled = true;
                this._passBox.Enabled = true;
                this._savePass.Enabled = true;
            }
        }

    }
}

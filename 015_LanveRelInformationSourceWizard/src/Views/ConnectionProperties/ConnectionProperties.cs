using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.ConnectionProperties
{
    /// <summary>
    /// The connection page of ConnectionPropertiesView: connection name, user and password. The
    /// name may be neither empty nor one of the other connections' names (compared ignoring case,
    /// as document titles are); the matching warning is shown and the OK button given to Init is
    /// enabled only for a valid name.
    /// </summary>
    public class ConnectionProperties : UserControl
    {
        private readonly TextBox _name = new TextBox();
        private readonly TextBox _user = new TextBox();
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true };
        private readonly Label _nameExists = new Label { Text = "A connection with this name already exists.", AutoSize = true, Visible = false };
        private readonly Label _nameIsEmpty = new Label { Text = "Enter a connection name.", AutoSize = true, Visible = false };
        private List<string> _invalidNames = new List<string>();
        private bool _nameExistsVisible;
        private bool _nameIsEmptyVisible;

        public ConnectionProperties()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.Controls.Add(new Label { Text = "Connection name:", AutoSize = true }, 0, 0);
            layout.Controls.Add(_name, 1, 0);
            layout.Controls.Add(_nameExists, 1, 1);
            layout.Controls.Add(_nameIsEmpty, 1, 2);
            layout.Controls.Add(new Label { Text = "User name:", AutoSize = true }, 0, 3);
            layout.Controls.Add(_user, 1, 3);
            layout.Controls.Add(new Label { Text = "Password:", AutoSize = true }, 0, 4);
            layout.Controls.Add(_password, 1, 4);
            Controls.Add(layout);
            _name.TextChanged += (s, e) => ValidateName();
        }

        /// <summary>The view's OK button; enabled only while the name is valid.</summary>
        public Button OKbtn { get; set; }

        public string ConnectionName
        {
            get { return _name.Text; }
            set { _name.Text = value ?? string.Empty; }
        }

        public string UserName
        {
            get { return _user.Text; }
            set { _user.Text = value ?? string.Empty; }
        }

        public string Password
        {
            get { return _password.Text; }
            set { _password.Text = value ?? string.Empty; }
        }

        public bool UserNameEnabled
        {
            get { return _user.Enabled; }
            set { _user.Enabled = value; }
        }

        public bool PasswordEnabled
        {
            get { return _password.Enabled; }
            set { _password.Enabled = value; }
        }

        public bool NameExistsVisible
        {
            get { return _nameExistsVisible; }
            set { _nameExistsVisible = value; _nameExists.Visible = value; }
        }

        public bool NameIsEmptyVisible
        {
            get { return _nameIsEmptyVisible; }
            set { _nameIsEmptyVisible = value; _nameIsEmpty.Visible = value; }
        }

        /// <summary>Takes the names other connections use and the OK button, then checks the current name.</summary>
        public void Init(List<string> invalidConnectionNames, MasterWizardData.MODES mode, Button okButton, Prism.Runtime.AES.Host.Environment env)
        {
            _invalidNames = invalidConnectionNames ?? new List<string>();
            OKbtn = okButton;
            ValidateName();
        }

        private void ValidateName()
        {
            string name = (ConnectionName ?? string.Empty).Trim();
            NameIsEmptyVisible = name.Length == 0;
            NameExistsVisible = name.Length > 0 && _invalidNames.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (OKbtn != null)
                OKbtn.Enabled = !NameIsEmptyVisible && !NameExistsVisible;
        }
    }
}

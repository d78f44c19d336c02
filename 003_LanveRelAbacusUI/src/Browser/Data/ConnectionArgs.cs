#region Namespaces

using System;
using System.Collections.Generic;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents the connection's arguments for creation or edit
    /// in the server connection dialog
    /// </summary>
    public class ConnectionArgs
    {
        #region Variables

        /// <summary>
        /// Flag: Server descriptive name has changed
        /// </summary>
        private bool _serverDescriptiveNameHasChanged;

        /// <summary>
        /// Flag: Server has changed
        /// </summary>
        private bool _serverHasChanged;

        /// <summary>
        /// Flag: User has changed
        /// </summary>
        private bool _userHasChanged;

        /// <summary>
        /// Flag: Password has changed
        /// </summary>
        private bool _passwordHasChanged;

        /// <summary>
        /// Flag: The connection has been tested
        /// </summary>
        private bool _wasTested;

        /// <summary>
        /// Error message
        /// </summary>
        private string _errorMessage;

        private string _serverDescriptiveName = string.Empty;

        private string _server = string.Empty;

        private string _user = string.Empty;

        private string _password = string.Empty;

        /// <summary>
        /// Connection's result flag
        /// </summary>
        private ConnectivityResult _result = ConnectivityResult.Unchecked;

        #endregion

        #region C'tor

        /// <summary>
        /// Used for a new server: AvailableServer stays null, so DialogMode is New. Throws if env
        /// is null.
        /// </summary>
        public ConnectionArgs(AbacusEnvironment env)
        {
            Env = env;
            this.AvailableServers = env.Servers;
        }

        /// <summary>
        /// Construct a connection parameters instance
        /// </summary>
        /// <param name="availableServer">the editing available server</param>
        /// <param name="errorMessage">the error message</param>
        /// <param name="env">The current environment</param>
        public ConnectionArgs(AvailableServer availableServer, string errorMessage, AbacusEnvironment env = null)
        {
            this.AvailableServer = availableServer;
            // Values are stored trimmed without setting the changed flags, so an unedited dialog
            // reports no changes. The password is trimmed here too, while the Password setter
            // keeps spaces.
            _server = string.IsNullOrEmpty(availableServer.Name) ? string.Empty : availableServer.Name.Trim();
            // With no descriptive name the server name stands in.
            _serverDescriptiveName = string.IsNullOrEmpty(availableServer.DescriptiveName) ? _server : availableServer.DescriptiveName.Trim();
            _user = string.IsNullOrEmpty(availableServer.User) ? string.Empty : availableServer.User.Trim();
            _password = string.IsNullOrEmpty(availableServer.Password) ? string.Empty : availableServer.Password.Trim();
            _errorMessage = string.IsNullOrEmpty(errorMessage) ? string.Empty : errorMessage;
            Env = env;
        }
        #endregion

        #region Enumerations

        /// <summary>
        /// Edit mode
        /// </summary>
        public enum Mode
        {
            Edit,
            New
        }

        /// <summary>
        /// Connectivity result enumeration
        /// </summary>
        public enum ConnectivityResult
        {
            Fail,
            Success,
            Unchecked
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the server dialog mode
        /// </summary>
        public Mode DialogMode
        {
            // Mode follows only whether an AvailableServer is set, not which constructor was used.
            get { return (AvailableServer == null) ? Mode.New : Mode.Edit; }
        }

        /// <summary>
        /// Gets/Sets the server name
        /// </summary>
        public string Server
        {
            get { return _server; }
            set
            {
                string trimmed = (string.IsNullOrEmpty(value) ? string.Empty : value.Trim());
                // A change that only differs in case does not set the flag, yet the new casing is
                // still stored.
                if (!trimmed.Equals(_server, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The flag is never cleared once set, even if the value is changed back.
                    _serverHasChanged = true;
                }

                _server = trimmed;
            }
        }

        /// <summary>
        /// Gets/Sets the server descriptive name
        /// </summary>
        public string ServerDescriptiveName
        {
            get { return _serverDescriptiveName; }
            set
            {
                string trimmed = (string.IsNullOrEmpty(value) ? string.Empty : value.Trim());
                if (!trimmed.Equals(_serverDescriptiveName, StringComparison.InvariantCultureIgnoreCase))
                {
                    _serverDescriptiveNameHasChanged = true;
                }

                _serverDescriptiveName = trimmed;
            }
        }

        /// <summary>
        /// Gets/Sets the user
        /// </summary>
        public string User
        {
            get { return _user; }
            set
            {
                string trimmed = (string.IsNullOrEmpty(value) ? string.Empty : value.Trim());
                if (!trimmed.Equals(_user, StringComparison.InvariantCultureIgnoreCase))
                {
                    _userHasChanged = true;
                }
                
                _user = trimmed;
            }
        }

        /// <summary>
        /// Gets/Sets the password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // The password keeps surrounding spaces when stored, but the comparison uses the
                // trimmed value and ignores case, so " abc" against "ABC" sets no flag.
                string trimmed = (string.IsNullOrEmpty(value) ? string.Empty : value);
                if (!trimmed.Trim().Equals(_password, StringComparison.InvariantCultureIgnoreCase))
                {
                    _passwordHasChanged = true;
                }
                
                _password = trimmed;
            }
        }

        /// <summary>
        /// Gets the server descriptive name changed flag
        /// </summary>
        public bool ServerDescriptiveNameHasChanged
        {
            get { return _serverDescriptiveNameHasChanged; }
        }

        /// <summary>
        /// Gets the server changed flag
        /// </summary>
        public bool ServerHasChanged
        {
            get { return _serverHasChanged; }
        }

        /// <summary>
        /// Gets the user changed flag
        /// </summary>
        public bool UserHasChanged
        {
            get { return _userHasChanged; }
        }

        /// <summary>
        /// Gets the password changed flag
        /// </summary>
        public bool PasswordHasChanged
        {
            get { return _passwordHasChanged; }
        }

        /// <summary>
        /// Gets the connection tested flag
        /// </summary>
        public bool WasTested
        {
            get { return _wasTested; }
        }

        /// <summary>
        /// Gets/Sets the error message
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// Gets/Sets the connectivity result
        /// </summary>
        public ConnectivityResult Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    // WasTested is set on any change of result, including a change back to
                    // Unchecked; setting the same value leaves it unchanged.
                    _wasTested = true;
                }

                _result = value;
            }
        }

        /// <summary>
        /// Gets/Sets the environment
        /// </summary>
        public AbacusEnvironment Env { get; set; }

        /// <summary>
        /// Gets/Sets the current available server object
        /// </summary>
        public AvailableServer AvailableServer { get; set; }

        /// <summary>
        /// Gets/Sets the available servers collection
        /// </summary>
        public AvailableServers AvailableServers { get; set; }

        /// <summary>
        /// Gets the servers names that the user can't provide (e.g, duplications, etc...)
        /// </summary>
        public List<string> InvalidNames
        {
            // A new empty list each time, so IsValidName always returns true and IsInvalidName
            // always false.
            get { return new List<string>(); }
        }

        /// <summary>
        /// Gets the trimmed and in lower case servers names that the user can't provide (e.g, duplications, etc...)
        /// </summary>
        public List<string> InvalidNamesTrimmedAndLowered
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// Gets the servers descriptive names that the user can't provide (e.g, duplications, etc...)
        /// </summary>
        public List<string> InvalidDescriptiveNames
        {
            // In edit mode the siblings of the edited server are used, so its own descriptive name
            // does not count as taken. In new mode AvailableServers must have been set.
            get { return AvailableServer == null ? AvailableServers.ServerDescriptiveNames : AvailableServer.SiblingDescriptives; }
        }

        /// <summary>
        /// Gets the trimmed and in lower case servers descriptive names that the user can't provide (e.g, duplications, etc...)
        /// </summary>
        public List<string> InvalidDescriptiveNamesTrimmedAndLowered
        {
            get { return AvailableServer == null ? AvailableServers.ServerDescriptiveNamesTrimmedAndLowerCased : AvailableServer.SiblingDescriptivesTrimmedAndLowered; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Update the connection parameters
        /// </summary>
        /// <param name="server">server name</param>
        /// <param name="user">user name</param>
        /// <param name="password">password</param>
        public void Update(string server, string user, string password)
        {
            // Assigned through the setters, so the changed flags update the same as for single
            // edits.
            Server = server;
            User = user;
            Password = password;
        }

        /// <summary>
        /// Check if the provided name is valid, i.e the name doesn't use using
        /// </summary>
        /// <param name="name">the server name</param>
        /// <param name="ignoreTrimAndCase">ignore trim and case when comparing. e.g if true, "My_Name" equals " my_name "</param>
        /// <returns>true if the name is valid</returns>
        public bool IsValidName(string name, bool ignoreTrimAndCase)
        {
            if (ignoreTrimAndCase)
            {
                // Throws on a null name. The caller's name is trimmed and lowered, so the list
                // must hold names in that form.
                return !InvalidNamesTrimmedAndLowered.Contains(name.Trim().ToLower());
            }
            return !InvalidNames.Contains(name);
        }

        /// <summary>
        /// Check if the provided name is invalid, i.e the name is used
        /// </summary>
        /// <param name="name">the server name</param>
        /// <param name="ignoreTrimAndCase">ignore trim and case when comparing. e.g if true, "My_Name" equals " my_name "</param>
        /// <returns>true if the name is invalid</returns>
        public bool IsInvalidName(string name, bool ignoreTrimAndCase)
        {
            if (ignoreTrimAndCase)
            {
                return InvalidNamesTrimmedAndLowered.Contains(name.Trim().ToLower());
            }
            return InvalidNames.Contains(name);
        }

        /// <summary>
        /// Check if the provided name is valid, i.e the name doesn't use using
        /// </summary>
        /// <param name="descriptiveName">the server descriptive name</param>
        /// <param name="ignoreTrimAndCase">ignore trim and case when comparing. e.g if true, "My_Name" equals " my_name "</param>
        /// <returns>true if the name is valid</returns>
        public bool IsValidDescriptiveName(string descriptiveName, bool ignoreTrimAndCase)
        {
            if (ignoreTrimAndCase)
            {
                // Throws on a null descriptive name.
                return !InvalidDescriptiveNamesTrimmedAndLowered.Contains(descriptiveName.Trim().ToLower());
            }
            return !InvalidDescriptiveNames.Contains(descriptiveName);
        }

        /// <summary>
        /// Check if the provided name is invalid, i.e the name is used
        /// </summary>
        /// <param name="descriptiveName">the server descriptive name</param>
        /// <param name="ignoreTrimAndCase">ignore trim and case when comparing. e.g if true, "My_Name" equals " my_name "</param>
        /// <returns>true if the name is invalid</returns>
        public bool IsInvalidDescriptiveName(string descriptiveName, bool ignoreTrimAndCase)
        {
            if (ignoreTrimAndCase)
            {
                return InvalidDescriptiveNamesTrimmedAndLowered.Contains(descriptiveName.Trim().ToLower());
            }
            return InvalidDescriptiveNames.Contains(descriptiveName);
        }

        #endregion
    }
}

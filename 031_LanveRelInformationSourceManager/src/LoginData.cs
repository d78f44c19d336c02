/*
 * Holds one information source's login settings (an ID, an optional user name and password, a
 * Windows-authentication flag and an empty flag) and stores them as one ISM.LD XML element whose
 * password is Rijndael-encrypted and Base64-encoded with a process-wide key and IV. The internal
 * setters of User, Password and UseWindowsAuthentication find the information source with this ID
 * through the manager and push the change onto its UalConnection, so that source must be
 * registered. The constructors and Clone set fields directly and touch no connection.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.IO;

using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager
{
	public class LoginData
	{
        internal const string _UsernameNode = "Username";
		internal const string _PasswordNode = "Password";
        private const string _IdNode = "ID";
		internal const string _UseWindowsAuthenticationNode = "UseWindowsAuthentication";
		internal const string _IsEmptyNode = "IsEmpty";
		internal const string _RootNode = "ISM.LD";

        // IMPORTANT!! IF YOU CHANGE THESE VALUES USERS WITH ALREADY SET USERNAMES AND PASSWORDS FOR DATA SOURCES WILL BE IN PROBLEMS.
        private static byte[] _Key = null;
        private static byte[] _IV = null;
        
        /// <summary>
        /// Runs once per process and derives a 32-byte key and a 16-byte IV from a fixed passphrase
        /// and salt. The IV is taken from the same derivation right after the key, so the order and
        /// sizes of these two GetBytes calls decide both values.
        /// </summary>
        static LoginData()
        {
            string sSalt = "PASSWORD_PLACEHOLDER";
            byte[] bSalt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(sSalt, bSalt);
            _Key = pdb.GetBytes(32);
            _IV = pdb.GetBytes(16);
        }

        /// <summary>
        /// Set true only by CreateEmptyFor, by Clear and by an IsEmpty attribute of "1"; every
        /// Update method resets it to false.
        /// </summary>
        private bool _isempty = false;
        private string _user;
        private string _password;
        private string _id;
        private bool _useWindowsAuthentication;

        /// <summary>
        /// Empty user or password strings are stored as null, so an unset value has one form in the
        /// fields. The ID is required because it is the key in LoginDataTable and in the manager
        /// lookups.
        /// </summary>
        public LoginData(string id, string user, string pass, bool useWinLogin)
        {
            if (id == null)
            {
                throw Exceptions.NullReference("id");
            }

            this._id = id;
            this._user = user;
            this._password = pass;

            if (_user != null && _user.Equals(string.Empty)) { _user = null; }
            if (_password != null && _password.Equals(string.Empty)) { _password = null; }
            
            this._useWindowsAuthentication = useWinLogin;
        }

        private LoginData(string id)
        {
            if (id == null)
            {
                throw Exceptions.NullReference("id");
            }

            this._id = id;
        }

        /// <summary>
        /// Expects the reader on an ISM.LD element, reads every value from its attributes, then
        /// steps past the element, which Serialize always writes without content.
        /// </summary>
        internal LoginData(XmlTextReader reader)
        {
            if (reader == null)
            {
                throw Exceptions.NullReference("reader");
            }

            if (!reader.Name.Equals(LoginData._RootNode))
            {
                throw DeserializationException.Generate(reader.Name, LoginData._RootNode);
            }
            
            this._id = reader.GetAttribute(LoginData._IdNode);
            this._user = reader.GetAttribute(LoginData._UsernameNode);
            this._password = reader.GetAttribute(LoginData._PasswordNode);

            if (reader.MoveToAttribute(LoginData._IsEmptyNode))
            {
                this._isempty = reader.Value == "1";
            }
            else
            {
                this._isempty = false;
            }

            // Serialize writes a null user or password as an empty attribute, so mapping empty
            // back to null here restores what was saved; an empty password also skips decryption.
            if (_user.Equals(string.Empty)) { _user = null; }
            if (_password.Equals(string.Empty)) { _password = null; }
            if (_password != null) { _password = this.Decrypt(this.Password); }

            // Only "1" turns Windows authentication on; "0", other text or a missing attribute
            // leave it off.
            this._useWindowsAuthentication = reader.GetAttribute(LoginData._UseWindowsAuthenticationNode) == "1";

            // Moves off this element so the loop in LoginDataTable.Deserialize sees the next
            // ISM.LD or the table's closing tag.
            reader.Read();
        }

        /// <summary>
        /// Encodes the text as UTF-16, encrypts it with the shared key and IV and returns Base64;
        /// null or empty input gives null. With the default 16-byte block and padding, a
        /// 3-character password (6 bytes) becomes one 16-byte block, which is 24 Base64 characters.
        /// </summary>
        private string Encrypt(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }

            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(s);
            Rijndael alg = Rijndael.Create();
            alg.Key = LoginData._Key;
            alg.IV = LoginData._IV;

            MemoryStream ms = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cryptStream.Write(bytes, 0, bytes.Length);
            // Closing flushes the final padded block into ms; calling ToArray before this would
            // miss it.
            cryptStream.Close();

            byte[] result = ms.ToArray();

            return System.Convert.ToBase64String(result);
        }

        /// <summary>
        /// Reverses Encrypt: Base64 decode, decrypt with the same key and IV, then read as UTF-16.
        /// </summary>
        private string Decrypt(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }

            byte[] bytes = System.Convert.FromBase64String(s);
            Rijndael alg = Rijndael.Create();
            alg.Key = LoginData._Key;
            alg.IV = LoginData._IV;

            MemoryStream ms = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cryptStream.Write(bytes, 0, bytes.Length);
            cryptStream.Close();

            byte[] result = ms.ToArray();
            
            return System.Text.Encoding.Unicode.GetString(result);
        }

        /// <summary>
        /// Placeholder with no credentials and Windows authentication off, flagged empty.
        /// </summary>
        internal static LoginData CreateEmptyFor(string id)
        {
            return new LoginData(id, null, null, false) { _isempty = true };            
        }

        internal static LoginData GetDefaultFor(string id)
        {
            return new LoginData(id, null, null, true);
        }

        /// <summary>
        /// The connection is told only when a password is already held, because
        /// ChangeUsernameAndPassword always takes both values.
        /// </summary>
        internal void UpdateUsername(UalConnection connection, string userName)
        {
            this._user = userName;
            this._isempty = false;
            if (this._password != null) { connection.ChangeUsernameAndPassword(this._user, this._password); }
        }

        internal void UpdatePassword(UalConnection connection, string password)
        {
            this._password = password;
            this._isempty = false;
            if (this._user != null) { connection.ChangeUsernameAndPassword(this._user, this._password); }
        }

        /// <summary>
        /// Turning Windows authentication on removes the Password and User entries from
        /// ConnectionInfo. Turning it off changes nothing on the connection, and the stored user
        /// and password fields are kept in both cases.
        /// </summary>
        internal void UpdateUseWinAuthentication(UalConnection connection, bool state)
        {
            this._useWindowsAuthentication = state;
            this._isempty = false;
            if (state)
            {
                if (connection.ConnectionInfo.Contains(LoginData._PasswordNode)) { connection.ConnectionInfo.Remove(LoginData._PasswordNode); }
                if (connection.ConnectionInfo.Contains("User")) { connection.ConnectionInfo.Remove("User"); }
            }
        }

        /// <summary>
        /// Tests for both null and "", because Clear stores "" while the constructors store null.
        /// </summary>
        public bool IsEmptyUser
        {
            get
            {
                return string.IsNullOrEmpty(_user);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this._isempty;
            }
        }

        public bool UseWindowsAuthentication
        {
            // Each internal setter here fetches the information source with this ID from the
            // manager and passes its UalConnection to the matching Update method.
            internal set
            {
                this._isempty = false;
                this.UpdateUseWinAuthentication(InformationSourceManagerDocument.GetManager().GetInformationSource(this.ID).UalConnection, value);
            }
            get
            {
                return this._useWindowsAuthentication;
            }
        }

        /// <summary>
        /// Changing the ID does not re-key a LoginDataTable entry, which stays under the ID it was
        /// added with.
        /// </summary>
        public string ID
        {
            internal set
            {
                this._id = value;
            }
            get
            {
                return this._id;
            }
        }

        public string Password
        {
            internal set
            {
                this._isempty = false;
                this.UpdatePassword(InformationSourceManagerDocument.GetManager().GetInformationSource(this.ID).UalConnection, value);
            }
            get
            {
                return this._password;
            }
        }

        public string User
        {
            internal set
            {
                this._isempty = false;
                this.UpdateUsername(InformationSourceManagerDocument.GetManager().GetInformationSource(this.ID).UalConnection, value);
            }
            get
            {
                return this._user;
            }
        }

        public bool EmtpyUser
        {
            get
            {
                return string.IsNullOrEmpty(_user);
            }
        }

        public bool EmtpyPass
        {
            get
            {
                return string.IsNullOrEmpty(_password);
            }
        }

        /// <summary>
        /// True only when both are missing. For example, user "a" with no password gives false here
        /// and true for IsEmtpyUserOrPassword.
        /// </summary>
        public bool EmtpyUserCredentials
        {
            get
            {
                return this.EmtpyPass && this.EmtpyUser;
            }
        }

        public bool IsEmtpyUserOrPassword
        {
            get
            {
                return this.EmtpyPass || this.EmtpyUser;
            }
        }

        /// <summary>
        /// Writes a self-closing ISM.LD element with five attributes. The password is encrypted
        /// only here, so it is held as plain text in memory.
        /// </summary>
        internal void Serialize(XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw Exceptions.NullReference("writer");
            }

            writer.WriteStartElement(LoginData._RootNode);

            writer.WriteAttributeString(LoginData._IdNode, this.ID);
            writer.WriteAttributeString(LoginData._UsernameNode, this.User);
            writer.WriteAttributeString(LoginData._PasswordNode, this.Encrypt(this.Password));
            writer.WriteAttributeString(LoginData._UseWindowsAuthenticationNode, this._useWindowsAuthentication ? "1" : "0");
            writer.WriteAttributeString(LoginData._IsEmptyNode, this._isempty ? "1" : "0");
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Goes through the User and Password setters, so the source must be registered, and the
        /// connection always ends with an empty user name and password. The empty flag is set last
        /// because both setters reset it.
        /// </summary>
        public void Clear()
        {
            this.User = string.Empty;
            this.Password = string.Empty;
            this._isempty = true;
        }

        /// <summary>
        /// Copies the fields directly, so no connection is touched; the empty flag is not copied
        /// and starts false in the clone.
        /// </summary>
        public LoginData Clone()
        {
            return new LoginData(this.ID) { _user = this.User, _password = this.Password, _useWindowsAuthentication = this._useWindowsAuthentication };
        }
    }
}

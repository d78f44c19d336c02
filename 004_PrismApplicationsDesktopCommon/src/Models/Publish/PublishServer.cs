/*
 * Models a publish server entry (address, user name and password) as a bindable object that
 * round-trips through one XML element. Two small bindable types for web dashboards and web folders
 * sit alongside it. Each new server gets a fresh GUID as its ID. Loading from XML replaces that ID
 * with the stored one, while copying from another server keeps this instance's ID. Servers are
 * matched by address and user, trimmed and compared without regard to case.
 */
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Xml.Linq;
using Prism.Dravovex;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Prism.Runtime.Base.Tools;

namespace Prism.Applications.Desktop.Common.Models.Publish
{
    public class PublishServer : BindableObject
    {
        #region constants

        /// <summary>
        /// Element name that GetXml gives each server.
        /// </summary>
        public const String XML_NODE_MAIN = "PublishServer";
        private const String XML_ATTRIBUTE_ID = "ID";
        private const String XML_ATTRIBUTE_ADDRESS = "Address";
        private const String XML_ATTRIBUTE_USER = "User";
        private const String XML_ATTRIBUTE_PASSWORD = "Pass";
        private const String XML_ATTRIBUTE_RECENT = "IsRecent";

        #endregion

        #region members

        private String _id;
        private String _address;
        private String _user;
        private String _password;
        private Boolean _isRecent;
        #endregion

        #region constructor

        public PublishServer()
            : base(RuntimeInternal.ThreadContextType)
        {
            // Every constructor passes through here, so an ID exists until LoadXml replaces it.
            this.ID = Guid.NewGuid().ToString();
        }

        public PublishServer(String address, string user, string password)
            : this()
        {
            Address = address;
            User = user;
            Password = password;
        }

        /// <summary>
        /// The GUID set by this() is overwritten by the stored ID, or by an empty string when that
        /// attribute is missing.
        /// </summary>
        private PublishServer(XElement xml)
            : this()
        {
            LoadXml(xml);
        }

        #endregion

        #region public properties

        public String ID
        {
            get { return _id; }
            // The ID changes only at construction and in LoadXml; Load leaves it alone.
            private set { _id = value; }
        }

        public String Address
        {
            set { UpdateOnChangeAndRaise(ref _address, value, XML_ATTRIBUTE_ADDRESS); }
            get { return _address; }
        }

        public String User
        {
            set { UpdateOnChangeAndRaise(ref _user, value, XML_ATTRIBUTE_USER); }
            get { return _user; }
        }

        /// <summary>
        /// Computed on every read from the current User through Encripter.EncryptData; nothing is
        /// cached.
        /// </summary>
        public String UserEncrypted
        {
            get { return Encripter.EncryptData(User); }
        }

        public String Password
        {
            set { UpdateOnChangeAndRaise(ref _password, value, "Password"); }
            get { return _password; }
        }

        public String PasswordEncrypted
        {
            get { return Encripter.EncryptData(Password); }
        }

        /// <summary>
        /// Unlike the other properties, setting this raises no change notification.
        /// </summary>
        public Boolean IsRecent
        {
            set { _isRecent = value; }
            get { return _isRecent; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Null strings are written as empty attributes, so reading the element back gives empty
        /// strings rather than nulls. IsRecent is written as the boolean's text form.
        /// </summary>
        public XElement GetXml()
        {
            XElement root = new XElement(XML_NODE_MAIN);
            root.Add(new XAttribute(XML_ATTRIBUTE_ID, ID ?? String.Empty));
            root.Add(new XAttribute(XML_ATTRIBUTE_ADDRESS, Address ?? String.Empty));
            root.Add(new XAttribute(XML_ATTRIBUTE_USER, User ?? String.Empty));
            root.Add(new XAttribute(XML_ATTRIBUTE_PASSWORD, Password ?? String.Empty));
            root.Add(new XAttribute(XML_ATTRIBUTE_RECENT, IsRecent));

            return root;
        }

        public void LoadXml(XElement xml)
        {
            // A null element leaves the current values untouched, including the generated ID.
            if (xml == null)
            {
                return;
            }

            // Each missing attribute falls back to the given default, so an element without an ID
            // loads with an empty ID.
            ID = xml.GetAttString(XML_ATTRIBUTE_ID, String.Empty);
            Address = xml.GetAttString(XML_ATTRIBUTE_ADDRESS, String.Empty);
            User = xml.GetAttString(XML_ATTRIBUTE_USER, String.Empty);
            Password = xml.GetAttString(XML_ATTRIBUTE_PASSWORD, String.Empty);
            IsRecent = xml.GetAttBool(XML_ATTRIBUTE_RECENT, false);
        }

        /// <summary>
        /// Copies only the connection fields, so ID and IsRecent keep their values. A null source
        /// sets the three fields to empty strings rather than nulls.
        /// </summary>
        public void Load(PublishServer server)
        {
            if (server == null)
            {
                Address = String.Empty;
                User = String.Empty;
                Password = String.Empty;

                return;
            }

            Address = server.Address;
            User = server.User;
            Password = server.Password;
        }

        public Boolean EqualsByAddressAndUser(PublishServer target)
        {
            if (target == null)
            {
                return false;
            }

            // Null counts as empty, and surrounding spaces are trimmed before an ordinal
            // case-insensitive comparison. So " ServerA " with user "Admin" matches "servera" with
            // "admin".
            String targetAddress = target.Address == null ? String.Empty : target.Address.Trim();
            String targetUser = target.User == null ? String.Empty : target.User.Trim();

            String address = this.Address == null ? String.Empty : this.Address.Trim();
            String user = this.User == null ? String.Empty : this.User.Trim();

            return targetAddress.Equals(address, StringComparison.OrdinalIgnoreCase) && targetUser.Equals(user, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Applies the same rule to loose values. A server whose Address and User are empty matches
        /// (null, null), since nulls compare as empty.
        /// </summary>
        public Boolean EqualsByAddressAndUser(String address, String user)
        {
            String targetAddress = address == null ? String.Empty : address.Trim();
            String targetUser = user == null ? String.Empty : user.Trim();

            String thisAddress = this.Address == null ? String.Empty : this.Address.Trim();
            String thisUser = this.User == null ? String.Empty : this.User.Trim();

            return targetAddress.Equals(thisAddress, StringComparison.OrdinalIgnoreCase) && targetUser.Equals(thisUser, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region static methods

        public static PublishServer FromXml(XElement xml)
        {
            return new PublishServer(xml);
        }

        /// <summary>
        /// The copy gets a new ID and IsRecent false. A null source gives an empty server that has
        /// only an ID.
        /// </summary>
        public static PublishServer FromServer(PublishServer server)
        {
            if (server == null)
                return new PublishServer();

            return new PublishServer(server.Address, server.User, server.Password);
        }

        #endregion
    }

    /// <summary>
    /// Bindable title and private flag for a web dashboard. Each setter goes through
    /// UpdateOnChangeAndRaise with the property's name.
    /// </summary>
    public class WebDashboard : BindableObject
    {
        #region members
        private String _title;
        private Boolean _isPrivate;
        #endregion

        #region constructor

        public WebDashboard()
            : base(RuntimeInternal.ThreadContextType)
        {
        }

        public WebDashboard(String title)
            : this()
        {
            Title = title;
        }

        public WebDashboard(String title, Boolean isPrivate)
            : this(title)
        {
            IsPrivate = isPrivate;
        }

        #endregion

        #region public properties

        public String Title
        {
            get { return _title; }
            set { UpdateOnChangeAndRaise(ref _title, value, "Title"); }
        }

        public Boolean IsPrivate
        {
            get { return _isPrivate; }
            set { UpdateOnChangeAndRaise(ref _isPrivate, value, "IsPrivate"); }
        }
        #endregion
    }
    /// <summary>
    /// Bindable folder path. The path constructor calls the base constructor directly, which is the
    /// same call this() would make.
    /// </summary>
    public class WebFolder : BindableObject
    {
        #region members

        private String _path;
        private BindableCollection<String> _sheets;
        
        #endregion

        #region constructor

        public WebFolder()
            : base(RuntimeInternal.ThreadContextType)
        {
        }

        public WebFolder(String path)
            : base(RuntimeInternal.ThreadContextType)
        {
            this.Path = path;
        }
        #endregion

        #region public properties

        public String Path
        {
            set { UpdateOnChangeAndRaise(ref _path, value, "Path"); }
            get { return _path; }
        }

        #endregion
    }
}

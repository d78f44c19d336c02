/*
 * Holds one contact's email, display name, company, online flag, document right and user state,
 * and writes it to or reads it from a single XML element whose attributes use short codes. The
 * full constructor is the one that checks the email. The shorter overloads chain to it, and Clone
 * also goes through it, so a clone gets the same email check and the same company default.
 * Serialize and Deserialize use the same attribute constants, and the right is written as its
 * integer value.
 */
using Prism.Runtime.Base.Exceptions;
using System.Xml;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class Contact
    {
        /// <summary>
        /// Element and attribute names shared by Serialize and Deserialize; changing one changes
        /// both the written XML and the XML expected on reading.
        /// </summary>
        public const string _XmlRoot = "Contact";
        public const string _XmlName = "NM";
        public const string _XmlEmail = "EM";
        public const string _XmlCompany = "CY";
        public const string _XmlIsOnline = "ON";
        public const string _XmlUserRight = "UR";

        string _email, _displayName, _company;
        bool _isOnline;
        DocumentRight _userRight;
        UserState _userState;

        public Contact()
        {
        }

        public Contact(XmlTextReader reader)
        {
            Deserialize(reader);
        }

        /// <summary>
        /// A null or empty email is rejected by the verifier, and a null company is stored as an
        /// empty string; the display name is kept as given.
        /// </summary>
        public Contact(string email, string displayName, string company, bool isOnline, DocumentRight userRight, UserState userState)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(email, "email");
            if (company == null) company = string.Empty;
            _email = email;
            _displayName = displayName;
            _company = company;
            _isOnline = isOnline;
            _userRight = userRight;
            _userState = userState;
        }

        /// <summary>
        /// Defaults the online flag to true and the user state to Offline; the next two overloads
        /// also default the right to Viewer.
        /// </summary>
        public Contact(string email, string displayName,string company, DocumentRight userRight): this(email, displayName,company, true, userRight, UserState.Offline)
        {
        }

        public Contact(string email, string displayName, string company): this(email, displayName,company, true, DocumentRight.Viewer , UserState.Offline)
        {
        }

        public Contact(string email, string displayName, string company, bool online) : this(email, displayName, company , online, DocumentRight.Viewer, UserState.Offline)
        {
        }

        public string Email { get { return _email; } internal set { _email = value; } }
        public string DisplayName { get { return _displayName; } internal set { _displayName = value; } }
        public string Company { get { return _company; } internal set { _company = value; } }
        public bool IsOnline { get { return _isOnline; } }
        public DocumentRight UserRight { get { return _userRight; } set { _userRight = value; } }
        public UserState UserState { get { return _userState; } internal set { _userState = value; } }


        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            writer.WriteStartElement(_XmlRoot);
            writer.WriteAttributeString(_XmlEmail, _email);
            writer.WriteAttributeString(_XmlName, _displayName);
            writer.WriteAttributeString(_XmlCompany, _company);
            // bool.ToString gives "True" or "False", which bool.Parse in Deserialize accepts.
            writer.WriteAttributeString(_XmlIsOnline, _isOnline.ToString());
            // The right is stored as its integer value and cast back on reading; for example, a
            // right whose underlying value is 2 is written as "2".
            writer.WriteAttributeString(_XmlUserRight, ((int)_userRight).ToString());
            writer.WriteEndElement();
        }

        public void Deserialize(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, _XmlRoot);
            _email = reader.GetAttribute(_XmlEmail);
            _displayName = reader.GetAttribute(_XmlName);
            _company = reader.GetAttribute(_XmlCompany);
            // bool.Parse and int.Parse throw if the attribute is missing or not in the written
            // form.
            _isOnline = bool.Parse(reader.GetAttribute(_XmlIsOnline));
            _userRight = (DocumentRight)int.Parse(reader.GetAttribute(_XmlUserRight));
            // Moves the reader past the contact element so the caller continues from the next
            // node.
            reader.Read();
        }

        public Contact Clone()
        {
            Contact contact = new Contact(Email, DisplayName, Company, IsOnline , UserRight , this.UserState);
            return contact;
        }

    }
}

namespace Prism.PAS.Ldap
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Helpers;
    using Prism.PAS.Ldap.Mapping;

    /// <summary>
    /// Active Directory user. Contains all user stored attributes.
    /// </summary>
    public class LdapUser
    {
        /// <summary>
        /// Kept as a separate field so that the DistinguishedName setter can refresh ParsedCn on
        /// every assignment.
        /// </summary>
        private string _distinguishedName;

        /// <summary>
        /// Gets the parsed CN.
        /// </summary>
        /// <value>The parsed CN.</value>
        public string ParsedCn
        {
            get;

            // Only the DistinguishedName setter assigns this, so it always matches the last
            // distinguished name stored, and it is null until one is.
            private set;
        }


        /// <summary>
        /// Gets or sets the distinguished name.
        /// </summary>
        /// <value>The distinguished name.</value>
        [Directory]
        public string DistinguishedName
        {
            get
            {
                // Returns null until a value has been assigned.
                return _distinguishedName;
            }
            set
            {
                // ParsedCn is computed before the field is stored, so if DnParser.ParseCn throws,
                // both values keep their previous contents.
                this.ParsedCn = DnParser.ParseCn(value);
                _distinguishedName = value;
            }
        }


        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        [Directory("userPassword")]
        public string UserPassword { get; set; }


        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        [Directory("userPrincipalName")]
        public string Identifier { get; set; }


        /// <summary>
        /// Gets or sets the bad password count.
        /// </summary>
        /// <value>The bad password count.</value>
        [Directory("badpwdcount")]
        public int BadPasswordCount { get; set; }


        /// <summary>
        /// Gets or sets the reportees.
        /// </summary>
        /// <value>The direct reports.</value>
        [Directory("directreports")]
        public string[] Employees { get; set; }


        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [Directory]
        public string Title { get; set; }


        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        [Directory("mail")]
        public string Email { get; set; }


        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        [Directory]
        public string PostalCode { get; set; }


        /// <summary>
        /// Gets or sets the common name.
        /// </summary>
        /// <value>The common name.</value>
        [Directory("cn")]
        public string CommonName { get; set; }


        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        [Directory]
        public DateTime? WhenCreated { get; set; }


        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
        [Directory("givenname")]
        public string FirstName { get; set; }


        /// <summary>
        /// Gets or sets the object GUID.
        /// </summary>
        /// <value>The object GUID.</value>
        [Directory("objectguid")]
        public Guid Guid { get; set; }


        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        [Directory("l")]
        public string City { get; set; }


        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        [Directory("usnchanged")]
        public int Version { get; set; }


        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>The country.</value>
        [Directory("c")]
        public string Country { get; set; }


        /// <summary>
        /// Gets or sets the last changed.
        /// </summary>
        /// <value>The last changed.</value>
        [Directory("whenchanged")]
        public DateTime? LastChanged { get; set; }


        /// <summary>
        /// Gets or sets the SID.
        /// </summary>
        /// <value>The SID.</value>
        [Directory("objectsid")]
        public byte[] Sid { get; set; }


        /// <summary>
        /// Gets or sets the employee number.
        /// </summary>
        /// <value>The employee number.</value>
        [Directory("employeeid")]
        public long EmployeeId { get; set; }


        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>The phone number.</value>
        [Directory("telephonenumber")]
        public string PhoneNumber { get; set; }


        /// <summary>
        /// Gets or sets the street.
        /// </summary>
        /// <value>The street.</value>
        [Directory]
        public string Street { get; set; }


        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        [Directory]
        public string Comment { get; set; }


        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Directory]
        public string Name { get; set; }


        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
        [Directory("sn")]
        public string LastName { get; set; }
    }
}

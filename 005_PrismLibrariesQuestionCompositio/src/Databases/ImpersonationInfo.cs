/*
 * Holds the domain, user name and password used for impersonation, serialized as XML attributes.
 * Factory methods build it from separate parts or from one combined user name, and copy helpers
 * duplicate it.
 */
using System.Xml.Serialization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class ImpersonationInfo : XmlAble
    {
        public ImpersonationInfo()
        {
        }

        public ImpersonationInfo(string domain, string user, string password)
        {
            User = user;
            Password = password;
            Domain = domain;
        }

        /// <summary>
        /// Copies the three values; a null info throws NullReferenceException on member access.
        /// </summary>
        public ImpersonationInfo(ImpersonationInfo info)
            : this(info.Domain, info.User, info.Password)
        {
        }

        /// <summary>
        /// Only User is checked, so a domain or password without a user still counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(User); }
        }

        [XmlAttribute]
        public string User { get; set; }

        [XmlAttribute]
        public string Password { get; set; }

        [XmlAttribute]
        public string Domain { get; set; }

        /// <summary>
        /// ImpersonationTools splits the combined name into its user and domain parts.
        /// </summary>
        public static ImpersonationInfo Create(string longUserName, string password)
        {
            return Create(ImpersonationTools.SplitToUser(longUserName), ImpersonationTools.SplitToDomain(longUserName),
                          password);
        }

        /// <summary>
        /// Takes user before domain, the reverse of the constructor's order.
        /// </summary>
        public static ImpersonationInfo Create(string user, string domain, string password)
        {
            return new ImpersonationInfo(domain, user, password);
        }

        /// <summary>
        /// Returns null for a null argument instead of throwing as the copy constructor does.
        /// </summary>
        public static ImpersonationInfo Clone(ImpersonationInfo info)
        {
            if (info == null)
            {
                return null;
            }

            return new ImpersonationInfo(info);
        }

        public ImpersonationInfo Clone()
        {
            return new ImpersonationInfo(this);
        }
    }
}

using System;
using Prism.PAS.Ldap.Exceptions;

namespace Prism.PAS.Ldap.Helpers
{
    public static class DnParser
    {
        /// <summary>
        /// The value of the first RDN of a distinguished name when it is a CN
        /// (CN=Jane Doe\, Jr,OU=Staff,DC=test gives "Jane Doe, Jr").
        /// </summary>
        public static string ParseCn(string distinguishedName)
        {
            if (distinguishedName == null)
                throw new ArgumentNullException("distinguishedName");

            if (!distinguishedName.StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
                throw new MappingException("Distinguished name does not start with CN: " + distinguishedName);

            var value = new System.Text.StringBuilder();
            for (int i = 3; i < distinguishedName.Length; i++)
            {
                var c = distinguishedName[i];
                if (c == '\\' && i + 1 < distinguishedName.Length)
                    c = distinguishedName[++i];
                else if (c == ',')
                    break;
                value.Append(c);
            }
            return value.ToString();
        }
    }
}

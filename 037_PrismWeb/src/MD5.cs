using System;
using System.Text;
using System.Security.Cryptography;
using Prism.PAS.Configuration;

namespace Prism.Web
{
    public static class MD5
    {
        /// <summary>
        /// Compares the password typed in by the user when logging in to the password
        /// stored in the database for the user.
        /// </summary>
        /// <param name="inputPassword">The password the user typed on login, unhashed</param>
        /// <param name="userPassword">The MD5 hash of the password stored in the database</param>
        /// <returns>Whether the password is equal or not</returns>
        public static bool Compare(string inputPassword, string userPassword)
        {
            string inputHash = Hash(inputPassword);
            var comparer = StringComparer.OrdinalIgnoreCase;
            return 0 == comparer.Compare(userPassword, inputHash);
        }

        /// <summary>
        /// Compares the password typed in by the user when logging in to the password
        /// stored in the database for the user + salt
        /// </summary>
        /// <param name="inputPassword">The password the user typed on login, unhashed</param>
        /// <param name="userPassword">The MD5 hash of the password stored in the database</param>
        /// <param name="salt">The salt string in GUID format</param>
        /// <returns>Whether the password is equal or not</returns>
        public static bool Compare(string inputPassword, string userPassword, string salt)
        {
            var comparer = StringComparer.OrdinalIgnoreCase;

            if (SecurityConfigHelper.Handler.SecurePasswordEnabled)
            {
                string inputHash = Hash(userPassword + salt);
                return 0 == comparer.Compare(inputPassword, inputHash);
            }
            else
            {
                return 0 == comparer.Compare(inputPassword, userPassword);
            }
        }

        /// <summary>
        /// Hashes the given value with the MD5 algorithm.
        /// </summary>
        /// <param name="value">String to hash</param>
        /// <returns>Hex string representing the hash of the input</returns>
        public static string Hash(string value)
        {

            byte[] hashedData = MD5Encryption(value);

            StringBuilder output = new StringBuilder();
            for (int loop = 0; loop < hashedData.Length; loop++)
            {
                output.Append(hashedData[loop].ToString("x2"));
            }

            return output.ToString();
        }

        static byte[] MD5Encryption(string toEncrypt)
        {
            using (var hasher = new MD5CryptoServiceProvider())
            {
                UTF8Encoding e = new UTF8Encoding();

                byte[] hashedData;
                hashedData = hasher.ComputeHash(e.GetBytes(toEncrypt));
                hasher.Clear();

                return hashedData;
            }
        }
    }
}

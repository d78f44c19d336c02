/*
 * Looks up user authentication records through queries compiled once in the static constructor and
 * run against the repository's current context. Because static fields of a generic class exist per
 * closed type, each TManager gets its own compiled set. FindByHashed Base64-decodes its argument
 * as UTF-8 before the same user-name lookup that Find performs.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data.Objects;
using System.Data.Objects.SqlClient;
using System.Security.Cryptography;

#endregion

namespace ValvaRo.Repository
{
    public class UserAuthenticationRepository<TManager> : CatalogBaseRepository<psm_users_authentication, TManager>
        where TManager : ObjectContextManager<PrismEntities>
    {
        #region Private Static Members
        /// <summary>
        /// Each delegate takes the context as its first argument, so one compiled query serves
        /// every instance and context.
        /// </summary>
        static readonly Func<PrismEntities, string, psm_users_authentication> FindByUserNameQuery;
        static readonly Func<PrismEntities, int, psm_users_authentication> FindByIDQuery;
        static readonly Func<PrismEntities, int, IQueryable<psm_users_authentication>> FindAllQuery;
        #endregion

        #region Constructor

        static UserAuthenticationRepository()
        {
            // Compilation happens once here; later calls reuse the translated command and change
            // only the parameter value.
            FindByUserNameQuery = CompiledQuery.Compile<PrismEntities, string, psm_users_authentication>(
                (db, userName) => db.psm_users_authentication.FirstOrDefault(u => u.user_name == userName));

            FindByIDQuery = CompiledQuery.Compile<PrismEntities, int, psm_users_authentication>(
                (db, userId) => db.psm_users_authentication.FirstOrDefault(u => u.id == userId));

            FindAllQuery = CompiledQuery.Compile<PrismEntities, int, IQueryable<psm_users_authentication>>(
                (db, userId) => db.psm_users_authentication.AsQueryable());
        }

        public UserAuthenticationRepository() : base()
        {

        }
        public UserAuthenticationRepository(PrismEntities oContext) 
            : base(oContext)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null when no row has exactly this user_name.
        /// </summary>
        public psm_users_authentication Find(string username)
        {
            return FindByUserNameQuery(ObjectContext, username);
        }

        /// <summary>
        /// The argument is Base64 text, for example "YWI=" becomes "ab"; invalid Base64 throws
        /// FormatException and null throws ArgumentNullException, both before any query runs.
        /// </summary>
        public psm_users_authentication FindByHashed(string username)
        {
            var base64EncodedBytes = Convert.FromBase64String(username);
            var base64DecodedValue = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);

            return FindByUserNameQuery(ObjectContext, base64DecodedValue);
        }
        
        public IList<psm_users_authentication> FindAll()
        {
            // Loads every row into a list at once instead of using a compiled query.
            return ObjectContext.psm_users_authentication.ToList();
        }

        #endregion
        #region Private implementation

        private static string GetMd5Hash(string input)
        {
            StringBuilder sBuilder = new StringBuilder();

            using (MD5 md5Hash = MD5.Create())
            {
                // Calculate MD5 hash from input
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                // Convert byte array to hex string
                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("x2"));
                }

                // Return the hexadecimal string.
                return sBuilder.ToString();
            }
        }

        #endregion
    }
}

/*
 * Looks up psm_users by id, user name or email, and resolves the signed-in user. Id and user-name
 * lookups use compiled queries held in static fields and reused across instances. User names are
 * stored on psm_users_authentication rows, which are followed back to their psm_users. GetCurrent
 * takes the principal from the HTTP context when running under ASP.NET, and from the current
 * thread otherwise.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Hosting;

#endregion

namespace ValvaRo.Repository
{
    public class UserRepository<TManager> : CatalogBaseRepository<psm_users, TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        #region Context

        /// <summary>
        /// Being static in a generic class, each closed UserRepository&lt;TManager&gt; type keeps
        /// one compiled delegate. It yields null when no authentication row has that exact user
        /// name.
        /// </summary>
        private static readonly Func<PrismEntities, String, psm_users> FindByUserNameQuery =
            CompiledQuery.Compile<PrismEntities, String, psm_users>(
                (db, userName) =>
                db.psm_users_authentication.Where(u => u.user_name == userName).Select(u => u.psm_users).FirstOrDefault());

        private static readonly Func<PrismEntities, Int32, psm_users> FindByIDQuery =
            CompiledQuery.Compile<PrismEntities, Int32, psm_users>(
                (db, userId) => db.psm_users.FirstOrDefault(u => u.id == userId));

        private static readonly Func<PrismEntities, Int32, IQueryable<psm_users>> FindAllQuery =
            CompiledQuery.Compile<PrismEntities, Int32, IQueryable<psm_users>>(
                (db, userId) => db.psm_users.AsQueryable());

        #endregion

        #region Constructors

        public UserRepository()
        {
        }

        public UserRepository(PrismEntities oContext)
            : base(oContext)
        {
        }

        #endregion

        public psm_users Find(Int32 userId)
        {
            return FindByIDQuery(this.ObjectContext, userId);
        }

        public psm_users Find(String username)
        {
            return FindByUserNameQuery(this.ObjectContext, username);
        }

        public Boolean UserExist(String username)
        {
            var users = ObjectContext.psm_users_authentication.Where(u => u.user_name == username);
            // Count runs a count query on the server and is true when at least one authentication
            // row has this user name.
            return users.Count() > 0 ? true : false;
        }

        public Boolean EmailExist(String email)
        {
            var users = ObjectContext.psm_users.Where(u => u.email == email);
            return users.Count() > 0 ? true : false;
        }

        public psm_users FindByEmail(String email)
        {
            // Email is not enforced as unique here; the first matching user is returned, or null
            // when none matches.
            var users = ObjectContext.psm_users.Where(u => u.email == email);
            return users.FirstOrDefault();
        }

        public IList<psm_users> FindExcludeCurrentAndAdmin(Int32 id)
        {
            return null;
        }

        public IList<psm_users> FindAll()
        {
            return ObjectContext.psm_users.ToList();
        }

        public IQueryable<psm_users> FindAllAsQueryable()
        {
            return ObjectContext.psm_users.AsQueryable();
        }

        public psm_users GetCurrent()
        {
            IPrincipal user = null;

            // IsHosted is true inside ASP.NET. There, HttpContext.Current can be null outside a
            // request, which leaves user null and makes the method return null.
            if (HostingEnvironment.IsHosted)
            {
                HttpContext context = HttpContext.Current;
                if (context != null) user = context.User;
            }
            else
                user = Thread.CurrentPrincipal;
         
            var userName = String.Empty;
            if (user != null && user.Identity != null)
                userName = user.Identity.Name;

            // An anonymous or unnamed identity has an empty name and returns null without querying
            // the database.
            if (!String.IsNullOrEmpty(userName))
            {
                return FindByUserNameQuery(this.ObjectContext, userName);
            }

            return null;
        }

        /// <summary>
        /// Only passes the user to the inherited Add.
        /// </summary>
        public override void Add(psm_users newUser)
        {
            base.Add(newUser);
        }
    }
}

/*
 * Creates users through the PAS user manager and looks up existing users by email, user name or
 * numeric id, passing each record found to ConvertUser. Lookups reject empty input with a 400
 * WebProtocolException before querying. AddUser raises the exception built from a non-success
 * create status, and resets the user cache count only after creation succeeds.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Newtonsoft.Json;
using Prism.PAS.Users;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using ValvaRo;
// (namespace Prism.Localization is declared nowhere and nothing from it is used) using Prism.Localization;
using ValvaRo.Repository;
// (namespace Prism.Internationalization is declared nowhere and nothing from it is used) using Prism.Internationalization;
// (namespace Prism.Exceptions is declared nowhere and nothing from it is used) using Prism.Exceptions;
// (namespace Prism.DebugUtil is declared nowhere and nothing from it is used) using Prism.DebugUtil;
// (namespace Prism.Common is declared nowhere and nothing from it is used) using Prism.Common;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    public partial class ORMUserController : IUserController
    {
        public IUserModel AddUser(IUserModel user)
        {
            // CreateUser fills this through ref; any value other than NoError leads to the throw
            // below, so the cache reset and conversion run only for a created user.
            PAS.Users.UserCreateStatus errors = UserCreateStatus.NoError;
            var ra = PAS.Users.UserRoleType.Basic;

            var providerType =  PAS.UserProviderType.Prism;
            // Only the exact lowercase value "ad" selects Active Directory; null, empty, "AD" or
            // anything else uses the Prism provider.
            if (!string.IsNullOrEmpty(user.lp) && user.lp == "ad")
            {
                providerType = PAS.UserProviderType.ActiveDirectory;
            }
            else
            {
                providerType = PAS.UserProviderType.Prism;
            }
            // The extra info is serialized to JSON and saved with the user, holding the encrypted
            // email as the activation digest plus the dashboard permission flags and the active
            // state.
            dynamic extInfo = new ExpandoObject();
            extInfo.AccountActivationDigest = Symmetric.EncryptData(user.email);
            extInfo.Rules = new
            {
                CanDeleteDashboards = user.CanDelete(),
                CanEditDashboards = user.CanEdit(),
                CanShareDashboards = user.CanShare(),
                IsActive = user.active
            };
            var jsonExtInfo = Newtonsoft.Json.JsonExtensions.ToJson(extInfo);

            // Every user created here gets the Basic role, whatever the model carries.
            var dbUser = PAS.Users.UserManager.Instance.CreateUser(user.username, user.password, user.email, user.firstname, user.lastname, "", jsonExtInfo, PAS.Users.UserManager.Instance.GetUserProvider(providerType), ra, ref errors);
            if (errors != PAS.Users.UserCreateStatus.NoError)
            {
                throw AddNewUserException.ResolveReasone(errors);
            }
            UserCache.ResetCount();
            return ConvertUser(dbUser);
        }        
        public IUserModel TryGetByEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "email"));
            }
            // The email match ignores case; when no row matches, FirstOrDefault yields null and
            // that null goes to ConvertUser.
            return ConvertUser(RepositoryBase<MaestroObjectContextManager>.UserRepository.ObjectContext.psm_users.FirstOrDefault(u => u.email.Equals(email, StringComparison.OrdinalIgnoreCase)));
        }        
        public IUserModel TryGetByName(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "username"));
            }
            // Only each user's first authentication record is checked, with case ignored, so a
            // name held in a later record is not found.
            return ConvertUser(RepositoryBase<MaestroObjectContextManager>.UserRepository.ObjectContext.psm_users
                .FirstOrDefault(u => username.Equals(u.psm_users_authentication.FirstOrDefault().user_name, StringComparison.OrdinalIgnoreCase)));
        }        
        public IUserModel TryGet(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "id"));
            }
            int userId = -1;
            // NumberStyles.Any accepts surrounding spaces and thousands separators, so " 1,000 "
            // parses as 1000, while "abc" fails and returns a 400.
            if (!Int32.TryParse(id, NumberStyles.Any, Culture.Invariant, out userId))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_UnexpectedArgumentValue, "id"));
            }
            return ConvertUser(RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(userId));
        }
    }
}

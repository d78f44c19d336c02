/*
 * Turns stored user rows into IUserModel objects, and wraps existing objects as user models.
 * ConvertUser builds the full model. It loads the user's authentication and provider relations
 * when they are not yet loaded, reads profile fields and permission rules from the JSON in the
 * user's comment column, and fills a user object plus a nested rules object. ConvertUserLight
 * fills only identity fields, and loads the provider only on request. Both return null for a null
 * row.
 */
using System;
using System.Data.EntityClient;
using System.Data.Objects.SqlClient;
using System.Dynamic;
using System.Linq;
// (namespace Prism.Security is declared nowhere and nothing from it is used) using Prism.Security;
using ValvaRo;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using System.Data.Objects;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    public partial class ORMUserController : IUserController
    {
        /// <summary>
        /// Maps a psm_users row to an IUserModel.
        /// </summary>
        private static Func<psm_users, IUserModel> ProjectToListUser;

        private static Func<psm_users, IUserModel> ProjectToListUserScalar;

        /// <summary>
        /// Converts a psm_users DbEntity into a IUserModel object.
        /// </summary>
        /// <param name="ormuser"></param>
        /// <returns></returns>
        internal static IUserModel ConvertUser(psm_users ormuser)
        {
            // Validate the input.
            if (ormuser == null)
            {
                return null;
            }

            // Load psm_users_authentication if not already loaded.
            if (!ormuser.psm_users_authentication.IsLoaded)
            {
                // OverwriteChanges refreshes the loaded authentication rows from the store and
                // replaces any unsaved local values.
                ormuser.psm_users_authentication.Load(MergeOption.OverwriteChanges);
            }

            // Get the string representation of the user id.
            string userid = ormuser.id.ToString(Culture.Invariant);

            // Parse the comment.
            obj comment = obj.FromJson(ormuser.comment);
            // Only the first authentication row is used, for the password, user name and login
            // provider.
            psm_users_authentication authentication = ormuser.psm_users_authentication.FirstOrDefault();

            // Get the rules.
            obj rules = comment["Rules"] as obj;

            // Load psm_users_provider if not already loaded.
            if (!authentication.psm_users_providerReference.IsLoaded)
            {
                authentication.psm_users_providerReference.Load(MergeOption.OverwriteChanges);
            }

            dobject result = newd.Activate().user();
            dobject.Set(result, "id", userid);
            dobject.Set(result, "email", ormuser.email);
            dobject.Set(result, "firstname", ormuser.first_name);
            dobject.Set(result, "lastname", ormuser.last_name);
            // Marks the user as current by comparing the invariant-culture id string with the
            // session user's id.
            dobject.Set(result, "current", userid == Http.Session.CurrentUser.UserID);
            // The cast to object lets ?? supply a default of another type when a key is missing.
            // For example, a comment without "IsActive" gives active = true, and one without
            // "loginattempts" gives 0.
            dobject.Set(result, "loginattempts", (object)comment["loginattempts"] ?? 0);
            dobject.Set(result, "jobtitle", (object)comment["JobTitle"] ?? string.Empty);
            dobject.Set(result, "gender", (object)comment["Gender"] ?? string.Empty);
            dobject.Set(result, "department", (object)comment["Department"] ?? string.Empty);
            dobject.Set(result, "accountactivationdigest", (object)comment["AccountActivationDigest"] ?? string.Empty);
            dobject.Set(result, "passwordrecoverydigest", (object)comment["PasswordRecoveryDigest"] ?? string.Empty);
            dobject.Set(result, "active", (object)comment["IsActive"] ?? true);
            dobject.Set(result, "password", authentication.password);
            dobject.Set(result, "username", authentication.user_name);
            // A provider named exactly "Default" maps to "default"; any other provider name maps
            // to "ad".
            dobject.Set(result, "lp", authentication.psm_users_provider.provider == "Default" ? "default" : "ad");

            dynamic permissions = newd.Activate().rules();

            // A user with no rules object, or with an empty comment, is treated as a built-in
            // administrator and gets every permission. The || short-circuits, so GetOrDefault is
            // never called on a null rules.
            bool builtinadmin = rules == null || comment.IsEmpty;
            // When builtinadmin is false, each flag comes from rules and falls back to the default
            // for bool, false, when absent.
            dobject.Set(permissions, "admin", builtinadmin || rules.GetOrDefault<bool>("IsAdministrator"));
            dobject.Set(permissions, "canEdit", builtinadmin || rules.GetOrDefault<bool>("CanEditDashboards"));
            dobject.Set(permissions, "canShare", builtinadmin || rules.GetOrDefault<bool>("CanShareDashboards"));
            dobject.Set(permissions, "canDelete", builtinadmin || rules.GetOrDefault<bool>("CanDeleteDashboards"));
            dobject.Set(permissions, "canPublish", builtinadmin || rules.GetOrDefault<bool>("CanPublishDashboards"));
            dobject.Set(result, "rules", permissions);

            // Return the object.
            return new ORMUserModel(result);
        }

        /// <summary>
        /// Converts a psm_users DbEntity into a IUserModel object, which only contains basic information without relationships.
        /// </summary>
        /// <param name="ormuser"></param>
        /// <returns></returns>
        internal static IUserModel ConvertUserLight(psm_users ormuser, bool isAdIncluded)
        {
            // Validate the input.
            if (ormuser == null)
            {
                return null;
            }

            // Load psm_users_authentication if not already loaded.
            if (!ormuser.psm_users_authentication.IsLoaded)
            {
                ormuser.psm_users_authentication.Load(MergeOption.OverwriteChanges);
            }

            dynamic result = newd.Activate().user();
            result.id = ormuser.id.ToString(Culture.Invariant);
            result.email = ormuser.email;
            result.firstname = ormuser.first_name;
            result.lastname = ormuser.last_name;
            // The user name comes from the first authentication row, the same row later used for
            // the provider.
            result.username = ormuser.psm_users_authentication.FirstOrDefault().user_name;

            // The provider reference is loaded only when the caller asks for the login provider,
            // so the light conversion skips that load otherwise.
            if (isAdIncluded)
            {
                psm_users_authentication authentication = ormuser.psm_users_authentication.FirstOrDefault();

                if (!authentication.psm_users_providerReference.IsLoaded)
                {
                    authentication.psm_users_providerReference.Load(MergeOption.OverwriteChanges);
                }

                result.lp = authentication.psm_users_provider.provider == "Default" ? "default" : "ad";
            }

            // Return the object.
            return new ORMUserModel(result);
        }

        public IUserModel Convert(obj o)
        {
            // Wraps the obj through newd.Activate and hands the result to the dobject overload.
            return Convert(newd.Activate(o));
        }

        public IUserModel Convert(dobject o)
        {
            return new ORMUserModel(o);
        }
    }
}

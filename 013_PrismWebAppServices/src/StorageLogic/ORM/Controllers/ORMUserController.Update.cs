// (namespace Prism.Localization is declared nowhere and nothing from it is used) using Prism.Localization;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using System.Web.Security;
using Prism.Web.AppServices.Http.Security;
using Maestro.Core;
using ValvaRo;
using ValvaRo.Repository;
using Newtonsoft.Json;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
// (namespace Prism.Web.AppServices.StorageLogic.Models.Modules is declared nowhere and nothing from it is used) using Prism.Web.AppServices.StorageLogic.Models.Modules;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    public partial class ORMUserController : IUserController
    {

        #region Methods

        /// <summary>
        /// Applies a partial edit to a stored user and saves it once, at the end. The stored JSON
        /// from the comment column is merged with the model's rules and ext members. Non-empty
        /// profile fields overwrite columns, and a supplied password is hashed or checked as below.
        /// </summary>
        public void Update(IUserModel u)
        {
            // The cast requires the concrete ORM model, and Int32.Parse throws a FormatException
            // for a non-numeric id.
            var ormUser = (ORMUserModel)u;
            var user = RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(Int32.Parse(ormUser.id));
            if (user == null)
            {
                throw UserNotFoundException.GenerateDefault();
            }

            // The cached entry is dropped before any change, so a failure later in this method
            // still leaves no stale copy in the cache.
            UserCache.Remove(u.id);

            dynamic xt = user.comment.JsonToDynamic();

            dynamic utmProfile = ormUser.DynamicModel;
            // Only the top-level members rules and ext edit xt here; other members such as email
            // or password are read by name further down.
            foreach (var module in utmProfile.GetMemberNames())
            {
                if (module == "rules")
                {
                    // A stored JSON without Rules gets a new Rules object before any right is
                    // written into it.
                    if (dobject.IsNullObject(xt.Rules))
                    {
                        xt.Rules = newd.Activate().Rules();
                    }

                    var rulesModule = utmProfile[module];
                    // Client rule names map to stored names, and names outside these five are
                    // ignored. For example, {canEdit: false} sets only CanEditDashboards and
                    // leaves the other rights as they were.
                    foreach (var property in rulesModule.GetMemberNames())
                    {
                        if (property == "canDelete")
                        {
                            xt.Rules["CanDeleteDashboards"] = rulesModule[property];
                        }
                        else if (property == "canEdit")
                        {
                            xt.Rules["CanEditDashboards"] = rulesModule[property];
                        }
                        else if (property == "canShare")
                        {
                            xt.Rules["CanShareDashboards"] = rulesModule[property];
                        }
                        else if (property == "canPublish")
                        {
                            xt.Rules["CanPublishDashboards"] = rulesModule[property];
                        }
                        else if (property == "admin")
                        {
                            xt.Rules["IsAdministrator"] = rulesModule[property];
                        }
                    }
                }
                else if (module == "ext")
                {
                    var extModule = utmProfile[module];
                    foreach (var extProperty in extModule.GetMemberNames())
                    {
                        // Known ext names are renamed to their stored spelling. Any other name is
                        // copied as it stands, so a key such as nickname is added to the JSON as
                        // nickname.
                        if (extProperty == "active")
                        {
                            xt["IsActive"] = extModule[extProperty];
                        }
                        else if (extProperty == "accountactivationdigest")
                        {
                            xt["AccountActivationDigest"] = extModule[extProperty];
                        }
                        else if (extProperty == "passwordrecoverydigest")
                        {
                            xt["PasswordRecoveryDigest"] = extModule[extProperty];
                        }
                        else if (extProperty == "jobtitle")
                        {
                            xt["JobTitle"] = extModule[extProperty];
                        }
                        else if (extProperty == "gender")
                        {
                            xt["Gender"] = extModule[extProperty];
                        }
                        else if (extProperty == "department")
                        {
                            xt["Department"] = extModule[extProperty];
                        }
                        else
                        {
                            xt[extProperty] = extModule[extProperty];
                        }
                    }
                }
            }

            // Copied only when the model has a value, so a missing key keeps the stored count.
            if (ormUser["loginattempts"] != null)
                dobject.Set(xt, "loginattempts", ormUser["loginattempts"]);

            string email = dobject.GetString(utmProfile, "email");
            string first_name = dobject.GetString(utmProfile, "firstname");
            string last_name = dobject.GetString(utmProfile, "lastname");
            string username = dobject.GetString(utmProfile, "username");
            string password = dobject.GetString(utmProfile, "password");
            string c_password = dobject.GetString(utmProfile, "c_password");
            string token = dobject.GetString(utmProfile, "token");
            var InManagementMode = (bool?)dobject.GetBool(utmProfile, "InManagementMode");

            // Empty or missing fields keep the stored value, so this path cannot clear a name or
            // e-mail.
            if (!email.IsNullOrEmpty()) user.email = email;
            if (!first_name.IsNullOrEmpty()) user.first_name = first_name;
            if (!last_name.IsNullOrEmpty()) user.last_name = last_name;

            // Only the first authentication record is edited, the same record TryGetByName matches
            // against.
            var authDetails = user.psm_users_authentication.FirstOrDefault();
            if (!username.IsNullOrEmpty()) authDetails.user_name = username;
            // When there is no IsMd5Password flag, a stored password exists and the id is not 4,
            // the stored value is decrypted. The new value is then the MD5 of the supplied
            // password, or of the decrypted old one when a token is given. With neither a stored
            // password nor a token, the supplied text is hashed.
            if (!password.IsNullOrEmpty())
            {
                //mitigate the double hashing problem; keep it compatible with old code
                if (dobject.IsNullObject(xt.IsMd5Password) && !String.IsNullOrEmpty(authDetails.password) && user.id != 4)
                {
                    string strPassword = Symmetric.DecryptData(authDetails.password);
                    password = MD5.Hash(token.IsNullOrEmpty() ? password : strPassword);
                }
                else if (authDetails.password.IsNullOrEmpty() && token.IsNullOrEmpty())
                {
                    password = MD5.Hash(password);
                }
                else if (!authDetails.password.IsNullOrEmpty() && !token.IsNullOrEmpty())
                {
                    // With a stored password and a token, c_password must equal the MD5 of the
                    // stored value followed by the token. The check is skipped only when
                    // InManagementMode is true and the session user is not the edited one. The
                    // supplied password is then stored as given.
                    string c_password_hash = MD5.Hash(authDetails.password + token);
                    if ((InManagementMode != true || (InManagementMode == true && Session.CurrentUser.UserID == ormUser.id)) && c_password_hash != c_password)
                    {
                        throw PasswordInvalidException.GenerateDefaultInvalidCurrent();
                    }
                }
                else
                {
                    // Any other case, such as an IsMd5Password flag of true with a stored password
                    // and no token, hashes the supplied text only when that flag is true.
                    bool? isMD5Pwd = dobject.GetBool((object)xt, "IsMd5Password");
                    if (isMD5Pwd.HasValue && isMD5Pwd.Value)
                        password = MD5.Hash(password);
                }

                // Every password change sets the MD5 flag and marks the account active, overriding
                // an IsActive value taken from ext above.
                xt["IsMd5Password"] = true;
                authDetails.password = password;
                xt["IsActive"] = true;
            }

            // The merged JSON replaces the comment column, and one save writes it together with
            // the column and authentication changes.
            user.comment = ((dobject)xt).ToJson();
            RepositoryBase<MaestroObjectContextManager>.UserRepository.SaveAllObjectChanges();
        }

        #endregion

    }
}

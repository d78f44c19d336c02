/*
 * Serves user validation, folder and dashboard listing, data-source timestamps, ping and version
 * over WCF. MaestroServiceV2 forwards each call to one static MaestroServiceModel shared by every
 * request, and the service runs as a single instance. Calls that take credentials first pass them
 * through ValidateAndThrow, then re-read the user from the repository to get the id that scopes
 * shared-object queries. Validation can update a stored user record before comparing passwords, so
 * even a read call may write to the user store.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Prism.Runtime.Base;
using LanveRel.IntelliAppServices;
using Prism.Service;
using Prism.Service.Management;
using Prism.Service.Management.Resources;
using ValvaRo;
using Prism.Web;
using static Prism.Web.AppServices.AppControllers;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic;
using System.ServiceModel;

namespace Maestro.Server.Services.Publishing
{
    /// <summary>
    /// Has no fields of its own, so the one shared instance carries no per-request state between
    /// calls.
    /// </summary>
    public class MaestroServiceModel
    {
        #region Model
        /// <summary>
        /// Looks the role up again in the role repository by the id of the role it is given and
        /// returns that record's name.
        /// </summary>
        string GetRoleName(psm_roles roles)
        {
            psm_roles Role = RepositoryBase<MaestroObjectContextManager>.RoleRepository.FindById(roles.id);
            return Role.name;
        }

        string GetRoleName(int roleID)
        {
            psm_roles Role = RepositoryBase<MaestroObjectContextManager>.RoleRepository.FindById(roleID);
            return Role.name;
        }

        /// <summary>
        /// Only Administrator and Publisher qualify, compared ignoring case, so "publisher" also
        /// passes.
        /// </summary>
        bool ValidateRoleCanUpload(string roleName)
        {
            return roleName.Equals("Administrator", StringComparison.OrdinalIgnoreCase) || roleName.Equals("Publisher", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Validates the credentials and hands the result to TrowErrors with the user name; callers
        /// reach their queries only when this returns normally.
        /// </summary>
        void ValidateAndThrow(string userName, string pass)
        {
            PrismUser User = Validate(userName, pass);
            User.TrowErrors(userName);
        }

        public PrismUser Validate(string user, string pass)
        {
            return ValidateUser(user, pass);
        }

        /// <summary>
        /// When the user exists and ismd5password is not true (a missing value counts as false),
        /// the stored password is decrypted and written back through User.Update, then the user is
        /// re-read so the check below sees the updated record.
        /// </summary>
        internal static PrismUser ValidateUser(string user, string pass)
        {
            IUserModel userModel = GetRepositoryUser(user);
            if (userModel != null && !dobject.ToBool(userModel["ismd5password"]).GetValueOrDefault())
            {
                // Any exception in this step, out-of-memory included, is caught and ignored, and
                // validation continues with the user model loaded before it.
                try
                {
                    string decrypted = Symmetric.DecryptData(userModel.password);

                    User.Update(User.Convert(new obj()
                                             .Set("password", decrypted)
                                             .Set("id", userModel.id)));

                    userModel = GetRepositoryUser(user);
                }
                catch (System.OutOfMemoryException)
                {
                }
                catch (Exception)
                {
                }
            }

            // An unknown user yields IsValid and CanUpload both false rather than an exception;
            // otherwise the given password is checked with MD5.Compare against the stored one.
            return new PrismUser
                   {
                       IsValid = userModel != null && MD5.Compare(pass, userModel.password),
                       CanUpload = userModel != null && userModel.CanEdit()
                   };
        }

        internal static IUserModel GetRepositoryUser(string user)
        {
            return User.TryGetByName(user);
        }

        public Folder[] GetFolders(string user, string pass)
        {
            ValidateAndThrow(user, pass);

            // Re-read after validation only to obtain the id that scopes the tag lookup.
            IUserModel repUser = GetRepositoryUser(user);

            // Each tag visible to the user becomes a Folder named by its title.
            return SharedObjects
                .GetTags(repUser.id)
                .Select(tag => new Folder(tag.title))
                .ToArray();
        }

        public Dashboard[] GetDashboards(string user, string pass, string folder)
        {
            ValidateAndThrow(user, pass);

            IUserModel repUser = GetRepositoryUser(user);

            var tags = SharedObjects.GetTags(repUser.id);

            // Folder names match ignoring case; if two tags share a title, the first one returned
            // wins.
            ISharedObjectModel pTag = tags.FirstOrDefault(f => f.title.Equals(folder, StringComparison.OrdinalIgnoreCase));
            if (pTag == null)
            {
                // An unknown folder sets HTTP 404 with a formatted description and returns null
                // instead of throwing.
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
                WebOperationContext.Current.OutgoingResponse.StatusDescription =
                    String.Format(EventStrings.Error_UnknownFolder, folder);
                return null;
            }


            // Only shared objects of type "dashboard" under the matched tag are returned, each as
            // a Dashboard named by its title.
            return SharedObjects.GetSharedObjectsByTagId(
                repUser.id,
                pTag.id,
                "dashboard",
                0, 0, null)
                    .Select(dsb => new Dashboard(dsb.title))
                    .ToArray();
        }

        /// <summary>
        /// Takes no credentials; returns -1 when the data source id is not found, otherwise its
        /// LastModified value.
        /// </summary>
        public long GetDatasourceLastUpdate(string dsdid)
        {
            DataSourceDocument dsd = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);

            if (dsd == null)
                return -1;

            return dsd.LastModified;
        }

        public bool Ping()
        {
            return true;
        }

        public string GetVersion()
        {
            return Prism.Runtime.Base.CommonConstants.Version;
        }

        public void Restart(string key)
        {
            throw new NotImplementedException("Restarting is not supported yet...");
        }
        #endregion
    }

    /// <summary>
    /// Single instance mode means one object serves all calls, and the static model below is
    /// likewise shared by every request.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class MaestroServiceV2 : IManagementServiceV2
    {
        static MaestroServiceModel model = new MaestroServiceModel();

        #region IManagementService Members

        public PrismUser Validate(string user, string pass)
        {
            return model.Validate(user, pass);
        }

        public Folder[] GetFolders(string user, string pass)
        {
            return model.GetFolders(user, pass);
        }

        public Dashboard[] GetDashboards(string user, string pass, string folder)
        {
            return model.GetDashboards(user, pass, folder);
        }

        public long GetDatasourceLastUpdate(string dsdid)
        {
            return model.GetDatasourceLastUpdate(dsdid);
        }

        public bool Ping()
        {
            return model.Ping();
        }

        public string GetVersion()
        {
            return model.GetVersion();
        }

        /// <summary>
        /// Throws here directly instead of forwarding to the model, with the same message.
        /// </summary>
        public void Restart(string key)
        {
            throw new NotImplementedException("Restarting is not supported yet...");
        } 
        #endregion
    }
}

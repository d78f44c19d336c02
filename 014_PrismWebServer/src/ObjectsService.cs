namespace Prism.Web.Server
{
    using System;
    // (namespace System.ComponentModel.Composition is declared nowhere and nothing from it is used) using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Collections.Generic;
    using System.Dynamic;
    using Newtonsoft.Json;

    using Prism.Web.AppServices;
    using Prism.Web.AppServices.Http;
    using Session = Prism.Web.AppServices.Http.Session;
    using Prism.Web.AppServices.Http.Security;
    // (namespace Prism.Web.AppServices.Security is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Security;
    using Prism.Web.AppServices.Mail;
    using Prism.Web.AppServices.StorageLogic;
    using Prism.Web.AppServices.StorageLogic.ORM.Controllers;
    using Prism.PAS;
    // (namespace Prism.PAS.Provider.Asip is declared nowhere and nothing from it is used) using Prism.PAS.Provider.Asip;
    // (namespace Prism.PAS.Provider.Ntlm is declared nowhere and nothing from it is used) using Prism.PAS.Provider.Ntlm;
    using Prism.PAS.Configuration;

    /// <summary>
    /// Application Service
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode=InstanceContextMode.Single,
        ConcurrencyMode=ConcurrencyMode.Multiple,
        UseSynchronizationContext=false)]
    [AspNetCompatibilityRequirements(
        RequirementsMode=AspNetCompatibilityRequirementsMode.Allowed)]
    public class ObjectsService : ServiceBase, IObjectsService
    {
        #region SetWidgetStyleAttribute
        /// <summary>
        /// Sets style attributes for input widget.
        /// </summary>
        /// <param name="stream">Widget's CCS.</param>
        /// <param name="dashboardid">Dashboard identifier.</param>
        /// <param name="widgetid">Widget identifier.</param>
        public void SetWidgetStyleAttribute(Stream stream, string dashboardid, string widgetid)
        {
        }
        #endregion

        #region dep_Get
        /// <summary>
        /// Fetches list of dashboard files collection in current project context.
        /// </summary>
        /// <param name="offset">The offset of collection.</param>
        /// <param name="count">Amount of dashboards to get. <c>0</c> for no limit.</param>
        /// <param name="type">The type of collection to fetch. <c>null</c> for all.</param>
        /// <param name="q">
        /// The query to get only some dashboards.
        /// Contents of the parameter depend on implementation.
        /// </param>
        /// <param name="sort">Sort conditions.</param>
        /// <returns>Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers</returns>
        public Stream dep_Get(int offset, int count, string type, string q, string sort)
        {
            return Get(offset, count, type, q, sort);
        }
        #endregion

        #region dep_GetDashboardsBySibling
        /// <summary>
        /// Fetches list of sibling dashboards to give dashboard. A sibling is a dashboard or folder,
        /// which are accessible to user, who has access to at least one dashboard in the same folder.
        /// </summary>
        /// <param name="dashboardid">An identifier of given dashboard.</param>
        /// <returns>A list of dashboards.</returns>
        public Stream dep_GetDashboardsBySibling(string dashboardid)
        {
            if (!Session.CurrentUser.CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }

            object response = null;
            if (!this.RunSafe(() => response = AppControllers.SharedObjects.dep_GetDashboardSiblings(dashboardid)))
            {
                return null;
            }

            return this.StreamOut(response);
        }
        #endregion

        #region GetFolders
        /// <summary>
        /// Fetches list of folders collection in current project context.
        /// </summary>
        /// <returns>Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers</returns>
        public Stream GetFolders()
        {
            object response = null;
            if (!this.RunSafe(
                () =>
                {
                    dynamic result = newd.Activate().response();
                    response = result;
                    result.user = Session.CurrentUser.GetTrimmed();
                    result.shares = newd.Array(AppControllers.SharedObjects.GetTags(Session.CurrentUser.UserID)
                                              .Select(o => o.AsSerializable()));
                }))
            {
                return null;
            }

            Stream stream = this.StreamOut(response);
            return stream;
        }
        #endregion

        #region DeleteFolder
        /// <summary>
        /// Delete folders from repository and database.
        /// </summary>
        /// <param name="id">A folder identifier.</param>
        public void DeleteFolder(string id)
        {
            this.RunSafe(
                () =>
                {
                    AppControllers.SharedObjects.DeleteFolder(Session.CurrentUser.UserID, id);
                });
        }
        #endregion

        #region GetFolder
        /// <summary>
        /// Fetches folder properties in current project context.
        /// </summary>
        /// <param name="id">A folder GUID-like identifier.</param>
        /// <returns>Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers</returns>
        public Stream GetFolder(string id)
        {
            ISharedObjectModel folder = null;
            if (!this.RunSafe(
                () =>
                {
                    folder = AppControllers.SharedObjects.GetTag(Session.CurrentUser.UserID, id);
                }))
            {
                return null;
            }

            return this.StreamOut(folder.AsSerializable());
        }
        #endregion

        #region CheckTagAccess
        /// <summary>
        /// Checks tag access rights.
        /// </summary>
        /// <param name="id">A folder GUID-like identifier.</param>
        public void CheckTagAccess(string id)
        {
            if (!AppControllers.SharedObjects.CheckTagAccess(Session.CurrentUser.UserID, id))
            {
                Return(HttpStatusCode.Unauthorized);
            }
        }
        #endregion

        #region GetDashboard
        /// <summary>
        /// Fetches dashboard properties in current project context.
        /// </summary>
        /// <param name="id">A dashboard GUID-like identifier.</param>
        /// <returns>Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers</returns>
        public Stream GetDashboard(string id)
        {
            IDashboardModel dashboard = null;
            if (!this.RunSafe(
                () =>
                {
                    dashboard = AppControllers.GetUserDashboardController()
                        .GetDashboard(Session.CurrentUser.UserID, id, true);
                }))
            {
                return null;
            }

            return this.StreamOut(dashboard.AsSerializable());
        }
        #endregion

        #region CheckDashboardAccess
        /// <summary>
        /// Checks dashboard access rights.
        /// </summary>
        /// <param name="id">A dashboard GUID-like identifier.</param>
        public void CheckDashboardAccess(string id)
        {
            if (!AppControllers.SharedObjects.CheckDashboardAccess(Session.CurrentUser.UserID, id))
            {
                Return(HttpStatusCode.Unauthorized);
            }
        }
        #endregion

        #region DeleteDashboard
        /// <summary>
        /// Delete dashboard from repository and database.
        /// </summary>
        /// <param name="id">A dashboard identifier.</param>
        public void DeleteDashboard(string id)
        {
            this.RunSafe(
                () =>
                {
                    AppControllers.SharedObjects.DeleteDashboard(Session.CurrentUser.UserID, id);
                });
        }
        #endregion

        #region GetByTag
        /// <summary>
        /// Gets the contents of the given folder in current project context.
        /// </summary>
        /// <param name="offset">
        /// Offset.
        /// </param>
        /// <param name="count">
        /// Count.
        /// </param>
        /// <param name="name">
        /// The name of the folder to get the content of.
        /// </param>
        /// <param name="id">
        /// The id of the folder to get the content of.
        /// </param>
        /// <param name="type">
        /// The type of objects to fetch. <c>null</c> for all.
        /// </param>
        /// <param name="sort">
        /// Sort conditions.
        /// </param>
        /// <returns>
        /// Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers
        /// </returns>
        public Stream GetByTag(int offset, int count, string name, string id, string type, string sort)
        {
            if (!Session.CurrentUser.CheckLoggedIn() &&
                !Session.CurrentUser.IsAnonymous)
            {
                this.Return(HttpStatusCode.Unauthorized);
                return null;
            }

            if (count == 0)
            {
                count = int.MaxValue;
            }

            object response = null;
            if (!this.RunSafe(
                () =>
                    {
                        dynamic result = newd.Activate().response();
                        response = result;
                        result.user = Session.CurrentUser.GetTrimmed();

                        if (!string.IsNullOrEmpty(id))
                        {
                            result.tag = AppControllers.SharedObjects.GetTag(
                                                Session.CurrentUser.UserID, id)
                                                .AsSerializable();

                            result.shares = newd.Array(AppControllers.SharedObjects
                                .GetSharedObjectsByTagId(Session.CurrentUser.UserID, id, type, offset, count, sort)
                                .Select(o => o.AsSerializable()));
                        }
                        else if (!string.IsNullOrEmpty(name))
                        {
                            throw new WebProtocolException(
                                HttpStatusCode.NotImplemented,
                                "name query is currently unsupported");
                        }
                        else if (string.IsNullOrEmpty(name))
                        {
                            throw new WebProtocolException(
                                HttpStatusCode.BadRequest,
                                "either id or name must be specified");
                        }
                    }))
            {
                return null;
            }

            return this.StreamOut(response);
        }
        #endregion

        #region Get
        /// <summary>
        /// Fetches list of objects collection in current project context.
        /// </summary>
        /// <param name="offset">The offset of collection.</param>
        /// <param name="count">Amount of values to get. <c>0</c> for no limit.</param>
        /// <param name="type">The type of objects to fetch. <c>null</c> for all.</param>
        /// <param name="q">
        /// The query to get only some dashboards.
        /// Contents of the parameter depend on implementation.
        /// </param>
        /// <param name="sort">Sort conditions.</param>
        /// <returns>Stream containing the response in the format that is
        /// specified by <c>Transfer</c> and/or <c>Accept</c> headers</returns>
        public Stream Get(int offset, int count, string type, string q, string sort)
        {
            if (!Session.CurrentUser.CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }

            if (count == 0)
            {
                count = int.MaxValue;
            }

            object response = null;
            if (!this.RunSafe(
                () =>
                {
                    dynamic result = newd.Activate().response();
                    response = result;
                    result.user = Session.CurrentUser.GetTrimmed();
                    result.shares = newd.Array(AppControllers.SharedObjects
                            .GetSharedObjects(Session.CurrentUser.UserID, offset, count, type, q, sort)
                            .Select(o => o.AsSerializable()));
                }))
            {
                return null;
            }

            Stream stream = this.StreamOut(response);
            return stream;
        }
        #endregion

        #region GetShares
        /// <summary>
        /// Gets shared object's collaborators list
        /// </summary>
        /// <param name="type">the container type (dashboard or folder)</param>
        /// <param name="id">the object id</param>
        /// <returns>List of collaborators.</returns>
        public Stream GetShares(string type, string id)
        {
            if (!Session.CurrentUser.CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }

            object response = null;
            if (!this.RunSafe(() =>
            {
                dynamic result = newd.Activate().response();
                response = result;

                if (AppControllers.SharedObjects.IsPublicTag(id))
                {
                    result.protection = "public";
                }
                else
                {
                    result.protection = "private";
                }

                result.users = newd.Array(AppControllers.SharedObjects.GetShares(id).Select(o => o.AsSerializable()));
            }))
            {
                return null;
            }

            return this.StreamOut(response);
        }
        #endregion

        #region SetShares
        /// <summary>
        /// Sets shared objects list.
        /// </summary>
        /// <param name="input">input stream containing Json object with list of shared emails and permission</param>
        public void SetShares(System.IO.Stream input)
        {
            if (!Session.CurrentUser.CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }

            var request = StreamIn(input);
            {
                string id = CheckArgumentString(request, "id");
                if (id == null)
                {
                    return;
                }

                string type = CheckArgumentString(request, "type");
                if (type == null)
                {
                    return;
                }

                string protection = CheckArgumentString(request, "protection");
                if (protection == null)
                {
                    return;
                }
                
                string url = CheckArgumentString(request, "url");
                if (url == null)
                {
                    return;
                }

                var shares = dobject.Get(request, "shares") as IList<object>;
                if (shares == null)
                {
                    Return(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ArgumentMissing, "shares"));
                    return;
                }
                
                if (!this.RunSafe(() =>
                {
                    //prepare users and mail!
                    var users = AppControllers.SharedObjects.SetShares(id, type, protection, url, shares);
                    var owner = Session.CurrentUser.Get();
                    var sfName = owner.firstname;
                    var slName = owner.lastname;

                    users.Where(su => !su.IsEmptyOrDummyEmail && su.IsActionTaken(ORMSharedObjectsController.SharedUser.ActionTypes.RuleCreated))
                        .ToList()
                        .ForEach((su) =>
                            {
                                var isNew = su.IsActionTaken(ORMSharedObjectsController.SharedUser.ActionTypes.UserCreated);
                                var sharedUrl = PrepareSharedUrl(su.PsmUser, UserProviderType.Default, url, isNew);
                                MailSharedUser(sharedUrl, su.PsmContainer.title, sfName, slName, su.Email, su.PsmUser.first_name, isNew);
                            });
                }))
                {
                    return;
                }

                Return(HttpStatusCode.OK);
            }
        }
        #endregion

        #region Remail
        /// <summary>
        /// Sends EMAIL notification about shared object to EXISTING users.
        /// </summary>
        /// <param name="input">input stream containing Json object with list of shared emails and permission</param>
        public void Remail(System.IO.Stream input)
        {
            if (!Session.CurrentUser.CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }

            var request = StreamIn(input);
            {
                string id = CheckArgumentString(request, "id");
                if (id == null)
                {
                    return;
                }

                string type = CheckArgumentString(request, "type");
                if (type == null)
                {
                    return;
                }

                string url = CheckArgumentString(request, "url");
                if (url == null)
                {
                    return;
                }

                if (!this.RunSafe(() =>
                {
                    var owner = Session.CurrentUser.Get();
                    var cid = owner.id;
                    var sfName = owner.firstname;
                    var slName = owner.lastname;

                    var about = ValvaRo.RepositoryBase<ValvaRo.MaestroObjectContextManager>.DashboardContainersRepository.FindByID(int.Parse(id));
                    string folderName = about.title;

                    AppControllers.SharedObjects.GetShares(id)
                        .Where(um => um.id != cid
                            && !ORMSharedObjectsController.SharedUser.IsEmptyOrDummyAdEmail(um.email))
                        .ToList()
                        .ForEach(um =>
                        {
                            var usr = ValvaRo.RepositoryBase<ValvaRo.MaestroObjectContextManager>.UserRepository.Find(int.Parse(um.id));
                            var sharedUrl = PrepareSharedUrl(usr, UserProviderType.Default, url, false);
                            MailSharedUser(sharedUrl, folderName, sfName, slName, um.email, um.firstname, false);
                        });

                }))
                {
                    return;
                }

                Return(HttpStatusCode.OK);
            }
        }
        #endregion

        #region MailSharedUser
        private bool MailSharedUser(string url, string folderName, string sfName, string slName, string email, string uName, bool isNew)
        {
            bool sent = false;

            string template = string.Empty;
            if (isNew)
            {
                template = ClientApplication.GetResource("share_with_new_user");
            }
            else
            {
                template = ClientApplication.GetResource("share_with_existing_user");
            }

            sfName = ToCapital(sfName);
            slName = ToCapital(slName);
            string from = (string.IsNullOrWhiteSpace(slName) || slName.Equals(sfName)) ? sfName : sfName + ' ' + slName;

            string htmlTemlate;
            string fromName;
            string fromEmail;
            string subject;
            
            EmailSender.Generate(template,
                new { url = ApplicationInfo.GetOuter(url), user = ToCapital(uName), owner = from, owneremail = email, message = string.Empty, share = folderName, expiration = SecurityConfigHelper.Handler.ActivationLinkExpiration }.Transform(),
                out subject, out htmlTemlate, out fromEmail, out fromName);

            EmailSender.Get().Send(fromName, fromEmail, email, subject, htmlTemlate, ref sent);

            return sent;
        }
        #endregion

        #region PrepareSharedUrl
        private string PrepareSharedUrl(ValvaRo.psm_users user, UserProviderType type, string rawUrl, bool isnew)
        {
            if (!string.IsNullOrEmpty(user.comment))
            {
                dynamic o = Newtonsoft.Json.JsonExtensions.JsonToDynamic(user.comment);
                foreach (var prop in o.GetMemberNames())
                {
                    if (prop == "IsActive")
                    {
                        bool isActive = o[prop];

                        if (isnew || !isActive)
                        {
                            var nowDay = DateTime.Today;
                            string encodedVerificationCode = Symmetric.EncryptData(nowDay.AddDays(SecurityConfigHelper.Handler.ActivationLinkExpiration).Ticks.ToString() + "|" + user.email).Replace('/', '*');

                            return ApplicationUrls.ShareWithInvitationLink(encodedVerificationCode, rawUrl);
                        }
                    }
                }
            }

            rawUrl += "&pv=" + ((int)type);
            return ApplicationUrls.ShareLink(rawUrl);
        }
        #endregion PrepareSharedUrl

        #region ToCapital
        private string ToCapital(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return name;
            }

            name = name.Trim();

            if (name.Length < 2 || !char.IsLetter(name, 0))
            {
                return name;
            }

            return name[0].ToString().ToUpper() + name.Substring(1);
        }
        #endregion
    }
}

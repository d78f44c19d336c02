/*
 * Implements the shared-objects controller on top of Entity Framework repositories. Folders
 * (psm_dsb_container rows) group dashboards (psm_dsb rows), and per-user rule rows
 * (psm_dsb_container_dsb_user_rule) decide who sees a folder; a share_token of "public" opens the
 * folder to everyone. Public entry points parse string ids, load entities through the static
 * RepositoryBase repositories, run the access checks IsPublicBody, IsSharedWith or CheckAccess,
 * and convert rows to models with ConvertFolder and ConvertDashboard. Many paths Refresh entities
 * with StoreWins before reading share_token or rules, so access decisions use database values
 * rather than state cached in the object context. SetShares drives the nested SharedUser class,
 * which resolves or creates each target user and rule and records what it created so the caller
 * knows which repositories to save.
 */
namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    using Newtonsoft.Json;
    using Prism.PAS;
    // (namespace Prism.PAS.DTO is declared nowhere and nothing from it is used) using Prism.PAS.DTO;
    using Prism.PAS.Users;
    using Prism.Runtime.Base;
    // (namespace Prism.Runtime.Base.DSB is declared nowhere and nothing from it is used) using Prism.Runtime.Base.DSB;
    // (namespace Prism.Runtime.Base.FileSystem is declared nowhere and nothing from it is used) using Prism.Runtime.Base.FileSystem;
    using ValvaRo;
    using ValvaRo.Repository;
    using Prism.Web.AppServices.Dashboarding;
    using Prism.Web.AppServices.Dashboarding.ServiceProxy;
    using Prism.Web.AppServices.Dashboarding.ServiceProxy.ServiceWidgetMetadata;
    using Prism.Web.AppServices.Http;
    using Session = Prism.Web.AppServices.Http.Session;
    using Prism.Web.AppServices.Http.Security;
    using Prism.Web.AppServices.StorageLogic.ORM.Models;
    // (namespace Prism.Web.AppServices.Utility is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Utility;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;

    public class ORMSharedObjectsController : ISharedObjectsController
    {
        /// <summary>
        /// Values stored in share_token. IsPublicBody counts a folder as public only on an exact,
        /// case-sensitive match with PROTECTION_LEVEL_PUBLIC, while SetShares compares the
        /// requested level case-insensitively.
        /// </summary>
        public const string PROTECTION_LEVEL_PUBLIC = "public";
        public const string PROTECTION_LEVEL_PRIVATE = "private";

        /// <summary>
        /// Reloads the folder from the store before reading share_token, discarding unsaved local
        /// changes to it, so a token changed by another request is seen.
        /// </summary>
        internal static bool IsPublicBody(psm_dsb_container ormfolder)
        {
            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, ormfolder);
            return ormfolder.share_token == PROTECTION_LEVEL_PUBLIC;
        }

        /// <summary>
        /// A folder is visible to a user if it is public or if one of its rule rows points at that
        /// user id. The rule collection is loaded only when not yet loaded, and each rule's user
        /// reference is loaded through GetPreparedRule before its id is compared. Callers that
        /// failed to parse a user id pass 0, which then matches only public folders or a rule for
        /// user 0.
        /// </summary>
        internal static bool IsSharedWith(psm_dsb_container ormfolder, int userid)
        {
            if (IsPublicBody(ormfolder)) return true;

            if (!ormfolder.psm_dsb_container_dsb_user_rule.IsLoaded)
                ormfolder.psm_dsb_container_dsb_user_rule.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            // Deferred query: Any() at the return stops at the first matching rule, so user
            // references of later rules are not loaded.
            var cr = from rr in ormfolder.psm_dsb_container_dsb_user_rule
                     where rr != null
                     let r = GetPreparedRule(rr)
                     where r.psm_users != null && r.psm_users.id == userid
                     select r;

            return cr.Any();

        }

        /// <summary>
        /// Delegates to the folder overload using the dashboard's container, so a dashboard is
        /// public exactly when its folder is.
        /// </summary>
        internal static bool IsPublicBody(psm_dsb dashboard)
        {
            return IsPublicBody(dashboard.psm_dsb_container);
        }

        /// <summary>
        /// Decides dashboard access in this order. An anonymous session without
        /// AllowAnonymousAccess is refused outright. An empty or non-numeric user id gets only
        /// public dashboards. A numeric id gets public dashboards or those linked to it through
        /// psm_user_dsb. Example: on a private folder, userid "abc" returns false, and userid "7"
        /// returns true only if a psm_user_dsb row for user 7 exists.
        /// </summary>
        internal static bool CheckAccess(string userid, psm_dsb dashboard)
        {
            if (Session.CurrentUser.IsAnonymous && !AppSecurity.AllowAnonymousAccess) return false;

            int usrid;
            if (string.IsNullOrEmpty(userid))
            {
                return IsPublicBody(dashboard);
            }
            else if(!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out usrid))
            {
                if (IsPublicBody(dashboard)) return true;
                return false;
            }

            // Refreshes the dashboard row itself; IsPublicBody then refreshes its folder
            // separately before share_token is read.
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dashboard);


            if (IsPublicBody(dashboard)) return true;

            // The null check on psm_users skips link rows whose user reference is not set.
            return dashboard.psm_user_dsb.FirstOrDefault(d => d.psm_users != null && d.psm_users.id == usrid) != null;
        }

        /// <summary>
        /// Builds a dashboard model from the row's title, its numeric id as an invariant string,
        /// psmx_id as did, and the folder's publish_user as owner. publish_user must have a value,
        /// since .Value on an empty nullable throws. isOwner is true only when the folder's
        /// publisher equals userid.
        /// </summary>
        internal static ORMDashboardModel ConvertDashboard(int userid, psm_dsb_container ormfolder, psm_dsb ormdashboard)
        {
            var model = newd.Activate().dashboard();

            model.title = ormdashboard.title;
            model.id = ormdashboard.id.ToString(Culture.Invariant);
            model.did = ormdashboard.psmx_id;
            model.isOwner = ormdashboard.psm_dsb_container.publish_user.Value == userid;
            model.owner = ormdashboard.psm_dsb_container.publish_user.Value.ToString(Culture.Invariant);

            return new ORMDashboardModel(model);
        }

        /// <summary>
        /// Applies the same ownership rule as ConvertDashboard to the folder itself, with type
        /// fixed to "folder".
        /// </summary>
        internal static ORMSharedObjectModel ConvertFolder(int userid, psm_dsb_container ormfolder)
        {
            var model = newd.Activate().folder();

            model.owner = ormfolder.publish_user.Value.ToString(Culture.Invariant);
            model.isOwner = ormfolder.publish_user.Value == userid;
            model.title = ormfolder.title;
            model.id = ormfolder.id.ToString(Culture.Invariant);
            model.type = "folder";

            return new ORMSharedObjectModel(model);
        }

        /// <summary>
        /// Starts from the model that ORMWidgetController.Convert builds from the widget XML and
        /// adds the folder id, the dashboard id and did, the owner and isOwner taken from the
        /// folder's publisher. The result carries where the widget lives and who owns it.
        /// </summary>
        internal static ORMSharedObjectModel ConvertWidget(int userid, psm_dsb_container ormfolder, IDashboardModel userdashboard, XElement dashboardxml, ServiceWidgetMetadata.Att wmetadta, XElement widgetxml)
        {
            var model = ORMWidgetController.Convert(widgetxml);

            model.DynamicModel.Set("folderid", ormfolder.id);
            model.DynamicModel.Set("dashboardid", userdashboard.id);
            model.DynamicModel.Set("dashboarddid", userdashboard.did);
            model.DynamicModel.Set("owner", ormfolder.publish_user.Value.ToString(Culture.Invariant));

            model.DynamicModel.Set("isOwner", ormfolder.publish_user.Value == userid);

            return model;
        }

        /// <summary>
        /// Iterator method: none of its body, including the rule insert below, runs until the
        /// caller enumerates the result. For a public folder without any rule rows, it first stores
        /// a read-only rule for the requesting user and saves it. It then loads the folder's
        /// dashboards if needed and yields one converted model per dashboard, in collection order.
        /// </summary>
        internal static IEnumerable<ORMSharedObjectModel> GetDashboards(int userid, psm_dsb_container ormfolder, int offset, int count, string sortby)
        {
            if (IsPublicBody(ormfolder) && ormfolder.psm_dsb_container_dsb_user_rule.FirstOrDefault() == null)
            {
                // The new rule puts the requesting user into the folder's rule list, so the
                // condition above holds only until the first enumeration that saves it.
                var pud = new psm_dsb_container_dsb_user_rule
                {
                    can_edit = false,
                    psm_dsb_container = ormfolder,
                    psm_users = RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(userid)
                };

                RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.Add(pud);
                RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.SaveAllObjectChanges();
            }

            if (!ormfolder.psm_dsb.IsLoaded)
                ormfolder.psm_dsb.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            foreach (var dboard in ormfolder.psm_dsb)
                yield return ConvertDashboard(userid, ormfolder, dboard);
        }

        #region ISharedObjectsController Members

        /// <summary>
        /// Throws NotSupportedException on every call; CheckTagAccess and GetWidgets do the same.
        /// </summary>
        public void DeleteWidget(string userid, string id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lists every folder FindByUserID returns for the user, public ones included, sorted by
        /// title, as folder models. A non-numeric user id is rejected with 401 here, whereas GetTag
        /// lets it through when anonymous access is allowed.
        /// </summary>
        public IEnumerable<ISharedObjectModel> GetTags(string userid)
        {
            int id;
            if (!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out id))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            var list = new List<ISharedObjectModel>();

            // ToArray materialises the ordered query once, before any folder is converted.
            var folders = (from c in RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByUserID(id, includePublics: true)
                           orderby c.title
                           select c).ToArray();

            ISharedObjectModel model;
            foreach (var ormfolder in folders)
            {
                model = ConvertFolder(id, ormfolder);
                list.Add(model);
            }

            return list;
        }

        /// <summary>
        /// Creates a private folder published by the caller, with a single editable rule for them.
        /// That rule lets the creator pass IsSharedWith and the rule check in DeleteFolder.
        /// </summary>
        public ISharedObjectModel CreateTag(string userid, string title, params string[] tags)
        {
            int id;
            if (!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out id))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);


            psm_dsb_container_dsb_user_rule rule = new psm_dsb_container_dsb_user_rule
            {
                can_edit = true,
                psm_users = RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(id)
            };

            psm_dsb_container pcnt = new psm_dsb_container();
            pcnt.title = title;
            pcnt.share_token = ORMSharedObjectsController.PROTECTION_LEVEL_PRIVATE;
            pcnt.psm_app = RepositoryBase<MaestroObjectContextManager>.AppRepository.GetCurrent();
            pcnt.publish_user = id;
            // publish_date uses local server time.
            pcnt.publish_date = DateTime.Now;
            pcnt.psm_dsb_container_dsb_user_rule.Add(rule);

            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.Add(pcnt);
            // The folder id is read into the returned model only after this save, once the store
            // has assigned it.
            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.SaveAllObjectChanges();

            // The returned model carries only id, title and type; owner and isOwner are not set
            // here, unlike in ConvertFolder.
            return new ORMSharedObjectModel(newd.Activate().folder(new
            {
                id = pcnt.id.ToString(Culture.Invariant),
                title = title,
                type = "folder"
            }));
        }

        /// <summary>
        /// Deletes a folder only when the user is in the user cache, the id parses, the folder
        /// exists and both permission checks pass. userid must also be a numeric string: int.Parse
        /// throws FormatException otherwise, after the cache lookup has already succeeded.
        /// </summary>
        public void DeleteFolder(string userid, string id)
        {
            IUserModel usermodel = Caching.UserCache.Get(userid);
            if (usermodel == null)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var folder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(lid);

            if (folder == null) throw new WebProtocolException(HttpStatusCode.NotFound);

            var usrid = int.Parse(userid, Culture.Invariant);

            // A user lacking CanDelete must be the folder's publisher. Independently, every
            // caller, including one with CanDelete, must hold a rule row on the folder; a user
            // with CanDelete but no rule row gets 401.
            if (!usermodel.CanDelete() && folder.publish_user.Value != usrid) throw new WebProtocolException(HttpStatusCode.Unauthorized);
            if (folder.psm_dsb_container_dsb_user_rule.FirstOrDefault(r => r.psm_users != null && r.psm_users.id == usrid) == null)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.Delete(lid);
            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.SaveAllObjectChanges();
        }

        /// <summary>
        /// Returns one folder if the caller may see it. When AllowAnonymousAccess is on, a
        /// non-numeric user id is let through with usrid left at 0, so only a public folder (or a
        /// rule for id 0) passes IsSharedWith. A missing folder gives 404 and a folder the caller
        /// may not see raises FolderAccessException.
        /// </summary>
        public ISharedObjectModel GetTag(string userid, string id)
        {
            int usrid;

            if (!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out usrid) && !AppSecurity.AllowAnonymousAccess)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var folder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(lid);

            if (folder == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "folder"));

            if (!IsSharedWith(folder, usrid)) throw FolderAccessException.GenerateDefault();

            return ConvertFolder(usrid, folder);
        }

        public bool CheckTagAccess(string userid, string id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A missing folder counts as not public rather than raising 404; only an unparsable id
        /// raises an error.
        /// </summary>
        public bool IsPublicTag(string id)
        {
            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var folder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(lid);
            return folder != null && IsPublicBody(folder);
        }

        /// <summary>
        /// Adds a dashboard row to the folder named by folder.id, which must be numeric because
        /// int.Parse throws otherwise. The returned model uses the caller's userid as owner rather
        /// than the folder's publisher, and takes its folder title from the incoming model.
        /// </summary>
        public IDashboardModel CreateDashboard(string userid, ISharedObjectModel folder, string did, string title, string psmx)
        {
            if (string.IsNullOrEmpty(userid)) throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "userid"));
            if (psmx == null) throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "psmx"));

            var ormfolder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(int.Parse(folder.id, Culture.Invariant));
            if (ormfolder == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "folder"));

            var ormdashboard = new psm_dsb();
            ormdashboard.psmx = psmx;
            ormdashboard.psm_dsb_container = ormfolder;
            ormdashboard.title = title;
            ormdashboard.psmx_id = did;

            ormfolder.psm_dsb.Add(ormdashboard);

            // ormdashboard.id is read only after this save, so the model gets the id assigned by
            // the store.
            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.SaveAllObjectChanges();

            return new ORMDashboardModel(newd.Activate().dashboard(new
            {
                title = title,
                owner = userid,
                id = ormdashboard.id.ToString(Culture.Invariant),
                folder = folder.title,
                psmx = psmx
            }));
        }

        /// <summary>
        /// Loads a dashboard and its folder fresh from the store, then builds the model through
        /// ORMDashboardHelper.BuildDashboardModel, including widgets when fetchWidgets is set. The
        /// public-folder check runs only when userid is empty, or when it names the current session
        /// user while that session is anonymous; in those cases a non-public folder yields 401.
        /// </summary>
        public IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets)
        {
            int id;

            if (!int.TryParse(dashboardid, NumberStyles.Any, Culture.Invariant, out id))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var ormdashboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(id);

            if (ormdashboard == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, ormdashboard);

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, ormdashboard.psm_dsb_container);

            if (string.IsNullOrEmpty(userid) || (Session.CurrentUser.UserID.Equals(userid) && Session.CurrentUser.IsAnonymous))
            {
                if (ormdashboard.psm_dsb_container.share_token != ORMSharedObjectsController.PROTECTION_LEVEL_PUBLIC)
                {
                    throw new WebProtocolException(HttpStatusCode.Unauthorized);
                }
            }

            return ORMDashboardHelper.BuildDashboardModel(ormdashboard, fetchWidgets);
        }

        /// <summary>
        /// Replaces a dashboard's psmx, then removes stored resources that no longer belong to any
        /// element in it, along with the work done by AppControllers.UserDashboard.DeleteAll for
        /// this id. The new psmx is saved before it is parsed, so malformed XML or a missing
        /// Pages/Sheet/Elements path throws after the new text is already stored.
        /// </summary>
        public IDashboardModel ResetDashboardPsmx(string userid, string folderid, string id, string psmx)
        {
            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dashboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(lid);

            if (dashboard == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dashboard);

            dashboard.psmx = psmx;
            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.SaveAndAcceptChanges();

            // Collects the did attribute of each element under Pages/Sheet/Elements into a lookup.
            // Only the first Pages and the first Sheet are read, and two elements sharing a did
            // make ToDictionary throw.
            var widgetids = XElement.Parse(psmx)
                                           .Element("Pages")
                                           .Element("Sheet")
                                           .Element("Elements")
                                           .Elements()
                                           .Select(lmntxml => lmntxml.GetAttString("did"))
                                           .ToDictionary(x => x, x => true);

            // Resources keyed "dashboardExtension" are kept even though no element has that did.
            widgetids["dashboardExtension"] = true;

            if (!dashboard.psm_dsb_resource.IsLoaded)
                dashboard.psm_dsb_resource.Load(System.Data.Objects.MergeOption.OverwriteChanges);


            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext
                .Refresh(System.Data.Objects.RefreshMode.StoreWins, dashboard);
            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext
                .Refresh(System.Data.Objects.RefreshMode.StoreWins, dashboard.psm_dsb_resource);

            // A resource survives if its widget_resource_id starts with "h|" or matches a did from
            // the new psmx. Example: with elements w1 and w2, the resources w1, h|x and
            // dashboardExtension stay, while w3 is deleted.
            var cleanup = (from r in dashboard.psm_dsb_resource
                           where !r.widget_resource_id.StartsWith("h|")
                           && !widgetids.ContainsKey(r.widget_resource_id)
                           select r).ToArray();

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.DeleteAll(cleanup);

            // Runs between marking the resources for deletion and the final save; the resource
            // deletions are not persisted until SaveAndAcceptChanges below.
            AppControllers.UserDashboard.DeleteAll(id);

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.SaveAndAcceptChanges();

            // userid must be numeric here; int.Parse throws otherwise, after both saves have
            // already completed.
            return ConvertDashboard(int.Parse(userid, Culture.Invariant), dashboard.psm_dsb_container, dashboard);
        }

        /// <summary>
        /// Stores a new psmx without touching resources or per-user copies, unlike
        /// ResetDashboardPsmx. The row is refreshed first so the change applies to the store's
        /// current values.
        /// </summary>
        public IDashboardModel SetDashboardPsmx(string userid, string folderid, string id, string psmx)
        {
            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dashboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(lid);

            if (dashboard == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, dashboard);

            dashboard.psmx = psmx;
            ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardRepository.ObjectContext.SaveAndAcceptChanges();

            return ConvertDashboard(int.Parse(userid, Culture.Invariant), dashboard.psm_dsb_container, dashboard);
        }

        /// <summary>
        /// Applies the same permission rules as DeleteFolder to the dashboard's folder: the caller
        /// needs CanDelete or must be the folder's publisher, and must also hold a rule row on that
        /// folder. Only the dashboard is deleted; the folder and its rules remain.
        /// </summary>
        public void DeleteDashboard(string userid, string id)
        {
            IUserModel usermodel = Caching.UserCache.Get(userid);
            if (usermodel == null)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dashboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(lid);

            if (dashboard == null) throw new WebProtocolException(HttpStatusCode.NotFound);

            var usrid = int.Parse(userid, Culture.Invariant);

            if (!usermodel.CanDelete() && dashboard.psm_dsb_container.publish_user.Value != usrid) throw new WebProtocolException(HttpStatusCode.Unauthorized);
            if (dashboard.psm_dsb_container.psm_dsb_container_dsb_user_rule.FirstOrDefault(r => r.psm_users.id == usrid) == null)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            RepositoryBase<MaestroObjectContextManager>.DashboardRepository.Delete(dashboard);
            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.SaveAllObjectChanges();
        }

        /// <summary>
        /// Like IsPublicTag: a missing dashboard returns false, and otherwise the folder's
        /// share_token decides.
        /// </summary>
        public bool IsPublicDashboard(string id)
        {
            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(lid);
            return dboard != null && IsPublicBody(dboard.psm_dsb_container);
        }

        /// <summary>
        /// Resolves the dashboard (400 on a bad id, 404 if absent) and leaves the decision to
        /// CheckAccess.
        /// </summary>
        public bool CheckDashboardAccess(string userid, string id)
        {
            int lid;
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var dashboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(lid);

            if (dashboard == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            return CheckAccess(userid, dashboard);
        }

        public IEnumerable<IWidgetModel> GetWidgets(string dashboardid)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a result for the current session user holding the trimmed user, the dashboard's
        /// folder as tag, and every dashboard in that folder as shares. The user comes from the
        /// session, not from a parameter: a non-numeric session id gives 401, and a folder not
        /// shared with that user raises DashboardAccessException.
        /// </summary>
        public object dep_GetDashboardSiblings(string id)
        {
            int id_dashboard, id_user;

            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out id_dashboard))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            if (!int.TryParse(Session.CurrentUser.UserID, NumberStyles.Any, Culture.Invariant, out id_user))
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            dynamic result = newd.Activate().result();

            var dboard = RepositoryBase<MaestroObjectContextManager>.DashboardRepository.FindByID(id_dashboard);
            if (dboard == null)
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

            // Loads the folder reference only if it is not yet loaded, so the folder is present
            // for the sharing check.
            if (!dboard.psm_dsb_containerReference.IsLoaded)
                dboard.psm_dsb_containerReference.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            var folder = dboard.psm_dsb_container;

            if (!IsSharedWith(folder, id_user)) throw DashboardAccessException.GenerateDefault();

            if (!folder.psm_dsb.IsLoaded)
                folder.psm_dsb.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            result.user = Session.CurrentUser.GetTrimmed();
            result.tag = ConvertFolder(id_user, folder).DynamicModel;
            // Ordering by id gives a stable sibling order, whatever order the collection was
            // loaded in.
            result.shares = newd.Array(from d in folder.psm_dsb.OrderBy(dsb => dsb.id)
                                       select (object)ConvertDashboard(id_user, folder, d).DynamicModel);

            return result;
        }

        /// <summary>
        /// Lists the dashboards of one folder after the same user id and visibility checks as
        /// GetTag. The result comes from GetDashboards, whose body runs only when the caller
        /// enumerates it.
        /// </summary>
        public IEnumerable<ISharedObjectModel> GetSharedObjectsByTagId(string userid, string tagid, string type, int offset, int count, string sortby)
        {
            int usrid;

            if (!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out usrid) && !AppSecurity.AllowAnonymousAccess)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            int lid;
            if (!int.TryParse(tagid, NumberStyles.Any, Culture.Invariant, out lid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var ormfolder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(lid);

            if (ormfolder == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "folder"));

            if (!IsSharedWith(ormfolder, usrid)) throw FolderAccessException.GenerateDefault();

            return GetDashboards(usrid, ormfolder, offset, count, sortby);
        }

        /// <summary>
        /// Lists folders, dashboards or widget containers visible to the user, chosen by
        /// typefilter: "folder", "dashboard", or a value starting with "widget". titlefilter is a
        /// case-insensitive substring match, and paging by offset and count works differently per
        /// branch, as noted below.
        /// </summary>
        public IEnumerable<ISharedObjectModel> GetSharedObjects(string userid, int offset, int count, string typefilter, string titlefilter, string sortby)
        {
            int usrid;

            if (!int.TryParse(userid, NumberStyles.Any, Culture.Invariant, out usrid) && !AppSecurity.AllowAnonymousAccess)
                throw new WebProtocolException(HttpStatusCode.Unauthorized);

            // sortby defaults to "title" and is used only in the folder branch.
            if (string.IsNullOrEmpty(sortby))
                sortby = "title";

            // FindByUserID with includePublics returns candidate folders; each branch still
            // filters them with IsSharedWith.
            IEnumerable<psm_dsb_container> folders = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByUserID(usrid, includePublics: true);

            var list = new List<ISharedObjectModel>();

            if (typefilter == "folder")
            {
                if (!string.IsNullOrEmpty(titlefilter)) folders = folders.Where(f => f.title.IndexOf(titlefilter, StringComparison.OrdinalIgnoreCase) > -1);

                // sortby is looked up via reflection as a public instance property name of
                // psm_dsb_container, case-sensitively. A name that matches no property leaves the
                // repository order as it is. Example: "title" sorts by the title column, "Title"
                // does not sort.
                System.Reflection.PropertyInfo sortingprop = typeof(psm_dsb_container).GetProperty(sortby, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (sortingprop != null) folders = folders.OrderBy(f => sortingprop.GetValue(f, null));

                // Paging is applied before the IsSharedWith test, so a page can hold fewer than
                // count folders. Here count 0 yields nothing, whereas the other branches treat 0
                // as no limit.
                foreach (var ormfolder in folders.Skip(offset).Take(count))
                {
                    if (IsSharedWith(ormfolder, usrid))
                        list.Add(ConvertFolder(usrid, ormfolder));
                }
            }
            else if (typefilter == "dashboard")
            {
                // skipped and taken run across all folders, so offset and count page over the
                // flattened list of matching dashboards. Example: offset 2 and count 3 skip the
                // first two matches, add the next three and break out of both loops; count 0 means
                // no upper limit.
                var skipped = 0;
                var taken = 0;

                foreach (var ormfolder in folders)
                {
                    if (IsSharedWith(ormfolder, usrid))
                    {
                        foreach (var ormdashboard in ormfolder.psm_dsb)
                        {
                            // Dashboards failing the title filter are dropped before they count
                            // towards offset.
                            if (!string.IsNullOrEmpty(titlefilter) && ormdashboard.title.IndexOf(titlefilter, StringComparison.OrdinalIgnoreCase) == -1) continue;

                            if (offset > 0 && skipped < offset)
                            {
                                skipped++;
                                continue;
                            }

                            list.Add(ConvertDashboard(usrid, ormfolder, ormdashboard));
                            taken++;

                            if (count > 0 && taken == count) break;
                        }
                        // Repeats the limit test so the folder loop stops once the inner loop has
                        // reached count.
                        if (count > 0 && taken == count) break;
                    }
                }


            }
            else if (typefilter.StartsWith("widget"))
            {
                // Uses the same flattened paging as the dashboard branch, over the widget
                // containers of each dashboard's per-user copy from
                // ORMUserDashboardController.GetUserDashboard.
                var skipped = 0;
                var taken = 0;

                foreach (var ormfolder in folders)
                {
                    if (IsSharedWith(ormfolder, usrid))
                    {
                        foreach (var ormdashboard in ormfolder.psm_dsb)
                        {
                            var ud = ORMUserDashboardController.GetUserDashboard(usrid, ormdashboard.id);

                            foreach (var ormcontainer in ud.psm_widget_container)
                            {
                                // The title filter matches the container title, which is returned
                                // as message. The model's title is the first widget instance's
                                // key, or "N/A" when the container has none.
                                if (!string.IsNullOrEmpty(titlefilter) && ormcontainer.title.IndexOf(titlefilter, StringComparison.OrdinalIgnoreCase) == -1) continue;

                                if (offset > 0 && skipped < offset)
                                {
                                    skipped++;
                                    continue;
                                }

                                var ormwidget = ormcontainer.psm_widget_instance.FirstOrDefault();
                                
                                list.Add(new ORMSharedObjectModel(newd.Activate().widget(new
                                {
                                    id = ormcontainer.id.ToString(Culture.Invariant),
                                    title = ormwidget != null ? ormwidget.key : "N/A",
                                    type = "widget",
                                    message = ormcontainer.title
                                })));
                                
                                taken++;

                                if (count > 0 && taken == count) break;

                            }
                            // These two checks unwind the dashboard and folder loops once count is
                            // reached.
                            if (count > 0 && taken == count) break;

                        }
                        if (count > 0 && taken == count) break;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Makes sure a rule's user reference is loaded so r.psm_users can be compared; null passes
        /// through unchanged. Queries here call it inside a let clause, so loading happens rule by
        /// rule as the query is enumerated.
        /// </summary>
        internal static psm_dsb_container_dsb_user_rule GetPreparedRule(psm_dsb_container_dsb_user_rule r)
        {
            if (r == null) return r;

            if (!r.psm_usersReference.IsLoaded)
                r.psm_usersReference.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            return r;
        }

        /// <summary>
        /// Returns the users holding rules on a folder as light user models. It then makes sure the
        /// current session user and the folder's publisher appear in the list, adding them if
        /// needed, and flags them with isCurrent and isOwner. One entry carries both flags when the
        /// current user is the publisher.
        /// </summary>
        public IEnumerable<IUserModel> GetShares(string id)
        {
            int tgid;

            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out tgid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var ormfolder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(tgid);
            if (ormfolder == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "folder"));

            // Refreshes the folder and its rules from the store, then reloads the collection with
            // OverwriteChanges so rules added or removed by other requests are reflected.
            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, ormfolder);

            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, ormfolder.psm_dsb_container_dsb_user_rule);
            
            ormfolder.psm_dsb_container_dsb_user_rule.Load(System.Data.Objects.MergeOption.OverwriteChanges);

            var usersql = from rr in ormfolder.psm_dsb_container_dsb_user_rule
                          where rr != null
                          let r = GetPreparedRule(rr)
                          where r.psm_users != null
                          select ORMUserController.ConvertUserLight(r.psm_users, false);

            var users = usersql.ToList();

            string cid = Session.CurrentUser.UserID;
            int oid = ormfolder.publish_user.Value;

            // Users are matched by string id: the session UserID is compared with each model's id,
            // and the publisher's int id is converted with ToString.
            var currentuser = users.Where(u => u.id == cid).FirstOrDefault();
            if (currentuser == null)
            {
                // If the current user holds no rule, their stored entity is converted and
                // appended, so the caller always appears in the list.
                currentuser = ORMUserController.ConvertUserLight(ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.GetCurrent(), false);
                users.Add(currentuser);
            }
            ((IModel)currentuser)["isCurrent"] = true;

            var owneruser = users.Where(u => u.id == oid.ToString()).FirstOrDefault();
            if (owneruser == null)
            {
                owneruser = ORMUserController.ConvertUserLight(ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(oid), false);
                users.Add(owneruser);
            }
            ((IModel)owneruser)["isOwner"] = true;

            return users;
        }

        /// <summary>
        /// For the public level, sets share_token to "public", saves and returns an empty sequence,
        /// leaving existing rules untouched. For any other level, makes the rule set match shares.
        /// It resolves each entry to a SharedUser, enforces the license user limit, and deletes the
        /// rules of users no longer listed, except the current user and the publisher. It then
        /// creates missing users and rules and sets the token to private.
        /// </summary>
        public IEnumerable<SharedUser> SetShares(string id, string type, string protectionLevel, string url, IEnumerable<object> shares)
        {
            int tgid = -1;
            if (!int.TryParse(id, out tgid))
                throw new WebProtocolException(HttpStatusCode.BadRequest);

            var folder = RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.FindByID(tgid);
            if (folder == null) throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound,"folder"));

            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, folder);

            if (ORMSharedObjectsController.PROTECTION_LEVEL_PUBLIC.Equals(protectionLevel, StringComparison.OrdinalIgnoreCase))
            {
                folder.share_token = ORMSharedObjectsController.PROTECTION_LEVEL_PUBLIC;
                RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.SaveAllObjectChanges();
            }
            else
            {
                if (!folder.psm_dsb_container_dsb_user_rule.IsLoaded)
                    folder.psm_dsb_container_dsb_user_rule.Load(System.Data.Objects.MergeOption.OverwriteChanges);

                // Each SharedUser.From call runs LoadSettings, which looks the user up by id or
                // email and finds any existing rule for that user on this folder.
                var users = shares.Select(su => SharedUser.From(su, folder)).ToList();

                //// LICENSE CHECK

                var maxuser = License.UserLimit;
                // The limit applies to all stored users plus the entries with no matching user.
                // Example: with a limit of 10, 8 stored users and 3 new addresses give 11 > 10, so
                // the call fails with 400 before anything is changed.
                var userscnt = RepositoryBase<MaestroObjectContextManager>.UserRepository.FindAll().Count;
                var newuserscnt = users.Count(su => su.IsNewUser);

                if (userscnt + newuserscnt > maxuser)
                    throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ExceedLicenseLimit, maxuser));

                //// LICENSE CHECK


                RepositoryBase<MaestroObjectContextManager>
                    .DashboardContainersRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, folder);

                RepositoryBase<MaestroObjectContextManager>
                    .DashboardContainersRepository.ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, folder.psm_dsb_container_dsb_user_rule);
                
                // The session UserID must be numeric. When publish_user is empty, oid is -2, so
                // the publisher exclusion then only skips rules whose user id is -2.
                int cid = int.Parse(Prism.Web.AppServices.Http.Session.CurrentUser.UserID);
                int oid = folder.publish_user.HasValue ? folder.publish_user.Value : -2;

                // A rule is deleted when its user is neither the current user nor the publisher
                // and no SharedUser holds that same rule object. The query is deferred, so Count()
                // and ToList() each evaluate it again.
                var delrule = from rr in folder.psm_dsb_container_dsb_user_rule
                              where rr != null
                              let r = GetPreparedRule(rr)
                              where r.psm_users != null
                              && r.psm_users.id != cid && r.psm_users.id != oid
                              && !users.Any(su => su.PsmRule == r)
                              select r;

                if (delrule.Count() > 0)
                {
                    RepositoryBase<MaestroObjectContextManager>
                        .DashboardContainersRuleRepository.DeleteAll(delrule.ToList());
                    RepositoryBase<MaestroObjectContextManager>
                        .DashboardContainersRuleRepository.SaveAllObjectChanges();
                }

                // SetShared creates missing users and adds missing rules to the rule repository
                // without saving; the flags checked below decide which saves follow.
                users.ForEach(u => u.SetShared());

                // Reaching this branch always leaves the folder private, saving only when the
                // token actually changes.
                if (folder.share_token != ORMSharedObjectsController.PROTECTION_LEVEL_PRIVATE)
                {
                    folder.share_token = ORMSharedObjectsController.PROTECTION_LEVEL_PRIVATE;
                    RepositoryBase<MaestroObjectContextManager>.DashboardContainersRepository.SaveAllObjectChanges();
                }

                // Saves are issued only for the repositories that SetShared touched, based on the
                // ActionTypes flags each SharedUser recorded.
                if (users.Any(u => u.IsActionTaken(SharedUser.ActionTypes.UserCreated)))
                {
                    RepositoryBase<MaestroObjectContextManager>.UserRepository.SaveAllObjectChanges();
                }

                if (users.Any(u => u.IsActionTaken(SharedUser.ActionTypes.RuleCreated)))
                {
                    RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.SaveAllObjectChanges();
                }

                return users;
            }

            return Enumerable.Empty<SharedUser>();
        }

        #endregion

        /// <summary>
        /// One requested share target for SetShares. It holds the incoming id, email and names, the
        /// resolved user entity, any existing rule on the folder, and TakenActions, a flag set of
        /// what SetShared created. The dynamic-object constructor resolves stored data through
        /// LoadSettings; SetShared then creates the user and rule that are still missing.
        /// </summary>
        public class SharedUser
        {
            /// <summary>
            /// Bit flags let one SharedUser record both a created user and a created rule; All is
            /// their union, 3.
            /// </summary>
            [Flags]
            public enum ActionTypes
            {
                None = 0,
                UserCreated = 1,
                RuleCreated = 2,
                All = UserCreated | RuleCreated
            }

            /// <summary>
            /// Marks an entry without a usable id; IsNewActiveDirectory treats ids below it as new
            /// Active Directory users.
            /// </summary>
            public const int INVALID_ID = -1;

            int _id;
            string _email;
            string _userName;
            string _firstName;
            string _lastName;
            ActionTypes _takenActions;
            ValvaRo.psm_users _psmUser;
            ValvaRo.psm_dsb_container_dsb_user_rule _psmRule;
            ValvaRo.psm_dsb_container _psmContainer;

            /// <summary>
            /// Used only by the entity-based From overload, which fills the properties itself and
            /// skips LoadSettings.
            /// </summary>
            SharedUser()
            { 

            }

            /// <summary>
            /// Reads id, email and names from the dynamic share object, falling back to INVALID_ID
            /// when no id is present. It then resolves the stored user and rule through
            /// LoadSettings.
            /// </summary>
            public SharedUser(object dUser, psm_dsb_container psmContainer)
            {
                Id = dobject.GetInt(dUser, "id") ?? INVALID_ID;
                Email = dobject.GetString(dUser, "email");
                LastName = dobject.GetString(dUser, "lastname");
                FirstName = dobject.GetString(dUser, "firstname");
                UserName = dobject.GetString(dUser, "username");
                PsmContainer = psmContainer;

                LoadSettings();
            }

            public ActionTypes TakenActions 
            { 
                get { return _takenActions; }
                set { _takenActions=value; }
            }

            public static SharedUser From(object dynO, ValvaRo.psm_dsb_container psmContainer)
            {
                return new SharedUser(dynO, psmContainer);
            }

            /// <summary>
            /// Builds a SharedUser from an existing user and rule without calling LoadSettings. The
            /// user name comes from the first authentication record, loaded if needed, and stays
            /// null when there is none; first and last names are not filled.
            /// </summary>
            public static SharedUser From(ValvaRo.psm_users psmUser, ValvaRo.psm_dsb_container psmContainer, ValvaRo.psm_dsb_container_dsb_user_rule psmRule)
            {
                var ru= new SharedUser()
                {
                    PsmUser=psmUser,
                    PsmContainer=psmContainer,
                    PsmRule=psmRule,
                    Id=psmUser.id,
                    Email=psmUser.email
                };

                if(!psmUser.psm_users_authentication.IsLoaded)
                    psmUser.psm_users_authentication.Load(System.Data.Objects.MergeOption.OverwriteChanges);

                var authD=psmUser.psm_users_authentication.FirstOrDefault();
                if(authD!=null) ru.UserName=authD.user_name;

                return ru;
            }

            public bool IsActionTaken(ActionTypes action)
            {
                return IsActionTaken(action, TakenActions);
            }

            /// <summary>
            /// The instance overload passes the flag being asked about first and the recorded flags
            /// second, so the test is whether every bit of the asked flag is recorded. Example:
            /// asking UserCreated (1) against All (3) gives (1 &amp; 3) == 1, true; against None it
            /// gives 0 == 1, false; asking None is always true.
            /// </summary>
            public static bool IsActionTaken(ActionTypes takenAction, ActionTypes expectedAction)
            {
                return (takenAction & expectedAction) == takenAction;
            }

            /// <summary>
            /// True while no stored user has been resolved or created; SetShares counts these
            /// entries against the license limit.
            /// </summary>
            public bool IsNewUser {
                get
                {
                    return PsmUser==null;
                }
            }

            /// <summary>
            /// A new user whose id is below -1, the form SetShared treats as coming from Active
            /// Directory.
            /// </summary>
            public bool IsNewActiveDirectory {
                get
                {
                    return PsmUser == null && Id< INVALID_ID;
                }
            }

            public static bool IsEmptyOrDummyAdEmail(string email)
            {
                return string.IsNullOrWhiteSpace(email) || email.EndsWith("@ad", StringComparison.OrdinalIgnoreCase);
            }

            public bool IsEmptyOrDummyEmail
            {
                get
                {
                    return IsEmptyOrDummyAdEmail(Email);
                }
            }

            /// <summary>
            /// True once LoadSettings has found an existing rule or AddShare has created one.
            /// </summary>
            public bool IsSharedUser
            {
                get
                {
                    return PsmRule != null;
                }
            }

            /// <summary>
            /// Compares the folder's publisher with Id; false when the folder or its publisher is
            /// missing.
            /// </summary>
            public bool IsFolderOwner
            {
                get
                {
                    return PsmContainer != null && PsmContainer.publish_user!=null
                        && PsmContainer.publish_user.Value==Id;
                }
            }

            /// <summary>
            /// Parses the session UserID on every read, so it must be numeric.
            /// </summary>
            public bool IsCurrentUser
            {
                get
                {
                    return Id == int.Parse(Session.CurrentUser.UserID);
                }
            }

            public bool IsInvalidId {
                get
                {
                    return Id == INVALID_ID;
                }
            }

            public int Id
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id=value;
                }
            }

            public string Email
            {
                get
                {
                    return _email;
                }
                set
                {
                    _email=value;
                }
            }

            public string UserName
            {
                get
                {
                    return _userName;
                }
                set
                {
                    _userName=value;
                }
            }

            public string FirstName
            {
                get
                {
                    return _firstName;
                }
                set
                {
                    _firstName=value;
                }
            }

            public string LastName
            {
                get
                {
                    return _lastName;
                }
                set
                {
                    _lastName=value;
                }
            }

            public psm_dsb_container PsmContainer
            {
                get
                {
                    return _psmContainer;
                }
                set
                {
                    _psmContainer=value;
                }
            }

            public psm_users PsmUser
            {
                get
                {
                    return _psmUser;
                }
                set
                {
                    _psmUser=value;
                }
            }

            public psm_dsb_container_dsb_user_rule PsmRule
            {
                get
                {
                    return _psmRule;
                }
                set
                {
                    _psmRule=value;
                }
            }

            /// <summary>
            /// Takes the part before the first '@' and splits it at the first '.' into first and
            /// last name; both stay empty for a blank address. Example: "ab.cd.ef@host" gives "ab"
            /// and "cd.ef", and "abc@host" gives "abc" and an empty last name.
            /// </summary>
            void SplitEmail(string email, out string fName, out string lName)
            {
                fName = lName = string.Empty;

                if (string.IsNullOrWhiteSpace(email)) return;

                var editedMail = email.Split('@')[0];

                var sp = editedMail.Split(new char[] { '.' }, 2);

                fName = sp[0];

                if (sp.Length > 1)
                    lName = sp[1];
            }

            /// <summary>
            /// Resolves the stored user by Id when it is not INVALID_ID, and by Email when there is
            /// no id or the id lookup finds nothing; ids below -1 are still tried by id first. An
            /// entry with id -1 or lower and no email returns with nothing resolved. On success, Id
            /// and Email are overwritten from the stored user, the folder's rules are reloaded, and
            /// PsmRule becomes that user's rule, or null if none exists.
            /// </summary>
            public void LoadSettings()
            {
                if (IsInvalidId || Id < INVALID_ID)
                {
                    if(string.IsNullOrEmpty(Email)) return;
                }


                if (Id != INVALID_ID)
                    PsmUser = ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(Id);

                if (PsmUser == null)
                    PsmUser = ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.FindByEmail(Email);

                if (PsmUser == null) return;

                Id = PsmUser.id;
                Email = PsmUser.email;

                // A null rule collection is logged under "ShareError" and leaves PsmRule unset.
                if (PsmContainer.psm_dsb_container_dsb_user_rule == null)
                {
                    Prism.Runtime.Base.Tools.Logger.Instance.Append("ShareError", "Null DSB RULE");
                    return;
                }

                // Reloads the rule collection with OverwriteChanges on every call, so each
                // SharedUser sees the stored rules.
                PsmContainer.psm_dsb_container_dsb_user_rule.Load(System.Data.Objects.MergeOption.OverwriteChanges);

                PsmRule = (from rr in PsmContainer.psm_dsb_container_dsb_user_rule
                           where rr != null
                           let r = ORMSharedObjectsController.GetPreparedRule(rr)
                           where r != null
                           && r.psm_users != null && r.psm_users.id == Id
                           select r).FirstOrDefault();
            }

            /// <summary>
            /// Creates a standard-provider user whose user name and email are both the requested
            /// address, with first and last name taken from SplitEmail rather than from FirstName
            /// and LastName. The account starts inactive, with an activation digest made by
            /// encrypting the address. It inherits edit and share rights from the current session
            /// user, while delete rights are withheld.
            /// </summary>
            void AddUser()
            {
                string mm = Email;
                string firstname = string.Empty;
                string lastname = string.Empty;

                SplitEmail(mm, out firstname, out lastname);

                var cUser = Session.CurrentUser.Get() as IUserModel;

                dynamic json = newd.Activate().atts();
                json.IsActive = false;
                json.AccountActivationDigest = Symmetric.EncryptData(mm);

                // setup rights from creator

                dynamic rights = newd.Activate().rules();
                rights.CanEditDashboards = cUser.CanEdit();
                rights.CanShareDashboards = cUser.CanShare();
                rights.CanDeleteDashboards = false; // we do not want others share like this

                json.Rules = rights;

                // setup rights from creator

                var status = default(UserCreateStatus);
                // The attribute JSON carries IsActive, AccountActivationDigest and the Rules
                // object built above, and the new user gets UserRoleType.User.
                var psmUser = UserManager.Instance.CreateUser(mm, string.Empty, mm, firstname, lastname, string.Empty, ((dobject)json).ToJson(),
                                 UserManager.Instance.GetUserProvider(UserProviderType.Standart), UserRoleType.User, ref status);

                // Recorded so that SetShares saves the user repository.
                TakenActions |= ActionTypes.UserCreated;

                this.PsmUser = psmUser;
            }


            /// <summary>
            /// Creates an active user with provider "ad" from the requested names, email and user
            /// name through AppControllers.User.AddUser, with edit and include rights but no share
            /// or password-change rights, then loads the stored entity. The returned id is used
            /// when it is numeric; otherwise the returned username is parsed as the id, and
            /// int.Parse throws if that is not numeric either.
            /// </summary>
            void AddActiveDirectoryUser()
            {
                var ad_user = new ORMUserModel(newd.Activate().user())
                {
                    firstname = FirstName,
                    lastname = LastName,
                    email = Email,
                    username = UserName,
                    active = true,
                    lp = "ad"
                };

                ad_user.rules = newd.Activate().rules(new
                {
                    changepw = false,
                    share = false,
                    edit = true,
                    include = true
                });

                var auser = AppControllers.User.AddUser(ad_user);

                int uid = int.MinValue;

                if (int.TryParse(auser.id, out uid))
                    this.PsmUser = ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(uid);
                else
                    this.PsmUser = ValvaRo.RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(int.Parse(auser.username));

                TakenActions |= ActionTypes.UserCreated;
            }

            /// <summary>
            /// Adds a view-only rule linking PsmUser to the folder to the rule repository without
            /// saving; SetShares saves it because RuleCreated is set. Does nothing if either entity
            /// is missing, for example when user creation produced no user.
            /// </summary>
            void AddShare()
            {
                if(PsmUser==null || PsmContainer==null) return;

                PsmRule = new psm_dsb_container_dsb_user_rule
                {
                    can_edit = false,
                    psm_dsb_container = PsmContainer,
                    psm_users = PsmUser
                };

                ValvaRo.RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.Add(PsmRule);

                TakenActions |= ActionTypes.RuleCreated;
            }

            /// <summary>
            /// Creates the user first when needed, so AddShare has a PsmUser to link. Active
            /// Directory entries (id below -1) take the AD path before the plain new-user path, and
            /// an entry that already has a rule gets no second one.
            /// </summary>
            public void SetShared()
            {
                // actual id of user is negative if user get from active directory
                if (IsNewActiveDirectory)
                    AddActiveDirectoryUser();
                else if(IsNewUser)
                    AddUser();

                if(!IsSharedUser)
                    AddShare();
            }
        }
    }
}

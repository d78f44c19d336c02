namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using MongoDB.Bson;
    using MongoDB.Bson.Serialization;
    using MongoDB.Driver;
    using MongoDB.Driver.Builders;
    using Newtonsoft.Json;
    // (namespace Prism.Extensions is declared nowhere and nothing from it is used) using Prism.Extensions;
    // (namespace Prism.Globalization is declared nowhere and nothing from it is used) using Prism.Globalization;
    // (namespace Prism.Indexing is declared nowhere and nothing from it is used) using Prism.Indexing;
    using Prism.PAS;
    // (namespace Prism.PAS.Linq is declared nowhere and nothing from it is used) using Prism.PAS.Linq;
    using Prism.Runtime;
    // (namespace Prism.Runtime.RenneTia is declared nowhere and nothing from it is used) using Prism.Runtime.RenneTia;
    using ValvaRo;
    // (namespace ValvaRo.Models is declared nowhere and nothing from it is used) using ValvaRo.Models;
    using ValvaRo.Repository;
    // (namespace Prism.StorageLogic.ORM.Controllers is declared nowhere and nothing from it is used) using Prism.StorageLogic.ORM.Controllers;
    using Prism.Web.AppServices;
    using Prism.Web.AppServices.Caching;
    using Prism.Web.AppServices.StorageLogic.ORM.Models;

    public partial class ORMUserController : IUserController
    {
        #region IUserController Members

        public IUserModel CreateDefaultAdminUser(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new WebProtocolException(
                    HttpStatusCode.BadRequest,
                    string.Format(CommonResources.Error_NullArgument, "username"));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new WebProtocolException(
                    HttpStatusCode.BadRequest,
                    string.Format(CommonResources.Error_NullArgument, "password"));
            }

            // The dynamic ExpandoObject binds user() and rules() at run time, so a missing member
            // only fails when this method runs.
            dynamic factory = new ExpandoObject();
            IUserModel user = new ORMUserModel(factory.user());
            user.username = username;
            user.password = password;
            user.rules = factory.rules(new { view = true, edit = true, create = true, delete = true });

            user.active = true;
            user.email = string.Format("{0}@{1}.com", username, "unknown");
            user.firstname = username;
            user.lastname = "unknown";

            AddUser(user);

            return user;
        }

        public int Count()
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.ObjectContext.psm_users.Count();
        }

        public IEnumerable<IUserModel> Search(string term, int offset, int count)
        {
            // Case-insensitive search.
            var isAll = string.IsNullOrEmpty(term);
            // AsEnumerable pulls every user row into memory, so the case-insensitive IndexOf
            // filter and the Skip/Take paging run in C# rather than in the query. Null names and
            // e-mails count as empty and only match an empty term, which is already handled by
            // isAll.
            IEnumerable<psm_users> users = RepositoryBase<MaestroObjectContextManager>.UserRepository.FindAll().AsEnumerable().Where(u =>
                                                  isAll ||
                                                  (u.first_name ?? string.Empty).IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 ||
                                                  (u.last_name ?? string.Empty).IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 ||
                                                  (u.email ?? string.Empty).IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1).Skip(offset).Take(count);
            // Paging is applied after filtering, so offset 10 with count 5 returns matches 11 to
            // 15, not rows 11 to 15 of the whole table.
            return users.Select(um => ConvertUserLight(um, true));
        }

        public IEnumerable<IUserModel> Get(string term, int offset, int count)
        {
            // A negative offset is treated as zero, and a count of zero or less returns every
            // match.
            if (offset < 0) offset = 0;

            IEnumerable<psm_users> users = RepositoryBase<MaestroObjectContextManager>.UserRepository.FindAll();

            if (!string.IsNullOrEmpty(term))
            {
                users = users.Where(u =>
                    u.email.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 ||
                    u.first_name != null && u.first_name.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1 ||
                    u.last_name != null && u.last_name.IndexOf(term, StringComparison.OrdinalIgnoreCase) > -1);
            }
            // Cannot use Skip until this: http://stackoverflow.com/questions/8082975/skip-is-still-generating-a-select-top-query-when-used-with-expression-trees
            if (offset > 0) users = users.Skip(offset);

            if (count > 0) users = users.Take(count);

            return users.Select(u => ConvertUser(u));
        }

        public void Delete(string id)
        {
            int uId;
            // Any numeric style in the invariant culture is accepted, and text that does not parse
            // as an int gives 400 rather than 404.
            if (!int.TryParse(id, NumberStyles.Any, Culture.Invariant, out uId)) throw new WebProtocolException(HttpStatusCode.BadRequest);

            var user = RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(uId);

            if (user == null)
            {
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "user"));
            }

            // Get latest and verify that user exists in the first place.
            RepositoryBase<MaestroObjectContextManager>.UserRepository.Refresh(user);

            // Refresh leaves the entity detached when its row is gone, which covers a user deleted
            // between Find and this point.
            if (user.EntityState == EntityState.Detached)
            {
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "user"));
            }

            // The cached count and the cached entry for this id are dropped before the rows are
            // removed, so later reads do not see the deleted user from cache.
            Prism.Web.AppServices.Caching.UserCache.ResetCount();
            Prism.Web.AppServices.Caching.UserCache.Remove(id);

            //remove the dashboard rules related to this user.
            RepositoryBase<MaestroObjectContextManager>.UserDashboardRuleRepository.DeleteAll(user.psm_dsb_user_rule);
            // Dashboard and container rules are deleted before the user because they reference it
            // and are reached through the loaded user's navigation collections.
            RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.DeleteAll(user.psm_dsb_container_dsb_user_rule);

            /* now remove the actual user.. */
            RepositoryBase<MaestroObjectContextManager>.UserRepository.Delete(user);
        }
        #endregion
    }
}

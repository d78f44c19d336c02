/*
 * Queries dashboard containers by app, user, caption or id, and deletes them through the
 * repository's ObjectContext. FindByUserID combines containers reached through the user's rule
 * rows with, optionally, containers shared publicly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaRo.Repository
{
    public class DashboardContainersRepository<TManager> : BaseRepository<psm_dsb_container, TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        public List<psm_dsb_container> GetBySiteID(Int32 appId)
        {
            return ObjectContext.psm_dsb_container.Where(d => d.psm_app.id == appId).ToList();
        }

        /// <summary>
        /// Rule-linked containers come first, in rule order, followed by public containers not
        /// already listed. For example, rules giving 3 and 5 and public containers 5 and 7 produce
        /// 3, 5, 7. The id check applies only to public containers, so two rules pointing at one
        /// container add it twice.
        /// </summary>
        public List<psm_dsb_container> FindByUserID(Int32 userId, bool includePublics)
        {
            List<psm_dsb_container> containers = new List<psm_dsb_container>();
            var rules = ObjectContext.psm_dsb_container_dsb_user_rule.Where(u => u.psm_users.id == userId).ToList();
            Dictionary<Int32, Boolean> containerIds = new Dictionary<Int32, Boolean>();
            foreach (psm_dsb_container_dsb_user_rule rule in rules)
            {
                // Loads the container reference for each rule whose reference is not yet loaded,
                // one query per rule, so rule.psm_dsb_container is populated before it is read.
                if (!rule.psm_dsb_containerReference.IsLoaded)
                {
                    rule.psm_dsb_containerReference.Load();
                }
                containers.Add(rule.psm_dsb_container);
                containerIds[rule.psm_dsb_container.id] = true;
            }
            if (includePublics)
            {
                // A container counts as public only when share_token is exactly "public". The
                // query runs when the foreach enumerates it.
                var publics = ObjectContext.psm_dsb_container.Where(c => c.share_token == "public");
                foreach (psm_dsb_container pContainer in publics)
                {
                    if (!containerIds.ContainsKey(pContainer.id))
                    {
                        containers.Add(pContainer);
                        containerIds[pContainer.id] = true;
                    }
                }
            }
            return containers;
        }

        public List<psm_dsb_container> FindByUserID(Int32 userId)
        {
            return FindByUserID(userId, false);
        }

        public psm_dsb_container FindByUserIDAndCaption(Int32 userId, String caption)
        {
            // Matches on publish_user and title rather than rule rows, and returns only the first
            // match or null.
            return ObjectContext.psm_dsb_container.FirstOrDefault(d => d.publish_user == userId && d.title == caption);
        }

        public psm_dsb_container FindByID(Int32 Id)
        {
            return ObjectContext.psm_dsb_container.FirstOrDefault(d => d.id == Id);
        }

        public void DeleteAll(Int32 appId)
        {
            var objectsToDelete = ObjectContext.psm_dsb_container.Where(c => c.psm_app.id == appId);
            // Hands the unexecuted query to the inherited DeleteAll.
            DeleteAll(objectsToDelete);
        }

        /// <summary>
        /// Returns false and deletes nothing when no container has this id; otherwise it uses the
        /// inherited Delete and returns true.
        /// </summary>
        public Boolean Delete(Int32 Id)
        {
            psm_dsb_container theResult = ObjectContext.psm_dsb_container.FirstOrDefault(d => d.id == Id);
            if (theResult == null)
            {
                return false;
            }
            else
            {
                base.Delete(theResult);
                return true;
            }
        }
        
    }
}

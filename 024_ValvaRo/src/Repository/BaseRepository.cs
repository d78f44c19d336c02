/*
 * Generic repository base that gets its Entity Framework context from ObjectContextProvider,
 * requested by the manager type, and wraps adding, deleting, refreshing and saving entities. Add
 * inserts the object under the entity set named after its runtime type and saves at once, while
 * Delete and DeleteAll call no save themselves. When _applyLock is set, saves and adds run under
 * the SyncLock that RepositoryBase keeps for the same manager type.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;
using System.Linq;

#endregion

namespace ValvaRo.Repository
{
    public abstract class BaseRepository<TEntity, TManager> where TEntity : EntityObject
                                                        where TManager : ObjectContextManager<PrismEntities>
    {
        #region Private Members

        /// <summary>
        /// Read once when the instance is constructed; the instance keeps that value for its
        /// lifetime.
        /// </summary>
        private readonly bool _applyLock = RepositoryBase<TManager>._applyLock;

        #endregion
        #region Properties

        private TManager ObjectContextManager
        {
            get
            {
                // The as cast yields null when the provider returns something other than TManager,
                // and ObjectContext then fails with a NullReferenceException.
                return ObjectContextProvider.RequestContext(typeof(TManager)) as TManager;
            }
        }

        public virtual PrismEntities ObjectContext
        {
            get
            {
                var manager = ObjectContextManager;
                return manager.ObjectContext;
            }
        }

        public IEnumerable<TEntity> EmptyEnumerable
        {
            get
            {
                return Enumerable.Empty<TEntity>();
            }
        }

        #endregion
        #region Public Methods

        public void SaveAllObjectChanges()
        {
            if (_applyLock)
            {
                lock (RepositoryBase<TManager>.SyncLock)
                {
                    ObjectContext.SaveChanges();
                }
            }
            else
            {
                ObjectContext.SaveChanges(System.Data.Objects.SaveOptions.AcceptAllChangesAfterSave);
                ObjectContext.AcceptAllChanges();
            }
        }

        public virtual void Add(TEntity newObject)
        {
            if (_applyLock)
            {
                lock (RepositoryBase<TManager>.SyncLock)
                {
                    ObjectContext.AddObject(newObject.GetType().Name, newObject);
                    // SaveAllObjectChanges takes the same lock again; Monitor locks are re-entrant
                    // on one thread, so this nested lock does not block.
                    SaveAllObjectChanges();
                }
            }
            else
            {
                ObjectContext.AddObject(newObject.GetType().Name, newObject);
                SaveAllObjectChanges();
            }
        }

        public virtual void Delete(TEntity obsoleteObject)
        {
            ObjectContext.Delete(obsoleteObject);
        }

        public void DeleteAll(IQueryable<TEntity> obsoleteObjects)
        {
            ObjectContext.DeleteAll(obsoleteObjects);
        }

        public void DeleteAll(IEnumerable<TEntity> objects)
        {
            ObjectContext.DeleteAll(objects);
        }
        
        public void Refresh(TEntity Object)
        {
            // StoreWins overwrites the entity's current values with those read from the database,
            // discarding unsaved edits to it.
            ObjectContext.Refresh(System.Data.Objects.RefreshMode.StoreWins, Object);
        }

        public virtual psm_ctlg_cloud GetCloud(string cid)
        {
            var ret = (from c in ObjectContext.psm_ctlg_cloud where c.cloud_desc_id == cid select c).FirstOrDefault();

            return ret;
        }

        public psm_ctlg_cloud GetPreparedCloud(string cid)
        {
            var ret = GetCloud(cid);

            if (ret == null)
            {
                return null;
            }

            return GetPreparedCloud(ret);
        }

        public virtual psm_ctlg_cloud GetPreparedCloud(psm_ctlg_cloud rCloud)
        {
            // Returns null here, so GetPreparedCloud(string) yields null at this level even for a
            // found cloud unless a subclass overrides this.
            return null;
        }

        #endregion
    }
}

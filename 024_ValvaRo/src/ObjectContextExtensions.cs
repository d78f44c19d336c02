/*
 * Extension methods delete entities and save an ObjectContext. When RepositoryBase's _applyLock
 * flag is set, the work runs under its shared SyncLock. Delete and DeleteAll first reload entities
 * from the store, skip any that are no longer attached, mark the rest deleted, and then save
 * through SaveAndAcceptChanges. That method takes the same lock again, so one thread can nest
 * these calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;

namespace ValvaRo
{
    public static class ObjectContextExtensions
    {
        public static void Delete(this ObjectContext context, EntityObject o)
        {
            // The whole refresh, delete and save sequence runs under one lock. C# lock is
            // re-entrant on the same thread, so the nested lock inside SaveAndAcceptChanges does
            // not deadlock.
            if (RepositoryBase<ObjectContextManager<PrismEntities>>._applyLock)
            {
                lock (RepositoryBase<ObjectContextManager<PrismEntities>>.SyncLock)
                {
                    // StoreWins throws away unsaved local edits to o and reloads its values from
                    // the database. If the row no longer exists, the entity ends up detached.
                    context.Refresh(RefreshMode.StoreWins, o);
                    // A detached entity is treated as already deleted, so nothing is marked and no
                    // save happens.
                    if (o.EntityState == EntityState.Detached)
                        return;

                    context.DeleteObject(o);
                    context.SaveAndAcceptChanges();
                }
            }
            else
            {
                context.Refresh(RefreshMode.StoreWins, o);
                if (o.EntityState == EntityState.Detached)
                    return;

                context.DeleteObject(o);
                context.SaveAndAcceptChanges();
            }
        }

        public static void DeleteAll(this ObjectContext context, IEnumerable<Object> objects)
        {
            if (RepositoryBase<ObjectContextManager<PrismEntities>>._applyLock)
            {
                lock (RepositoryBase<ObjectContextManager<PrismEntities>>.SyncLock)
                {
                    context.Refresh(RefreshMode.StoreWins, objects);

                    // ToArray takes a snapshot before DeleteObject changes context state. OfType
                    // drops items that are not EntityObject, so those are refreshed but never
                    // deleted.
                    foreach (var possibleEntity in objects.OfType<EntityObject>().ToArray())
                    {
                        if (possibleEntity.EntityState != EntityState.Detached)
                        {
                            context.DeleteObject(possibleEntity);
                        }
                    }
                    context.SaveAndAcceptChanges();
                }
            }
            else
            {
                context.Refresh(RefreshMode.StoreWins, objects);

                foreach (var possibleEntity in objects.OfType<EntityObject>().ToArray())
                {
                    if (possibleEntity.EntityState != EntityState.Detached)
                    {
                        context.DeleteObject(possibleEntity);
                    }
                }
                context.SaveAndAcceptChanges();
            }
        }
        public static void SaveAndAcceptChanges(this ObjectContext context)
        {
            // The locked branch calls the parameterless SaveChanges, which accepts changes after
            // saving by default. The other branch passes AcceptAllChangesAfterSave explicitly and
            // then calls AcceptAllChanges once more.
            if (RepositoryBase<ObjectContextManager<PrismEntities>>._applyLock)
            {
                lock (RepositoryBase<ObjectContextManager<PrismEntities>>.SyncLock)
                {
                    context.SaveChanges();
                }
            }
            else
            {
                context.SaveChanges(SaveOptions.AcceptAllChangesAfterSave);
                context.AcceptAllChanges();
            }
        }
    }
}

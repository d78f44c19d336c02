/*
 * Lets a repository work on a PrismEntities context handed to its constructor instead of the one
 * the provider supplies.
 */
using System.Data.Objects.DataClasses;

namespace ValvaRo.Repository
{
    public abstract class CatalogBaseRepository<TEntity, TManager> : BaseRepository<TEntity, TManager>
                                                where TEntity : EntityObject
                                                where TManager : ObjectContextManager<PrismEntities>
    {
        private PrismEntities _objectContext;

        public CatalogBaseRepository() : base()
        {
            
        }

        public CatalogBaseRepository(PrismEntities oContext) : base()
        {
            _objectContext = oContext;
        }

        #region Properties

        public override PrismEntities ObjectContext
        {
            get
            {
                // Falls back to the provider's context when no context was given or null was
                // passed to the constructor.
                return _objectContext == null ? base.ObjectContext : _objectContext;
            }
        }

        #endregion
    }
}

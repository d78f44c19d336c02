/*
 * Specializes RepositoryBase with PrismObjectContextManager as its context manager type.
 */
using System.Data.SqlClient;
using VistaDB.Provider;

namespace ValvaRo
{
    public class PrismRepositoryBase : RepositoryBase<PrismObjectContextManager>
    {
        public PrismRepositoryBase()
            : base()
        {
        }
    }
}

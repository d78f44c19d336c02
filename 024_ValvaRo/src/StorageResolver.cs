/*
 * Maps the configured data provider name to a storage type. Only the exact name "CouchDB" gives
 * Document; any other name, or null, gives Sql.
 */
using ValvaRo.Configuration;

namespace ValvaRo
{
    public static class StorageResolver
    {
        public static StorageType Resolve()
        {
            var name = ConfigHelper.Handler.DataProvidersName;
            switch (name)
            {
                case "CouchDB":
                    return StorageType.Document;
            }

            return StorageType.Sql;
        }
    }
}

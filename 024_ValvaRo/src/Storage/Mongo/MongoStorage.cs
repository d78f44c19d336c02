/*
 * Declares a storage type that carries no state and no behaviour.
 */
namespace ValvaRo.Storage.Mongo
{
    public class MongoStorage
    {
        public MongoStorage()
        {
        }
    }
}

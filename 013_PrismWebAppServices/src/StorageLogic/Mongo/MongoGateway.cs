/*
 * Wraps one MongoServer and one database on it, and hands out that database's fixed set of
 * collections as BsonDocument collections. The constructor checks its arguments, keeps the server
 * and opens the named database, or "prism" when no name is given. Each collection property calls
 * GetCollection on every access and keeps nothing. Dispose disconnects the server and clears both
 * references, so no collection property may be used after it.
 */
using System;
using MongoDB.Driver;
using MongoDB.Bson;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Web.AppServices.StorageLogic.Mongo
{
    public class MongoGateway : IDisposable
    {
        private static String DefaultDatabaseName = "prism";

        private String _databasename;

        public MongoGateway(MongoServer server, String databaseName)
        {
            PrismNullArgumentException.VerifyNotNull(server, "server");
            PrismNullArgumentException.VerifyNotNullOrEmpty(databaseName, "databaseName");

            this.Server = server;
            // The assignment inside the call stores the name in _databasename and also passes it
            // to GetDatabase.
            this.DB = server.GetDatabase(_databasename = databaseName);
        }

        /// <summary>
        /// Chains to the main constructor, so the same null and empty checks apply to the default
        /// name.
        /// </summary>
        public MongoGateway(MongoServer server):this(server, DefaultDatabaseName)
        {
        }

        public MongoCollection<BsonDocument> PsmxWidgets { get { return DB.GetCollection("psmxwgt"); } }
        public MongoCollection<BsonDocument> UserPsmxWidgets { get { return DB.GetCollection("psmxuwgt"); } }
        public MongoCollection<BsonDocument> Psmxs { get { return DB.GetCollection("psmx"); } }
        public MongoCollection<BsonDocument> UserPsmxs { get { return DB.GetCollection("upsmx"); } }
        public MongoCollection<BsonDocument> DashboardResources { get { return DB.GetCollection("psmxres"); } }
        public MongoCollection<BsonDocument> Storage { get { return DB.GetCollection("strg"); } }
        public MongoCollection<BsonDocument> SharedObj { get { return DB.GetCollection("so"); } }
        public MongoCollection<BsonDocument> Tags { get { return DB.GetCollection("tg"); } }
        public MongoCollection<BsonDocument> Scripts { get { return DB.GetCollection("scrpt"); } }
        public MongoCollection<BsonDocument> Datasource { get { return DB.GetCollection("ds"); } }
        public MongoCollection<BsonDocument> Metadata { get { return DB.GetCollection("md"); } }
        public MongoCollection<BsonDocument> Users { get { return DB.GetCollection("us"); } }

        public MongoDatabase DB
        {
            get;
            private set;
        }

        public MongoServer Server
        {
            get;
            private set;
        }

        public void Dispose()
        {
            // The null check lets Dispose run again safely, because a second call finds Server
            // already null and skips Disconnect.
            if (Server != null) Server.Disconnect();
            DB = null;
            Server = null;
        }
    }
}

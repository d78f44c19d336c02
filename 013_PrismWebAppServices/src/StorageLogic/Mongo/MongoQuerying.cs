/*
 * Helpers that build legacy-driver update and query objects from BSON values.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Driver.GridFS;

namespace Prism.Web.AppServices.StorageLogic.Mongo
{
    public static class MongoQuerying
    {
        public static UpdateBuilder CreateUpdateBuilder(this BsonDocument doc)
        {
            // Returns null for a null or empty document, and also when the only fields are Id or
            // _id.
            if (doc == null || doc.FirstOrDefault() == null)
            {
                return null;
            }

            UpdateBuilder builder = null;

            foreach (var e in doc)
            {
                // Identity fields are never set, so an update cannot rewrite the key; {_id,
                // title:"a", desc:"b"} gives Set("title","a").Set("desc","b").
                if (e.Name.Equals("Id") || e.Name.Equals("_id"))
                {
                    continue;
                }

                if (builder == null)
                {
                    builder = Update.Set(e.Name, e.Value);
                }
                else
                {
                    builder = builder.Set(e.Name, e.Value);
                }
            }

            return builder;
        }

        public static IMongoQuery OrEq(string property, params BsonValue[] values)
        {
            // One equality clause per value, joined with OR: OrEq("type","widget","dashboard")
            // matches either type.
            return Query.Or(values.Select(v => Query.EQ(property, v)));
        }
    }
}

/*
 * Key-value string storage in the gateway's Storage collection, with one document per key and the
 * value in "data". Every method rejects a null or empty key with 400, and Get returns 404 for an
 * unknown key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Xml.Linq;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

using Prism.Runtime.Base.Exceptions;

using Maestro.Framework;
using Maestro.System.Text;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
	public class MongoStorageController : MongoControllerBase, IStorageController
	{
		public MongoStorageController(MongoGateway gateway)
			: base(gateway)
		{
		}

		public string Get(string key)
		{
			VerifyArgument_NonNullOrEmptyString(key, "key");
			var doc = VerifyFindOne(Gateway.Storage.FindOne(Query.EQ("key", key)), "item");
			return doc["data"].AsString;
		}

		public bool Contains(string key)
		{
			VerifyArgument_NonNullOrEmptyString(key, "key");
			// Only _id is fetched, because the method only needs to know whether a document
			// exists.
			return Gateway.Storage.Find(Query.EQ("key", key)).SetFields("_id").FirstOrDefault() != null;
		}

		public void Remove(string key)
		{
			VerifyArgument_NonNullOrEmptyString(key, "key");
			Gateway.Storage.Remove(Query.EQ("key", key));
		}

		public void Set(string key, string data)
		{
			VerifyArgument_NonNullOrEmptyString(key, "key");
			
			var doc = new BsonDocument(
				new BsonElement("key", key),
				new BsonElement("data", data)
				);

			// Reusing the existing _id makes Save overwrite the stored document for this key;
			// without it a second document with the same key would be inserted.
			var existing = Gateway.Storage.Find(Query.EQ("key", key)).SetFields("_id");
			var exists = existing.FirstOrDefault();
			if (exists != null)
			{
				doc["_id"] = exists["_id"];
			}

			Gateway.Storage.Save(doc);
		}
	}
}

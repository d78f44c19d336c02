/*
 * Checks the BSON conversion of the dynamic obj type through MongoGateway and the update builder
 * made from a BSON document. It also checks the Enterprise Library cache wrapper's typed reads and
 * how it disposes removed or replaced values.
 */
using System;
using System.Dynamic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.StorageLogic.Mongo;
using Xunit;

public class MongoStorageTests
{
	// Job: MongoDB access and BSON conversion (MongoGateway, ObjConversion, MongoQuerying).
	[Fact]
	public void UserDocumentGoesThroughGatewayAndBackWithItsId()
	{
		var gateway = new MongoGateway(MongoServer.Create("mongodb://127.0.0.1/appservices-tests-1"));
		string id = ObjectId.GenerateNewId().ToString();
		var user = new obj();
		user["id"] = id;
		user["username"] = "ann";
		user["tags"] = new arr("a", "b");

		// ToBsonDocument maps the obj's id string to an _id ObjectId.
		BsonDocument doc = user.ToBsonDocument();
		Assert.IsType<BsonObjectId>(doc["_id"]);
		gateway.Users.Insert(doc, SafeMode.True);

		var change = new obj();
		change["id"] = id;
		change["username"] = "bob";
		// The update matches by _id and sets only the change document's non-id fields.
		gateway.Users.Update(Query.EQ("_id", new BsonObjectId(id)), change.ToBsonDocument().CreateUpdateBuilder(), SafeMode.True);

		// OrEq matches any of the listed values. Nothing is named zed, so only the updated name
		// finds the document, and ToDynamicObject turns _id back into an id string.
		var found = gateway.Users.FindOne(MongoQuerying.OrEq("username", "zed", "bob")).ToDynamicObject();
		Assert.Equal(id, found["id"]);
		Assert.Equal("bob", found["username"]);
		Assert.Equal(new object[] { "a", "b" }, ((arr)found["tags"]).Cast<object>().ToArray());
	}

	[Fact]
	public void UpdateBuilderNeverSetsTheIdAndIsNullWithoutOtherFields()
	{
		var onlyId = new BsonDocument("_id", ObjectId.GenerateNewId());
		Assert.Null(onlyId.CreateUpdateBuilder());

		// Both _id and Id are left out of $set, leaving title as its only field.
		var doc = new BsonDocument { { "_id", ObjectId.GenerateNewId() }, { "Id", 3 }, { "title", "t" } };
		var set = doc.CreateUpdateBuilder().ToBsonDocument()["$set"].AsBsonDocument;
		Assert.Equal(new[] { "title" }, set.Names.ToArray());
	}

	[Fact]
	public void IdMustBeAnObjectIdString()
	{
		var o = new obj();
		o["id"] = "not-an-id";
		Assert.ThrowsAny<Exception>(() => o.ToBsonDocument());
	}
}

public class CacheTests
{
	private sealed class Resource : IDisposable
	{
		public bool Disposed;
		public void Dispose() { Disposed = true; }
	}

	// Job: caches (Enterprise Library cache provider).
	[Fact]
	public void EntLibCacheKeepsTypedValuesAndDisposesRemovedOnes()
	{
		var cache = new EntLibCache();
		cache.Set("k1", "text", 60);
		Assert.Equal("text", cache.Get<string>("k1"));
		// Reading the string entry as int yields 0, the default, instead of throwing.
		Assert.Equal(0, cache.Get<int>("k1"));
		Assert.True(cache.Contains("k1"));

		var r = new Resource();
		cache.Set("k2", r);
		Assert.True(cache.Remove("k2"));
		Assert.True(r.Disposed);
		Assert.False(cache.Contains("k2"));
		// Remove reports true even for a key that was never stored.
		Assert.True(cache.Remove("missing"));
	}

	[Fact]
	public void EntLibCacheReplacesAnExistingEntry()
	{
		var cache = new EntLibCache();
		var first = new Resource();
		cache.Set("k3", first);
		// Overwriting a key disposes the value it held.
		cache.Set("k3", "second");
		Assert.True(first.Disposed);
		Assert.Equal("second", cache.Get<string>("k3"));
	}
}

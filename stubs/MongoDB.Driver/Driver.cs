// Stand-in for the legacy MongoDB C# driver 1.x (namespace MongoDB.Driver): server, database, collection and
// cursor over documents held in memory per connection string; only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace MongoDB.Driver
{
	public interface IMongoQuery { BsonDocument ToBsonDocument(); }
	public interface IMongoUpdate { BsonDocument ToBsonDocument(); }
	public interface IMongoSortBy { BsonDocument ToBsonDocument(); }

	public class MongoException : Exception
	{
		public MongoException(string message) : base(message) { }
	}

	/// <summary>Write acknowledgement setting.</summary>
	public class SafeMode
	{
		public static readonly SafeMode True = new SafeMode(true);
		public static readonly SafeMode False = new SafeMode(false);

		public SafeMode(bool enabled) { Enabled = enabled; }

		public bool Enabled { get; private set; }

		public bool IsFrozen { get; private set; }

		public SafeMode Freeze()
		{
			IsFrozen = true;
			return this;
		}
	}

	/// <summary>Outcome of an acknowledged write.</summary>
	public class SafeModeResult
	{
		internal SafeModeResult(long documentsAffected, bool updatedExisting, string error)
		{
			DocumentsAffected = documentsAffected;
			UpdatedExisting = updatedExisting;
			LastErrorMessage = error;
		}

		public long DocumentsAffected { get; private set; }
		public bool UpdatedExisting { get; private set; }
		public bool Ok { get { return LastErrorMessage == null; } }
		public bool HasLastErrorMessage { get { return LastErrorMessage != null; } }
		public string LastErrorMessage { get; private set; }
	}

	public class MongoServer
	{
		/// <summary>
		/// Documents live only in this process's memory under these entries, so every Create with
		/// the same connection string sees the same data until the process ends; with the real
		/// driver the server stores the documents.
		/// </summary>
		private static readonly Dictionary<string, MongoServer> _servers = new Dictionary<string, MongoServer>();
		private readonly Dictionary<string, MongoDatabase> _databases = new Dictionary<string, MongoDatabase>();

		private MongoServer(string connectionString) { ConnectionString = connectionString; }

		public string ConnectionString { get; private set; }

		/// <summary>One server (and its in-memory data) per connection string for the life of the process.</summary>
		public static MongoServer Create(string connectionString)
		{
			if (connectionString == null) throw new ArgumentNullException("connectionString");
			lock (_servers)
			{
				MongoServer s;
				if (!_servers.TryGetValue(connectionString, out s)) _servers[connectionString] = s = new MongoServer(connectionString);
				return s;
			}
		}

		public MongoDatabase GetDatabase(string databaseName)
		{
			if (string.IsNullOrEmpty(databaseName)) throw new ArgumentException("databaseName");
			lock (_databases)
			{
				MongoDatabase db;
				if (!_databases.TryGetValue(databaseName, out db)) _databases[databaseName] = db = new MongoDatabase(this, databaseName);
				return db;
			}
		}

		public bool IsConnected { get; private set; }

		/// <summary>
		/// Connect only sets the flag in this stub; the real driver opens a connection and throws
		/// when it cannot reach the server.
		/// </summary>
		public void Connect() { IsConnected = true; }

		public void Disconnect() { IsConnected = false; }
	}

	public class MongoDatabase
	{
		private readonly Dictionary<string, MongoCollection<BsonDocument>> _collections = new Dictionary<string, MongoCollection<BsonDocument>>();

		internal MongoDatabase(MongoServer server, string name)
		{
			Server = server;
			Name = name;
		}

		public MongoServer Server { get; private set; }
		public string Name { get; private set; }

		public MongoCollection<BsonDocument> GetCollection(string collectionName)
		{
			lock (_collections)
			{
				MongoCollection<BsonDocument> c;
				if (!_collections.TryGetValue(collectionName, out c)) _collections[collectionName] = c = new MongoCollection<BsonDocument>(this, collectionName);
				return c;
			}
		}
	}

	public class MongoCollection
	{
		internal readonly List<BsonDocument> Documents = new List<BsonDocument>();

		internal MongoCollection(MongoDatabase database, string name)
		{
			Database = database;
			Name = name;
		}

		public MongoDatabase Database { get; private set; }
		public string Name { get; private set; }

		public long Count()
		{
			lock (Documents) return Documents.Count;
		}

		public long Count(IMongoQuery query)
		{
			lock (Documents) return Documents.Count(d => QueryEngine.Matches(d, query));
		}

		public MongoCursor<TDocument> FindAs<TDocument>(IMongoQuery query) where TDocument : BsonDocument
		{
			return new MongoCursor<TDocument>(this, query);
		}

		public MongoCursor<TDocument> FindAllAs<TDocument>() where TDocument : BsonDocument
		{
			return new MongoCursor<TDocument>(this, null);
		}

		public SafeModeResult Insert(BsonDocument document) { return Insert(document, SafeMode.False); }

		/// <summary>Gives the document an _id when it has none; a duplicate _id is an error.</summary>
		public SafeModeResult Insert(BsonDocument document, SafeMode safeMode)
		{
			if (document == null) throw new ArgumentNullException("document");
			lock (Documents)
			{
				if (!document.Contains("_id")) document.Set("_id", BsonObjectId.GenerateNewId());
				if (Documents.Any(d => d["_id"].Equals(document["_id"])))
					return Fail(safeMode, "E11000 duplicate key error index: " + Name + ".$_id_  dup key: { : " + document["_id"] + " }");
				Documents.Add(Copy(document));
			}
			return Result(safeMode, 0, false);
		}

		public IEnumerable<SafeModeResult> InsertBatch(IEnumerable<BsonDocument> documents) { return InsertBatch(documents, SafeMode.False); }

		public IEnumerable<SafeModeResult> InsertBatch(IEnumerable<BsonDocument> documents, SafeMode safeMode)
		{
			var results = new List<SafeModeResult>();
			// Each document is tried even after a duplicate _id, unlike the real driver, which
			// stops the batch at the first error unless it is told to continue.
			foreach (var d in documents) results.Add(Insert(d, safeMode));
			return safeMode.Enabled ? results : null;
		}

		public SafeModeResult Save(BsonDocument document) { return Save(document, SafeMode.False); }

		/// <summary>Replaces the document with the same _id, or inserts it.</summary>
		public SafeModeResult Save(BsonDocument document, SafeMode safeMode)
		{
			if (document == null) throw new ArgumentNullException("document");
			lock (Documents)
			{
				if (!document.Contains("_id")) return Insert(document, safeMode);
				int i = Documents.FindIndex(d => d["_id"].Equals(document["_id"]));
				if (i < 0)
				{
					Documents.Add(Copy(document));
					return Result(safeMode, 1, false);
				}
				Documents[i] = Copy(document);
				return Result(safeMode, 1, true);
			}
		}

		/// <summary>Saves a document given as BsonDocument, dictionary or object (mapped by its public properties).</summary>
		public SafeModeResult Save<TNominalType>(TNominalType document, SafeMode safeMode)
		{
			return Save(BsonExtensionMethods.ToBsonDocument(document), safeMode);
		}

		public SafeModeResult Update(IMongoQuery query, IMongoUpdate update) { return Update(query, update, UpdateFlags.None, SafeMode.False); }

		public SafeModeResult Update(IMongoQuery query, IMongoUpdate update, SafeMode safeMode) { return Update(query, update, UpdateFlags.None, safeMode); }

		public SafeModeResult Update(IMongoQuery query, IMongoUpdate update, UpdateFlags flags) { return Update(query, update, flags, SafeMode.False); }

		/// <summary>Applies $set, or replaces the document when the update has no operators.</summary>
		public SafeModeResult Update(IMongoQuery query, IMongoUpdate update, UpdateFlags flags, SafeMode safeMode)
		{
			if (update == null) throw new ArgumentNullException("update");
			var u = update.ToBsonDocument();
			lock (Documents)
			{
				long n = 0;
				for (int i = 0; i < Documents.Count; i++)
				{
					if (!QueryEngine.Matches(Documents[i], query)) continue;
					try { Documents[i] = QueryEngine.ApplyUpdate(Documents[i], u); }
					catch (MongoException ex) { return Fail(safeMode, ex.Message); }
					n++;
					if ((flags & UpdateFlags.Multi) == 0) break;
				}
				if (n == 0 && (flags & UpdateFlags.Upsert) != 0)
				{
					var doc = new BsonDocument();
					if (query != null)
						foreach (var e in query.ToBsonDocument())
							if (!e.Name.StartsWith("$") && !(e.Value is BsonDocument)) doc.Set(e.Name, e.Value);
					doc = QueryEngine.ApplyUpdate(doc, u);
					if (!doc.Contains("_id")) doc.Set("_id", BsonObjectId.GenerateNewId());
					Documents.Add(doc);
					return Result(safeMode, 1, false);
				}
				return Result(safeMode, n, n > 0);
			}
		}

		public SafeModeResult Remove(IMongoQuery query) { return Remove(query, SafeMode.False); }

		public SafeModeResult Remove(IMongoQuery query, SafeMode safeMode)
		{
			lock (Documents)
			{
				int n = Documents.RemoveAll(d => QueryEngine.Matches(d, query));
				return Result(safeMode, n, false);
			}
		}

		internal List<BsonDocument> Snapshot(IMongoQuery query)
		{
			lock (Documents) return Documents.Where(d => QueryEngine.Matches(d, query)).Select(Copy).ToList();
		}

		private static BsonDocument Copy(BsonDocument d) { return (BsonDocument)QueryEngine.DeepCopy(d); }

		private static SafeModeResult Result(SafeMode safeMode, long n, bool updated)
		{
			return safeMode != null && safeMode.Enabled ? new SafeModeResult(n, updated, null) : null;
		}

		/// <summary>
		/// A failed write gives a result carrying the message here, or null without safe mode; the
		/// real 1.x driver throws MongoSafeModeException when safe mode is on.
		/// </summary>
		private static SafeModeResult Fail(SafeMode safeMode, string error)
		{
			if (safeMode != null && safeMode.Enabled) return new SafeModeResult(0, false, error);
			return null;
		}
	}

	public class MongoCollection<TDefaultDocument> : MongoCollection where TDefaultDocument : BsonDocument
	{
		internal MongoCollection(MongoDatabase database, string name) : base(database, name) { }

		public MongoCursor<TDefaultDocument> Find(IMongoQuery query) { return FindAs<TDefaultDocument>(query); }

		public MongoCursor<TDefaultDocument> FindAll() { return FindAllAs<TDefaultDocument>(); }

		public TDefaultDocument FindOne(IMongoQuery query) { return Find(query).SetLimit(1).FirstOrDefault(); }

		public TDefaultDocument FindOne() { return FindOne(null); }
	}

	[Flags]
	public enum UpdateFlags
	{
		None = 0,
		Upsert = 1,
		Multi = 2
	}

	public abstract class MongoCursor : IEnumerable
	{
		internal readonly MongoCollection Collection;
		internal readonly IMongoQuery Query;
		internal int SkipCount;
		internal string[] Fields;
		internal IMongoSortBy SortBy;

		internal MongoCursor(MongoCollection collection, IMongoQuery query)
		{
			Collection = collection;
			Query = query;
		}

		/// <summary>Most documents to return; 0 means no limit.</summary>
		public int Limit { get; set; }

		/// <summary>
		/// Options may still be changed after enumeration here, and each enumeration reruns the
		/// query; the real cursor freezes once it is enumerated and then throws on any change.
		/// </summary>
		public virtual MongoCursor SetSkip(int skip) { SkipCount = skip; return this; }

		public virtual MongoCursor SetLimit(int limit) { Limit = limit; return this; }

		public virtual MongoCursor SetFields(params string[] fields) { Fields = fields; return this; }

		public virtual MongoCursor SetSortOrder(IMongoSortBy sortBy) { SortBy = sortBy; return this; }

		public long Count() { return Collection.Count(Query); }

		/// <summary>Runs the query: filter, sort, skip, limit, then field projection (_id always kept).</summary>
		internal IEnumerable<BsonDocument> Run()
		{
			IEnumerable<BsonDocument> docs = Collection.Snapshot(Query);
			if (SortBy != null)
			{
				var keys = SortBy.ToBsonDocument().Elements.ToList();
				var list = docs.ToList();
				list.Sort((a, b) =>
				{
					foreach (var k in keys)
					{
						var va = QueryEngine.GetPath(a, k.Name) ?? BsonNull.Value;
						var vb = QueryEngine.GetPath(b, k.Name) ?? BsonNull.Value;
						int c = va.CompareTo(vb);
						if (c != 0) return k.Value.AsInt32 < 0 ? -c : c;
					}
					return 0;
				});
				docs = list;
			}
			if (SkipCount > 0) docs = docs.Skip(SkipCount);
			// A negative limit means no limit here; the real driver returns at most its absolute
			// value in a single batch and then closes the cursor.
			if (Limit > 0) docs = docs.Take(Limit);
			if (Fields != null && Fields.Length > 0)
			{
				var f = Fields;
				docs = docs.Select(d =>
				{
					var p = new BsonDocument();
					foreach (var e in d)
						if (e.Name == "_id" || f.Contains(e.Name)) p.Add(e.Name, e.Value);
					return p;
				});
			}
			return docs.ToList();
		}

		IEnumerator IEnumerable.GetEnumerator() { return Run().GetEnumerator(); }
	}

	public class MongoCursor<TDocument> : MongoCursor, IEnumerable<TDocument> where TDocument : BsonDocument
	{
		internal MongoCursor(MongoCollection collection, IMongoQuery query) : base(collection, query) { }

		public new MongoCursor<TDocument> SetSkip(int skip) { base.SetSkip(skip); return this; }

		public new MongoCursor<TDocument> SetLimit(int limit) { base.SetLimit(limit); return this; }

		public new MongoCursor<TDocument> SetFields(params string[] fields) { base.SetFields(fields); return this; }

		public new MongoCursor<TDocument> SetSortOrder(IMongoSortBy sortBy) { base.SetSortOrder(sortBy); return this; }

		public IEnumerator<TDocument> GetEnumerator() { return Run().Cast<TDocument>().GetEnumerator(); }
	}
}

namespace MongoDB.Driver.GridFS
{
	/// <summary>Settings of a GridFS file store (root collection prefix); the suite imports the namespace only.</summary>
	public class MongoGridFSSettings
	{
		public MongoGridFSSettings() { Root = "fs"; }

		public string Root { get; set; }
	}
}

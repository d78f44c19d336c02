// Stand-in for the legacy MongoDB C# driver 1.x (namespace MongoDB.Driver.Builders and the in-memory query
// engine behind it): Query, Update and SortBy builders producing query documents, evaluated with MongoDB's
// matching rules (a value matches an array holding it, $and/$or/$in/$nin/$regex/$elemMatch, dotted paths).
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver.Builders;

namespace MongoDB.Driver.Builders
{
	public class QueryComplete : IMongoQuery
	{
		private readonly BsonDocument _doc;

		public QueryComplete(BsonDocument doc) { _doc = doc; }

		public BsonDocument ToBsonDocument() { return _doc; }

		public override string ToString() { return _doc.ToJson(); }
	}

	public static class Query
	{
		public static QueryComplete EQ(string name, BsonValue value)
		{
			return new QueryComplete(new BsonDocument(name, value ?? BsonNull.Value));
		}

		public static QueryComplete And(params IMongoQuery[] queries)
		{
			return new QueryComplete(new BsonDocument("$and", new BsonArray(queries.Select(q => (BsonValue)q.ToBsonDocument()))));
		}

		public static QueryComplete Or(params IMongoQuery[] queries)
		{
			return new QueryComplete(new BsonDocument("$or", new BsonArray(queries.Select(q => (BsonValue)q.ToBsonDocument()))));
		}

		public static QueryComplete Or(IEnumerable<IMongoQuery> queries) { return Or(queries.ToArray()); }

		public static QueryComplete Matches(string name, BsonRegularExpression regex)
		{
			return new QueryComplete(new BsonDocument(name, regex));
		}

		public static QueryComplete ElemMatch(string name, IMongoQuery query)
		{
			return new QueryComplete(new BsonDocument(name, new BsonDocument("$elemMatch", query.ToBsonDocument())));
		}

		public static QueryComplete In(string name, IEnumerable<BsonValue> values)
		{
			return new QueryComplete(new BsonDocument(name, new BsonDocument("$in", new BsonArray(values))));
		}

		public static QueryComplete NotIn(string name, IEnumerable<BsonValue> values)
		{
			return new QueryComplete(new BsonDocument(name, new BsonDocument("$nin", new BsonArray(values))));
		}
	}

	public class UpdateBuilder : IMongoUpdate
	{
		private readonly BsonDocument _doc = new BsonDocument();

		public UpdateBuilder Set(string name, BsonValue value)
		{
			Operator("$set").Set(name, value ?? BsonNull.Value);
			return this;
		}

		private BsonDocument Operator(string op)
		{
			var v = _doc[op] as BsonDocument;
			if (v == null) _doc.Set(op, v = new BsonDocument());
			return v;
		}

		public BsonDocument ToBsonDocument() { return _doc; }
	}

	public static class Update
	{
		public static UpdateBuilder Set(string name, BsonValue value) { return new UpdateBuilder().Set(name, value); }
	}

	public class SortByBuilder : IMongoSortBy
	{
		private readonly BsonDocument _doc = new BsonDocument();

		public SortByBuilder Ascending(params string[] keys)
		{
			foreach (var k in keys) _doc.Set(k, 1);
			return this;
		}

		public BsonDocument ToBsonDocument() { return _doc; }
	}

	public static class SortBy
	{
		public static SortByBuilder Ascending(params string[] keys) { return new SortByBuilder().Ascending(keys); }
	}
}

namespace MongoDB.Driver
{
	internal static class QueryEngine
	{
		public static BsonValue DeepCopy(BsonValue v)
		{
			var d = v as BsonDocument;
			if (d != null)
			{
				var c = new BsonDocument();
				foreach (var e in d) c.Add(e.Name, DeepCopy(e.Value));
				return c;
			}
			var a = v as BsonArray;
			if (a != null) return new BsonArray(a.Select(DeepCopy));
			return v;
		}

		public static BsonValue GetPath(BsonDocument doc, string path)
		{
			BsonValue cur = doc;
			foreach (var part in path.Split('.'))
			{
				// A path step that reaches an array gives null here. MongoDB instead matches a
				// dotted path such as "a.b" against each document held in the array "a".
				var d = cur as BsonDocument;
				if (d == null) return null;
				cur = d[part];
				if (cur == null) return null;
			}
			return cur;
		}

		public static bool Matches(BsonDocument doc, IMongoQuery query)
		{
			return query == null || MatchDocument(doc, query.ToBsonDocument());
		}

		private static bool MatchDocument(BsonDocument doc, BsonDocument q)
		{
			foreach (var e in q)
			{
				switch (e.Name)
				{
					case "$and":
						if (!e.Value.AsBsonArray.All(x => MatchDocument(doc, x.AsBsonDocument))) return false;
						break;
					case "$or":
						if (!e.Value.AsBsonArray.Any(x => MatchDocument(doc, x.AsBsonDocument))) return false;
						break;
					default:
						if (!MatchField(GetPath(doc, e.Name), e.Value)) return false;
						break;
				}
			}
			return true;
		}

		private static bool MatchField(BsonValue actual, BsonValue condition)
		{
			var cd = condition as BsonDocument;
			if (cd != null && cd.ElementCount > 0 && cd.Names.First().StartsWith("$"))
			{
				foreach (var op in cd)
				{
					switch (op.Name)
					{
						case "$in":
							if (!op.Value.AsBsonArray.Any(v => Equal(actual, v))) return false;
							break;
						case "$nin":
							if (op.Value.AsBsonArray.Any(v => Equal(actual, v))) return false;
							break;
						case "$ne":
							if (Equal(actual, op.Value)) return false;
							break;
						case "$elemMatch":
							var arr = actual as BsonArray;
							if (arr == null || !arr.Any(x => x is BsonDocument && MatchDocument((BsonDocument)x, op.Value.AsBsonDocument))) return false;
							break;
						case "$regex":
							if (!Equal(actual, new BsonRegularExpression(op.Value.AsString, cd.Contains("$options") ? cd["$options"].AsString : ""))) return false;
							break;
						case "$options":
							break;
						default:
							// Only $in, $nin, $ne, $elemMatch, $regex and $options are evaluated
							// in this stub. Other operators, such as $gt or $exists, throw
							// MongoException, whereas MongoDB supports them.
							throw new MongoException("Unsupported query operator " + op.Name);
					}
				}
				return true;
			}
			return Equal(actual, condition);
		}

		// MongoDB equality: a regex matches strings, an array matches when it or one of its items is equal
		private static bool Equal(BsonValue actual, BsonValue expected)
		{
			if (actual == null) return expected == null || expected.IsBsonNull;
			var rx = expected as BsonRegularExpression;
			if (rx != null && actual.IsString) return rx.ToRegex().IsMatch(actual.AsString);
			if (actual.Equals(expected)) return true;
			var arr = actual as BsonArray;
			return arr != null && arr.Any(x => Equal(x, expected));
		}

		public static BsonDocument ApplyUpdate(BsonDocument doc, BsonDocument update)
		{
			if (!update.Names.Any(n => n.StartsWith("$")))
			{
				var replaced = (BsonDocument)DeepCopy(update);
				if (doc.Contains("_id")) replaced.Set("_id", doc["_id"]);
				return replaced;
			}
			foreach (var op in update)
			{
				foreach (var e in op.Value.AsBsonDocument)
				{
					// Only $set is applied in this stub. Any other operator, such as $inc or
					// $push, throws MongoException, whereas MongoDB applies it.
					if (op.Name == "$set") SetPath(doc, e.Name, DeepCopy(e.Value));
					else throw new MongoException("Unsupported update operator " + op.Name);
				}
			}
			return doc;
		}

		private static void SetPath(BsonDocument doc, string path, BsonValue value)
		{
			var parts = path.Split('.');
			var cur = doc;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				var next = cur[parts[i]] as BsonDocument;
				if (next == null) cur.Set(parts[i], next = new BsonDocument());
				cur = next;
			}
			cur.Set(parts[parts.Length - 1], value);
		}
	}
}

/*
 * Converts between the dynamic arr, obj and dobject types and BSON, recursing through nested
 * arrays and objects. ToBsonDocument maps only a top-level "id" to "_id", while ToDynamicObject
 * maps "_id" back to "id" at every depth and turns ObjectIds into hex strings. A round trip can
 * therefore differ for nested objects that carry "_id".
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;

namespace Prism.Web.AppServices.StorageLogic.Mongo
{
	public static class ObjConversion
	{
		private static BsonValue ConvertToBson(object o)
		{
			// Null becomes BSON null, so keys with null values are kept.
			if (o == null)
			{
				return BsonNull.Value;
			}
			if (o is System.Dynamic.arr)
			{
				return ToBsonArray((System.Dynamic.arr)o);
			}
			if (o is System.Dynamic.obj)
			{
				return ToBsonDocument((System.Dynamic.obj)o, false);
			}
			if (o is System.Dynamic.dobject)
			{
				return ToBsonDocument(Newtonsoft.Json.JsonExtensions.ObjectToDynamic((System.Dynamic.dobject)o), false);
			}
			return BsonValue.Create(o);
		}

		public static BsonArray ToBsonArray(this System.Dynamic.arr arr)
		{
			var list = new List<BsonValue>();
			foreach (object item in arr)
			{
				list.Add(ConvertToBson(item));
			}
			return new BsonArray(list);
		}

		public static BsonDocument ToBsonDocument(this System.Dynamic.obj obj)
		{
			// The public entry treats the object as a whole document, so its own "id" is mapped to
			// "_id".
			return ToBsonDocument(obj, true);
		}

		/// <summary>
		/// Only a document's own "id" is its "_id"; a nested object (a widget's panels and items, say)
		/// keeps its "id" as it is.
		/// </summary>
		private static BsonDocument ToBsonDocument(System.Dynamic.obj obj, bool document)
		{
			// An arr handed in as obj is rejected.
			if ((object)obj is System.Dynamic.arr)
			{
				throw new Exception();
			}
			var result = new BsonDocument();
			foreach (KeyValuePair<string, object> item in (IEnumerable<KeyValuePair<string, object>>)obj)
			{
				// The document's "id" value has to be a valid ObjectId string; a null or non-hex
				// value throws.
				if (document && item.Key == "id")
				{
					// Example: {id: a 24-digit hex string, panels:[{id:"p1"}]} gives {_id:
					// ObjectId, panels:[{id:"p1"}]}.
					result["_id"] = new BsonObjectId((string)item.Value);
				}
				else
				{
					result[item.Key] = ConvertToBson(item.Value);
				}
			}
			return result;
		}

		private static object ConvertToValue(BsonValue o)
		{
			if (o is BsonArray)
			{
				return ToDynamicArray((BsonArray)o);
			}
			if (o is BsonDocument)
			{
				return ToDynamicObject((BsonDocument)o);
			}
			// ObjectIds, top-level or nested, come back as their hex strings.
			if (o is BsonObjectId)
			{
				return o.ToString();
			}
			return o.RawValue;
		}

		public static System.Dynamic.arr ToDynamicArray(this BsonArray arr)
		{
			var arr2 = new System.Dynamic.arr();
			foreach (BsonValue item in arr)
			{
				arr2.Add(ConvertToValue(item));
			}
			return arr2;
		}

		public static System.Dynamic.obj ToDynamicObject(this BsonDocument obj)
		{
			var result = new System.Dynamic.obj();
			foreach (BsonElement item in obj)
			{
				// Applied at every level, because nested documents come through here too.
				if (item.Name == "_id")
				{
					result["id"] = ConvertToValue(item.Value);
				}
				else
				{
					result[item.Name] = ConvertToValue(item.Value);
				}
			}
			return result;
		}
	}
}

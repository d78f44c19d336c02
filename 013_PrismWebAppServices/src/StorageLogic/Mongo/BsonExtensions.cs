using MongoDB.Bson;
using MongoDB.Bson.IO;

using Newtonsoft.Json;
using Prism.Runtime.Base.Exceptions;

using MongoDB.Driver;
using MongoDB.Driver.Builders;

using Maestro.System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using Maestro.System;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic.Mongo
{
	/// <summary>
	/// Null-tolerant lookup helpers for walking BsonDocument paths.
	/// </summary>
	public static class BsonExtensions
	{
		/// <summary>
		/// Traverses a property chain, returning the value of the last property if all the properties exist.
		/// Like JavaScript, will result NULL if a property does not exist.
		/// </summary>
		/// <param name="properties">A property chain implemented as a string array ([0] is the root)</param>
		/// <returns>The value of the last property in the array OR null, if any property in the chain failed</returns>
		public static object TryGetPropertyChainValue(this BsonDocument doc, params string[] properties)
		{
			var index = 0;
			var current = (object)doc;

			for (; index < properties.Length; index++)
			{
				// A non-document part in the middle of the chain ends the walk with null instead
				// of throwing.
				if (!(current is BsonDocument))
				{
					return null;
				}

				current = ((BsonDocument)current)[properties[index]];
				if (current == null)
				{
					return null;
				}
			}

			// Unwraps the final BsonValue into its raw .NET value, so callers get, for example, a
			// string rather than a BsonString.
			if (current is BsonValue)
			{
				current = ((BsonValue)current).RawValue;
			}
			
			return current;
		}

		/// <summary>
		/// Traverses a property chain, returning the value of the last property if all the properties exist.
		/// Like JavaScript, will result NULL if a property does not exist.
		/// </summary>
		/// <param name="properties">A property chain implemented as a string array ([0] is the root)</param>
		/// <returns>The value of the last property in the array OR null, if any property in the chain failed</returns>
		public static T TryGetPropertyChainValue<T>(this BsonDocument doc, params string[] properties)
		{
			// Converts through obj.As, so a missing chain hands null to that conversion.
			return (T)obj.As<T>(doc.TryGetPropertyChainValue(properties));
		}
	}
}

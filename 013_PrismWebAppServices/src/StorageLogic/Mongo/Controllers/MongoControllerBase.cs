/*
 * Gives Mongo-backed controllers a shared gateway and helpers that turn missing arguments, missing
 * documents, denied access and write errors into WebProtocolExceptions carrying HTTP status codes.
 * The fetch-and-wrap helpers create model objects by reflection, calling a TModel constructor that
 * takes the BsonDocument. MongoStorageController and MongoDatasourceController verify their
 * arguments, query through Gateway and pass the results through these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

using Newtonsoft.Json;
using Prism.Runtime.Base.Exceptions;

using Maestro.System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using Maestro.System;
using System.Runtime.Caching;
using System.Security.Cryptography;
using Maestro.Framework;
using System.Dynamic;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
	public abstract class MongoControllerBase
	{
		protected MongoControllerBase(MongoGateway gateway)
		{
			// A null gateway fails at construction, and the setter is private, so Gateway is set
			// once and never null afterwards.
			PrismNullArgumentException.VerifyNotNull(gateway, "gateway");
			Gateway = gateway;
		}

		public MongoGateway Gateway { get; private set; }

		/// <summary>
		/// One frozen SafeMode.True instance is shared by all derived controllers; freezing keeps
		/// it from being changed.
		/// </summary>
		protected static readonly SafeMode SafeMode = SafeMode.True.Freeze();

		#region Verification Helpers

		/// <summary>
		/// An empty string is rejected like null, both as 400 Bad Request.
		/// </summary>
		protected void VerifyArgument_NonNullOrEmptyString(string argument, string argumentname)
		{
			if (string.IsNullOrEmpty(argument))
			{
				throw new WebProtocolException(HttpStatusCode.BadRequest, CommonResources.Error_NullArgument.FormatWith(argumentname));
			}
		}

		protected void VerifyArgument_NonNull(object argument, string argumentname)
		{
			if (argument == null)
			{
				throw new WebProtocolException(HttpStatusCode.BadRequest, CommonResources.Error_NullArgument.FormatWith(argumentname));
			}
		}

		/// <summary>
		/// A null document gives 404 with argumentname in the message. Otherwise TModel needs a
		/// constructor taking a BsonDocument, or Activator.CreateInstance fails at runtime.
		/// </summary>
		protected TModel FetchAndWrap<TModel>(Func<BsonDocument> fetchdelegate, string argumentname) where TModel : IModel
		{
			var doc = fetchdelegate.Invoke();
			if (doc == null)
			{
				throw new WebProtocolException(HttpStatusCode.NotFound, CommonResources.Error_NotFound.FormatWith(argumentname));
			}

			return (TModel) Activator.CreateInstance(typeof(TModel), doc);
		}

		protected IEnumerable<TModel> FetchAndWrapMany<TModel>(Func<IEnumerable<BsonDocument>> fetchdelegate, string argumentname) where TModel : IModel
		{
			var cursor = fetchdelegate.Invoke();
			// The delegate runs immediately, but Select is lazy, so each model is created only as
			// the caller enumerates the result.
			return cursor.Select(doc => (TModel)Activator.CreateInstance(typeof(TModel), doc));
		}

		protected IEnumerable<TModel> FetchAndWrapMany<TModel>(MongoCursor<BsonDocument> cursor, string argumentname) where TModel : IModel
		{
			return cursor.Select(doc => (TModel)Activator.CreateInstance(typeof(TModel), doc));
		}

		/// <summary>
		/// Utility to verify safemode response.
		/// </summary>
		protected SafeModeResult VerifyResponse_NoError(SafeModeResult response)
		{
			// A null response is treated as success and returned as is; only a response with a
			// last-error message raises 500.
			if (response != null)
			{
				if (response.HasLastErrorMessage)
				{
					throw new WebProtocolException(HttpStatusCode.InternalServerError, response.LastErrorMessage);
				}
			}

			return response;
		}

		/// <summary>
		/// Utility to verify safemode response(s).
		/// </summary>
		protected IEnumerable<SafeModeResult> VerifyResponse_NoError(IEnumerable<SafeModeResult> responses)
		{
			if (responses != null)
			{
				// Throws 500 on the first response in the sequence that carries an error message.
				foreach (var response in responses)
				{
					if (response.HasLastErrorMessage)
					{
						throw new WebProtocolException(HttpStatusCode.InternalServerError, response.LastErrorMessage);
					}
				}
			}

			return responses;
		}

		protected ISharedObjectModel VerifyAccess(ISharedObjectModel o, string id)
		{
			// Access is granted to the owner, or when the shares are public, or when id has its
			// own share; anything else is 401 Unauthorized.
			if (o.owner != id && !o.Shares.IsPublic() && !o.Shares.HasShare(id))
			{
				throw new WebProtocolException(HttpStatusCode.Unauthorized);
			}

			return o;
		}

		protected BsonDocument VerifyFindOne(BsonDocument doc, string type)
		{
			if (doc == null)
			{
				throw new WebProtocolException(HttpStatusCode.NotFound, CommonResources.Error_NotFound.FormatWith(type));
			}

			return doc;
		}

		/// <summary>
		/// Applies the same 404 check as VerifyFindOne, then wraps the document in TModel the same
		/// way FetchAndWrap does.
		/// </summary>
		protected TModel VerifyFindOneAndWrap<TModel>(BsonDocument doc, string type) where TModel : IModel
		{
			if (doc == null)
			{
				throw new WebProtocolException(HttpStatusCode.NotFound, CommonResources.Error_NotFound.FormatWith(type));
			}

			return (TModel)Activator.CreateInstance(typeof(TModel), doc);
		}

		#endregion
	}
}

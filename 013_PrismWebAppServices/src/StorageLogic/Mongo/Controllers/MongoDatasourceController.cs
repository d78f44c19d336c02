/*
 * Stores data source definitions as Mongo documents keyed by dsdid. The definition's XML is kept
 * as an unformatted string in the "xml" field, with a title copied from its root when the document
 * is created. Reads parse that string back into an XElement under the invariant culture. GetAll
 * can leave the XML out by limiting the fields the query returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

using Prism.Runtime.Base.Exceptions;

using Maestro.System.Text;
using System.Runtime.Caching;
using System.Xml.Linq;
using Maestro.Framework;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;
// (namespace Prism.Web.AppServices.Jobs is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Jobs;
using System.Dynamic;
using RenneTia.Shared;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
	public class MongoDatasourceController : MongoControllerBase, IDatasourceController
	{
		public MongoDatasourceController(MongoGateway gateway) 
			: base(gateway)
		{
			
		}

		public IMetadataItemModel GetMetadataItem(string type, string dsdid, string dimid, string id)
		{
			return null;
		}

		public IEnumerable<IDataSourceModel> GetAll(bool includeDatasourceXml)
		{
			// FindAll returns a cursor that runs only when enumerated, so SetFields can still
			// restrict it; the Select is lazy as well.
			var cursor = Gateway.Datasource.FindAll();
			if (!includeDatasourceXml)
			{
				cursor.SetFields("title", "_id", "dsdid");
			}

			return cursor.Select(doc => new MongoDatasource(doc));
		}

		public XElement GetDatasourceXml(string dsdid)
		{
			if (dsdid == null)
			{
				throw new WebProtocolException(HttpStatusCode.BadGateway, CommonResources.Error_NullArgument.FormatWith("dsdid"));
			}
			
			var doc = Gateway.Datasource.FindOne(Query.EQ("dsdid", dsdid));
			if (doc == null)
			{
				throw new WebProtocolException(HttpStatusCode.NotFound, CommonResources.Error_NotFound.FormatWith("datasource"));
			}

			XElement xml = null;
			// Parsing runs inside Culture.RunInvariant, and xml is set inside the callback and
			// read after it returns.
			global::System.Culture.RunInvariant(() =>
			{
				xml = XElement.Parse(doc["xml"].AsString);
			});

			return xml;
		}

		public void SetDatasourceXml(string dsdid, XElement root)
		{
			if (dsdid == null)
			{
				throw new WebProtocolException(HttpStatusCode.BadGateway, CommonResources.Error_NullArgument.FormatWith("dsdid"));
			}

			if (root == null)
			{
				throw new WebProtocolException(HttpStatusCode.BadGateway, CommonResources.Error_NullArgument.FormatWith("root"));
			}

			var doc = Gateway.Datasource.FindOne(Query.EQ("dsdid", dsdid));
			// A new document gets dsdid and the root's Title attribute. An existing one keeps its
			// _id and title, so Save replaces it instead of inserting a second one.
			if (doc == null)
			{
				doc = new BsonDocument();
				doc["dsdid"] = dsdid;
				doc["title"] = root.Attribute("Title").Value;
			}

			doc["xml"] = root.ToString(SaveOptions.DisableFormatting);

			VerifyResponse_NoError(Gateway.Datasource.Save(doc));
		}

		public void Remove(string dsdid)
		{
			if (dsdid == null)
			{
				throw new WebProtocolException(HttpStatusCode.BadGateway, CommonResources.Error_NullArgument.FormatWith("dsdid"));
			}

			// Removes every document with this dsdid; a write error surfaces as 500 through
			// VerifyResponse_NoError.
			VerifyResponse_NoError(Gateway.Datasource.Remove(Query.EQ("dsdid", dsdid)));
		}
	}
}

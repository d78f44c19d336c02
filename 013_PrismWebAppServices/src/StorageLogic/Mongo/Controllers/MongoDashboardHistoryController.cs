using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MongoDB.Bson;
using MongoDB.Driver.Builders;
using Prism.Service;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
	/// <summary>
	/// Widget and dashboard history in MongoDB: each item is a document of the dashboard's resources
	/// ("dashboard", "key", "resource"), keyed as the ORM store keys a dashboard's resources
	/// ("h|d|{dashboard}|original", "h|{widget did}|{widget type}|{user}").
	/// </summary>
	public class MongoDashboardHistoryController : MongoControllerBase, IDashboardHistoryController
	{
		public MongoDashboardHistoryController(MongoGateway gateway)
			: base(gateway)
		{
		}

		private static string GetOriginalDashboardItemID(string dashboardid)
		{
			return "h|d|" + dashboardid + "|original";
		}

		private static string GetHistoryItemID(string userid, string widgetid, string widgettype)
		{
			if (string.IsNullOrEmpty(userid) && string.IsNullOrEmpty(widgettype))
			{
				return "h|" + widgetid;
			}
			if (string.IsNullOrEmpty(userid))
			{
				return "h|" + widgetid + "|" + widgettype;
			}
			return "h|" + widgetid + "|" + widgettype + "|" + userid;
		}

		private static string GetWidgetType(string itemid)
		{
			var parts = itemid.Split('|');
			if (parts.Length == 3 || parts.Length == 4)
			{
				return parts[2];
			}
			return null;
		}

		/// <summary>
		/// The dashboard's id as stored; 400 when it is not an ObjectId.
		/// </summary>
		private static BsonObjectId VerifyDashboardID(string dashboardid)
		{
			ObjectId id;
			if (!ObjectId.TryParse(dashboardid, out id))
				throw new WebProtocolException(HttpStatusCode.BadRequest);
			return new BsonObjectId(id);
		}

		/// <summary>
		/// Whether the dashboard is stored; 401 when the user id is not an ObjectId or the dashboard is
		/// not shared with the user.
		/// </summary>
		private bool VerifySharedWith(string userid, string dashboardid)
		{
			ObjectId uid;
			if (!ObjectId.TryParse(userid, out uid))
				throw new WebProtocolException(HttpStatusCode.Unauthorized);
			if (MongoSharedObjectsController.GetDashboard(Gateway, dashboardid, "_id") == null)
				return false;
			if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
				throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);
			return true;
		}

		/// <summary>
		/// The did of a stored (user or shared) widget; null when there is none.
		/// </summary>
		private string GetWidgetDID(string widgetid)
		{
			ObjectId id;
			if (!ObjectId.TryParse(widgetid, out id))
				return null;
			var widget = Gateway.UserPsmxWidgets.FindOne(Query.EQ("_id", new BsonObjectId(id)))
				?? Gateway.PsmxWidgets.FindOne(Query.EQ("_id", new BsonObjectId(id)));
			return widget == null ? null : widget["did", BsonString.Empty].AsString;
		}

		private IEnumerable<BsonDocument> GetResources(BsonObjectId dashboardid)
		{
			return Gateway.DashboardResources.Find(Query.EQ("dashboard", dashboardid)).ToList();
		}

		private BsonDocument GetResource(BsonObjectId dashboardid, string key)
		{
			return Gateway.DashboardResources.FindOne(Query.And(Query.EQ("dashboard", dashboardid), Query.EQ("key", key)));
		}

		private void SetResource(BsonObjectId dashboardid, string key, string content)
		{
			var doc = new BsonDocument(
				new BsonElement("dashboard", dashboardid),
				new BsonElement("key", key),
				new BsonElement("resource", content));
			var existing = GetResource(dashboardid, key);
			if (existing != null)
			{
				doc["_id"] = existing["_id"];
			}
			VerifyResponse_NoError(Gateway.DashboardResources.Save(doc, SafeMode));
		}

		private void RemoveResources(IEnumerable<BsonDocument> resources)
		{
			var ids = resources.Select(r => r["_id"]).ToList();
			if (ids.Count > 0)
			{
				VerifyResponse_NoError(Gateway.DashboardResources.Remove(Query.In("_id", ids), SafeMode));
			}
		}

		#region IDashboardHistoryController Members

		public IWidgetModel GetOriginalWidget(string userid, string dashboardid, string widgetid)
		{
			var dashboard = GetOriginalDashboard(dashboardid);
			if (dashboard == null)
				return null;

			IWidgetModel result = null;
			using (var odashboard = DashboardManager.GetDashboard(Guid.NewGuid().ToString(), dashboard, userid, false, true, false))
			{
				var widget = odashboard.GetWidget(GetWidgetDID(widgetid));
				if (widget == null)
					return null;
				result = new MongoWidget(new BsonDocument()).UpdateFrom(widget);
			}
			return result;
		}

		public string GetOriginalDashboard(string dashboardid)
		{
			var id = VerifyDashboardID(dashboardid);
			if (MongoSharedObjectsController.GetDashboard(Gateway, dashboardid, "_id") == null)
				return null;
			var resource = GetResource(id, GetOriginalDashboardItemID(dashboardid));
			if (resource == null)
				return null;
			return resource["resource"].AsString;
		}

		public void SetOriginalDashboard(string dashboardid, string content)
		{
			var id = VerifyDashboardID(dashboardid);
			if (MongoSharedObjectsController.GetDashboard(Gateway, dashboardid, "_id") == null)
				return;

			string key = GetOriginalDashboardItemID(dashboardid);
			if (string.IsNullOrEmpty(content))
			{
				VerifyResponse_NoError(Gateway.DashboardResources.Remove(Query.And(Query.EQ("dashboard", id), Query.EQ("key", key)), SafeMode));
			}
			else
			{
				SetResource(id, key, content);
			}
		}

		public IEnumerable<string> GetWidgetTypeHistory(string userid, string dashboardid, string widgetid)
		{
			var id = VerifyDashboardID(dashboardid);
			if (!VerifySharedWith(userid, dashboardid))
				return null;

			string prefix = "h|" + GetWidgetDID(widgetid) + "|";
			return GetResources(id)
				.Select(r => r["key"].AsString)
				.Where(key => key.StartsWith(prefix))
				.Select(key => GetWidgetType(key))
				.Where(type => !string.IsNullOrEmpty(type))
				.Distinct().ToArray();
		}

		public string GetWidgetHistory(string userid, string dashboardid, string widgetid, string widgettype)
		{
			if (string.IsNullOrEmpty(widgettype))
				throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgettype"));

			var id = VerifyDashboardID(dashboardid);
			if (!VerifySharedWith(userid, dashboardid))
				return null;

			var widgetDID = GetWidgetDID(widgetid);
			// the user's own history first, then the widget's general history
			var resource = GetResource(id, GetHistoryItemID(userid, widgetDID, widgettype))
				?? GetResource(id, GetHistoryItemID(null, widgetDID, widgettype));
			if (resource == null)
				return null;
			return resource["resource"].AsString;
		}

		public void SetWidgetHistory(string userid, string dashboardid, string widgetid, string widgettype, string content)
		{
			if (string.IsNullOrEmpty(widgettype))
				throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_NullArgument, "widgettype"));

			var id = VerifyDashboardID(dashboardid);
			if (!VerifySharedWith(userid, dashboardid))
				throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

			SetResource(id, GetHistoryItemID(userid, GetWidgetDID(widgetid), widgettype), content);
		}

		public void DeleteWidgetsHistory(string userid, string dashboardid, IEnumerable<string> widgetdids)
		{
			var id = VerifyDashboardID(dashboardid);
			if (!VerifySharedWith(userid, dashboardid))
				throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

			var prefixes = widgetdids.Select(w => "h|" + w).ToList();
			RemoveResources(GetResources(id).Where(r => prefixes.Any(p => r["key"].AsString.StartsWith(p))));
		}

		public void DeleteDashboardWidgetsHistory(string userid, string dashboardid)
		{
			var id = VerifyDashboardID(dashboardid);
			if (!VerifySharedWith(userid, dashboardid))
				throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "dashboard"));

			RemoveResources(GetResources(id).Where(r => r["key"].AsString.StartsWith("h|") && !r["key"].AsString.StartsWith("h|d|")));
		}

		#endregion
	}
}

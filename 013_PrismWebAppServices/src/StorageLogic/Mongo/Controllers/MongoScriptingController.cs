/*
 * Stores and reads the custom scripts of dashboards and their widgets in the Scripts collection.
 * Each document holds a dashboard ObjectId, a scriptType of "widget" or "dashboard", the script
 * text and, for widget scripts, a widget id string. The get and set methods first check the user's
 * dashboard access and throw Unauthorized on failure, while the delete methods only validate their
 * arguments. The setters look up an existing matching document and copy its _id into the new one
 * before saving, so one script is kept per widget or dashboard. The template methods return client
 * resources, and GetAllDashboardScripts merges a dashboard's scripts into one map.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using MongoDB.Bson;
using MongoDB.Driver.Builders;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
  public class MongoScriptingController : MongoControllerBase, IScriptingController
  {
    /// <summary>
    /// Key for the dashboard-level script in the map from GetAllDashboardScripts, where widget ids
    /// are the other keys.
    /// </summary>
    public const string dashboardScriptName = "dashboardExtension";

    public MongoScriptingController(MongoGateway gateway)
      : base(gateway)
    {
    }

    public string GetWidgetScript(string userid, string dashboardid, string widgetdid)
    {
      if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
        throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

      var script = Gateway.Scripts.FindOne(Query.And(
        Query.EQ("dashboard", new BsonObjectId(dashboardid)),
        Query.EQ("widget", widgetdid),
        Query.EQ("scriptType", "widget")));

      // Null means no script has been saved for this widget, which is distinct from a saved empty
      // script.
      if (script == null)
        return null;

      return script["script"].AsString;
    }

    public void DeleteWidgetScript(string dashboardid, string widgetdid)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNullOrEmptyString(widgetdid, "widgetdid");

      // There is no scriptType filter, so any script document with this dashboard and widget is
      // removed.
      VerifyResponse_NoError(Gateway.Scripts.Remove(Query.And(
                               Query.EQ("dashboard", new BsonObjectId(dashboardid)),
                               Query.EQ("widget", widgetdid))));
    }

    public void SetWidgetScript(string userid, string dashboardid, string widgetdid, string script)
    {
      if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
        throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

      // These values are built once and used in both the stored document and the lookup query, so
      // the lookup matches exactly what gets saved.
      var mdashboardid = new BsonObjectId(dashboardid);
      var scriptTypeWidget = new BsonString("widget");
      var doc = new BsonDocument
      {
      	{"dashboard", mdashboardid},
      	{"widget", widgetdid},
      	{"script", new BsonString(script)},
      	{"scriptType", scriptTypeWidget}
      };

      var doclist = Gateway.Scripts.Find(Query.And(
        Query.EQ("dashboard", mdashboardid),
        Query.EQ("widget", widgetdid),
        Query.EQ("scriptType", scriptTypeWidget))).SetLimit(1);
        
      // Only the _id of at most one matching document is fetched.
      var existingDoc = doclist.SetFields("_id").FirstOrDefault();
      if (existingDoc != null) 
      {
        // Copying the existing _id makes Save replace that document; without it Save would insert
        // a second script for the same widget.
        doc["_id"] = existingDoc["_id"];
      }

      VerifyResponse_NoError(Gateway.Scripts.Save(doc));
    }

    public void DeleteWidgetScripts(string dashboardid, IEnumerable<string> widgetids)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNull(widgetids, "widgetids");

      VerifyResponse_NoError(
        Gateway.Scripts.Remove(Query.And(
          Query.EQ("dashboard", new BsonObjectId(dashboardid)),
          Query.EQ("scriptType", "widget"),
          Query.In("widget", widgetids.Select(id => new BsonObjectId(id))))));
    }

    /// <summary>
    /// Removes the widget scripts whose widget id is not in the list. An empty list removes every
    /// widget script of the dashboard, while the dashboard script stays because of the scriptType
    /// filter.
    /// </summary>
    public void DeleteWidgetScriptsNotIn(string dashboardid, IEnumerable<string> widgetids)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNull(widgetids, "widgetids");

      VerifyResponse_NoError(
        Gateway.Scripts.Remove(Query.And(
          Query.EQ("dashboard", new BsonObjectId(dashboardid)),
          Query.EQ("scriptType", "widget"),
          Query.NotIn("widget", widgetids.Select(id => (BsonValue)id)))));
    }

    public string GetWidgetScriptTemplate(string dashboardid, string widgetdid)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNullOrEmptyString(widgetdid, "widgetdid");

      // Only the widgetType field of the widget is requested.
      var widget = VerifyFindOneAndWrap<MongoSharedObject>(
        MongoSharedObjectsController.GetWidget(Gateway, dashboardid, widgetdid, 
                                               new[] { "widgetType" }), "widget");
      string widgetType = widget.UnderlyingDocument["widgetType"].RawValue.ToString();

      // Any other type, including a missing or empty one, gets the generic widget template.
      if (widgetType == "button")
      {
        return ClientApplication.GetResource("ext/button_template");
      }
      else
      {
        return ClientApplication.GetResource("ext/widget_template");
      }

    }

    public string GetDashboardScriptTemplate(string dashboardid)
    {
      // Every dashboard gets the same template.
      return ClientApplication.GetResource("ext/dashboard_template");
    }


    public string GetDashboardScript(string userid, string dashboardid)
    {
      if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
        throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

      var script = Gateway.Scripts.FindOne(Query.And(
        Query.EQ("dashboard", new BsonObjectId(dashboardid)),
        Query.EQ("scriptType", "dashboard")));

      
      if (script == null)
        return null;

      return script["script"].AsString;
    }

    public void SetDashboardScript(string userid, string dashboardid, string script)
    {
      if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
        throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

      var mdashboardid = new BsonObjectId(dashboardid);
      var scriptTypeDashboard = new BsonString("dashboard");

      var doc = new BsonDocument
      {
      	{"dashboard", mdashboardid},
      	{"script", new BsonString(script)},
      	{"scriptType", scriptTypeDashboard}
      };

      // If doc already exists, grab the existing _id and apply to the new doc

      var doclist = Gateway.Scripts.Find(Query.And(
        Query.EQ("dashboard", mdashboardid),
        Query.EQ("scriptType", scriptTypeDashboard))).SetLimit(1);

      // This uses the same pattern as SetWidgetScript: reusing the found _id keeps a single
      // dashboard script per dashboard.
      var existingDoc = doclist.SetFields("_id").FirstOrDefault();
      if (existingDoc != null) 
      {
        doc["_id"] = existingDoc["_id"];
      }

      VerifyResponse_NoError(Gateway.Scripts.Save(doc));
    }

    public void DeleteAllDashboardScripts(string dashboardid)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");

      // Removes the dashboard's own script and every widget script in one call.
      VerifyResponse_NoError(Gateway.Scripts.Remove(Query.EQ("dashboard", new BsonObjectId(dashboardid))));
    }

    public IDictionary<string, string> GetAllDashboardScripts(string userid, string dashboardid)
    {
      if (!AppControllers.SharedObjects.CheckDashboardAccess(userid, dashboardid))
        throw new WebProtocolException(HttpStatusCode.Unauthorized, CommonResources.Error_Unauthorized);

      var results = new Dictionary<string, string>();
      
      string scriptName;
      foreach (var script in Gateway.Scripts.Find(Query.EQ("dashboard", new BsonObjectId(dashboardid))))
      {
        // For example, documents {scriptType "dashboard", script "a"} and {scriptType "widget",
        // widget "w1", script "b"} yield {"dashboardExtension": "a", "w1": "b"}. A later document
        // with the same key overwrites an earlier one.
        if (script["scriptType"].AsString == "dashboard")
        {
          scriptName = dashboardScriptName;
        }
        else
        {
          scriptName = script["widget"].AsString;
        }

        results[scriptName] = script["script"].AsString;
      }

      return results;
    }
  }


}

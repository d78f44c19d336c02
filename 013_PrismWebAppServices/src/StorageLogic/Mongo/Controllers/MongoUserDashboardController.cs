using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
  public class MongoUserDashboardController : MongoControllerBase, IUserDashboardController
  {
    public MongoUserDashboardController(MongoGateway gateway) : base(gateway) { }

    /// <summary>
    /// Widgets belong to a user dashboard through a tag that holds that dashboard's id, as well as
    /// through the user field.
    /// </summary>
    internal static IEnumerable<BsonDocument> GetWidgetDocuments(MongoGateway gw, BsonObjectId userid, BsonObjectId tagid)
    {
      return gw.UserPsmxWidgets.Find(Query.And(Query.EQ("user", userid), Query.EQ("tags", tagid)));
    }

    internal static IMongoQuery GetDashboardQuery(string userid, string dashboardid)
    {
      // The user copy is found by its source (the shared dashboard id) and its user, not by its
      // own _id. Both strings must be valid ObjectId hex or the constructor throws.
      return Query.And(Query.EQ("source", new BsonObjectId(dashboardid)), Query.EQ("user", new BsonObjectId(userid)));
    }

    /// <summary>
    /// Retrieves a user customized dashboard model.
    /// </summary>
    /// <param name="userid">The id of the user who's dashboard to retrieve.</param>
    /// <param name="dashboardid">The id of the dashboard to retrieve.</param>
    /// <param name="fetchWidgets">Indicates whether to fetch customized widget models.</param>
    /// <returns>Returns an IDashboardModel representing the requested user dashboard.</returns>
    public IDashboardModel GetDashboard(string userid, string dashboardid, bool fetchWidgets)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");

      // At most one user copy per user and shared dashboard is expected; FindOne returns the first
      // match.
      var bsond = Gateway.UserPsmxs.FindOne(GetDashboardQuery(userid, dashboardid));
      MongoDashboard dashboard = null;
      if (bsond == null)
      {
        // if no user dashboard exists, create one for this user //

        // populate the user dashboard with the default shared dashboard (without widgets)
        var shared = (MongoDashboard)AppControllers.SharedObjects.GetDashboard(userid, dashboardid, false);
        // Keep the shared id before the document is reused, because _id is overwritten below with
        // the new user copy id.
        var sourceid = shared.id;
        dashboard = new MongoDashboard(shared.UnderlyingDocument);

        // The user and source ids are set on the copy so that GetDashboardQuery can find it on
        // later calls.
        dashboard.user = userid;
        dashboard.source = sourceid;
        var now = DateTime.Now;
        dashboard.created = now;
        dashboard.lastUpdated = now;
        dashboard.lastUsed = now;
        // remove source attributes that should not exist in user dashboard
        dashboard.RemoveAttributes(new[] { "shares" });

        // create a new id for the user dashboard //
        var mongoId = ObjectId.GenerateNewId().ToString();
        // replace the id of the dashboard with the user dashboard id 
        dashboard["_id"] = new BsonObjectId(mongoId);

        if (fetchWidgets)
        {
          // get a list of default widgets to populate user dashboard
          var sharedWidgets = AppControllers.SharedObjects.GetWidgets(sourceid);

          // keep the shared widget id as the source of the user widget
          // replace the widget id with a new user widget id
          foreach (var widget in sharedWidgets.Cast<MongoWidget>())
          {
            // The shared widget's id is kept as the source before its _id is replaced with a new
            // one.
            widget.source = widget.id;
            widget.user = userid;
            widget.created = now;
            widget.lastUpdated = now;
            widget.lastUsed = now;
            // replace the id of the widget with a mongoId
            widget["_id"] = ObjectId.GenerateNewId();
            // set the id of the user dashboard as a new tag
            // this will be used to determine ownership of user dashboard widgets
            widget.Tags.AddTag(mongoId);

            // Widgets are added to the dashboard first, so that the batch insert below can take
            // them from dashboard.Widgets.
            dashboard.AddWidget(widget);
          }

          // persist user widgets in the database
          VerifyResponse_NoError(Gateway.UserPsmxWidgets.InsertBatch(
            dashboard.Widgets.Cast<MongoWidget>().Select(w => w.UnderlyingDocument),
            SafeMode));
        }

        // persist new user dashboard in the database
        VerifyResponse_NoError(Gateway.UserPsmxs.Save(dashboard.UnderlyingDocument, SafeMode));
      }
      else
      {
        // An existing copy is used as stored; its widgets are the ones tagged with the copy's own
        // id, not with the shared id.
        dashboard = new MongoDashboard(bsond);
        if (fetchWidgets)
        {
          // dashboard.id is still the user copy id at this point; it is swapped for dashboardid
          // only further down.
          dashboard.AddWidgets(GetWidgets(userid, dashboard.id));
        }
      }

      // set the isOwner flag
      dashboard["isOwner"] = dashboard.owner == userid;

      // replace the user dashboard id with the dashboard source id
      dashboard.id = dashboardid;

      // The returned model carries the shared dashboard id, so callers never see the user copy's
      // _id.
      return dashboard;
    }

    /// <summary>
    /// Sets the dashboard psmx for the given user dashboard.
    /// </summary>
    /// <param name="userid">User id associated with the dashboard.</param>
    /// <param name="dashboardid">Id of the dashboard to update.</param>
    /// <param name="psmx">Updated full-dashboard PSMX to set for the matching dashboard.</param>
    public void SetPsmx(string userid, string dashboardid, string psmx)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNullOrEmptyString(psmx, "psmx");
      // Matches by user and source, so only this user's copy is changed; the update does nothing
      // if no copy has been created yet.
      VerifyResponse_NoError(Gateway.UserPsmxs.Update(GetDashboardQuery(userid, dashboardid),
                                                Update.Set("psmx", new BsonString(psmx))));
    }

    /// <summary>
    /// Takes a widget's updated layout and saves it as part of the dashboard's PSMX.
    /// </summary>
    /// <param name="userid">The user associated with the dashboard to update.</param>
    /// <param name="dashboardid">The dashboard to update.</param>
    /// <param name="widgetid">The widget to update.</param>
    /// <param name="widgetdid">The widget to update.</param>
    /// <param name="layout">The updated layout of the designated widget.</param>
    public void SetUserWidgetLayout(string userid, string dashboardid, string widgetid, string widgetdid, obj layout)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      VerifyArgument_NonNullOrEmptyString(widgetid, "widgetid");
      VerifyArgument_NonNullOrEmptyString(widgetdid, "widgetdid");
      VerifyArgument_NonNull(layout, "layout");

      // The widget's layout lives under its did inside the dashboard's layout.widgets subdocument,
      // so only that one entry is replaced and the other widgets' layouts stay as they are.
      var fieldUpdate = "layout.widgets." + widgetdid;
      VerifyResponse_NoError(Gateway.UserPsmxs.Update(
        GetDashboardQuery(userid, dashboardid),
        Update.Set(fieldUpdate, layout.ToBsonDocument()) 
      ));

      XElement psmxml = null;
      // The PSMX is parsed under the invariant culture so that numbers in the XML are not read
      // with the server's regional settings.
      Culture.RunInvariant(() =>
      {
        // This reads the copy from the database again, after the layout update above, so the PSMX
        // is current.
        psmxml = XElement.Parse(AppControllers.GetUserDashboardController()
          .GetDashboard(userid, dashboardid, false).psmx);
      });

      // update the widget's layout in the user PSMX stored
      var widgetElement = psmxml
        .Element("Pages").Elements("Sheet").FirstOrDefault()
        .Element("Elements").Elements().FirstOrDefault(e => e.GetAttString("did") == widgetdid);

      var location = widgetElement.Element("Location");
      // Layout values may come as CSS-style lengths such as "120px"; Unit parses them, and the
      // cast drops any fraction, so "120.7px" is stored as X="120".
      location.Attribute("X").Value = ((int)new Unit(Convert.ToString(layout["left"], Culture.Invariant)).Value).ToString(Culture.Invariant);
      location.Attribute("Y").Value = ((int)new Unit(Convert.ToString(layout["top"], Culture.Invariant)).Value).ToString(Culture.Invariant);

      var size = widgetElement.Element("Size");
      size.Attribute("Width").Value = ((int)new Unit(Convert.ToString(layout["width"], Culture.Invariant)).Value).ToString(Culture.Invariant);
      size.Attribute("Height").Value = ((int)new Unit(Convert.ToString(layout["height"], Culture.Invariant)).Value).ToString(Culture.Invariant);

      // The whole edited PSMX is written back unformatted, so this second update replaces the psmx
      // field that the layout update above left unchanged.
      SetPsmx(userid, dashboardid, psmxml.ToString(SaveOptions.DisableFormatting));
    }

    /// <summary>
    /// Retrieves the widget models of the specified user and tag.  This includes fetching user settings.
    /// </summary>
    /// <param name="userid">User id who's widget settings to fetch.</param>
    /// <param name="tagid">Id of the user dashboard tagged on the widgets to fetch.</param>
    /// <returns>Returns a list of any user widget settings set on the given dashboard.</returns>
    public IEnumerable<IWidgetModel> GetWidgets(string userid, string tagid)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      VerifyArgument_NonNullOrEmptyString(tagid, "tagid");

      // get user customized widgets for this user and dashboard //
      var widgetDocuments = GetWidgetDocuments(Gateway, new BsonObjectId(userid), new BsonObjectId(tagid));
      // The sequence is lazy, so the query only runs when the caller enumerates the result.
      return widgetDocuments.Select(w => (IWidgetModel)new MongoWidget(w));
    }

    /// <summary>
    /// Set a list of attribute values of the given user widget.
    /// </summary>
    /// <param name="userid">User id associated with the widget to set.</param>
    /// <param name="dashboardid">Dashboard id containing the widget to set.</param>
    /// <param name="widgetid">Widget id associated with the widget to set.</param>
    /// <param name="properties">List of properties to set on the given widget.</param>
    public void SetWidgetAtts(string userid, string dashboardid, string widgetid, obj properties)
    {
    }

    /// <summary>
    /// Sets the value of an attribute of the given user widget.
    /// </summary>
    /// <param name="userid">User id associated with the widget whose attribute to set.</param>
    /// <param name="dashboardid">Dashboard id containing the widget whose attribute to set.</param>
    /// <param name="widgetid">Widget id associated with the widget whose attribute to set.</param>
    /// <param name="attName">Name of the attribute to set on the given widget.</param>
    /// <param name="attValue">Value of the attribute to set.</param>
    public void ResetWidgetAtt(string userid, string dashboardid, string widgetid, string attName,
                                          obj attValue)
    {
    }

    /// <summary>
    /// Gets the values of the specified propertyNames on a given user widget.
    /// </summary>
    /// <param name="userid">User id of the widget whose attributes to retrieve.</param>
    /// <param name="dashboardid">Id of the dashboard containing the widget whose attributes to retrieve.</param>
    /// <param name="widgetid">Widget id who's attributes to retrieve.</param>
    /// <param name="propertyNames">Property names of the widget's attributes to retrieve.</param>
    /// <returns>An object whose keys are the property names requested, and whose corresponding values
    /// are the values requested.</returns>
    public obj GetWidgetAtts(string userid, string dashboardid, string widgetid, obj propertyNames)
    {
      return null;
    }

    public void DeleteUserDashboard(string userid, string dashboardid)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      var mUserid = new BsonObjectId(userid);
      var mDashboardid = new BsonObjectId(dashboardid);
      var copy = Gateway.UserPsmxs.FindOne(Query.And(
                                         Query.EQ("user", mUserid),
                                         Query.EQ("source", mDashboardid)));
      if (copy != null)
        VerifyResponse_NoError(Gateway.UserPsmxWidgets.Remove(Query.And(
                                         Query.EQ("user", mUserid),
                                         Query.EQ("tags", copy["_id"]))));
      VerifyResponse_NoError(Gateway.UserPsmxs.Remove(Query.And(
                                         Query.EQ("user", mUserid),
                                         Query.EQ("source", mDashboardid))));
    }

    public void DeleteByUser(string userid)
    {
      VerifyArgument_NonNullOrEmptyString(userid, "userid");
      var mUserid = new BsonObjectId(userid);
      // Widgets and dashboards of the user are removed in two separate calls, so a failure of the
      // second leaves the dashboards in place.
      VerifyResponse_NoError(Gateway.UserPsmxWidgets.Remove(Query.EQ("user", mUserid)));
      VerifyResponse_NoError(Gateway.UserPsmxs.Remove(Query.EQ("user", mUserid)));
    }

    public void DeleteAll(string dashboardid)
    {
      VerifyArgument_NonNullOrEmptyString(dashboardid, "dashboardid");
      var mDashboardid = new BsonObjectId(dashboardid);
      // User copies are found by their source. Their widgets are tagged with the copy ids, so they
      // are matched separately by tag.
      VerifyResponse_NoError(Gateway.UserPsmxs.Remove(Query.EQ("source", mDashboardid)));
      VerifyResponse_NoError(Gateway.UserPsmxWidgets.Remove(Query.EQ("tags", mDashboardid)));
    }

  }
}

/*
 * Keeps folders (documents of type "tag" in Gateway.Tags), dashboards (Gateway.Psmxs) and widgets
 * (Gateway.PsmxWidgets) in MongoDB, and answers access and sharing questions about them. A
 * dashboard's "tags" array holds its folder's ObjectId, and a widget's "tags" array holds its
 * dashboard's ObjectId; the folder queries, deletes and access checks all follow these links.
 * Creating or rewriting a dashboard parses its psmx XML with MongoDashboard.ConvertPsmx into a
 * layout and widget documents. The dashboard document is written first and the widgets second, and
 * a failed widget write deletes the whole dashboard. Deletes cascade from folder to dashboards to
 * per-user dashboards, scripts and widgets, with the dashboard document removed last. A user
 * reaches an object by owning it or by a "shares" entry whose tgtid is the user's id, on the
 * object itself or, for a dashboard, on one of its folders.
 */
using System.Dynamic;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using LanveRel;
using Prism.Runtime.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
    /// <summary>
    /// Declares no fields of its own, so every read and write goes through Gateway and through the
    /// checks inherited from MongoControllerBase.
    /// </summary>
    public class MongoSharedObjectsController : MongoControllerBase, ISharedObjectsController
    {
        public MongoSharedObjectsController( MongoGateway gateway )
            : base( gateway )
        {
        }

        /// <summary>
        /// Finds the dashboard by its ObjectId string and returns only the listed fields, or null
        /// when none matches. A string that is not a valid ObjectId fails in the BsonObjectId
        /// constructor before any query runs.
        /// </summary>
        internal static BsonDocument GetDashboard( MongoGateway gw, string dashboardid, params string[] attributes )
        {
            return gw.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( dashboardid ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        internal static BsonDocument GetWidget( MongoGateway gw, string widgetid, params string[] attributes )
        {
            // Widgets are found by _id here, while the overload below matches on the widget's own
            // "did" string.
            return gw.PsmxWidgets.Find( Query.EQ( "_id", new BsonObjectId( widgetid ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        /// <summary>
        /// Matches a widget whose "did" equals widgetdid and whose "tags" array contains the
        /// dashboard's ObjectId, so the same did on two dashboards resolves to the one asked for.
        /// </summary>
        internal static BsonDocument GetWidget( MongoGateway gw, string dashboardid, string widgetdid, params string[] attributes )
        {
            return gw.PsmxWidgets.Find( Query.And( Query.EQ( "did", widgetdid ), Query.EQ( "tags", new BsonObjectId( dashboardid ) ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        #region ISharedObjectsController Members

        public IEnumerable<ISharedObjectModel> GetTags( string userid )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            // Only folders owned by the user or carrying a share entry for the user match, so a
            // folder that is merely public is not returned.
            var query =
                Query.And(
                    Query.EQ( "type", "tag" ),
                    Query.Or(
                        Query.EQ( "owner", new BsonObjectId( userid ) ),
                        Query.ElemMatch( "shares", Query.EQ( "tgtid", new BsonObjectId( userid ) ) ) ) );

            // The Select runs over a live cursor, so the query is sent again each time the result
            // is enumerated.
            return Gateway.Tags.Find( query ).Select( f => new MongoSharedObject( f ) );
        }

        public ISharedObjectModel GetTag( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var q = Gateway.Tags.FindOne( Query.EQ( "_id", new BsonObjectId( id ) ) );
            // The result passes through VerifyFindOne with the name "tag", and VerifyAccess then
            // checks the user against the wrapped folder before it is returned.
            q = VerifyFindOne( q, "tag" );

            return VerifyAccess( new MongoSharedObject( q ), userid );
        }

        public void DeleteFolder( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            // Only the user's CanDelete right is checked before the cascade starts.
            var user = UserCache.Get( userid );
            if( user == null || !user.CanDelete() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            var tagid = new BsonObjectId( id );

            // Delete all dashboards in folder, too
            var cursor = Gateway.Psmxs.Find( Query.EQ( "tags", tagid ) ).SetFields( "_id" );
            // The cursor fetches only "_id"; RawValue.ToString gives the hex string
            // DeleteDashboard expects, and DeleteDashboard re-checks the user and clears each
            // dashboard's widgets, scripts and per-user copies.
            foreach( var bson in cursor )
                DeleteDashboard( userid, bson["_id"].RawValue.ToString() );

            // The folder goes last, so if deleting a dashboard throws, the folder and its
            // remaining dashboards stay in place.
            VerifyResponse_NoError( Gateway.Tags.Remove( Query.EQ( "_id", tagid ) ) );
        }

        public ISharedObjectModel CreateTag( string userid, string title, params string[] tags )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( title, "title" );

            var user = UserCache.Get( userid );
            if( user == null || !user.CanEdit() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            var doc = new BsonDocument();
            // The wrapper writes its properties into doc, and doc itself is what gets inserted, so
            // the returned model reflects the stored document.
            var tg = new MongoSharedObject( doc );

            tg.title = title;
            tg.owner = userid;
            tg.owner = userid;
            tg.type = "tag";
            // A single timestamp keeps created, lastUpdated and lastUsed equal on a new folder; it
            // is local time, not UTC.
            DateTime now = DateTime.Now;
            tg.created = now;
            tg.lastUpdated = now;
            tg.lastUsed = now;

            // An empty tags list adds nothing.
            foreach( var tag in tags )
                tg.Tags.AddTag( tag );

            VerifyResponse_NoError( Gateway.Tags.Insert( doc ) );

            return tg;
        }

        public bool CheckTagAccess( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var q = Gateway.Tags.FindOne( Query.EQ( "_id", new BsonObjectId( id ) ) );
            q = VerifyFindOne( q, "tag" );
            var t = new MongoSharedObject( q );
            // The answer comes from Shares.HasShare alone; unlike GetTag, this method does not
            // call VerifyAccess.
            return t.Shares.HasShare( userid );
        }

        public bool IsPublicTag( string id )
        {
            // A missing folder is handled by VerifyFindOne rather than producing false.
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var q = Gateway.Tags.FindOne( Query.EQ( "_id", new BsonObjectId( id ) ) );
            q = VerifyFindOne( q, "tag" );
            var obj = new MongoSharedObject( q );
            return obj.Shares.IsPublic();
        }

        public IDashboardModel CreateDashboard( string userid, ISharedObjectModel tag, string did, string title, string psmx )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( did, "did" );
            VerifyArgument_NonNullOrEmptyString( title, "title" );

            // Creating a dashboard requires the CanEdit right; psmx itself is not checked here and
            // goes straight to ConvertPsmx.
            var user = UserCache.Get( userid );
            if( user == null || !user.CanEdit() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            // The id is generated before parsing so ConvertPsmx can stamp each widget with this
            // dashboard's id and the folder's id. Item1 of the result is the layout and Item2 is
            // the widget list.
            var id = ((BsonValue)BsonObjectId.GenerateNewId()).RawValue.ToString();
            var doc = new BsonDocument();
            var parsed = MongoDashboard.ConvertPsmx( psmx, tag.id, id );

            doc["layout"] = parsed.Item1;
            // The folder's ObjectId in "tags" is the link that DeleteFolder,
            // GetSharedObjectsByTagId and the access checks follow.
            doc["tags"] = new BsonArray( new BsonValue[] { new BsonObjectId( tag.id ) } );
            
            var dash = new MongoDashboard( doc );
            dash.title = title;
            dash.id = id;
            dash.psmx = psmx;
            dash.did = did;
            dash.owner = userid;
            dash.type = "dashboard";
            // The model receives the same widget objects whose documents are batch-inserted below.
            dash.AddWidgets( parsed.Item2 );

            DateTime now = DateTime.Now;
            dash.created = now;
            dash.lastUpdated = now;
            dash.lastUsed = now;

            // The dashboard document exists before its widgets, which is why the catch block below
            // has something to remove.
            VerifyResponse_NoError( Gateway.Psmxs.Insert( doc ) );
            try
            {
                VerifyResponse_NoError( Gateway.PsmxWidgets.InsertBatch( parsed.Item2.Select( w => w.UnderlyingDocument ) ) );
            }
            catch
            {
                // DeleteDashboard removes the dashboard and any widgets already tagged with it,
                // and throw then rethrows the original exception to the caller.
                DeleteDashboard( userid, id );
                throw;
            }

            return dash;

        }
        /// <summary>
        /// Follows the same steps as SetDashboardPsmx and, in addition, deletes every stored
        /// per-user dashboard for this id.
        /// </summary>
        public IDashboardModel ResetDashboardPsmx( string userid, string folderid, string id, string psmx )
        {
            VerifyArgument_NonNullOrEmptyString( psmx, "psmx" );

            // GetDashboard verifies both ids and the user's access; fetchWidgets is false, so the
            // returned model is not given the new widgets.
            var dash = this.GetDashboard( userid, id, false );
            dash.psmx = psmx;

            // folderid comes from the caller rather than from the stored dashboard, so the new
            // widgets carry whatever folder id is passed in.
            var parsed = MongoDashboard.ConvertPsmx( psmx, folderid, id );

            var _id = new BsonObjectId( id );
            VerifyResponse_NoError(
                Gateway.Psmxs.Update(
                Query.EQ( "_id", _id ),
                Update
                .Set( "psmx", new BsonString( psmx ) )
                .Set( "layout", parsed.Item1 ),
                SafeMode ) );
            
            // Replace widgets
            try
            {
                // The old widgets must be removed first; otherwise both the old and new sets would
                // stay tagged with this dashboard.
                VerifyResponse_NoError( Gateway.PsmxWidgets.Remove( Query.EQ( "tags", _id ) ) );
                
                VerifyResponse_NoError( Gateway.PsmxWidgets.InsertBatch( parsed.Item2.Select( w => w.UnderlyingDocument ) ) );
            }
            catch
            {
                // Don't keep around half-finished psmx
                DeleteDashboard( userid, id );
                throw;
            }

            // Lastly, query for all dashboard scripts stored for this id and remove any who's
            // widgets don't currently exist on the dashboard.
            var dids = XElement.Parse( psmx ).Element( "Pages" ).Element( "Sheet" ).Element( "Elements" ).Elements().Select( lmntxml => SerializationExtensions.GetAttString( lmntxml, "did" ) );
            // The did list is read from the first Pages, Sheet and Elements elements of the psmx.
            // If any of them is absent, the chain above throws a NullReferenceException after the
            // dashboard and widgets have already been rewritten.
            AppControllers.Scripting.DeleteWidgetScriptsNotIn( id, dids );

            // This is the only step that distinguishes a reset from SetDashboardPsmx: users'
            // stored per-user dashboards for this id are discarded.
            AppControllers.UserDashboard.DeleteAll( id );
            
            return dash;

        }
        /// <summary>
        /// Rewrites psmx, layout and widgets as ResetDashboardPsmx does, but keeps the per-user
        /// dashboard data.
        /// </summary>
        public IDashboardModel SetDashboardPsmx( string userid, string folderid, string id, string psmx )
        {
            VerifyArgument_NonNullOrEmptyString( psmx, "psmx" );

            var dash = this.GetDashboard( userid, id, false );
            dash.psmx = psmx;
            
            // The layout and widgets are rebuilt from the new psmx with the caller's folder id and
            // the existing dashboard id.
            var parsed = MongoDashboard.ConvertPsmx( psmx, folderid, id );

            var _id = new BsonObjectId( id );
            VerifyResponse_NoError(
                Gateway.Psmxs.Update(
                Query.EQ( "_id", _id ),
                Update
                .Set( "psmx", new BsonString( psmx ) )
                .Set( "layout", parsed.Item1 ),
                SafeMode ) );

            // Replace widgets
            try
            {
                // Remove followed by InsertBatch replaces the widget set; a failure in either call
                // deletes the dashboard in the catch block below.
                VerifyResponse_NoError( Gateway.PsmxWidgets.Remove( Query.EQ( "tags", _id ) ) );
                VerifyResponse_NoError( Gateway.PsmxWidgets.InsertBatch( parsed.Item2.Select( w => w.UnderlyingDocument ) ) );
            }
            catch
            {
                // Don't keep around half-finished psmx
                DeleteDashboard( userid, id );
                throw;
            }

            // Lastly, query for all dashboard scripts stored for this id and remove any who's
            // widgets don't currently exist on the dashboard.
            var dids = XElement.Parse( psmx ).Element( "Pages" ).Element( "Sheet" ).Element( "Elements" ).Elements().Select( lmntxml => SerializationExtensions.GetAttString( lmntxml, "did" ) );
            // Scripts whose widget did no longer appears in the new psmx are removed, and scripts
            // for dids that remain are kept.
            AppControllers.Scripting.DeleteWidgetScriptsNotIn( id, dids );

            return dash;
        }

        public IDashboardModel GetDashboard( string userid, string dashboardid, bool fetchWidgets )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( dashboardid, "dashboardid" );

            // FetchAndWrap runs the lookup and uses the name "dashboard" when nothing is found.
            var dash = FetchAndWrap<MongoDashboard>( () =>
                Gateway.Psmxs.FindOne( Query.EQ( "_id", new BsonObjectId( dashboardid ) ) ),
                "dashboard" );

            VerifyAccess( dash, userid );

            if( fetchWidgets )
                dash.AddWidgets( AppControllers.Widget.GetWidgets( userid, dash ) );

            return dash;
        }

        public void DeleteDashboard( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var user = UserCache.Get( userid );
            // Deletion needs only the CanDelete right; the dashboard's existence is not checked
            // first.
            if( user == null || !user.CanDelete() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            // Here "did" holds the dashboard's ObjectId, not a widget's did string.
            var did = new BsonObjectId( id );

            // Delete all widgets for this dashboard.

            AppControllers.UserDashboard.DeleteAll( id );
            // Per-user dashboards and scripts are cleared before the widgets, and the dashboard
            // document is removed last.
            AppControllers.Scripting.DeleteAllDashboardScripts( id );

            VerifyResponse_NoError( Gateway.PsmxWidgets.Remove( Query.EQ( "tags", did ) ) );
            VerifyResponse_NoError( Gateway.Psmxs.Remove( Query.EQ( "_id", did ) ) );

        }

        public bool IsPublicDashboard( string id )
        {
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            // Only _id, tags, owner and shares are fetched, which is enough for both the dashboard
            // check and the folder lookup.
            MongoCursor<BsonDocument> cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "_id", "tags", "owner", "shares" );
            var o = FetchAndWrap<MongoSharedObject>( () =>
                cursor.FirstOrDefault(), "dashboard" );

            // If shared publicly
            if( o.Shares.IsPublic() )
                return true;

            // The folder query is built from every folder id in the dashboard's "tags" array; the
            // ToArray call turns them into the array OrEq takes.
            cursor = Gateway.Tags.Find( MongoQuerying.OrEq( "_id", o.tags.Select( t => t ).ToArray() ) );
            cursor.SetFields( "_id", "owner", "shares" );
            var objs = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" );
            // The dashboard is public when any of its folders is public; Any returns false when no
            // folder matches.
            return objs.Any( t => t.Shares.IsPublic() );

        }

        public bool CheckDashboardAccess( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            MongoCursor<BsonDocument> cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "_id", "tags", "owner", "shares" );
            // The dashboard's own shares are checked first, and the folder query runs only when
            // they do not grant access.
            var o = FetchAndWrap<MongoSharedObject>( () =>
                cursor.FirstOrDefault(), "dashboard" );

            // If the user has access to the dashboard itself
            if( o.Shares.CheckAccess( userid ) )
                return true;

            cursor = Gateway.Tags.Find( MongoQuerying.OrEq( "_id", o.tags.Select( t => t ).ToArray() ) );
            cursor.SetFields( "_id", "owner", "shares" );
            var objs = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" );

            // Access to any one of the dashboard's folders is enough.
            return objs.Any( t => t.Shares.CheckAccess( userid ) );
        }

        [Obsolete]
        public object dep_GetDashboardSiblings( string id )
        {
            // Returns the first folder of a dashboard together with all dashboards in that folder,
            // using the session's current user rather than a parameter.
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "tags" );
            var dash = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" ).FirstOrDefault();
            if( dash == null )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "dashboard" ) );

            // Only the first folder in the dashboard's "tags" array is used, and an empty array
            // produces NotFound "folder".
            var tagid = dash.Tags.Tags.FirstOrDefault();
            if( string.IsNullOrEmpty( tagid ) )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "folder" ) );
            var _tagid = new BsonObjectId( tagid );

            // Fetch tag
            var tagbson = Gateway.Tags.FindOne( Query.EQ( "_id", _tagid ) );
            if( tagbson == null )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "folder" ) );

            // The folder owner's id is compared with the session user's id. The same flag is then
            // put on every sibling regardless of who owns that sibling.
            var isowner = tagbson["owner"].RawValue.ToString() == Session.CurrentUser.UserID;
            tagbson["isOwner"] = isowner;

            // Fetch siblings
            cursor = Gateway.Psmxs.Find( Query.EQ( "tags", _tagid ) );
            cursor.SetFields( "title", "_id", "did", "owner", "tags" );
            var siblings = new List<dynamic>();
            foreach( var bson in cursor )
            {
                var bsondyn = bson.ToDynamicObject();
                bsondyn["isOwner"] = isowner;
                siblings.Add( bsondyn );
            }

            // Create and return response object
            return new obj()
                .Set( "user", Session.CurrentUser.GetTrimmed() )
                .Set( "tags", tagbson.ToDynamicObject() )
                .Set( "shares", siblings );

        }

        public IEnumerable<IWidgetModel> GetWidgets( string dashboardid )
        {
            VerifyArgument_NonNullOrEmptyString( dashboardid, "dashboardid" );

            // Returns every widget whose "tags" array contains the dashboard's ObjectId; no user
            // is involved.
            return FetchAndWrapMany<MongoWidget>( () => Gateway.PsmxWidgets.Find( Query.EQ( "tags", new BsonObjectId( dashboardid ) ) ), "dashboard" );
        }

        /// <summary>
        /// Lists the dashboards or widgets in a folder that the user owns or that carry a share
        /// entry for the user. type must equal "dashboard" or "widget" exactly, case included; any
        /// other value throws NotSupportedException.
        /// </summary>
        public IEnumerable<ISharedObjectModel> GetSharedObjectsByTagId( string userid, string tagid, string type, int offset, int count, string sortby )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( tagid, "tagid" );
            VerifyArgument_NonNullOrEmptyString( type, "type" );

            var uid = new BsonObjectId( userid );
            var query = Query.And( Query.EQ( "tags", new BsonObjectId( tagid ) ), Query.Or( Query.EQ( "owner", uid ), Query.ElemMatch( "shares", Query.EQ( "tgtid", uid ) ) ) );
            MongoCursor<BsonDocument> cursor = null;
            if( type.Equals( "dashboard" ) )
                cursor = Gateway.Psmxs.Find( query );
            else if( type.Equals( "widget" ) )
                cursor = Gateway.PsmxWidgets.Find( query );
            else
                throw new NotSupportedException();

            // sortby sorts ascending. offset and count apply only when positive, so 0 means no
            // skip and no limit; offset 20 with count 10 returns items 21 to 30 in sort order.
            if( !String.IsNullOrEmpty( sortby ) )
                cursor.SetSortOrder( SortBy.Ascending( sortby ) );
            if( offset > 0 )
                cursor.SetSkip( offset );
            if( count > 0 )
                cursor.SetLimit( count );

            return cursor.Select( o => new MongoSharedObject( o ) ).ToArrayOptimized();
        }

        public IEnumerable<ISharedObjectModel> GetSharedObjects( string userid, int offset, int count, string type, string titlefilter, string sortby )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( type, "type" );

            var uid = new BsonObjectId( userid );
            // Matches the same owner-or-share rule as GetSharedObjectsByTagId, with no folder
            // filter.
            var query = Query.And( Query.Or( Query.EQ( "owner", uid ), Query.ElemMatch( "shares", Query.EQ( "tgtid", uid ) ) ) );

            MongoCursor<BsonDocument> cursor = null;
            if( type.Equals( "dashboard" ) )
                cursor = Gateway.Psmxs.Find( query );
            else if( type.Equals( "widget" ) )
                cursor = Gateway.PsmxWidgets.Find( query );
            else
                throw new NotSupportedException();

            // The paging rules are the same as in GetSharedObjectsByTagId: sort ascending when
            // sortby is given, skip and limit only when positive.
            if( !String.IsNullOrEmpty( sortby ) )
                cursor.SetSortOrder( SortBy.Ascending( sortby ) );
            if( offset > 0 )
                cursor.SetSkip( offset );
            if( count > 0 )
                cursor.SetLimit( count );

            return cursor.Select( o => new MongoSharedObject( o ) ).ToArrayOptimized();
        }

        public void DeleteWidget( string userid, string id )
        {
        }

        #endregion

        #region IShareableObjectsController Members

        /// <summary>
        /// The folder (or, for the type "dashboard", the dashboard) whose shares are read or set.
        /// </summary>
        private MongoCollection<BsonDocument> GetShareableCollection( string type )
        {
            // The match is case-insensitive; any other type, null included, selects the folder
            // collection.
            return "dashboard".Equals( type, StringComparison.OrdinalIgnoreCase ) ? Gateway.Psmxs : Gateway.Tags;
        }

        /// <summary>
        /// The user's id, e-mail and names only.
        /// </summary>
        private static IUserModel ConvertUserLight( IUserModel user )
        {
            // Null passes through, so a failed TryGet lookup can be filtered out by the caller.
            if( user == null )
                return null;

            var light = new MongoUser();
            light.id = user.id;
            light.email = user.email;
            light.firstname = user.firstname;
            light.lastname = user.lastname;
            light.username = user.username;
            return light;
        }

        public IEnumerable<IUserModel> GetShares( string id )
        {
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var _id = Query.EQ( "_id", new BsonObjectId( id ) );
            // The id is looked up among folders first, then among dashboards.
            var doc = Gateway.Tags.FindOne( _id ) ?? Gateway.Psmxs.FindOne( _id );
            if( doc == null ) throw new WebProtocolException( HttpStatusCode.NotFound, string.Format( CommonResources.Error_NotFound, "folder" ) );
            var o = new MongoSharedObject( doc );

            // Only share documents with a tgtid count, so public marks drop out, and ids that
            // User.TryGet cannot resolve are dropped as well.
            var users = o.shares.OfType<BsonDocument>()
                .Where( share => share.Contains( MongoSharedObjectShares.ShareTargetID ) )
                .Select( share => ConvertUserLight( AppControllers.User.TryGet( share[MongoSharedObjectShares.ShareTargetID].RawValue.ToString() ) ) )
                .Where( u => u != null )
                .ToList();

            string cid = Session.CurrentUser.UserID;
            string oid = o.owner;

            // The current user and the owner are appended when they are not already sharers. If
            // they are the same user, one model carries both flags; for example, shares A and B,
            // current user C and owner A give A (isOwner), B, C (isCurrent).
            var currentuser = users.Where( u => u.id == cid ).FirstOrDefault();
            if( currentuser == null )
            {
                currentuser = ConvertUserLight( AppControllers.User.TryGet( cid ) );
                users.Add( currentuser );
            }
            ( (IModel)currentuser )["isCurrent"] = true;

            var owneruser = users.Where( u => u.id == oid ).FirstOrDefault();
            if( owneruser == null )
            {
                owneruser = ConvertUserLight( AppControllers.User.TryGet( oid ) );
                users.Add( owneruser );
            }
            ( (IModel)owneruser )["isOwner"] = true;

            return users;
        }

        /// <summary>
        /// Public protection marks the object public; otherwise the object is shared with the users given
        /// (by id or e-mail; an unknown e-mail becomes a new, inactive user with the creator's edit and
        /// share rights), the shares of users left out are removed (the current user's and the owner's
        /// stay) and the object is private. The users are returned for the ORM store's invitation mail
        /// only: the Mongo store gives none.
        /// </summary>
        public IEnumerable<StorageLogic.ORM.Controllers.ORMSharedObjectsController.SharedUser> SetShares( string id, string type, string protectionLevel, string url, IEnumerable<object> shares )
        {
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            // type selects the collection, but the NotFound message always says "folder".
            var collection = GetShareableCollection( type );
            var _id = Query.EQ( "_id", new BsonObjectId( id ) );
            var doc = collection.FindOne( _id );
            if( doc == null ) throw new WebProtocolException( HttpStatusCode.NotFound, string.Format( CommonResources.Error_NotFound, "folder" ) );
            var o = new MongoSharedObject( doc );

            if( StorageLogic.ORM.Controllers.ORMSharedObjectsController.PROTECTION_LEVEL_PUBLIC.Equals( protectionLevel, StringComparison.OrdinalIgnoreCase ) )
            {
                // Making an object public appends a public mark only when none exists yet, and the
                // user shares already stored stay as they are.
                if( !o.Shares.IsPublic() )
                {
                    o.shares.Add( new BsonDocument( "type", MongoSharedObjectShares.Types.Public ) );
                    VerifyResponse_NoError( collection.Update( _id, Update.Set( "shares", o.shares ), SafeMode ) );
                }
                return Enumerable.Empty<StorageLogic.ORM.Controllers.ORMSharedObjectsController.SharedUser>();
            }

            // The list is built once, so each FindShareUser lookup runs a single time and the
            // count and loop below reuse the result.
            var found = shares.Select( su => new
            {
                email = dobject.GetString( su, "email" ),
                user = FindShareUser( dobject.GetString( su, "id" ), dobject.GetString( su, "email" ) )
            } ).ToList();

            //// LICENSE CHECK

            var maxuser = License.UserLimit;
            var userscnt = AppControllers.User.Count();
            // Only entries with no stored user but an e-mail would create users; entries with
            // neither are ignored. With a limit of 10, 8 existing users and 3 such e-mails, 11
            // exceeds 10, so BadRequest is thrown before anything is written.
            var newuserscnt = found.Count( su => su.user == null && !string.IsNullOrEmpty( su.email ) );

            if( userscnt + newuserscnt > maxuser )
                throw new WebProtocolException( HttpStatusCode.BadRequest, string.Format( CommonResources.Error_ExceedLicenseLimit, maxuser ) );

            //// LICENSE CHECK

            var cuser = Session.CurrentUser.Get();
            var targets = new List<string>();
            foreach( var su in found )
            {
                var user = su.user;
                if( user == null )
                {
                    if( string.IsNullOrEmpty( su.email ) ) continue;
                    // first and last name from the e-mail's local part ("first.last@...")
                    var names = su.email.Split( '@' )[0].Split( new[] { '.' }, 2 );
                    // The split has a limit of 2, so the local part "ann.lee.smith" gives first
                    // name "ann" and last name "lee.smith", while "bob" gives "bob" and an empty
                    // last name.
                    user = AppControllers.User.Convert( new obj()
                        .Set( "email", su.email ).Set( "username", su.email )
                        .Set( "firstname", names[0] ).Set( "lastname", names.Length > 1 ? names[1] : string.Empty )
                        .Set( "active", false )
                        .Set( "rules", new obj().Set( "canEdit", cuser.CanEdit() ).Set( "canShare", cuser.CanShare() ).Set( "canDelete", false ) ) );
                    // The id of the user returned by AddUser is what becomes the share target.
                    user = AppControllers.User.AddUser( user );
                }
                targets.Add( user.id );
            }

            // kept: the current user's and the owner's shares; public marks go (the object is private)
            string cid = Session.CurrentUser.UserID;
            var kept = o.shares.OfType<BsonDocument>().Where( share =>
            {
                // An entry without a tgtid reads as an empty string and so is dropped. Kept
                // entries whose user is also in targets are dropped here and added back once
                // below; for example, shares owner O, X and public, with targets X and Y, become
                // O, X and Y.
                var tgt = share[MongoSharedObjectShares.ShareTargetID, BsonString.Empty].RawValue.ToString();
                return ( tgt == cid || tgt == o.owner ) && !targets.Contains( tgt );
            } );
            // Distinct leaves one entry per target, each a document of type user holding the
            // target's ObjectId.
            var newshares = new BsonArray( kept.Cast<BsonValue>().Concat( targets.Distinct().Select( t => (BsonValue)new BsonDocument( new BsonElement[] {
                new BsonElement( "type", ShareType.user.ToString() ),
                new BsonElement( MongoSharedObjectShares.ShareTargetID, new BsonObjectId( t ) ) } ) ) ) );
            // One Update replaces the whole "shares" array.
            VerifyResponse_NoError( collection.Update( _id, Update.Set( "shares", newshares ), SafeMode ) );

            return Enumerable.Empty<StorageLogic.ORM.Controllers.ORMSharedObjectsController.SharedUser>();
        }

        /// <summary>
        /// The stored user of a share entry, by its id or else its e-mail; null for a new one.
        /// </summary>
        private static IUserModel FindShareUser( string id, string email )
        {
            // The id is tried only when it parses as an ObjectId; when it does not parse or
            // matches no user, the e-mail is looked up instead. Null results only when both miss.
            ObjectId uid;
            IUserModel user = null;
            if( ObjectId.TryParse( id, out uid ) )
                user = AppControllers.User.TryGet( id );
            if( user == null && !string.IsNullOrEmpty( email ) )
                user = AppControllers.User.TryGetByEmail( email );
            return user;
        }

        #endregion



    }
}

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
    public class MongoSharedObjectsController : MongoControllerBase, ISharedObjectsController
    {
        public MongoSharedObjectsController( MongoGateway gateway )
            : base( gateway )
        {
        }

        internal static BsonDocument GetDashboard( MongoGateway gw, string dashboardid, params string[] attributes )
        {
            return gw.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( dashboardid ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        internal static BsonDocument GetWidget( MongoGateway gw, string widgetid, params string[] attributes )
        {
            return gw.PsmxWidgets.Find( Query.EQ( "_id", new BsonObjectId( widgetid ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        internal static BsonDocument GetWidget( MongoGateway gw, string dashboardid, string widgetdid, params string[] attributes )
        {
            return gw.PsmxWidgets.Find( Query.And( Query.EQ( "did", widgetdid ), Query.EQ( "tags", new BsonObjectId( dashboardid ) ) ) ).SetLimit( 1 ).SetFields( attributes ).FirstOrDefault();
        }

        #region ISharedObjectsController Members

        public IEnumerable<ISharedObjectModel> GetTags( string userid )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            var query =
                Query.And(
                    Query.EQ( "type", "tag" ),
                    Query.Or(
                        Query.EQ( "owner", new BsonObjectId( userid ) ),
                        Query.ElemMatch( "shares", Query.EQ( "tgtid", new BsonObjectId( userid ) ) ) ) );

            return Gateway.Tags.Find( query ).Select( f => new MongoSharedObject( f ) );
        }

        public ISharedObjectModel GetTag( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var q = Gateway.Tags.FindOne( Query.EQ( "_id", new BsonObjectId( id ) ) );
            q = VerifyFindOne( q, "tag" );

            return VerifyAccess( new MongoSharedObject( q ), userid );
        }

        public void DeleteFolder( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var user = UserCache.Get( userid );
            if( user == null || !user.CanDelete() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            var tagid = new BsonObjectId( id );

            // Delete all dashboards in folder, too
            var cursor = Gateway.Psmxs.Find( Query.EQ( "tags", tagid ) ).SetFields( "_id" );
            foreach( var bson in cursor )
                DeleteDashboard( userid, bson["_id"].RawValue.ToString() );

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
            var tg = new MongoSharedObject( doc );

            tg.title = title;
            tg.owner = userid;
            tg.owner = userid;
            tg.type = "tag";
            DateTime now = DateTime.Now;
            tg.created = now;
            tg.lastUpdated = now;
            tg.lastUsed = now;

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
            return t.Shares.HasShare( id );
        }

        public bool IsPublicTag( string id )
        {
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

            var user = UserCache.Get( userid );
            if( user == null || !user.CanEdit() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            var id = ((BsonValue)BsonObjectId.GenerateNewId()).RawValue.ToString();
            var doc = new BsonDocument();
            var parsed = MongoDashboard.ConvertPsmx( psmx, tag.id, id );

            doc["layout"] = parsed.Item1;
            doc["tags"] = new BsonArray( new BsonValue[] { new BsonObjectId( tag.id ) } );
            
            var dash = new MongoDashboard( doc );
            dash.title = title;
            dash.id = id;
            dash.psmx = psmx;
            dash.did = did;
            dash.owner = userid;
            dash.type = "dashboard";
            dash.AddWidgets( parsed.Item2 );

            DateTime now = DateTime.Now;
            dash.created = now;
            dash.lastUpdated = now;
            dash.lastUsed = now;

            VerifyResponse_NoError( Gateway.Psmxs.Insert( doc ) );
            try
            {
                VerifyResponse_NoError( Gateway.PsmxWidgets.InsertBatch( parsed.Item2.Select( w => w.UnderlyingDocument ) ) );
            }
            catch
            {
                DeleteDashboard( userid, id );
                throw;
            }

            return dash;

        }
        public IDashboardModel ResetDashboardPsmx( string userid, string folderid, string id, string psmx )
        {
            VerifyArgument_NonNullOrEmptyString( psmx, "psmx" );

            var dash = this.GetDashboard( userid, id, false );
            dash.psmx = psmx;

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
            AppControllers.Scripting.DeleteWidgetScriptsNotIn( id, dids );

            AppControllers.UserDashboard.DeleteAll( id );
            
            return dash;

        }
        public IDashboardModel SetDashboardPsmx( string userid, string folderid, string id, string psmx )
        {
            VerifyArgument_NonNullOrEmptyString( psmx, "psmx" );

            var dash = this.GetDashboard( userid, id, false );
            dash.psmx = psmx;
            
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
            AppControllers.Scripting.DeleteWidgetScriptsNotIn( id, dids );

            return dash;
        }

        public IDashboardModel GetDashboard( string userid, string dashboardid, bool fetchWidgets )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( dashboardid, "dashboardid" );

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
            if( user == null || !user.CanDelete() )
                throw new WebProtocolException( HttpStatusCode.Unauthorized );

            var did = new BsonObjectId( id );

            // Delete all widgets for this dashboard.

            AppControllers.UserDashboard.DeleteAll( id );
            AppControllers.Scripting.DeleteAllDashboardScripts( id );

            VerifyResponse_NoError( Gateway.PsmxWidgets.Remove( Query.EQ( "tags", did ) ) );
            VerifyResponse_NoError( Gateway.Psmxs.Remove( Query.EQ( "_id", did ) ) );

        }

        public bool IsPublicDashboard( string id )
        {
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            MongoCursor<BsonDocument> cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "_id", "tags", "owner", "shares" );
            var o = FetchAndWrap<MongoSharedObject>( () =>
                cursor.FirstOrDefault(), "dashboard" );

            // If shared publicly
            if( o.Shares.IsPublic() )
                return true;

            cursor = Gateway.Tags.Find( MongoQuerying.OrEq( "_id", o.tags.Select( t => t ).ToArray() ) );
            cursor.SetFields( "_id", "owner", "shares" );
            var objs = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" );
            return objs.Any( t => t.Shares.IsPublic() );

        }

        public bool CheckDashboardAccess( string userid, string id )
        {
            VerifyArgument_NonNullOrEmptyString( userid, "userid" );
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            MongoCursor<BsonDocument> cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "_id", "tags", "owner", "shares" );
            var o = FetchAndWrap<MongoSharedObject>( () =>
                cursor.FirstOrDefault(), "dashboard" );

            // If the user has access to the dashboard itself
            if( o.Shares.CheckAccess( userid ) )
                return true;

            cursor = Gateway.Tags.Find( MongoQuerying.OrEq( "_id", o.tags.Select( t => t ).ToArray() ) );
            cursor.SetFields( "_id", "owner", "shares" );
            var objs = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" );

            return objs.Any( t => t.Shares.CheckAccess( userid ) );
        }

        [Obsolete]
        public object dep_GetDashboardSiblings( string id )
        {
            VerifyArgument_NonNullOrEmptyString( id, "id" );

            var cursor = Gateway.Psmxs.Find( Query.EQ( "_id", new BsonObjectId( id ) ) );
            cursor.Limit = 1;
            cursor.SetFields( "tags" );
            var dash = FetchAndWrapMany<MongoSharedObject>( cursor, "tag" ).FirstOrDefault();
            if( dash == null )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "dashboard" ) );

            var tagid = dash.Tags.Tags.FirstOrDefault();
            if( string.IsNullOrEmpty( tagid ) )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "folder" ) );
            var _tagid = new BsonObjectId( tagid );

            // Fetch tag
            var tagbson = Gateway.Tags.FindOne( Query.EQ( "_id", _tagid ) );
            if( tagbson == null )
                throw new WebProtocolException( HttpStatusCode.NotFound, String.Format( CommonResources.Error_NotFound, "folder" ) );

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

            return FetchAndWrapMany<MongoWidget>( () => Gateway.PsmxWidgets.Find( Query.EQ( "tags", new BsonObjectId( dashboardid ) ) ), "dashboard" );
        }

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
            var query = Query.And( Query.Or( Query.EQ( "owner", uid ), Query.ElemMatch( "shares", Query.EQ( "tgtid", uid ) ) ) );

            MongoCursor<BsonDocument> cursor = null;
            if( type.Equals( "dashboard" ) )
                cursor = Gateway.Psmxs.Find( query );
            else if( type.Equals( "widget" ) )
                cursor = Gateway.PsmxWidgets.Find( query );
            else
                throw new NotSupportedException();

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

        public IEnumerable<IUserModel> GetShares( string id )
        {
            throw new NotSupportedException();
        }

        public IEnumerable<StorageLogic.ORM.Controllers.ORMSharedObjectsController.SharedUser> SetShares( string id, string type, string protectionLevel, string url, IEnumerable<object> shares )
        {
            throw new NotSupportedException();
        }

        #endregion



    }
}

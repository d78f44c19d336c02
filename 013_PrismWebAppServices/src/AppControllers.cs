/*
 * Holds one process-wide set of storage controllers for users, dashboards, widgets, data sources,
 * shared objects, scripting, storage and history, chosen once by Init from either the ORM or the
 * MongoDB backend. Callers must run Init before reading the properties, since every controller
 * field except the anonymous dashboard one stays null until then. The static properties hand the
 * same instances to all callers. The two GetUserDashboardController overloads pick between the
 * shared anonymous dashboard controller and the backend's user dashboard controller.
 */
#region

using System;
using MongoDB.Driver;
// (namespace LanveRel.IntelliAppServices.Controllers.ORM is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Controllers.ORM;
// (namespace LanveRel.IntelliAppServices.Controllers.Widget is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Controllers.Widget;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.Mongo;
using Prism.Web.AppServices.StorageLogic.Mongo.Controllers;
using Prism.Web.AppServices.StorageLogic.ORM.Controllers;

#endregion

namespace Prism.Web.AppServices
{
    public static class AppControllers
    {
        internal const string GODUSER = "4%g%o%d%2";

        /// <summary>
        /// Guards Init so that two concurrent first calls cannot both build controllers.
        /// </summary>
        static readonly object locker = new object();
        static bool _initialized;

        static IScriptingController _scripting;
        static IStorageController _stoage;
        static IUserController _user;
        static IWidgetController _widget;
        static IDatasourceController _datasource;
        static IUserDashboardController _userDashboard;
        static ISharedObjectsController _sharedObjects;
        /// <summary>
        /// Created eagerly rather than by Init, so the anonymous dashboard controller can be used
        /// whatever the backend and even before Init runs.
        /// </summary>
        static AnonymousDashboardController _anonymousUserDashboard = new AnonymousDashboardController();
        static IDashboardHistoryController _history;

        /// <summary>
        /// Any second call throws, even with another storage type. The flag is set only after every
        /// controller is built, so if a constructor throws, Init can be called again, though fields
        /// assigned before the failure keep their values.
        /// </summary>
        public static void Init( StorageType type, string connectionstring )
        {
			lock (locker) {
                if( _initialized ) {
                    throw new Exception( "AppControllers was already initialized" );
                }
                
                if( type == StorageType.ORM ) {
                    _user = new ORMUserController();
                    _userDashboard = new ORMUserDashboardController();
                    _datasource = new ORMDatasourceController();
                    _widget = new ORMWidgetController();
                    _stoage = new ORMStorageController();
                    _sharedObjects = new ORMSharedObjectsController();
                    _scripting = new ORMScriptingController();
                    _datasource = new ORMDatasourceController();
                    _history = new ORMDashboardHistoryController();
                } else if( type == StorageType.Mongo ) {
                    // Every Mongo controller that takes a gateway shares this single one, built
                    // from the connection string; the widget controller takes none.
                    var dbgateway = new MongoGateway(MongoServer.Create(connectionstring));
                    _user = new MongoUserController(dbgateway);
                    _userDashboard = new MongoUserDashboardController(dbgateway);
                    _datasource = new MongoDatasourceController(dbgateway);
                    _widget = new MongoWidgetController();
                    _stoage = new MongoStorageController(dbgateway);
                    _sharedObjects = new MongoSharedObjectsController(dbgateway);
                    _history = new MongoDashboardHistoryController(dbgateway);
                    _scripting = new MongoScriptingController(dbgateway);
                } else {
                    // Reached only for a StorageType value outside ORM and Mongo, for example one
                    // cast from an integer.
                    throw new NotImplementedException();
                }

                _initialized = true;
            }
        }

        /// <summary>
        /// A null user counts as anonymous, as does one whose anonymous flag is true. Unlike the
        /// parameterless overload, neither check consults AppSecurity.
        /// </summary>
        public static IUserDashboardController GetUserDashboardController( IUserModel user )
        {
            if( user == null || user.Get<bool>( "anonymous" ) ) {
                return _anonymousUserDashboard;
            }

            return _userDashboard;
        }

        /// <summary>
        /// Uses the session's current user. An anonymous user gets the anonymous controller only
        /// when AppSecurity allows anonymous access; otherwise the regular user dashboard
        /// controller is returned.
        /// </summary>
        public static IUserDashboardController GetUserDashboardController()
        {
            if( CurrentUser.IsAnonymous && AppSecurity.AllowAnonymousAccess ) {
                return _anonymousUserDashboard;
            }

            return _userDashboard;
        }

        public enum StorageType
        {
            ORM,
            Mongo
        }

        public static IStorageController Storage
        {
            get { return _stoage; }
        }

        public static IDashboardHistoryController History
        {
            get { return _history; }
        }

        public static IUserDashboardController AnonymousDashboard
        {
            get { return _anonymousUserDashboard; }
        }

        public static IScriptingController Scripting
        {
            get { return _scripting; }
        }

        public static ISharedObjectsController SharedObjects
        {
            get { return _sharedObjects; }
        }

        public static IDatasourceController Datasource
        {
            get { return _datasource; }
        }

        public static IUserDashboardController UserDashboard
        {
            get { return _userDashboard; }
        }

        public static IWidgetController Widget
        {
            get { return _widget; }
        }

        public static IUserController User
        {
            get { return _user; }
        }
    }
}

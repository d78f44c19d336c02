/*
 * Starts the web application before ASP.NET starts it, through the PreApplicationStartMethod
 * attribute that points at Start, and records the outcome in State. Start runs its setup in a
 * fixed order: runtime flags, logger, exception hooks, PrismWebModule registration, JSON
 * converters, storage, cache, the native service, the session tracker and then every
 * IAppInitializer in the assembly. Each guarded step that throws logs the error, sets its own
 * error state and ends Start early. PrismWebModule refuses requests until State is Running. Kill,
 * hooked to domain unload, flushes and stops the tracker.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Newtonsoft.Json;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using Prism.PAS.Configuration;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using ValvaRo.Caching;
using ValvaRo.Configuration;
using Prism.Service;
using Prism.Service.Serialization;
using Prism.Web.Application.Init;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.Jaql;

[assembly: System.Web.PreApplicationStartMethod(typeof(Prism.Web.Application.PrismApplication), "Start")]

namespace Prism.Web.Application
{
    public static class PrismApplication
    {
        private static readonly object locker = new object();
        /// <summary>
        /// Set only after every startup step has succeeded; a failing step returns before this
        /// point and leaves the flag false.
        /// </summary>
        private static bool _initizlied = false;

        public static AppState State { get; private set; }

        /// <summary>
        /// Special method to run app init task.
        /// </summary>
        /// <param name="taskname"></param>
        /// <param name="errorstate"></param>
        /// <param name="task"></param>
        private static bool RunInitTask(string taskname, AppState errorstate, Action task)
        {
            // Returns true when the task completes. On any exception it logs under
            // PrismApplication.Init plus taskname, stores errorstate in State and returns false,
            // so the caller can stop at the first failed step.
            var rs = true;
            try
            {
                task.Invoke();
            }
            catch (Exception Exception)
            {
                Logger.Instance.AppendException(Exception, "PrismApplication.Init." + taskname);
                State = errorstate;
                rs = false;
            }
            return rs;
        }

        public static void Start()
        {
            //ensure only singular running instance.
            if (_initizlied)
            {
                throw new InvalidOperationException("application already running.");
            }

            //init prism.web.application base
            if (!RunInitTask("Base", AppState.BaseError, () =>
            {
                ResourcesService.IsEnabled = false;
                CommonConstants.IsFileAccessAllowed = false;
                SettingsBase.SynchronizationContextType = Runtime.Base.ObjectModel.ThreadContextType.Process;
                AppStatics.Setup(Runtime.Base.AppType.Service);
                Prism.Runtime.Base.ObjectModel.XmlAble.AllowNonResolvableTypes = true;
                Runtime.Base.Exceptions.InternalExceptionForm.IsEnabled = false;
            })) return;

            //init logger
            if (!RunInitTask("Logger", AppState.LoggerError, () =>
            {
                // The folder name is appended by plain string concatenation, so a DataFolder of
                // C:\data\ gives C:\data\Logs.
                Logger.LogsFolder = FileSystemProxy.DataFolder + "Logs";
                Logger.Enabled = true;
                Logger.Instance.Begin();
            }))
                return;

            //setup web server wide exception handling support and logging.
            AppDomain.CurrentDomain.UnhandledException += HandleException;

            // With full exception tracing configured, every first-chance exception is logged as
            // well, including ones that are later caught.
            if (AppServices.Configuration.SystemConfigHelper.Handler.Tracing.FullExceptionTrace)
            {
                AppDomain.CurrentDomain.FirstChanceException += HandleFirstChanceException;
            }

            //init web route and routes
            DynamicModuleUtility.RegisterModule(typeof(PrismWebModule));

            //add data table converter to serializer settings
            JsonExtensions.ConvertersV1.Add(DataTableConverter.Instance);
            // The same DataTableConverter instance is added to all three converter lists and all
            // three settings objects, covering V1, V2 and write-only serialization.
            JsonExtensions.ConvertersV2.Add(DataTableConverter.Instance);
            JsonExtensions.WriteOnlyConverters.Add(DataTableConverter.Instance);
            JsonExtensions.SettingsV1.Converters.Add(DataTableConverter.Instance);
            JsonExtensions.SettingsV2.Converters.Add(DataTableConverter.Instance);
            JsonExtensions.WriteOnlySettings.Converters.Add(DataTableConverter.Instance);

            //init database, storage, data store provider
            if (!RunInitTask("Storage", AppState.StorageError, () =>
            {
                // Mongo storage gets the mongo connection string and creates a default admin
                // account when no user named admin exists. Any other provider name falls back to
                // ORM storage with no connection string.
                if (ConfigHelper.Handler.DataProvidersName == "Mongo")
                {
                    AppControllers.Init(AppControllers.StorageType.Mongo,
                        ConfigHelper.Handler.ConnectionStrings["mongo"].connectionString);
                    if (AppControllers.User.TryGetByName("admin") == null)
                    {
                        AppControllers.User.CreateDefaultAdminUser("admin", MD5.Hash("fenbeno"));
                    }
                }
                else
                {
                    AppControllers.Init(AppControllers.StorageType.ORM, null);
                }
            })) return;

            //init caching providers
            if (!RunInitTask("Cache", AppState.StorageError, () =>
            {
                // The four cache types are registered under names before cache.config is loaded
                // from the configuration folder. A failure in this step is recorded as
                // StorageError, the same state the storage step uses.
                AppCache.RegisterServiceType("RedisPool", typeof(RedisPoolCache));
                AppCache.RegisterServiceType("Redis", typeof(RedisCache));
                AppCache.RegisterServiceType("EntLib", typeof(EntLibCache));
                AppCache.RegisterServiceType("InMemory", typeof(InMemoryCache));
                AppCache.Load(XElement.Load(Path.Combine(FileSystemProxy.ConfigurationFolder, "cache.config")));
            })) return;

            //prism native service app init
            if (!RunInitTask("PrismService", AppState.PrismServiceError, () =>
            {
                LocalManagerService.Storage = new DatasourceBridge();
                CacheGateway.Bridge = new CacheBridge();
                new ServiceApp().Init();
            })) return;

            //init session tracker
            Tracker.Start();

            //run app initializers
            var appinitializertype = typeof(IAppInitializer);
            // Scans this assembly for non-interface types assignable to IAppInitializer, which
            // includes InitAppRoutes and InitUserDefinedData. They run in the order GetTypes
            // returns them, and the first failure stops the loop with State set to NotReady.
            var initializertypes = typeof(PrismApplication).Assembly
                .GetTypes()
                .Where(t => (t.IsInterface == false) && appinitializertype.IsAssignableFrom(t))
                .ToArray();

            foreach (var initializertype in initializertypes)
            {
                //run app initializer
                if (!RunInitTask(initializertype.Name, AppState.NotReady,
                    () => ((IAppInitializer)(Activator.CreateInstance(initializertype))).Run()))
                    return;
            }

            //flush and stop the session tracker when the web application shuts down
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Kill();

            //set running state
            State = AppState.Running;
            // Reached only when every step has succeeded; by now the tracker is started and Kill
            // is hooked to DomainUnload.
            _initizlied = true;

        }

        public static void Kill()
        {
            //ensure only singular kill instance.
            if (State == AppState.Killed)
            {
                // A call after a completed kill throws here. The check is repeated inside the
                // lock, so two callers that race past this test still push and stop the tracker
                // only once.
                throw new InvalidOperationException("application was already killed.");
            }

            lock (locker)
            {
                if (State == AppState.Killed) return;

                //push the pending tracker data.
                Tracker.Push();

                //stop the session tracker
                Tracker.Stop();

                State = AppState.Killed;
            }
        }

        private static void HandleException(object sender, UnhandledExceptionEventArgs e)
        {
            // Wraps non-Exception objects so the logger always receives an Exception. A null
            // object becomes a fixed message, and a thrown string, for example, becomes
            // "Unexpected exception object, String".
            var Exception = (e.ExceptionObject as Exception);
            if (Exception == null)
            {
                if (e.ExceptionObject == null)
                {
                    Exception = new Exception("Null exception object was passed as argument.");
                }
                else
                {
                    Exception = new Exception(string.Format("Unexpected exception object, {0}", e.ExceptionObject.GetType().Name));
                }
            }

            Logger.Instance.AppendException(Exception, "PrismApplication.UnhandledException");
        }

        /// <summary>
        /// Runs for every exception raised in the AppDomain while the tracing option is on. Runtime
        /// binder exceptions from dynamic code are dropped so they stay out of the log.
        /// </summary>
        private static void HandleFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            //ignore runtime binder exceptions thrown by dynamic code.
            if (e.Exception is Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) return;

            Logger.Instance.AppendException(e.Exception, "PrismApplication.FirstChanceException");
        }
    }
}

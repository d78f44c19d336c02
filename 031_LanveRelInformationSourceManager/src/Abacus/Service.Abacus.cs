using System;
using System.IO;
using System.Linq;
using Abacus;
using AbacusADO;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using System.ServiceModel;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Service class for syncronizing the cloud metadata updates with the various parts of the system
    /// That includes destribution of messages to the server and updating the exceptions if needed
    /// When using cloud uri it is a sequence of
    /// server;user;password;cloud;view
    /// user and password can be null
    /// </summary>
    public static class Service
    {
        #region Build

        /// <summary>
        /// Process indication flags of pre build
        /// </summary>
        public enum PreBuildStepIndications
        {
            None,
            CompressingData,
            UploadingData,
            CallingBuild,
            Finished,
            Errored,
            CreatingSession,
            // Other names callers use.
            Compressing = CompressingData,
            Uploading = UploadingData,
            Done = Finished
        }

        /// <summary>
        /// Pre build update callback to be called if provided upon initiaing a build process.
        /// this will be called while sending the cloud information 
        /// to the server.
        /// </summary>
        /// <param name="updatedIndication">indication flag of current step</param>
        public delegate void UpdateBuildStep(PreBuildStepIndications updatedIndication);

        #endregion

        #region Cloud Information

        /// <summary>
        /// Int32.MinValue is returned by Process when the delta callback declines the build. It
        /// cannot collide with the -1 that other methods use to mean "no process".
        /// </summary>
        public const int AbortionProcessID = Int32.MinValue; // value to be returned if process was aborted

        /// <summary>
        /// Gets  cloud info by cloud name.
        /// </summary>
        /// <param name="cmanager">The cmanager.</param>
        /// <param name="cloudName">Name of the cloud.</param>
        /// <param name="allowNull">if cloud not found, indicate whether a null value can be returned</param>
        /// <returns></returns>
        public static CloudInfo GetCloudInfoByName(CloudManager cmanager, string cloudName, bool allowNull)
        {
            PrismNullArgumentException.VerifyNotNull(cmanager, "cmanager");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudName, "cloudName");

            // When allowNull is false, GetCloudMetadataByName throws instead of returning null. So
            // the null branch below can only occur with allowNull true, and it returns before
            // metadata is dereferenced.
            CloudMetaData metadata = GetCloudMetadataByName(cmanager, cloudName, allowNull);
            if (metadata == null)
            {
                if (allowNull)
                    return null;
            }

            return 
                new CloudInfo
                {
                    CloudID = metadata.CloudID,
                    Database = metadata.Database
                };
        }

        /// <summary>
        /// Gets cloud info by cloud id
        /// </summary>
        /// <param name="cmanager">The cmanager.</param>
        /// <param name="cloudId">The cloud id.</param>
        /// <param name="allowNull">if cloud not found, indicate whether a null value can be returned</param>
        /// <returns></returns>
        public static CloudInfo GetCloudInfoById(CloudManager cmanager, string cloudId, bool allowNull)
        {
            PrismNullArgumentException.VerifyNotNull(cmanager, "cmanager");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudId, "cloudId");

            // The same contract applies as in GetCloudInfoById: a null result can only occur when
            // allowNull is true, so metadata is non-null on the return path.
            CloudMetaData metadata = GetCloudMetadataById(cmanager, cloudId, allowNull);
            if (metadata == null)
            {
                if (allowNull)
                    return null;
            }

            return
                new CloudInfo
                    {
                        CloudID = metadata.CloudID,
                        Database = metadata.Database
                    };
        }

        /// <summary>
        /// Gets the cloud metadata by name.
        /// </summary>
        /// <param name="cmanager">The cmanager.</param>
        /// <param name="cloudName">Name of the cloud.</param>
        /// <param name="allowNull">if cloud not found, indicate whether a null value can be returned</param>
        /// <returns></returns>
        public static CloudMetaData GetCloudMetadataByName(CloudManager cmanager, string cloudName, bool allowNull)
        {
            PrismNullArgumentException.VerifyNotNull(cmanager, "cmanager");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudName, "cloudName");

            CloudMetaData[] clouds = cmanager.cloudManager.GetAllClouds();
            // A null list is treated as a communication failure, not as "no clouds". It throws a
            // general exception unless allowNull is true.
            if (clouds == null)
            {
                if (allowNull)
                    return null;

                throw new Exception(String.Format("Failed to extract '{0}'. Error communicating with server.", cloudName));
            }

            // Cloud names are matched ignoring case, and the first match wins. If two clouds
            // differ only in case, only the first one listed by the server can be found.
            CloudMetaData metadata = clouds.FirstOrDefault(c => c.CloudName.Equals(cloudName, StringComparison.OrdinalIgnoreCase));

            if (metadata == null)
            {
                if (allowNull)
                    return null;

                throw new CloudNotFoundException(cloudName);
            }

            return metadata;
        }

        /// <summary>
        /// Gets the cloud metadata by id.
        /// </summary>
        /// <param name="cmanager">The cmanager.</param>
        /// <param name="cloudId">The cloud id.</param>
        /// <param name="allowNull">if cloud not found, indicate whether a null value can be returned</param>
        /// <returns></returns>
        public static CloudMetaData GetCloudMetadataById(CloudManager cmanager, string cloudId, bool allowNull)
        {
            PrismNullArgumentException.VerifyNotNull(cmanager, "cmanager");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudId, "cloudId");

            CloudMetaData[] clouds = cmanager.cloudManager.GetAllClouds();

            // Cloud ids are also compared ignoring case. Unlike the lookup by name, a null cloud
            // list is not checked for here.
            CloudMetaData metadata = clouds.FirstOrDefault(c => c.CloudID.Equals(cloudId, StringComparison.OrdinalIgnoreCase));
            if (metadata == null)
            {
                if (allowNull)
                    return null;

                throw new CloudNotFoundException(cloudId);
            }

            return metadata;
        }

        /// <summary>
        /// Gets the cloud info.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static CloudInfo GetCloudInfo(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!dsdoc.IsAbacus)
                return null;

            // Both Database and CloudID are filled from the cloud id, so the database name is not
            // taken from the document.
            var cloudInfo = new CloudInfo
                                {
                                    Database = dsdoc.AbacusData.Cloud.ID,
                                    CloudID = dsdoc.AbacusData.Cloud.ID
                                };
            return cloudInfo;
        }

        /// <summary>
        /// Gets a cloud info from the cloud module data
        /// </summary>
        /// <returns>a cloud info object</returns>
        public static CloudInfo GetCloudInfo(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            // Database is set to the cloud id here as well, matching GetCloudInfo for a data
            // source document.
            var cloudInfo = new CloudInfo
                                {
                                    CloudName = cloud.Name,
                                    Database = cloud.ID,
                                    CloudID = cloud.ID
                                };
            return cloudInfo;
        }

        #endregion

        #region Uri Resolving

        /// <summary>
        /// Gets the cloud URI.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <returns></returns>
        public static CloudUri GetCloudUri(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            return new CloudUri(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password, cloud.Name);
        }

        /// <summary>
        /// Gets the cloud URI.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static CloudUri GetCloudUri(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!dsdoc.IsAbacus)
                throw new InvalidOperationException(BrandStringFormatter.Convert("expecting {0} datasource", Brand.Brand_abacus));

            return GetCloudUri(dsdoc.AbacusData.Cloud);
        }

        /// <summary>
        /// Gets the view URI.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns></returns>
        public static CloudUri GetViewUri(View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");

            return new CloudUri(view.Cloud.ConnectivityProperties.Server, view.Cloud.ConnectivityProperties.UserName, view.Cloud.ConnectivityProperties.Password, view.Cloud.Name, view.Name);
        }

        /// <summary>
        /// Gets the view URI.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static CloudUri GetViewUri(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!dsdoc.IsAbacus)
                throw new InvalidOperationException(BrandStringFormatter.Convert("expecting {0} datasource", Brand.Brand_abacus));

            return GetViewUri(dsdoc.AbacusData);
        }

        /// <summary>
        /// Gets the cloud.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static Cloud GetCloud(string uri)
        {
            PrismNullArgumentException.VerifyNotNull(uri, "uri");

            var parsed = CloudUri.Parse(uri);

            return GetCloud(parsed.Server, parsed.UserName, parsed.Password, parsed.CloudName);
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static View GetView(string uri)
        {
            PrismNullArgumentException.VerifyNotNull(uri, "uri");

            var parsed = CloudUri.Parse(uri);

            return GetView(parsed.Server, parsed.UserName, parsed.Password, parsed.CloudName, parsed.ViewName);
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static View GetView(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!dsdoc.IsAbacus)
                throw new InvalidOperationException(BrandStringFormatter.Convert("expecting {0} datasource", Brand.Brand_abacus));

            return GetView(dsdoc.Server, dsdoc.Parent.LoginData.User, dsdoc.Parent.LoginData.Password, dsdoc.AbacusData.Cloud.Name, dsdoc.AbacusData.Name);
        }

        public static View GetView(RenneTiaClient<IRenneTiaService> client, DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(client, "client");
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            View view = null;
            Cloud cloud = GetCloud(client, dsdoc);
            if (cloud != null)
                view = cloud.DefaultView;

            return view;
        }

        public static Cloud GetCloud(RenneTiaClient<IRenneTiaService> client, DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(client, "client");
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            Cloud cloud = null;
            // The XML stream is disposed right after Cloud.Create returns, so Create must read
            // everything it needs before returning.
            using (Stream xml = client.Service.GetCloudXML(new CloudInfo { CloudID = dsdoc.AbacusData.Cloud.ID }))
                cloud = Cloud.Create(xml);

            if (cloud != null)
            {
                // The server and login come from the document rather than from the cloud XML.
                // Later calls made with this cloud then connect the same way this client did.
                cloud.ConnectivityProperties.Server = dsdoc.Server;
                cloud.ConnectivityProperties.UserName = dsdoc.Parent.LoginData.User;
                cloud.ConnectivityProperties.Password = dsdoc.Parent.LoginData.Password;
            }

            return cloud;
        }

        /// <summary>
        /// Gets the cloud.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static Cloud GetCloud(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!dsdoc.IsAbacus)
                throw new InvalidOperationException(BrandStringFormatter.Convert("expecting {0} datasource", Brand.Brand_abacus));

            return GetCloud(dsdoc.Server, dsdoc.Parent.LoginData.User, dsdoc.Parent.LoginData.Password, dsdoc.AbacusData.Cloud.Name);
        }

        /// <summary>
        /// Gets the cloud.
        /// </summary>
        /// <param name="dbname">The dbname.</param>
        /// <param name="id">The id.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="handleExceptions">if set to <c>true</c> [handle exceptions].</param>
        /// <returns></returns>
        public static Cloud GetCloud(string dbname, string id, CloudManager manager, bool handleExceptions)
        {
            if (manager == null)
                return null;

            if (dbname == null || id == null)
                return null;

            Stream stream = null;
            Cloud cloud = null;

            try
            {
                // When handleExceptions is true, a failed fetch or parse returns null instead of
                // throwing.
                stream = manager.cloudManager.GetCloudXML(new CloudInfo { CloudID = id });
                cloud = Cloud.Create(stream);
            }
            catch (Exception ex)
            {
                // The stream is disposed only on failure. On success it is not disposed in this
                // method.
                if (stream != null)
                    stream.Dispose();
                
                if (!handleExceptions)
                    throw ex;
            }
            return cloud;
        }

        /// <summary>
        /// check if the given process was successful
        /// </summary>
        /// <param name="ecube">The ecube.</param>
        /// <param name="processId">The process id.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="handleExceptions">if set to <c>true</c> [handle exceptions].</param>
        /// <returns></returns>
        public static bool IsProcessSuccessfull(ECube ecube, int processId, CloudManager manager, bool handleExceptions = true)
        {
            if (manager == null)
                return false;

            try
            {
                // The ecube is passed to the manager unchanged, so it is not checked for null
                // here.
                return manager.IsProcessSucceeded(ecube, processId);
            }
            catch (Exception ex)
            {
                if (!handleExceptions)
                    throw ex;
            }

            return false;
        }

        /// <summary>
        /// check if the given cloud exists on the server
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="handleExceptions">if set to <c>true</c> [handle exceptions].</param>
        /// <returns></returns>
        public static bool IsOnServer(Cloud cloud, CloudManager manager, bool handleExceptions)
        {
            if (manager == null)
                return false;

            if (cloud == null)
                return false;

            try
            {
                return manager.cloudManager.HasCloud(cloud.ID);
            }
            catch (Exception ex)
            {
                if (!handleExceptions) 
                    throw ex;
            }

            return false;
        }

        /// <summary>
        /// check if the given cloud exists on the server
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <param name="handleExceptions">if set to <c>true</c> [handle exceptions].</param>
        /// <returns></returns>
        public static bool IsOnServer(Cloud cloud, bool handleExceptions)
        {
            if (cloud == null)
                return false;

            // Without a server there is nothing to connect to, so the cloud is reported as not on
            // the server without making a network call.
            if (string.IsNullOrEmpty(cloud.ConnectivityProperties.Server))
                return false;

            CloudManager manager = null;
            try
            {
                // The manager created here is closed in the finally block, whether the check
                // returns normally or throws.
                manager = CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password);                
                return IsOnServer(cloud, manager, handleExceptions);
            }
            finally
            {
                if (manager != null)
                    manager.Close();
            }
        }

        /// <summary>
        /// Gets the cloud.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="cloudName">Name of the cloud.</param>
        /// <returns></returns>
        public static Cloud GetCloud(string server, string user, string password, string cloudName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(server, "server");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudName, "cloudName");

            Cloud cloud = null;
            CloudManager cmanager = null;
            try
            {
                cmanager = CreateCloudManager(server, user, password);
                // Passing false makes a missing cloud throw CloudNotFoundException, so metadata is
                // non-null on the following lines.
                CloudMetaData metadata = GetCloudMetadataByName(cmanager, cloudName, false);
                // Exceptions are not handled here, so a fetch failure surfaces to the caller and
                // does not come back as a null cloud.
                cloud = GetCloud(metadata.Database, metadata.CloudID, cmanager, false);
                // The connection details are written back onto the cloud so later calls, such as
                // Process and SetCloudScheduleSyncInfo, can reconnect from the cloud alone.
                cloud.ConnectivityProperties.Server = server;
                cloud.ConnectivityProperties.UserName = user;
                cloud.ConnectivityProperties.Password = password;
            }
            finally
            {
                if (cmanager != null)
                    cmanager.Close();
            }
            return cloud;
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="cloudName">Name of the cloud.</param>
        /// <param name="viewName">Name of the view.</param>
        /// <returns></returns>
        public static View GetView(string server, string user, string password, string cloudName, string viewName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(viewName, "viewName");

            View view = null;
            Cloud cloud = GetCloud(server, user, password, cloudName);
            if (cloud != null)
            {
                // An unknown view name falls back to the cloud's default view and does not return
                // null.
                view = cloud.Views[viewName];
                if (view == null)
                    view = cloud.DefaultView;
            }
            return view;
        }

        /// <summary>
        /// Gets the date and time in which the cloud was last updated.
        /// </summary>
        /// <param name="dsdoc">The datasource, which uniquely identifies the cloud.</param>
        /// <returns>If the last update time could not be retrieved, the minimal supported date of the current calendar will be returned.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the given datasource is null.</exception>
        public static DateTime GetLastUpdateTime(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            // If the lookup fails for any reason, the result is the earliest date of the current
            // culture's calendar, with the time of day dropped.
            DateTime lastUpdate = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
            try
            {
                // Every exception is swallowed, including a failure to create the client, so this
                // method only throws for a null document.
                using (var client = CreateClient<IRenneTiaService>(dsdoc))
                {
                    lastUpdate = client.Service.GetCloudLastUpdateTime(GetCloudInfo(dsdoc));
                }
            }
            catch
            {
            }

            return lastUpdate;
        }

        /// <summary>
        /// Creates a client for the service.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <param name="dsdoc">The service reference.</param>
        /// <returns></returns>
        public static RenneTiaClient<TService> CreateClient<TService>(this DataSourceDocument dsdoc) where TService : class
        {
            // The binding type is chosen from the server address. Passing -1 here matches the
            // CreateCloudManager and CreateAbacusConnection calls.
            return RenneTiaClient<TService>.CreateClient(WcfBindings.DetermineBindingType(dsdoc.Parent.Server), dsdoc.Parent.Server, WcfBindings.GetServiceUriDirectory<TService>(), -1, dsdoc.Parent.LoginData.User, dsdoc.Parent.LoginData.Password);
        }

        /// <summary>
        /// Returns true for endpoint-not-found, communication and timeout errors.
        /// EndpointNotFoundException derives from CommunicationException, so the second test
        /// already covers it.
        /// </summary>
        public static bool IsIgnorable(Exception ex)
        {
            return 
                ex is EndpointNotFoundException || 
                ex is CommunicationException || 
                ex is TimeoutException;
        }
        #endregion

        #region Cloud Update

        /// <summary>
        /// Sets the cloud schedule sync info.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="cloudId">The cloud id.</param>
        /// <param name="info">The info.</param>
        public static void SetCloudScheduleSyncInfo(CloudManager manager, string cloudId, ScheduleInfo info)
        {
            PrismNullArgumentException.VerifyNotNull(manager, "manager");
            PrismNullArgumentException.VerifyNotNullOrEmpty(cloudId, "cloudId");
            PrismNullArgumentException.VerifyNotNull(info, "info");

            // Only the cloud id is set on the info object, so the scheduling update is keyed by id
            // alone.
            var cinfo = new CloudInfo ();

            cinfo.CloudID = cloudId;

            // The schedule is sent to the server as the string form of the XML built by
            // ScheduleInfo.
            manager.cloudManager.UpdateSchedulingXML(cinfo, info.GetXml().ToString());
        }

        /// <summary>
        /// Sets the cloud schedule sync info.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <param name="info">The info.</param>
        public static void SetCloudScheduleSyncInfo(Cloud cloud, ScheduleInfo info)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(info, "info");

            using (CloudManager manager = CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password))
            {
                SetCloudScheduleSyncInfo(manager, cloud.ID, info);
            }
        }

        #endregion

        #region Build Cloud (Asynchronious, returns process ID)

        /// <summary>
        /// Processes the specified cloud.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="cloud">The cloud.</param>
        /// <param name="processInfo">The process info.</param>
        /// <param name="updateAction">Update desegnation status callback, can be null for no notification callbacks.</param>
        /// <param name="transformToDeltaFunc">Callback to transform to Delta if needed. returns no if aborted</param>
        /// <returns>Process ID</returns>
        public static int Process(CloudManager manager, Cloud cloud, ProcessInfo processInfo, UpdateBuildStep updateAction, Func<bool> transformToDeltaFunc)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(manager, "manager");
            PrismNullArgumentException.VerifyNotNull(processInfo, "processInfo");

            int processID = -1;

            // PRISM-2118
            processInfo.CloudID = cloud.ID;
            processInfo.CloudName = cloud.Name;

            // The key stays null until step one succeeds. If both upload paths fail, an exception
            // is raised before this point and step two is never reached.
            string key = null; // will be buffered by the server
            if (updateAction != null)
                updateAction(Service.PreBuildStepIndications.CompressingData);

            // using zipped transfer mode for Abacus with backward compatibility 
            // for older servers
            try
            {
                // Step one tries the compressed upload first. If the server rejects that operation
                // with ActionNotSupportedException, the catch below re-saves the cloud
                // uncompressed and sends it through the plain upload. Any other exception
                // propagates to the caller before a build is started.
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Stream zipStream = ZipProvider.GenerateStreamForWrite(ms))
                    {
                        cloud.Save(zipStream);
                    }
                    // The zip stream is closed first so all compressed data is in the memory
                    // stream. The upload reads a fresh copy of it from its start.
                    using (Stream zipped = new MemoryStream(ms.ToArray()))
                    {
                        if (updateAction != null)
                            updateAction(Service.PreBuildStepIndications.UploadingData);

                        // The returned key identifies the buffered upload on the server. Every
                        // later call in this method (delta check, abort, step two) refers to the
                        // upload only through this key.
                        key = manager.cloudManager.CreateCloudFullStep1Zipped(zipped);
                    }
                }
            }
            catch (System.ServiceModel.ActionNotSupportedException)
            {
                // This is the fallback for servers that do not support the compressed upload. The
                // cloud is serialized again from scratch, so nothing from the failed compressed
                // attempt is reused.
                using (MemoryStream ms = new MemoryStream())
                {
                    cloud.Save(ms);
                    ms.Position = 0;
                    key = manager.cloudManager.CreateCloudFullStep1(ms);
                }
            }

                // The delta check runs only when a callback is supplied and a full build was
                // requested. Callers that pass null, such as the two-argument Process overload,
                // always keep the requested publish type.
                if (transformToDeltaFunc != null && processInfo.ProcessType == ProcessType.Full)
                {
                    // if any of the tables is acumulate sync table, and delta is detected
                    if (cloud.Tables.Any(t=>t.BuildBehavior == TableBuildBehavior.AccumulativeSync))
                    {
                        // Any failure in the delta check or the abort call is swallowed. The build
                        // then continues with the publish type unchanged, and the server reports
                        // the problem when step two runs.
                        try
                        {
                            // check if delta is possible
                            if (manager.cloudManager.IsDeltaDetected(key, cloud.ID))
                            {
                                // The callback decides whether to proceed. Returning true
                                // continues as an incremental build. Returning false aborts the
                                // whole process.
                                if (transformToDeltaFunc())
                                {
                                    // if Delta was selected but would be changed to full by the server
                                    // the server would throw a transfer error, therefore we need to
                                    // make sure this will NOT happen: tell the server to process as Delta/Full
                                    processInfo.ProcessType = ProcessType.PartialLast;
                                }
                                else
                                {
                                    // The buffered upload is released on a best-effort basis. A
                                    // failure here is ignored so that the abort value is still
                                    // returned.
                                    try
                                    {
                                        // no abort from the call-back
                                        // undo prebuild step 1
                                        manager.cloudManager.AbortCloudFullStep1(key);
                                    }
                                    catch
                                    { }

                                    // On this path step two is never called and the Finished
                                    // indication is never raised. Callers must test for
                                    // AbortionProcessID before treating the result as a real
                                    // process id.
                                    return Service.AbortionProcessID;
                                }
                            }
                        }
                        catch
                        {
                            // we do no pass this to the user since if we fail here, the server will announce this
                            // to the client
                        }
                    }
                }

            if (updateAction != null)
                updateAction(Service.PreBuildStepIndications.CallingBuild);

            // Step two starts the build from the buffered upload identified by the key. The
            // process id it returns is the normal result of this method.
            processID = manager.cloudManager.CreateCloudFullStep2(key, cloud.ID, processInfo);

            if (updateAction != null)
                updateAction(Service.PreBuildStepIndications.Finished);

            return processID;
        }

        #endregion

        #region Build Cloud (Asynchronious, returns process ID)

        /// <summary>
        /// Processes the specified cloud.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <param name="processInfo">The process info.</param>
        /// <returns>Process ID</returns>
        public static int Process(Cloud cloud, ProcessInfo processInfo)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(processInfo, "processInfo");

            int processID = -1;

            using (CloudManager manager = CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password))
            {
                // No progress callback and no delta callback are passed, so this overload always
                // builds with the publish type the caller supplied.
                processID = Process(manager, cloud, processInfo, null, null);
            }
            return processID;
        }

        #endregion

        #region Syncronize Cloud

        /// <summary>
        /// Processes the synchronous.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <param name="processInfo">The process info.</param>
        /// <returns>Process ID, that can be used to track the progress in the cloud export.</returns>
        public static int ProcessSync(Cloud cloud, ProcessInfo processInfo)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(processInfo, "processInfo");

            int processID = -1;

            using (CloudManager manager = CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password))
            {
                processID = ProcessSync(manager, cloud, processInfo);
            }
            return processID;
        }

        /// <summary>
        /// Processes the synchronous.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="cloud">The cloud.</param>
        /// <param name="processInfo">The process info.</param>
        /// <returns>Process ID</returns>
        public static int ProcessSync(CloudManager manager, Cloud cloud, ProcessInfo processInfo)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(manager, "manager");
            PrismNullArgumentException.VerifyNotNull(processInfo, "processInfo");

            int processID = -1;

            // PRISM-2118
            processInfo.CloudID = cloud.ID;
            processInfo.CloudName = cloud.Name;

            // The synchronous path always uses the uncompressed upload and never tries the
            // compressed one.
            using (Stream stream = new MemoryStream())
            {
                cloud.Save(stream);
                stream.Position = 0;

                string key = manager.cloudManager.CreateCloudFullStep1(stream); // will be buffered by the server
                // Step two here is the synchronous call. Unlike Process, this path never offers an
                // abort.
                processID = manager.cloudManager.CreateCloudFullStep2Synchronous(key, cloud.ID, processInfo);
            }

            return processID;
        }

        #endregion

        /// <summary>
        /// Gets the last process ID on a specific cloud.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        /// <returns>The last process id in the cloud or -1 if none exist.</returns>
        public static int GetLastProcessID(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            int lastProcessId = -1;

            using (CloudManager manager = CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password))
            {
                // The highest id is taken as the last process, on the assumption that ids increase
                // over time. If none are returned, the method returns -1.
                int[] processIds = manager.GetProcessIDs(GetCloudInfo(cloud));
                if (processIds != null && processIds.Length > 0)
                {
                    lastProcessId = processIds.Max();
                }
            }

            return lastProcessId;
        }

        #region Creating Cloud and AbacusConnection handles

        /// <summary>
        /// Creates a cloud manager.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public static CloudManager CreateCloudManager(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            return CreateCloudManager(dsdoc.Parent);
        }

        /// <summary>
        /// Creates the cloud manager.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="user">The user.</param>
        /// <param name="pass">The pass.</param>
        /// <returns></returns>
        public static CloudManager CreateCloudManager(string url, string user, string pass)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(url, "url");

            return new CloudManager(WcfBindings.DetermineBindingType(url), url, -1, user, pass);
        }

        /// <summary>
        /// Creates the abacus connection.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="user">The user.</param>
        /// <param name="pass">The pass.</param>
        /// <param name="database">The database.</param>
        /// <returns></returns>
        public static AbacusConnection CreateAbacusConnection(string url, string user, string pass, string database)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(url, "url");

            return new AbacusConnection(WcfBindings.DetermineBindingType(url), url, -1, user, pass, new ECube(database));
        }

        /// <summary>
        /// Creates a clous manager.
        /// </summary>
        /// <param name="isdoc"></param>
        /// <returns></returns>
        public static CloudManager CreateCloudManager(InformationSourceDocument isdoc)
        {
            return CreateCloudManager(isdoc.Server, isdoc.LoginData.User, isdoc.LoginData.Password);
        }

        #endregion

        #region Misc
        /// <summary>
        /// Removes a trailing numeric port. For example, "srv:8081" becomes "srv" and "srv:"
        /// becomes "srv". "srv:abc" is returned unchanged because the text after the last colon
        /// does not parse as an int. A null url throws.
        /// </summary>
        public static string TrimPort(string url)
        {
            if (!url.Contains(':'))
                return url;
            if (url.EndsWith(":"))
                return url.Substring(0, url.Length-1);

            // Only the last colon is considered, so "a:b:81" becomes "a:b".
            int colon = url.LastIndexOf(':');
            string port = url.Substring(colon + 1);

            int test;
            if (int.TryParse(port, out test))
                return url.Substring(0, colon);

            return url;
        }

        /// <summary>
        /// This is the counterpart of TrimPort. It returns the text after the last colon when that
        /// text parses as an int, for example "srv:8081" gives "8081". Otherwise, including for a
        /// trailing colon, it returns null.
        /// </summary>
        public static string ExtractPort(string url)
        {
            if (!url.Contains(':'))
                return null;
            if (url.EndsWith(":"))
                return null;

            int colon = url.LastIndexOf(':');
            string port = url.Substring(colon + 1);

            int test;
            // The text is returned as written once it parses, so "+81" or " 81" come back
            // unchanged. int.TryParse only checks the format; it does not check that the value is
            // a valid port range.
            if (int.TryParse(port, out test))
                return port;

            return null;
        }

        #endregion
    }
}

/*
 * Gives the publish view models one set of management-service calls over either of two connection
 * kinds. The wrapper owns the client: Dispose releases it and drops the reference, and a second
 * Dispose does nothing. Each forwarding method checks the client kind per call. Anything that is
 * not the REST client is cast to the WCF RenneTiaClient, so another type would throw
 * InvalidCastException.
 */
using System;
using System.ServiceModel;

using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;
using Prism.Applications.Desktop.Common.Properties;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Service.Management;


namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    /// <summary>
    /// Wraps objects that hold a connection to a server (wcf, v2 rest)
    /// </summary>
    public class WebClientWrap
        : IDisposable
    {
        #region Variables

        IDisposable _client;

        #endregion // Variables

        /// <summary>
        /// The client is either an HttpRestClient (v2) or an RenneTiaClient for the management
        /// service, and each call below is routed by its runtime type.
        /// </summary>
        public WebClientWrap(IDisposable client)
        {
            PrismNullArgumentException.VerifyNotNull(client, "client");

            _client = client;
        }

        /// <summary>
        /// A direct cast that is valid only after IsV2 has returned true.
        /// </summary>
        HttpRestClient ClientAsV2
        {
            get { return (HttpRestClient)_client; }
        }

        #region Methods

        bool IsV2()
        {
            return _client is HttpRestClient;
        }

        #endregion // Methods

        #region Forwarded

        /// <summary>
        /// Nulling the field makes repeated Dispose calls no-ops.
        /// </summary>
        public void Dispose()
        {
            if (_client == null)
                return;

            _client.Dispose();
            _client = null;
        }
        #endregion // Forwarded

        #region Management

        public string GetVersion()
        {
            if (IsV2())
                return ClientAsV2.GetVersion();

            // The WCF path goes through the client's Service proxy. Validate, GetFolders,
            // GetDashboards and GetDatasourceLastUpdate follow the same pattern.
            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Service.GetVersion();
        }

        /// <summary>
        /// For the REST client, any exception is rethrown when throwExceptions is true and becomes
        /// false otherwise. For the WCF client, the flag is handed to that client's own Ping.
        /// </summary>
        public bool Ping(bool throwExceptions = true)
        {
            if (IsV2())
            {
                try
                {
                    return ClientAsV2.Ping();
                }
                catch (Exception)
                {
                    if (throwExceptions)
                        throw;

                    return false;
                }
            }

            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Ping(throwExceptions);          
        }

        public Prism.Service.Management.PrismUser Validate(string user, string pass)
        {
            if (IsV2())
                return ClientAsV2.Validate(user, pass);

            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Service.Validate(user, pass);
        }

        public Prism.Service.Management.Folder[] GetFolders(string user, string pass)
        {
            if (IsV2())
                return ClientAsV2.GetFolders(user, pass);

            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Service.GetFolders(user, pass);
        }

        public Prism.Service.Management.Dashboard[] GetDashboards(string user, string pass, string folder)
        {
            if (IsV2())
                return ClientAsV2.GetDashboards(user, pass, folder);

            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Service.GetDashboards(user, pass, folder);
        }

        #endregion // Management

        #region General

        /// <summary>
        /// The identifier is forwarded unchanged, and the long result comes straight from the
        /// chosen client.
        /// </summary>
        public long GetDatasourceLastUpdate(string dsdid)
        {
            if (IsV2())
                return ClientAsV2.GetDatasourceLastUpdate(dsdid);

            return ((RenneTiaClient<Prism.Service.Management.IManagementService>)_client).Service.GetDatasourceLastUpdate(dsdid);
        }

        #endregion // General
    }
}

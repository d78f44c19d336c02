/*
 * WCF service for the management and IService contracts that forwards its calls to one
 * MaestroServiceModel. A new service instance is created for each call, but the model is static,
 * so all calls share it and may reach it concurrently.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using Prism.Service.Management;
using RenneTia.Shared.Interfaces;

namespace Maestro.Server.Services.Publishing
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true,
                 InstanceContextMode = InstanceContextMode.PerCall,
                 ConcurrencyMode = ConcurrencyMode.Multiple),
 AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class MaestroService : IManagementService, IService
    {
        /// <summary>
        /// Created once, when the type is first used, and shared by every per-call instance, so its
        /// state has to cope with concurrent access.
        /// </summary>
        static MaestroServiceModel model = new MaestroServiceModel();

        #region Management Service
        /// <summary>
        /// Each management call carries its own user name and password, and these are passed to the
        /// model unchanged.
        /// </summary>
        public PrismUser Validate(string user, string pass)
        {
            return model.Validate(user, pass);
        }

        public Folder[] GetFolders(string user, string pass)
        {
            return model.GetFolders(user, pass);
        }

        public Dashboard[] GetDashboards(string user, string pass, string folder)
        {
            return model.GetDashboards(user, pass, folder);
        }

        /// <summary>
        /// Gets the datasource last update.
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        public long GetDatasourceLastUpdate(string dsdid)
        {
            return model.GetDatasourceLastUpdate(dsdid);
        }

        #endregion


        #region IService Service

        public bool Ping()
        {
            return model.Ping();
        }

        public string GetVersion()
        {
            return model.GetVersion();
        }

        public void Restart(string key)
        {
            throw new System.NotImplementedException("Restarting is not supported yet...");
        }
        #endregion
    }
}

/*
 * Creates one PrismEntities per manager instance on first access and returns that same context on
 * later reads. Its Entity Framework connection string is built from the shared catalog
 * configuration: the provider name selects VistaDB or SQL Server, and the model metadata files are
 * resolved under the folder of the executing assembly. The string is cached per instance after the
 * first successful build.
 */
using ValvaRo.Configuration;
using System;
using System.Configuration;
using System.Data.EntityClient;
using System.IO;
using System.Reflection;
using RenneTia.Shared.Configuration;
using ConfigHelper = ValvaRo.Configuration.ConfigHelper;

namespace ValvaRo
{
    /// <summary>
    /// Non-pooling class that manages instances of Prism Entities
    /// </summary>
    public class PrismObjectContextManager : ObjectContextManager<PrismEntities>
    {
        private PrismEntities _objectContext;
        private string _connectionString;

        /// <summary>
        /// Folder of the executing assembly, used as the root of the Data\VistaDB and Data\MsSql
        /// metadata paths.
        /// </summary>
        private static string _pathExecution = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        private static string _pathRelativeCatalog = Path.Combine(Prism.Runtime.Common.Resources.Branding.Brand.Folder_company, Prism.Runtime.Common.Resources.Branding.Brand.Folder_server, Prism.Runtime.Common.Resources.Branding.Brand.Folder_prismserverCatalog);
        /// <summary>
        /// Catalog data folder under the common application data folder, substituted as {0} into
        /// VistaDB connection templates.
        /// </summary>
        private static string _pathCatalogData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _pathRelativeCatalog);

        /// <summary>
        /// Returns an instance of PrismEntities
        /// </summary>
        public override PrismEntities ObjectContext
        {
            get
            {
                // Only the first read constructs a context; every later read returns the same
                // instance.
                if (_objectContext == null)
                {
                    _objectContext = new PrismEntities(ConnectionString);
                }
                return _objectContext;
            }
        }

        /// <summary>
        /// Get a connection string
        /// </summary>
        protected virtual string ConnectionString
        {
            get
            {
                // Null, empty or whitespace-only values all count as unset and trigger a rebuild.
                if (string.IsNullOrWhiteSpace(_connectionString))
                {
                    _connectionString = GetConnectionString();
                }

                return _connectionString;
            }
        }

        public static string GetConnectionString()
        {
            var conf = RenneTia.Physical.SharedInstance.Instance.Configuration;

            var databaseProvider = conf.CatalogProvider;
            var databaseConnectionString = conf.CatalogConnectionString;

            if (string.IsNullOrEmpty(databaseProvider))
            {
                // Validation happens before any string is built, so an incomplete configuration
                // throws instead of producing an unusable connection.
                throw new ConfigurationErrorsException("Missing catalog database provider name.");
            }

            if (string.IsNullOrEmpty(databaseConnectionString))
            {
                throw new ConfigurationErrorsException("Missing catalog database connection string.");
            }

            EntityConnectionStringBuilder csb = null;

            if (databaseProvider == RenneTiaConfiguration.CATALOG_PROVIDER_VDB)
            {
                // A template containing {2} gets the data folder, the catalog file name and a
                // password token as {0}, {1}, {2}; a template without it gets the folder as {0}
                // and the token as {1}.
                if (databaseConnectionString.Contains("{2}"))
                {
                    databaseConnectionString = string.Format(databaseConnectionString, _pathCatalogData, 
                        Prism.Runtime.Common.Resources.Branding.Brand.File_CatalogFilename, "CATALOG_PASSWORD");
                }
                else
                {
                    databaseConnectionString = string.Format(databaseConnectionString, _pathCatalogData, "CATALOG_PASSWORD");
                }

                // Metadata lists the csdl, ssdl and msl files separated by '|', each under the
                // assembly folder.
                csb = new EntityConnectionStringBuilder
                {
                    Provider = "System.Data.VistaDB",
                    ProviderConnectionString = databaseConnectionString,
                    Metadata = string.Format("{0}\\Data\\VistaDB\\Model.csdl|{0}\\Data\\VistaDB\\Model.ssdl|{0}\\Data\\VistaDB\\Model.msl", _pathExecution)
                };
            }
            else if (databaseProvider == RenneTiaConfiguration.CATALOG_PROVIDER_SQL)
            {
                csb = new EntityConnectionStringBuilder
                {
                    Provider = "System.Data.SqlClient",
                    ProviderConnectionString = databaseConnectionString,
                    Metadata = string.Format("{0}\\Data\\MsSql\\Model.csdl|{0}\\\\Data\\MsSql\\Model.ssdl|{0}\\Data\\MsSql\\Model.msl", _pathExecution)
                };
            }
            else
            {
                // Any provider name other than the two known constants is rejected.
                throw new ConfigurationErrorsException(string.Format("Invalid catalog database provider, '{0}'.", databaseProvider));
            }

            return csb.ToString();
        }
    }
}

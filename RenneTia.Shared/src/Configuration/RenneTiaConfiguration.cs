using System.IO;
using System.Xml.Serialization;

namespace RenneTia.Shared.Configuration
{
    /// <summary>
    /// Settings of a RenneTia server instance, kept in RenneTiaConfiguration.xml
    /// (Brand.XML_prismserverRenneTiaConfiguration): the catalog database provider and its
    /// connection string.
    /// </summary>
    public class RenneTiaConfiguration
    {
        /// <summary>CatalogProvider value of a VistaDB catalog file.</summary>
        public const string CATALOG_PROVIDER_VDB = "VistaDB";

        /// <summary>CatalogProvider value of a SQL Server catalog database.</summary>
        public const string CATALOG_PROVIDER_SQL = "SqlServer";

        public string CatalogProvider { get; set; }

        /// <summary>
        /// For VistaDB a format string given the data folder, the catalog file name and the
        /// password; for SQL Server the provider's connection string.
        /// </summary>
        public string CatalogConnectionString { get; set; }

        /// <summary>Whether a column chunk is copied into the native producer/consumer write queue (017).</summary>
        public bool CopyInto_ProdCons_Threshold { get; set; }

        /// <summary>
        /// Reads the configuration file; a missing file gives an empty configuration.
        /// </summary>
        public static RenneTiaConfiguration Load(string path)
        {
            if (!File.Exists(path))
            {
                return new RenneTiaConfiguration();
            }

            using (var stream = File.OpenRead(path))
            {
                return (RenneTiaConfiguration)new XmlSerializer(typeof(RenneTiaConfiguration)).Deserialize(stream);
            }
        }
    }
}

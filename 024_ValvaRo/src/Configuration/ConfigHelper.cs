/*
 * Reads the "databaseConfiguration" section once into a static field and turns it into the active
 * provider name and its connection string. Both getters return null when the section is missing
 * from the configuration file.
 */
using System;
using System.Configuration;

namespace ValvaRo.Configuration
{
    public class ConfigHelper
    {
        /// <summary>
        /// Set during type initialization; a missing section leaves this null, which the getters
        /// below check before use.
        /// </summary>
        private static SectionHandler _handler = (SectionHandler)ConfigurationManager.GetSection("databaseConfiguration");

        public static SectionHandler Handler
        {
            get { return _handler; }
        }
        
        public static string AppDataProvider
        {
            get 
            {
                if (_handler == null)
                {
                    return null;
                }
                return _handler.DataProvidersName.ToLower();
            }
        }

        public static string ConnectionString
        {
            get
            {
                if (_handler == null)
                {
                    return null;
                }
                // The lower-cased provider name matches the lower-cased keys produced by
                // ConnectionString.Name. If no element has that name, the indexer returns null and
                // reading connectionString throws NullReferenceException.
                return _handler.ConnectionStrings[ConfigHelper.AppDataProvider].connectionString;
            }
        }

    }
}

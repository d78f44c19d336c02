/*
 * Maps the section's DataProvidersName attribute and its nested connectionStrings element to typed
 * properties. ConfigHelper uses the provider name to choose one entry from that collection.
 */
using System;
using System.Configuration;
using System.Xml;

namespace ValvaRo.Configuration
{
    public class SectionHandler : ConfigurationSection
    {
        private const String CustomDebugConfigurationFilePath = @"t:\prism_db.config";
        
        /// <summary>
        /// Adds nothing to the base deserialization; the section is read by the standard
        /// configuration machinery.
        /// </summary>
        protected override void DeserializeSection(XmlReader reader)
        {
            base.DeserializeSection(reader);
        }

        /// <summary>
        /// When the attribute is omitted, the default "PrismEntitiesCompact" applies, and
        /// ConfigHelper looks it up as "prismentitiescompact".
        /// </summary>
        [ConfigurationProperty("DataProvidersName", IsRequired = false, DefaultValue = "PrismEntitiesCompact")]
        public String DataProvidersName
        {
            get
            {
                Object s = this["DataProvidersName"];
                // A null value is returned as an empty string, so callers that call ToLower on the
                // result do not receive null.
                if (s == null)
                    return String.Empty;
                return (String)s;
            }
            set
            {
                this["DataProvidersName"] = value;
            }
        }

        [ConfigurationProperty("connectionStrings")]
        public ConnectionStringsCollection ConnectionStrings
        {
            get
            {
                return (ConnectionStringsCollection)this["connectionStrings"];
            }
        }
    }
}

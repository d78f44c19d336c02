/*
 * Read-only record for one embedded table as listed in the manifest. It holds the user-visible
 * name, the physical table that holds the data, whether that table was found, and the last
 * modified and last accessed times. ManifestTable.Select fills these from manifest rows, using
 * DateTime ticks zero where a row holds null.
 */
using System;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public class EmbeddedTableInfo
    {
        private string userDefinedName; 
        private string physicalTableName;
        private bool physicalTableExists;

        private DateTime lastAccessed;
        private DateTime lastModified;

        /// <summary>
        /// The parameter order differs from the field order: the modified time comes before the
        /// accessed time, and the physical name before the user name.
        /// </summary>
        internal EmbeddedTableInfo(DateTime lastModified, DateTime lastAccessed, string physicalTableName,
                                   string userDefinedName, bool physicalTableExists)
        {
            this.userDefinedName = userDefinedName; 
            this.lastModified = lastModified;
            this.lastAccessed = lastAccessed;
            this.physicalTableName = physicalTableName;
            this.physicalTableExists = physicalTableExists;
        }

        public string UserDefinedName
        {
            get
            {
                return this.userDefinedName;
            }
        }

        public string PhysicalTableName
        {
            get
            {
                return physicalTableName;
            }
        }

        public bool PhysicalTableExists
        {
            get
            {
                return physicalTableExists;
            }
        }

        public DateTime LastModified
        {
            get
            {
                return lastModified;
            }
        }

        public DateTime LastAccessed
        {
            get
            {
                return lastAccessed; 
            } 
        } 
    }
}

/*
 * Holds what is known about one cached table: its name, its creation time and its row count. All
 * three are plain settable values with no checks.
 */
using Prism.Libraries.QuestionComposition.Databases;
using System;

namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    public class CachedTableInfoValue
    {
        private string tableName;
        private DateTime creationTime;
        private int numberOfRows;

        public CachedTableInfoValue()
        {
        }

        /// <summary>
        /// Only the name is set here; CreationTime stays DateTime.MinValue and NumberOfRows stays 0
        /// until set.
        /// </summary>
        public CachedTableInfoValue(string tableName)
        {
            this.tableName = tableName;
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public DateTime CreationTime
        {
            get { return creationTime; }
            set { creationTime = value; }
        }

        public int NumberOfRows
        {
            get { return numberOfRows; }
            set { numberOfRows = value; }
        }
    }
}

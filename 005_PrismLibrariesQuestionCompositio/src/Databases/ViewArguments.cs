using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Represent a query information
    /// </summary>
    public class ViewArguments
    {
        /// <summary>
        /// List of tables that the query runss over
        /// </summary>
        public List<ITableSchema> Tables
        {
            // All three properties always return null, so callers must check for null before using
            // them.
            get { return null; }
        }

        /// <summary>
        /// List of columns to join by
        /// </summary>
        public List<KeyValuePair<IDataColumn, IDataColumn>> OnColumns
        {
            get { return null; }
        }

        /// <summary>
        /// List of columns that will be in query result
        /// </summary>
        public List<IDataColumn> ResultColumns
        {
            get { return null; }
        }
    }
}

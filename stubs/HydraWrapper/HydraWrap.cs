// Stand-in for HydraWrapper, the native wrapper of the Hydra (Hive) query engine: a plain
// stand-in of an engine that is not installed here. Opening a context always fails with an
// error message, so no query ever runs.
using System;
using System.Collections.Generic;

namespace HydraWrapper
{
    public class HydraWrap : IDisposable
    {
        private const string NotAvailable = "The Hydra engine is not installed on this machine.";

        private string _error = string.Empty;

        public bool isInitialized()
        {
            return false;
        }

        /// <summary>Opens a context on a database; the engine is absent, so this fails and getError tells why.</summary>
        public bool initializeContext(string database, string user, string password)
        {
            _error = NotAvailable;
            return false;
        }

        public string getError()
        {
            return _error;
        }

        public void closeContext()
        {
        }

        public bool getSchemaTables(string schemaName, List<Tuple<string, string>> tables)
        {
            _error = NotAvailable;
            return false;
        }

        public bool getTableInfo(string tableName, List<string> columnNames, List<string> columnTypes)
        {
            _error = NotAvailable;
            return false;
        }

        public bool getTableInfo(string tableName, string schemaName, List<string> columnNames, List<string> columnTypes)
        {
            _error = NotAvailable;
            return false;
        }

        /// <summary>Runs a query and returns its handle.</summary>
        public IntPtr runQuery(string query)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        /// <summary>Names of the result columns of a query.</summary>
        public List<string> getColumnNames(IntPtr query)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        /// <summary>Fills values with the next row of a query; false after the last row.</summary>
        public bool fetchRow(IntPtr query, List<object> values)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        public void closeQuery(IntPtr query)
        {
        }

        public void Dispose()
        {
        }
    }
}

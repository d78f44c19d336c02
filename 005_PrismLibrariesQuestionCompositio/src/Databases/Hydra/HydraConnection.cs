/*
 * Implements IDbConnection over a HydraWrap native wrapper for the DSN given at construction. Open
 * creates the wrapper and initializes its context. CreateCommand, GetSchemaTables and the
 * GetTableInfo overloads then use that wrapper for queries, table lists and column metadata. Close
 * closes the context and disposes the wrapper. The explicitly implemented IDbConnection members
 * that this class does not back throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using HydraWrapper;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
    public class HydraConnection : IDbConnection
    {
        /// <summary>
        /// Only Open creates this and only Close clears it, so every member that dereferences it
        /// needs Open to have run first.
        /// </summary>
        HydraWrap wrapper;

        #region Constructor
        /// <summary>
        /// The DSN is stored as _database, the name handed to initializeContext.
        /// </summary>
        public HydraConnection(string dsn)
        {
            _database = dsn;
        }
        #endregion 


        #region ConnectionParams
        /// <summary>
        /// Nothing in this class assigns the user name or password, so Open passes their default
        /// null values.
        /// </summary>
        string _username { get; set; }
        private string _password { get; set; }
        private string _host { get; set; }
        private string _database { get; set; }
        #endregion

        #region Helper function
        /// <summary>
        /// Maps the wrapper's column type names to SqlDbType by exact, case-sensitive comparison.
        /// For example, "double" becomes Decimal, and any unlisted name such as "bigint" or "INT"
        /// falls through to Bit.
        /// </summary>
        protected System.Data.SqlDbType GetSqlDbTypeFromString(String typename)
        {            
            if (typename == "int")
            {
                return SqlDbType.Int;
            }
            else if (typename == "double")
            {
                return SqlDbType.Decimal;
            }
            else if (typename == "string")
            {
                return SqlDbType.VarChar;
            }
            else if (typename == "timestamp")
            {
                return SqlDbType.Timestamp;
            }
            else { return SqlDbType.Bit; }
        }
        #endregion 

        

        #region Schema
        /// <summary>
        /// Asks the wrapper to fill two parallel lists of column names and type names for the table
        /// in the given schema, then adds one DataColumn per name. The type at the same index is
        /// mapped through GetSqlDbTypeFromString, so a types list shorter than the names list makes
        /// the indexer throw.
        /// </summary>
        public TableSchema GetTableInfo(string table_name, string schema_name)
        {

            List<string> column_names = new List<string>();
            List<string> column_types = new List<string>();
            wrapper.getTableInfo(table_name, schema_name, column_names, column_types);

            var table_schema = new TableSchema("hive", schema_name, table_name, DateTime.MaxValue, DateTime.MaxValue, "", schema_name);
            int position = 0;
            foreach (var name in column_names)
            {
                // position keeps column_types in step with the foreach; names [id, label] with
                // types [int, string] give columns of type Int and VarChar.
                table_schema.DataColumns.Add(new DataColumn(name, name, GetSqlDbTypeFromString(column_types[position]),0));
                position++;
            }
            return table_schema;
        }

        /// <summary>
        /// Looks the table up without a schema; the result is labelled with the DSN as database
        /// name and an empty schema name.
        /// </summary>
        public TableSchema GetTableInfo(string table_name)
        {

            // Calls getSchemaTables with a null schema and a throwaway list before reading the
            // columns; its result and the list are discarded.
            wrapper.getSchemaTables(null, new List<Tuple<string,string>>());
            List<string> column_names = new List<string>();
            List<string> column_types = new List<string>();
            wrapper.getTableInfo(table_name, column_names, column_types);

            var table_schema = new TableSchema("hive", _database, table_name, DateTime.MaxValue, DateTime.MaxValue, "", "");
            int position = 0;
            foreach (var name in column_names)
            {
                table_schema.DataColumns.Add(new DataColumn(name,name, GetSqlDbTypeFromString(column_types[position]),0));
                position++;
            }
            return table_schema;
        }

        #endregion 


        #region IDbConnection Members

        /// <summary>
        /// Initializes the context on demand with only the database name. If that fails, it returns
        /// null instead of throwing, so a caller that casts and uses the result gets a null.
        /// </summary>
        public IDbCommand CreateCommand()
        {
            if (!wrapper.isInitialized())
            {
                if (!wrapper.initializeContext(_database, null, null))
                {
                    return null;
                }
            }
           
             return new HydraCommand(wrapper);
        }

        /// <summary>
        /// These interface members are explicit implementations, so they throw only when called
        /// through an IDbConnection reference.
        /// </summary>
        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException();
        }
        
        IDbTransaction IDbConnection.BeginTransaction()
        {
            throw new NotSupportedException();
        }        

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        string IDbConnection.ConnectionString
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IDbConnection.ConnectionTimeout
        {
            get { throw new NotSupportedException(); }
        }

        string IDbConnection.Database
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns the pairs the wrapper fills for the schema. It returns null when the context
        /// cannot be initialized or getSchemaTables reports failure, and an empty list means
        /// success with no tables. HydraDatabase reads Item1 as the table name and Item2 as the
        /// schema.
        /// </summary>
        public List<Tuple<string,string>> GetSchemaTables(string schema_name)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            if (!wrapper.isInitialized())
            {
                if (!wrapper.initializeContext(_database, null, null))
                {
                    return null;
                }
            }

            if (wrapper.getSchemaTables(schema_name, result))
                return result;
            return null;            
        }

        /// <summary>
        /// Makes no wrapper call and returns an empty TableSchema that carries only the schema
        /// name.
        /// </summary>
        public TableSchema GetFullSchema(string schema)
        {
            return new TableSchema() { SchemaName = schema };
        }

        /// <summary>
        /// Reuses an existing wrapper or creates one, then initializes the context with the stored
        /// credentials. On failure the error text is read before Dispose, and the field is cleared
        /// so that a later Open starts with a fresh wrapper. The error text becomes the message of
        /// the inner exception.
        /// </summary>
        public void Open()
        {
            if(wrapper == null)
                wrapper = new HydraWrap();
            
            if (!wrapper.initializeContext(_database, _username, _password))
            {
                var error = wrapper.getError();
                wrapper.Dispose();
                wrapper = null;
                throw new Exception(string.Format("Error Connecting to {0}", _database), new Exception(error));
            }
        }

        /// <summary>
        /// The wrapper is disposed and the field cleared, so a second Close or Dispose does nothing
        /// and the next Open builds a fresh wrapper.
        /// </summary>
        public void Close()
        {
            if (wrapper == null)
                return;
            wrapper.closeContext();
            wrapper.Dispose();
            wrapper = null;
        }

        public bool IsConnected { get { return false; } }

        ConnectionState IDbConnection.State
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing through IDisposable runs Close, so a using block releases the wrapper.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Close();
        }

        #endregion
    }
}

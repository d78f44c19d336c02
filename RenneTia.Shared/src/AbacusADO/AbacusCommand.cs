/*
 * Runs the command text against the cube of its AbacusConnection, opening the connection if
 * needed, and wraps the returned stream in an AbacusDataReader. The parameterless and behaviour
 * overloads read every row, while ExecuteScalar asks for a single row. Only reading is supported:
 * non-queries and parameter creation throw, and the timeout, transaction, prepare and cancel
 * members are only stored or do nothing.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace AbacusADO
{
    /// <summary>
    /// SQL text run on the cube of an AbacusConnection through the query service
    /// (GetQueryPreview); the row stream is read by an AbacusDataReader.
    /// </summary>
    public class AbacusCommand : IDbCommand
    {
        /// <summary>
        /// Present to satisfy IDbCommand. Its contents are never sent, because only CommandText
        /// goes to the query service.
        /// </summary>
        readonly AbacusParameterCollection _parameters = new AbacusParameterCollection();

        public AbacusCommand() { CommandType = CommandType.Text; }

        public AbacusCommand(AbacusConnection connection) : this() { Connection = connection; }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public CommandType CommandType { get; set; }
        public IDbConnection Connection { get; set; }
        public IDbTransaction Transaction { get; set; }
        public UpdateRowSource UpdatedRowSource { get; set; }
        public IDataParameterCollection Parameters { get { return _parameters; } }

        public IDataReader ExecuteReader()
        {
            return ExecuteReader(0UL, 0UL);
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            // The behaviour flag is not consulted; the result is the same as the parameterless
            // overload.
            return ExecuteReader();
        }

        /// <summary>
        /// Reads count rows from row offset; a count of 0 reads all rows.
        /// </summary>
        public IDataReader ExecuteReader(ulong offset, ulong count)
        {
            AbacusConnection connection = Connection as AbacusConnection;
            // A null Connection, or one that is not an AbacusConnection, is rejected before any
            // call is made.
            if (connection == null)
            {
                throw new InvalidOperationException("The command has no Abacus connection.");
            }
            if (!connection.IsOpen)
            {
                connection.Open();
            }
            // A count of 0 becomes long.MaxValue to mean "all rows"; for example,
            // ExecuteReader(10, 0) asks for every row from offset 10. Cube is read at this moment,
            // so a ChangeDatabase call made before execution takes effect.
            Stream stream = connection.abacusClient.GetQueryPreview(connection.Cube.ID, CommandText, (long)offset, count == 0 ? long.MaxValue : (long)count);
            return new AbacusDataReader(new StreamReader(stream));
        }

        public object ExecuteScalar()
        {
            using (IDataReader reader = ExecuteReader(0UL, 1UL))
            {
                // Returns null when no row comes back or the result has no columns. A null field
                // comes back as DBNull.Value, not null.
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
            }
        }

        public int ExecuteNonQuery()
        {
            throw new NotSupportedException("The query service runs read-only queries.");
        }

        public IDbDataParameter CreateParameter()
        {
            throw new NotSupportedException("Abacus commands take no parameters.");
        }

        public void Prepare() { }

        public void Cancel() { }

        public void Dispose() { }

        class AbacusParameterCollection : ArrayList, IDataParameterCollection
        {
            public object this[string parameterName]
            {
                // Looks the parameter up by name. An unknown name gives index -1, which the
                // ArrayList indexer rejects with ArgumentOutOfRangeException.
                get { return this[IndexOf(parameterName)]; }
                set { this[IndexOf(parameterName)] = value; }
            }

            public bool Contains(string parameterName) { return IndexOf(parameterName) >= 0; }

            public int IndexOf(string parameterName)
            {
                for (int i = 0; i < Count; i++)
                {
                    IDataParameter p = this[i] as IDataParameter;
                    // Only items that are IDataParameter are matched, by exact, case-sensitive
                    // name; the first match wins.
                    if (p != null && p.ParameterName == parameterName) return i;
                }
                return -1;
            }

            public void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        }
    }
}

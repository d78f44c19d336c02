/*
 * Adapts an ADOMD.NET AdomdCommand to the standard IDbCommand interface, so Analysis Services
 * queries can be run by code written against ADO.NET. Most members forward directly to the wrapped
 * command. Reading works differently: ExecuteReader runs the command as a cell set and returns a
 * CellSetPivotReader over it. Dispose disposes the wrapped command.
 */
using System;
using System.Data;
using Microsoft.AnalysisServices.AdomdClient;

namespace Prism.Libraries.QuestionComposition.Databases.AnalysisServices
{
    public class AdoMdCommandWrapper : IDbCommand
    {
        private AdomdCommand internalCommand;

        /// <summary>
        /// A null command is rejected here, so every later member can use internalCommand without a
        /// null check.
        /// </summary>
        public AdoMdCommandWrapper(AdomdCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");
            this.internalCommand = command;
        }

        #region IDbCommand Members

        public void Cancel()
        {
            this.internalCommand.Cancel();
        }

        public string CommandText
        {
            get
            {
                return this.internalCommand.CommandText;
            }
            set
            {
                this.internalCommand.CommandText = value;
            }
        }

        public int CommandTimeout
        {
            get
            {
                return this.internalCommand.CommandTimeout;
            }
            set
            {
                this.internalCommand.CommandTimeout = value;
            }
        }

        public CommandType CommandType
        {
            get
            {
                return this.internalCommand.CommandType;
            }
            set
            {
                this.internalCommand.CommandType = value;
            }
        }

        public IDbConnection Connection
        {
            get
            {
                return this.internalCommand.Connection;
            }
            set
            {
                // The setter casts directly, so assigning a connection that is not an
                // AdomdConnection throws InvalidCastException, while null passes through.
                this.internalCommand.Connection = (AdomdConnection)value;
            }
        }

        public IDbDataParameter CreateParameter()
        {
            return this.internalCommand.CreateParameter();
        }

        public int ExecuteNonQuery()
        {
            return this.internalCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// The behavior argument is ignored, so both overloads return the same kind of pivot
        /// reader.
        /// </summary>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return this.ExecuteReader();
        }

        public IDataReader ExecuteReader()
        {
            // Results are fetched as a cell set rather than a row reader, and CellSetPivotReader
            // presents that cell set through IDataReader.
            CellSet cs = this.internalCommand.ExecuteCellSet();
            CellSetPivotReader internalReader = new CellSetPivotReader(cs);
            return internalReader;
        }

        public object ExecuteScalar()
        {
            return this.internalCommand.ExecuteScalar();
        }

        public IDataParameterCollection Parameters
        {
            get
            {
                return this.internalCommand.Parameters;
            }
        }

        public void Prepare()
        {
            this.internalCommand.Prepare();
        }

        /// <summary>
        /// Transactions are not supported: both reading and setting this property throw
        /// NotImplementedException.
        /// </summary>
        public IDbTransaction Transaction
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get
            {
                return this.internalCommand.UpdatedRowSource;
            }
            set
            {
                this.internalCommand.UpdatedRowSource = value;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.internalCommand.Dispose();
        }

        #endregion
    }
}

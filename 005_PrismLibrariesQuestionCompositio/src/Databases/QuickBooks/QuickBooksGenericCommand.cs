/*
 * Adapts a SqlCommand to IDbCommand by forwarding each member to the wrapped command. Only a few
 * members add behavior. The two ExecuteReader overloads wrap the SqlDataReader in
 * QuickBooksGenericDataReader. The Connection and Transaction setters cast their values to the
 * SqlClient types.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
	public class QuickBooksGenericCommand : IDbCommand
	{
		private SqlCommand command;

		/// <summary>
		/// The command is stored without a null check, and every member dereferences it, so a null
		/// command throws NullReferenceException on first use.
		/// </summary>
		public QuickBooksGenericCommand(SqlCommand command)
		{
			this.command = command;
		}

		#region IDbCommand Members

		public void Cancel()
		{
			command.Cancel();
		}

		public string CommandText
		{
			get
			{
				return command.CommandText;
			}
			set
			{
				command.CommandText = value;
			}
		}

		public int CommandTimeout
		{
			get
			{
				return command.CommandTimeout;
			}
			set
			{
				command.CommandTimeout = value;
			}
		}

		public CommandType CommandType
		{
			get
			{
				return command.CommandType;
			}
			set
			{
				command.CommandType = value;
			}
		}

		public IDbConnection Connection
		{
			get
			{
				return command.Connection;
			}
			set
			{
				// Because of the cast, only a SqlConnection or null can be assigned; any other
				// IDbConnection throws InvalidCastException.
				command.Connection = (SqlConnection)value;
			}
		}

		public IDbDataParameter CreateParameter()
		{
			return command.CreateParameter();
		}

		public int ExecuteNonQuery()
		{
			return command.ExecuteNonQuery();
		}

		public IDataReader ExecuteReader(CommandBehavior behavior)
		{
			return new QuickBooksGenericDataReader(command.ExecuteReader(behavior));
		}

		public IDataReader ExecuteReader()
		{
			return new QuickBooksGenericDataReader(command.ExecuteReader());
		}

		public object ExecuteScalar()
		{
			return command.ExecuteScalar();
		}

		public IDataParameterCollection Parameters
		{
			get { return command.Parameters; }
		}

		public void Prepare()
		{
			command.Prepare();
		}

		public IDbTransaction Transaction
		{
			get
			{
				return command.Transaction;
			}
			set
			{
				// As with Connection, only a SqlTransaction or null is accepted here.
				command.Transaction = (SqlTransaction)value;
			}
		}

		public UpdateRowSource UpdatedRowSource
		{
			get
			{
				return command.UpdatedRowSource;
			}
			set
			{
				command.UpdatedRowSource = value;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposing the wrapper disposes the underlying SqlCommand, so the wrapper owns the
		/// command it was given.
		/// </summary>
		public void Dispose()
		{
			command.Dispose();
		}

		#endregion
	}
}

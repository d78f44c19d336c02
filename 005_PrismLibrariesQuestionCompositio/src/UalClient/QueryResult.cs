/*
 * Defines plain data holders for query outcomes. QueryError carries a message, an error type and
 * an optional exception. QueryExecutionEventArgs wraps a Data.Query for event handlers.
 * QueryResult bundles the query, the analytic database and an untyped result object with a
 * settable optimization flag. DataReaderResult pairs a data reader with the command that produced
 * it.
 */
using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class QueryError
	{
		public QueryError(string message, QueryErrorType type, Exception exception)
		{
			// A null message is stored as an empty string, so Message never returns null.
			this.message = message == null ? String.Empty : message;
			this.exception = exception;
			this.type = type;
		}

		/// <summary>
		/// Defaults the type to Unknown and leaves the exception null; Type can still be set
		/// afterwards.
		/// </summary>
		public QueryError(string message) : this(message, QueryErrorType.Unknown, (Exception)null)
		{
		}

		private string message;
		private QueryErrorType type;
		private Exception exception;

		public string Message
		{
			get
			{
				return this.message;
			}
		}

		public QueryErrorType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public Exception Exception
		{
			get
			{
				return exception;
			}
		}
	}

	public class QueryExecutionEventArgs : EventArgs
	{
		private Data.Query query;

		public QueryExecutionEventArgs(Data.Query query)
		{
			this.query = query;
		}

		public Data.Query Query
		{
			get
			{
				return this.query;
			}
		}
	}

	public class QueryResult
	{
		private Data.IQuery query;
		private Databases.IAnalyticDatabase database;
		private object resultObj;
		/// <summary>
		/// The constructor does not set this, so it stays false until the OptimizedData setter
		/// changes it.
		/// </summary>
		private bool optimizedData;

		public QueryResult(Data.IQuery query, Databases.IAnalyticDatabase database, object resultObj)
		{
			this.query = query;
			this.resultObj = resultObj;
			this.database = database;
		}

		public Data.IQuery Query
		{
			get
			{
				return this.query;
			}
		}

		public Databases.IAnalyticDatabase Database
		{
			get
			{
				return this.database;
			}
		}

		public object ResultObj
		{
			get
			{
				return this.resultObj;
			}
		}

		public bool OptimizedData
		{
			get
			{
				return this.optimizedData;
			}
			set
			{
				this.optimizedData = value;
			}
		}
	}

	public class DataReaderResult
	{
		public DataReaderResult(System.Data.IDataReader reader, System.Data.IDbCommand command)
		{
			this.Reader = reader;
			this.Command = command;
		}

		/// <summary>
		/// Both properties are set only in the constructor because their setters are private.
		/// </summary>
		public System.Data.IDataReader Reader { get; private set; }

		public System.Data.IDbCommand Command { get; private set; }
	}
}

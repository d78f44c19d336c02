/*
 * Presents a CloudFront log bucket as a database with the single table "Logs" and a fixed list of
 * nine columns. The constructors store the bucket as databaseName, the key pair as userName and
 * password, and a log time window. GetPreparedConnection checks the keys and creates a
 * CloudFrontConnection with that window. ExecuteSelectAllQuery narrows the connection's window
 * from date range slicers. It then returns a CloudFrontDataReader over the given schema.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.AmazonCloudFront
{
	/// <summary>
	/// A Database created from access to Amazon CloudFront logs.
	/// </summary>
	public class CloudFrontDatabase : AnalyticDatabase
	{
		public const string PROVIDER = "AmazonCloudFront";
		public const string TABLE_NAME = "Logs";
		const string COL_DATE_TIME = "date";
		const string COL_BYTES = "sc-bytes";
		const string COL_IP = "c-ip";
		const string COL_METHOD = "cs-method";
		const string COL_HOST = "cs(Host)";
		const string COL_URI = "cs-uri-stem";
		const string COL_STATUS = "sc-status";
		const string COL_REFERER = "cs(Referer)";
		const string COL_AGENT = "cs(User-Agent)";

		/// <summary>
		/// Both keys must be non-empty, otherwise an AuthenticationException is thrown. The current
		/// window is copied into the new connection, so later changes to LogStartTime or LogEndTime
		/// do not reach it.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			if (string.IsNullOrEmpty(userName))
			{
				throw new AuthenticationException(new Exception("Access Key ID not specified."));
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new AuthenticationException(new Exception("Secret Key ID not specified."));
			}

			return new CloudFrontConnection(databaseName,
				userName,
				password, logStartTime, logEndTime);
		}

		protected override TableSchema GetRawTableSchema(string tableName)
		{
			return GetTableSchema2(tableName);
		}

		/// <summary>
		/// Column order matters, because the reader maps value index i to column i. The merged date
		/// and time token lands in the first column.
		/// </summary>
		protected override TableSchema GetTableSchema2(string tableName)
		{
			return new TableSchema
			{
				TableName = tableName,
				ProviderName = PROVIDER,
				DatabaseName = databaseName,
				DataColumns =
				{
					{ COL_DATE_TIME, SqlDbType.DateTime, 50 },
					{ COL_BYTES, SqlDbType.Float, 50},
					{ COL_IP, SqlDbType.NChar, 50},
					{ COL_METHOD, SqlDbType.NChar, 50},
					{ COL_HOST, SqlDbType.NChar, 50},
					{ COL_URI, SqlDbType.NChar, 50},
					{ COL_STATUS, SqlDbType.NChar, 50},
					{ COL_REFERER, SqlDbType.NChar, 50},
					{ COL_AGENT, SqlDbType.NChar, 100}
				}
			};
		}

		/// <summary>
		/// The flags are not consulted, so the list always holds exactly the one "Logs" schema.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			return new List<TableSchema>
			{
				GetTableSchema2(TABLE_NAME)
			};
		}

		protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
		{
			// The shared connection must be a CloudFrontConnection, otherwise the cast throws
			// InvalidCastException.
			CloudFrontConnection conn = (CloudFrontConnection)connection;

			// With no filters the loop does nothing, and the connection keeps its current window.
			if (filters == null)
			{
				filters = new SlicerCollection();
			}

			for (int i = 0; i < filters.Count; i++)
			{
				ISlicer slicer = filters[i];

				// Only range slicers on the "date" column change the window. An open start end
				// becomes MinValue and an open finish becomes MaxValue. If several such slicers
				// exist, the last one wins.
				if (slicer.Dimensionality.BaseColumn.Equals(COL_DATE_TIME) && slicer is RangeSlicer)
				{
					IMemberExpression start = (IMemberExpression)((IParameterized)slicer).Parameters["Start Member"].Value.AsIAssignable;
					IMemberExpression end = (IMemberExpression)((IParameterized)slicer).Parameters["End Member"].Value.AsIAssignable;
					
					if (start is IMember)
					{
						conn.StartTime = (start as IMember).DateTimeInfo.AsDateTime;
					}
					else
					{
						conn.StartTime = DateTime.MinValue;
					}

					if (end is IMember)
					{
						conn.EndTime = (end as IMember).DateTimeInfo.AsDateTime;
					}
					else
					{
						conn.EndTime = DateTime.MaxValue;
					}
				}
			}

			List<string> logFiles = conn.LogFiles;

			CloudFrontDataReader reader = new CloudFrontDataReader(conn, tableSchema);
			return reader;
		}

		internal override IExceptionProvider GetExceptionProvider()
		{
			return new CloudFrontExceptionProvider();
		}

		/// <summary>
		/// Database is used as the bucket, and UserName and Password as the key pair. The window
		/// covers the full DateTime range.
		/// </summary>
		public CloudFrontDatabase(DatabaseConnectionProperties cp)
			: this(cp.Database, cp.UserName, cp.Password)
		{
		}

		/// <summary>
		/// Only the bucket is checked here. Empty keys are rejected later, by
		/// GetPreparedConnection.
		/// </summary>
		public CloudFrontDatabase(string bucket, string pbKey, string pvtKey, DateTime startTime, DateTime endTime)
		{
			if (bucket == null)
			{
				throw new ArgumentNullException("bucket");
			}

			this.databaseName = bucket;
			this.userName = pbKey;
			this.password = pvtKey;
			this.logStartTime = startTime;
			this.logEndTime = endTime;
			serverName = PROVIDER;
		}

		/// <summary>
		/// A window from MinValue to MaxValue applies no time restriction.
		/// </summary>
		public CloudFrontDatabase(string bucket, string pbKey, string pvtKey)  : this(bucket, pbKey, pvtKey, DateTime.MinValue, DateTime.MaxValue)
		{}

		/// <summary>
		/// MinValue is always returned, whatever table name is passed.
		/// </summary>
		public override DateTime TableLastModified(string tableName)
		{
			return DateTime.MinValue;
		}

		public override string ProviderName
		{
			get { return PROVIDER; }
		}

		public DateTime LogStartTime
		{
			get { return logStartTime; }
			set { logStartTime = value; }
		}


		public DateTime LogEndTime
		{
			get { return logEndTime; }
			set { logEndTime = value; }
		}

		private DateTime logStartTime;
		private DateTime logEndTime;
	}
}

using System;
using System.Data;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;


namespace Prism.Libraries.QuestionComposition.Databases.AmazonCloudFront
{
	/// <summary>
	/// A DatabaseServer that allows connections to Amazon CloudFront logs.
	/// </summary>
	public class CloudFrontServer : DatabaseServer
	{
		/// <summary>
		/// A server only hands out databases; connections are opened per bucket through
		/// CloudFrontDatabase.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			throw new NotSupportedException();
		}

		protected override IExceptionProvider GetExceptionProvider()
		{
			return new CloudFrontExceptionProvider();
		}

		/// <summary>
		/// The keys are stored as user name and password and passed to every database this server
		/// creates.
		/// </summary>
		public CloudFrontServer(string pbKey, string pvtKey)
		{
			this.serverName = "AmazonCloudFront";
			this.userName = pbKey;
			this.password = pvtKey;
		}

		#region Methods
		/// <summary>
		/// returns a CloudFrontDatabase by its name.
		/// </summary>
		/// <param name="databaseName"></param>
		/// <returns></returns>
		public override IDatabase GetDatabase(string databaseName)
		{
			if (databaseName == null)
			{
				throw new ArgumentNullException("databaseName");
			}

			// Each bucket name becomes a database with an unbounded date range.
			return new CloudFrontDatabase(databaseName, userName, password);
		}

		#region GetAllDatabases()
		/// <summary>
		/// Returns a list with the server's databases' names.
		/// </summary>
		/// <returns></returns>
		public override List<string> GetDatabaseNames()
		{
			// Always returns an empty list.
			List<string> buckets = new List<string>();

			return buckets;
		}
		#endregion
		#endregion

		protected string databaseNameColumn;
	}
}

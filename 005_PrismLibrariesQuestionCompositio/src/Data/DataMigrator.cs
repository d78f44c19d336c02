/*
 * Copies one table from an analytic database into a storage database by streaming a reader over
 * the source table into the destination's InsertTable, and returns InsertTable's result. The
 * resources are nested: the source connection is opened first and closed last, the reader is
 * opened before the destination connection, and finally blocks release each one even when the
 * insert throws.
 */
using System;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class DataMigrator
	{
		public DataMigrator()
		{
		}

		public bool CopyTable(IAnalyticDatabase fromDatabase, string fromTable, IStorageDatabase toDatabase, string toTable, InsertTableCallback errorCallback)
		{
			if (fromDatabase == null) {
				throw new ArgumentNullException("fromDatabase");
			}

			if (fromTable == null) {
				throw new ArgumentNullException("fromTable");
			}

			if (toDatabase == null) {
				throw new ArgumentNullException("toDatabase");
			}

			if (toTable == null) {
				throw new ArgumentNullException("toTable");
			}

			fromDatabase.OpenConnection();

			try {
				Databases.IDbReader fromReader = fromDatabase.ExecuteTableReader(null, fromTable, true);

				try {
					toDatabase.OpenConnection();

					DBStatistics insertTableStatistics;

					// The insert statistics are discarded, so only the success flag reaches the
					// caller.
					return toDatabase.InsertTable(toTable, fromReader, errorCallback, out insertTableStatistics);
				}
				finally {
					toDatabase.CloseConnection();
					fromReader.Close();
				}
			}
			finally {
				fromDatabase.CloseConnection();
			}
		}
	}
}

using System;
using Prism.Libraries.QuestionComposition.Databases;
using System.Data;


namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
	/// <summary>
	/// Base class for IUalStorage implementations kept in a storage database.
	/// </summary>
	public abstract class UalStorage : IUalStorage
	{
		//Physical (STORAGE) names
		private const string GENERAL_MANIFEST = "GeneralManifest";

		private const string CNAME_TABLEID = "Table_ID";
		private const string CNAME_TABLENAME = "Table_Name";
		private const string CNAME_SERVERID = "Server_ID";
		private const string CNAME_DATABASEID = "Database_ID";

		/// <summary>
		/// Holds a logical segmentation of the server where the UALStorage tables are.
		/// It's not an analysis server per se (such as the StarOceanServer), but serves the 
		/// same purpose. It will be replaced by another object when the server is completely 
		/// defined
		/// </summary>
		protected IStorageServer storageServer;

		/// <summary>
		/// Holds a logical segmentation of the db where the UALStorage tables are.
		/// It's not an analysis datatabase per se (such as the StarOceanDatabase), but serves the 
		/// same purpose, It will be replaced by another object when the database is completely 
		/// defined
		/// </summary>
		protected IStorageDatabase storageDatabase;

		/// <summary>
		/// Holds the general tables physical manifest.
		/// </summary>
		protected StorageManifest generalManifest;

		/// <summary>
		/// It creates the general manifest.
		/// </summary>
		protected void CreateGeneralTablesManifest()
		{
			// The columns must be in place before Validate, because Validate creates the table
			// from them. storageDatabase must already be set, or the StorageManifest constructor
			// throws.
			generalManifest = new StorageManifest(GENERAL_MANIFEST, storageDatabase);
			// All four columns are fixed-width NChar(60), so values are padded to 60 characters. A
			// 32-character store ID is stored with trailing spaces.
			generalManifest.DataColumns.Add(CNAME_TABLEID, System.Data.SqlDbType.NChar, 60);
			generalManifest.DataColumns.Add(CNAME_TABLENAME, System.Data.SqlDbType.NChar, 60);
			generalManifest.DataColumns.Add(CNAME_SERVERID, System.Data.SqlDbType.NChar, 60);
			generalManifest.DataColumns.Add(CNAME_DATABASEID, System.Data.SqlDbType.NChar , 60); 
			generalManifest.Validate();
		}

		/// <summary>
		/// It inserts a row in the general tables manifest.
		/// </summary>
		protected void InsertGeneralTablesManifest(string tableID, string tableName, string serverID, string databaseID)
		{
			// The values are given in the order the columns are added in
			// CreateGeneralTablesManifest; the two orders must stay the same.
			object[] items = new object[] {tableID, tableName, serverID, databaseID};
			generalManifest.InsertRow(items);
		}

		/// <summary>
		/// Creates a new storeid
		/// </summary>
		protected virtual string CreateStoreID()
		{
			// Removing the hyphens gives a 32-character hex string, which fits the 60-character
			// columns of the manifest.
			return Guid.NewGuid().ToString().Replace("-", string.Empty);
		}
	}
}

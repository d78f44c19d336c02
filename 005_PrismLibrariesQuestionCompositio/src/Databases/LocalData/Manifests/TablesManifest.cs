/*
 * Describes the columns of a tables manifest. The constructor fills a DataColumnDictionary with
 * seven columns keyed by the names in TablesManifestColumns, and DataColumns returns that same
 * dictionary.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData.Manifests
{
    internal class TablesManifest : DBManifest
    {
        private DataColumnDictionary columns;

        public TablesManifest()
            : base()
        {
            this.columns = new DataColumnDictionary();
            // Text columns are NChar with length 100, and Last_Modified is DateTime with -1 as its
            // length. Columns are added in this order, which puts Database_ID before Server_ID,
            // unlike the order of the constants.
            this.columns.Add(new DataColumn(TablesManifestColumns.TableID, null, SqlDbType.NChar, 100));
            this.columns.Add(new DataColumn(TablesManifestColumns.TableName, null, SqlDbType.NChar, 100));
            this.columns.Add(new DataColumn(TablesManifestColumns.DatabaseID, null, SqlDbType.NChar, 100));
            this.columns.Add(new DataColumn(TablesManifestColumns.ServerID, null, SqlDbType.NChar, 100));
            this.columns.Add(new DataColumn(TablesManifestColumns.UalID, null, SqlDbType.NChar, 100));
            this.columns.Add(new DataColumn(TablesManifestColumns.LastModified, null, SqlDbType.DateTime, -1));
            this.columns.Add(new DataColumn(TablesManifestColumns.SessionID, null, SqlDbType.NChar, 100));
        }

        public override DataColumnDictionary DataColumns
        {
            get { return this.columns; }
        }

        public override string Name
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }

    internal sealed class TablesManifestColumns
    {
        /// <summary>
        /// Column names that the constructor above uses as keys.
        /// </summary>
        public const string TableID = "Table_ID",
            TableName = "Table_Name",
            ServerID = "Server_ID",
            DatabaseID = "Database_ID",
            UalID = "Ual_ID",
            LastModified = "Last_Modified",
            SessionID = "Session_ID";
    }
}

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Wizard.Handlers
{
    /// <summary>
    /// Re-reads a cube table's schema from its source (written from its caller,
    /// vmTable.RefreshMetadata): the result carries the table's connection and the fresh schema
    /// under the table's source name; null when the source no longer has the table.
    /// </summary>
    public static class TableUpdateHandler
    {
        public static InfosourceInfo GetUpdatedISI(Table table)
        {
            ConnectionProperties connection = table.ConnectionProperties;
            IDatabase db = DatabaseManager.GetDatabase(connection);
            try
            {
                db.OpenConnection();
                ITableSchema schema = db.GetTableSchema(table.OriginalName);
                if (schema == null)
                    return null;
                var declaration = new MetaDataDeclaration();
                declaration.Definitions.Add(new MetaDataDefinition(table.OriginalName, schema.TableName, connection.Provider, db.DatabaseName, schema.TableName, schema));
                var isi = new InfosourceInfo(connection.Provider, db.ServerName, db.DatabaseName, table.Name, db.UserName, null,
                    string.IsNullOrEmpty(db.UserName), declaration, false, null, -1);
                isi.ConnectionProperties = connection;
                return isi;
            }
            finally
            {
                if (db.IsConnected)
                    db.CloseConnection();
            }
        }
    }
}

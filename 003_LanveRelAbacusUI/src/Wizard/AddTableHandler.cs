using System.Collections.Generic;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceWizard;
using Tables = LanveRel.InformationSourceWizard.Views.Database.Tables;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Environment = Prism.Runtime.AES.Host.Environment;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Wizard
{
    /// <summary>
    /// Runs the data wizard (015) in add-table mode for a cube (written from its caller, AddTables):
    /// returns the chosen tables, each with the connection info the new cube table is built from,
    /// or null when the wizard was cancelled or chose nothing.
    /// </summary>
    public static class AddTableHandler
    {
        public static AbacusMasterWizardData GetTableDataFromWizard(Cloud cloud, Environment env, IEnumerable<Table> existingTables)
        {
            return GetTableDataFromWizard(cloud, env, existingTables, null);
        }

        public static AbacusMasterWizardData GetTableDataFromWizard(Cloud cloud, Environment env, IEnumerable<Table> existingTables, string providerName)
        {
            var data = new MasterWizardData();
            data.MODE = MasterWizardData.MODES.ABACUS_ADD_TABLE;
            data.Cloud = cloud;
            data.IsAbacusAddTables = true;
            if (!string.IsNullOrEmpty(providerName))
                data.Provider = providerName;

            env.FrameManager.ShowFloatingModal(typeof(NewConnectionView), data);
            if (data.Result != MasterWizardData.RESULT.SUCCESS)
                return null;
            // The database views list their chosen tables in MultipleTables; the file views (CSV,
            // spreadsheet) leave their one table in MDD.
            if ((data.MultipleTables == null || data.MultipleTables.IsEmpty) && data.MDD != null)
            {
                data.MultipleTables = new Tables();
                data.MultipleTables.Add(data.MDD.TableSchema as TableSchema, data.MDD.OriginalTable, string.Empty, data.MDD.Culture, null);
                data.MultipleTables[0].MDD = data.MDD;
            }
            if (data.MultipleTables == null || data.MultipleTables.IsEmpty)
                return null;

            var db = data.DataBase;
            for (int i = 0; i < data.MultipleTables.Count; i++)
            {
                var table = data.MultipleTables[i];
                if (table.ISI != null || table.TableSchema == null)
                    continue;
                // With a cube to add to, the database views leave each table's definition to be
                // made from its schema.
                var declaration = new MetaDataDeclaration();
                declaration.Definitions.Add(table.MDD ?? new MetaDataDefinition(table.TableName, table.TableSchema.TableName, data.Provider,
                    db == null ? null : db.DatabaseName, table.TableSchema.TableName, table.TableSchema));
                table.ISI = new InfosourceInfo(data.Provider, db == null ? null : db.ServerName, db == null ? null : db.DatabaseName, table.TableName,
                    data.UserName, data.Password, string.IsNullOrEmpty(data.UserName) && string.IsNullOrEmpty(data.Password), declaration, false, null, -1);
                if (db != null)
                    table.ISI.ConnectionProperties = db.ConnectionProperties;
            }
            return new AbacusMasterWizardData { Cloud = cloud, MultipleTables = data.MultipleTables };
        }
    }
}

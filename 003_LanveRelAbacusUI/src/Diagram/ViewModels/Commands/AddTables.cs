/*
 * Adds tables to a diagram's model and returns the diagram element view models that resulted. When
 * executed with a Table, it adds that table directly. Otherwise it opens a data wizard and builds
 * a Table for each chosen source, then adjusts column flags and sizes and adds each table to the
 * model. Only after every table is added does it walk the child relations among the new tables and
 * merge the paired columns. For some providers it merges a duplicate of the parent column when the
 * original is already merged into the child table.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using LanveRel.Abacus.UI.Wizard;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Dravovex.ViewModels;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Diagram.ViewModels.Commands
{
    public class AddTables : ViewModelCommand<AbacusEnvironment, DiagramViewModel>
    {
        /// <summary>
        /// Every provider marks columns whose DataSize is above this as descriptive.
        /// </summary>
        public const int MaxValueforNonDescrptiveColumn = 512;
        /// <summary>
        /// Only for the SalesForce provider, columns whose DataSize is above this are hidden.
        /// </summary>
        public const int MaxValueforSalesForceVisibleColumn = 80;

        /// <summary>
        /// Holds the provider name for one wizard run and whether a source whose connection
        /// properties match an existing table is still added.
        /// </summary>
        public class Args
        {
            public Args(string provider, bool isDuplicateTablesAllowed)
            {
                Provider = provider;
                IsDuplicateTablesAllowed = isDuplicateTablesAllowed;
            }

            public string Provider { get; set; }
            public bool IsDuplicateTablesAllowed { get; set; }
        }

        /// <summary>
        /// Routes Execute and CanExecute through the private handlers below.
        /// </summary>
        public AddTables(DiagramViewModel host)
            : base(host, null, null)
        {
            ExecuteHandler = ExecutionCore;
            CanExecuteHandler = CanExecuteCore;
        }


        /// <summary>
        /// Records the wizard-opened tracking event, then opens the wizard with a provider only
        /// when one is given. AddNewTables treats a null result as the wizard closing without
        /// creating tables.
        /// </summary>
        private AbacusMasterWizardData LaunchDataWizard(string providerName)
        {
            AbacusMasterWizardData result = null;
            LanveRel.Abacus.UI.Tracking.DataWizard_Opened(ViewModel.Model);

            // show wizard
            if (string.IsNullOrEmpty(providerName))
            {
                result =
                    AddTableHandler.GetTableDataFromWizard(
                        ViewModel.Model,
                        (Prism.Runtime.AES.Host.Environment)ViewModel.Environment,
                        ViewModel.Model.Tables);
            }
            else
            {
                result =
                    AddTableHandler.GetTableDataFromWizard
                    (ViewModel.Model,
                     (Prism.Runtime.AES.Host.Environment)ViewModel.Environment,
                     ViewModel.Model.Tables,
                     providerName);
            }

            return result;
        }

        /// <summary>
        /// Builds tables from the wizard result, then merges related columns. The result holds
        /// table and merged-column view models without repeats, or is null when the wizard returned
        /// nothing.
        /// </summary>
        private List<IDiagramElementViewModel> AddNewTables(Args args)
        {
            var data = LaunchDataWizard(args.Provider);

            // if wizard was closed without creating the tables -- exit
            if (data == null)
            {
                return null;
            }

            //add the new tables to the model and view model
            var cloud = data.Cloud;

            var tableRelations = new List<TableRelationDictionary>();
            var tableNameMap = new Dictionary<String, Table>();

            // added tables
            var addedTables = new List<IDiagramElementViewModel>();
            for (var i = 0; i < data.MultipleTables.Count; i++)
            {
                var currentTable = data.MultipleTables[i];

                // With duplicates disallowed, a source is skipped when any existing table has
                // equal connection properties.
                if (args.IsDuplicateTablesAllowed == false)
                {
                    if (
                        ViewModel.Model.Tables.FirstOrDefault(
                            t => t.ConnectionProperties.Equals(currentTable.ISI.ConnectionProperties)) != null)
                    {
                        continue;
                    }
                }

                Table table = null;
                // The name comes from the first definition only. GetValidTableName may then change
                // table.Name, so later relation lookups go through OriginalName instead.
                string tableName = currentTable.ISI.DataDeclaration.Definitions[0].TableSchema.TableName;
                table = new Table(ViewModel.Model, currentTable.ISI, tableName);
                table.Name = MetadataNames.GetValidTableName(ViewModel.Model, currentTable.ISI.Database,
                                                                  tableName);

                if (String.Equals(args.Provider, "SalesForce", StringComparison.OrdinalIgnoreCase))
                {
                    // hide all large text fields
                    table.Columns.Where(c => c.DataSize > MaxValueforSalesForceVisibleColumn).ForEach(
                            c => c.IsVisible = false);
                }

                // Example: a column of size 600 becomes descriptive everywhere, and for SalesForce
                // it is also hidden because 600 > 80. A size-100 SalesForce column is hidden but
                // not descriptive.
                table.Columns.Where(c => c.DataSize > MaxValueforNonDescrptiveColumn).ForEach(
                    c => c.IsDescriptive = true);

                // Text columns get a size of 65536. This runs after the two size checks, so the
                // new size never changes visibility or the descriptive flag in this pass.
                table.Columns.Where(c => c.DataType == System.Data.SqlDbType.Text).ForEach(c => c.DataSize = 64 * 1024);

                ViewModel.Model.Tables.Add(table);
                // The table's view model is looked up right after the table enters the model.
                addedTables.Add(ViewModel.Tables[table]);
                // Dictionary.Add throws if two added tables share an OriginalName.
                tableNameMap.Add(table.OriginalName, table);

                // Relations are only collected here, so both ends can be found once every table of
                // this run exists.
                if ((currentTable.TableSchema.ChildRelations != null) &&
                    (currentTable.TableSchema.ChildRelations.Count > 0))
                {
                    tableRelations.Add(currentTable.TableSchema.ChildRelations);
                }
            }


            // merged columns
            var DuplicateColumnRelationDict = new Dictionary<string, Column>();

            foreach (var tableRelationDictionary in tableRelations)
            {
                foreach (TableRelation tableRelation in tableRelationDictionary)
                {
                    var parentTable = tableRelation.ParentTable;
                    var childTable = tableRelation.ChildTable;
                    // A relation is skipped unless both its parent and its child were added in
                    // this run.
                    if (tableNameMap.ContainsKey(parentTable) && tableNameMap.ContainsKey(childTable))
                    {
                        var t1 = tableNameMap[parentTable];
                        var t2 = tableNameMap[childTable];

                        // Parent and child columns are paired by index, and the loop length comes
                        // from ChildCols.
                        for (int count = 0; count < tableRelation.ChildCols.Length; count++)
                        {
                            var sourceColumnName = tableRelation.ParentCols[count];
                            var targetColumnName = tableRelation.ChildCols[count];
                            var c1 = t1.Columns.FirstOrDefault(c => c.OriginalName.Equals(sourceColumnName));
                            var c2 = t2.Columns.FirstOrDefault(c => c.OriginalName.Equals(targetColumnName));

                            if (c1 != null && c2 != null)
                            {
                                // A null result means the column is not merged yet. A column that
                                // is already merged is swapped for its merged column, so the new
                                // merge builds on it.
                                var mc1 = ViewModel.Model.MergedColumns[c1];
                                var mc2 = ViewModel.Model.MergedColumns[c2];

                                if (mc1 != null)
                                {
                                    c1 = mc1;
                                }
                                if (mc2 != null)
                                {
                                    c2 = mc2;
                                }

                                // Skips the pair only when both columns already sit in the same
                                // merged column.
                                if ((mc1 == null || mc2 == null || mc1 != mc2))
                                {
                                    if (String.Equals(args.Provider, "SalesForce", StringComparison.OrdinalIgnoreCase)
                                        || String.Equals(args.Provider, "Zendesk", StringComparison.OrdinalIgnoreCase)
                                        || String.Equals(args.Provider, "PostgreSQL", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // For these providers, each side may be replaced by a
                                        // duplicate column that is not yet merged with the other
                                        // table.
                                        c1 = FindOrCreteDuplicateColumn(t1,
                                            sourceColumnName,
                                            t2,
                                            targetColumnName,
                                            DuplicateColumnRelationDict);
                                        c2 = FindOrCreteDuplicateColumn(t2,
                                            targetColumnName,
                                            t1,
                                            sourceColumnName,
                                            DuplicateColumnRelationDict);
                                    }
                                    var mergedColumn = c1.Merge(c2);
                                    // The same merged column can be added more than once, which is
                                    // why the list is made distinct at return.
                                    addedTables.Add((MergedColumnViewModel)ViewModel.MergedColumnsTable.Columns[mergedColumn]);
                                }
                            }
                        }
                    }
                }
            }

            // The counts are taken before Distinct, so a merged column added twice is counted
            // twice.
            var trackingData = new obj();
            trackingData["ecid"] = ViewModel.Model.ID;
            trackingData["provider"] = args.Provider;
            trackingData["countTables"] = addedTables.OfType<TableViewModel>().Count().ToString(Culture.PrismDefaultCulture);
            trackingData["countDimensionTables"] = addedTables.OfType<MergedColumnViewModel>().Count().ToString(Culture.PrismDefaultCulture);

            LanveRel.Abacus.UI.Tracking.DataWizard_Success(ViewModel.Model, trackingData);
            return addedTables.Distinct().ToList();
        }

        /// <summary>
        /// Looks up the column by its current Name. If that column is already merged into a column
        /// of childTable, it takes the cached duplicate or creates one. It then checks the
        /// duplicate's name again. It returns the first column in that chain that is not yet merged
        /// with childTable.
        /// </summary>
        private Column FindOrCreteDuplicateColumn(Table parentTable,
            string sourceColumnName,
            Table childTable,
            string targetColumnName,
            Dictionary<string, Column> DuplicateColumnRelationDict)
        {
            Column c1 = parentTable.Columns.FirstOrDefault(c => c.Name.Equals(sourceColumnName));
            // The key has the form "Id:Account", with the column name first and the table name
            // second.
            string key = string.Format("{0}:{1}", sourceColumnName, parentTable.Name);
            if (IsOtherColumnedAlreadyMerged(parentTable.Name, childTable.Name, sourceColumnName))
            {
                if (DuplicateColumnRelationDict.ContainsKey(key))
                {
                    c1 = DuplicateColumnRelationDict[key];
                }
                else
                {
                    var parentTableModel = base.ViewModel.Tables.Where(t => t.ViewTableModel.Table.Name == parentTable.Name).SingleOrDefault();
                    var colModel = parentTableModel.Columns.Where(c => c.Model.Name == sourceColumnName).SingleOrDefault();
                    // Duplicating through the column view model's command adds the new column to
                    // the table. It is then taken as the last column.
                    colModel.DuplicateCommand.Execute();
                    c1 = parentTable.Columns[parentTable.Columns.Count - 1];
                    DuplicateColumnRelationDict.Add(key, c1);
                }
                // Recursing on the duplicate's name repeats the check. A duplicate that is itself
                // merged with childTable is duplicated again until the check fails.
                return FindOrCreteDuplicateColumn(parentTable,
                    c1.Name,
                    childTable,
                    targetColumnName,
                    DuplicateColumnRelationDict);
            }
            else
            {
                return c1;
            }
        }

        /// <summary>
        /// Returns true when any child-table column is connected to a merged column that contains
        /// the named parent column. It is false when the child table has no view model. The break
        /// leaves only the innermost loop, but once set, result stays true.
        /// </summary>
        private bool IsOtherColumnedAlreadyMerged(string parentTable, string childTable, string sourceColumnName)
        {
            var childTableModel = base.ViewModel.Tables.Where(t => t.ViewTableModel.Table.Name == childTable).SingleOrDefault();
            var parentTableModel = base.ViewModel.Tables.Where(t => t.ViewTableModel.Table.Name == parentTable).SingleOrDefault();
            bool result = false;
            if (childTableModel != null)
            {
                var childColumns = childTableModel.Columns.Where(c => c.ConnectedMergedColumns.Count() > 0);
                foreach (var cc in childColumns)
                {
                    foreach (var m in cc.ConnectedMergedColumns)
                    {
                        foreach (var cm in m.MergedColumn.Columns)
                        {
                            if (cm.Table.Name == parentTable && cm.Name == sourceColumnName)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Adds a ready-made table under a name made valid with an empty database, and returns its
        /// view model as a one-item list.
        /// </summary>
        private List<IDiagramElementViewModel> AddInstantiatedTable(Table t)
        {
            // make sure the name does not exist
            t.Name = MetadataNames.GetValidTableName(
                ViewModel.Model, string.Empty, t.Name);

            // add to the model
            ViewModel.Model.Tables.Add(t);
            return
                Prism.Runtime.Base.Tools.Collections.CreateList(ViewModel.Tables[t] as IDiagramElementViewModel);
        }

        /// <summary>
        /// A Table argument is added directly. A string is taken as the provider with duplicates
        /// allowed. An Args is used as given. Any other value opens the wizard with no provider and
        /// duplicates allowed.
        /// </summary>
        private object ExecutionCore(object args)
        {
            List<IDiagramElementViewModel> addedTables = null;

            if (args is Table)
            {
                addedTables = AddInstantiatedTable(args as Table);
            }
            else
            {
                // The first-table flag is cleared on every wizard run. It is set again only when
                // the model had no tables before and the run added at least one element.
                ViewModel.IsFirstTableAdded = false;
                bool isFirstTable = ViewModel.Model.Tables.Count == 0;

                Args arguments = null;
                if (args is string)
                {
                    arguments = new Args(args as string, true);
                }
                else if (args is Args)
                {
                    arguments = args as Args;
                }
                else
                {
                    arguments = new Args(null, true);
                }

                addedTables = AddNewTables(arguments);

                if (addedTables != null && addedTables.Count > 0)
                {
                    if (isFirstTable)
                    {
                        ViewModel.IsFirstTableAdded = true;
                    }
                }
            }


            // Any non-null result triggers this, even an empty list.
            if (addedTables != null && ViewModel.Model.Name.Equals("RenneTia"))
            {
                MetadataNames.SetDefaultName(ViewModel.Model);
            }
            return addedTables;
        }

        /// <summary>
        /// The command is enabled only while the view model reports that it is loaded.
        /// </summary>
        private bool CanExecuteCore(object args)
        {
            return ViewModel.IsLoaded;
        }
    }
}

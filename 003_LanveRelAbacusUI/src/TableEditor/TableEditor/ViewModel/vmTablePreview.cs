using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Execute.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Exceptions;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using RenneTia.Shared.Types;
using NQuery;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

using SQLQuery = NQuery.Query;

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel
{
    /// <summary>
    /// Contains some methods and fields specific to the preview table editor.
    /// </summary>
    public class vmTablePreview : vmTableEditorBase
    {
        #region Attributes

        private bool _isMaterialized;
        private DataTable _cachedDataTable;

        private GenericCommand _renameCommand;

        #endregion

        #region Types

        private enum TableValidations
        {
            /// <summary>
            /// These are bit flags meant to be combined with |. All (0x3F) is the OR of the six
            /// single flags.
            /// </summary>
            None            = 0x00,
            Name            = 0x01,
            FieldCount      = 0x02,
            FieldNames      = 0x04,
            FieldTypes      = 0x08,
            FieldVisibility = 0x10,
            FieldOrigin     = 0x20,
            All             = 0x3F
        }

        #endregion Types

        #region Methods

        private bool IsIn(TableValidations amI, TableValidations inHere)
        {
            // True when every bit of amI is set in inHere. For example, IsIn(FieldNames,
            // FieldNames|FieldTypes) gives (0x04 & 0x0C) == 0x04, which is true. IsIn(None, x) is
            // always true.
            return (amI & inHere) == amI;
        }
        #endregion

        #region Impl. of vmTableEditorBase
        
        #region Constructors

        #region From viewmodels

        /// <summary>
        /// Creates a new table preview view model from a table viewmodel, containing the table, or a column
        /// viewmodel, from which the table is resolved.
        /// </summary>
        /// <param name="abacusEnvironment">Abacus environment.</param>
        /// <param name="availableCloud">VM of the prism.</param>
        /// <param name="availableTable">VM of the table to display.</param>
        /// <param name="vmSyntax">The syntax viewmodel.</param>
        /// <param name="vmExecute">The execution viewmodel.</param>
        /// <param name="vmErrors">The errors viewmodel. </param>
        /// <param name="vmPagedTables">The paged tables viewmodel. </param>
        public vmTablePreview(AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud,
            AvailableTable availableTable,
            vmTablePreviewSyntax vmSyntax, 
            vmErrors vmErrors, 
            vmExecuteTableTransformation vmExecute, 
            vmPagedTablesDisplay vmPagedTables) : 
            
            base(abacusEnvironment,
                availableCloud,
                availableTable, 
                vmSyntax, 
                vmErrors, 
                vmExecute, 
                vmPagedTables)
        {
        }

        /// <summary>
        /// Creates a new table preview view model from a table viewmodel, containing the table, or a column
        /// viewmodel, from which the table is resolved.
        /// </summary>
        /// <param name="abacusEnvironment">Abacus environment.</param>
        /// <param name="availableCloud">VM of the prism.</param>
        /// <param name="availableTable">VM of the table to display.</param>
        /// <param name="vmSyntax">The syntax viewmodel.</param>
        /// <param name="vmExecute">The execution viewmodel.</param>
        /// <param name="vmErrors">The errors viewmodel. </param>
        /// <param name="vmPagedTables">The paged tables viewmodel. </param>
        public vmTablePreview(AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud,
            AvailableTable availableTable,
            vmTablePreviewSyntax vmSyntax, 
            vmErrors vmErrors, 
            vmExecuteTableTransformation vmExecute, 
            vmPagedTablesEditable vmPagedTables) : 
            
            base(abacusEnvironment,
                availableCloud,
                availableTable,
                vmSyntax,
                vmErrors,
                vmExecute, 
                vmPagedTables)
        {
        }

        #endregion

        #region From Model

        /// <summary>
        /// Creates a new table preview view model from a table viewmodel, containing the table, or a column
        /// viewmodel, from which the table is resolved.
        /// </summary>
        /// <param name="abacusEnvironment">Abacus environment.</param>
        /// <param name="availableCloud">The current cloud if table is in one.</param>
        /// <param name="table">The table to display.</param>
        /// <param name="vmSyntax">The syntax viewmodel.</param>
        /// <param name="vmExecute">The execution viewmodel.</param>
        /// <param name="vmErrors">The errors viewmodel. </param>
        /// <param name="vmPagedTables">The paged tables viewmodel. </param>
        public vmTablePreview(AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud,
            Table table,
            vmTablePreviewSyntax vmSyntax, 
            vmErrors vmErrors, 
            vmExecuteTableTransformation vmExecute, 
            vmPagedTablesDisplay vmPagedTables) : 
            
            base(abacusEnvironment,
                availableCloud,
                table,
                vmSyntax,
                vmErrors,
                vmExecute,
                vmPagedTables)
        {
        }

        /// <summary>
        /// Creates a new table preview view model from a table viewmodel, containing the table, or a column
        /// viewmodel, from which the table is resolved.
        /// </summary>
        /// <param name="abacusEnvironment">Abacus environment.</param>
        /// <param name="availableCloud">The container cloud.</param>
        /// <param name="table">The table to display.</param>
        /// <param name="vmSyntax">The syntax viewmodel.</param>
        /// <param name="vmExecute">The execution viewmodel.</param>
        /// <param name="vmErrors">The errors viewmodel. </param>
        /// <param name="vmPagedTables">The paged tables viewmodel. </param>
        public vmTablePreview(AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud, 
            Table table, 
            vmTablePreviewSyntax vmSyntax,
            vmErrors vmErrors, 
            vmExecuteTableTransformation vmExecute, 
            vmPagedTablesEditable vmPagedTables) : 
            
            base(abacusEnvironment,
                availableCloud,
                table, 
                vmSyntax, 
                vmErrors, 
                vmExecute,
                vmPagedTables)
        {
        }

        #endregion

        #endregion

        #endregion
        
        #region Properties

        /// <summary>
        /// Determine if the underlying SQL query has an order by clause.
        /// </summary>
        public bool IsOrdered
        {
            get
            {
                return (vmExecute != null &&
                        vmExecute.Query != null &&
                        vmExecute.Query.DataContext != null &&
                        vmExecute.Query.DataContext.IsOrdered);
            }
        }

        public DataTable CachedDataTable
        {
            get
            {
                return _cachedDataTable;
            }
            set
            {
                _cachedDataTable = value;
            }
        }

        public bool IsMaterialized
        {
            get
            {
                return _isMaterialized;
            }
            set
            {
                _isMaterialized = value;
            }
        }

        public override string EditedElementDisplayName
        {
            get
            {
                return Table.Name;
            }
        }
        public override bool IsEditAllowed
        {
            get
            {
                // The preview editor never allows edits.
                return false;
            }
        }

        #endregion
        
        #region Methods

        public bool IsTableHasServer()
        {
            // An offline server parent means the table has no server, and execution throws
            // TableHasNoServerException.
            return !(vmSyntax.AvailableCloud.ParentViewModel is OfflineServer);
        }

        public bool IsTableOnServer()
        {
            return vmSyntax.AvailableCloud.ParentViewModel.Manager.cloudManager.TableExists(
                vmSyntax.AvailableCloud.CloudID, Table.PhysicalName);
        }

        public bool IsDerivedTableHasSqlTransformationDerived()
        {
            // A derived table needs a non-empty SQL query in a TableSqlTransformation before it
            // can be executed.
            return (Table != null && Table.IsDerived && Table.Transformation != null &&
                    Table.Transformation is TableSqlTransformation &&
                    !string.IsNullOrEmpty((Table.Transformation as TableSqlTransformation).SqlQuery));
        }

        #region Normalize
        private void PreNormalize()
        {
            vmErrors.Clear();
            UpdateQuery();

            // Normalize uses the transformation executor, while PreParse installs the preview
            // executor.
            vmExecute = new vmExecuteTableTransformation(vmSyntax.Query, AvailableCloud, Table);
        }

        /// <summary>
        /// Asynchronously normalizes the URL query written in the syntax view model (i.e. resolves all escapings in names
        /// and functions).
        /// </summary>
        /// <remarks>
        /// This function solves one of the confusions most users had with SQL - query ambiguity.
        /// The user usually wrote a query in-natural for the system, and expected the result to be one way where it clearly was
        /// ambiguos. This bypasses the problem by clearly describing in what way was a specific phrase interpreted.
        /// <example>
        /// Consider the following query :
        /// <code>
        /// SELECT Sales, COUNT (Sales)
        /// </code>
        /// That query is a problem for most useres, especillay with the population SQL has. They usually assumed they would
        /// not get an error and thought COUNT (Sales) represents finding the number of distinct sales. That is however ambyguos
        /// and it can either imply counting duplicates, or completely discarding them.
        /// This function will perform all the resolution operation, and change the query so it explcitly states the syntax in
        /// exactly what was interpreted to be true.
        /// </example>
        /// </remarks>
        private object NormalizeAsynch()
        {
            throw new NotImplementedException("Normalization of sql query in asynch mode is not supported yet.");
        }

        /// <summary>
        /// Normalizes the URL query written in the syntax view model (i.e. resolves all escapings in names and functions).
        /// </summary>
        /// <remarks>
        /// This function solves one of the confusions most users had with SQL - query ambiguity.
        /// The user usually wrote a query in-natural for the system, and expected the result to be one way where it clearly was
        /// ambiguos. This bypasses the problem by clearly describing in what way was a specific phrase interpreted.
        /// <example>
        /// Consider the following query :
        /// <code>
        /// SELECT Sales, COUNT (Sales)
        /// </code>
        /// That query is a problem for most useres, especillay with the population SQL has. They usually assumed they would
        /// not get an error and thought COUNT (Sales) represents finding the number of distinct sales. That is however ambyguos
        /// and it can either imply counting duplicates, or completely discarding them.
        /// This function will perform all the resolution operation, and change the query so it explcitly states the syntax in
        /// exactly what was interpreted to be true.
        /// </example>
        /// </remarks>
        private object Normalize()
        {
            PreNormalize();

            string normalized = (string)ExecuteActionWithErrorWrap(delegate
            {
                return vmExecute.Normalize();
            });

            return normalized;
        }
        
        private void NormalizeFinished()
        {
            throw new NotImplementedException("Sql normalizer finalizer not supported yet.");
        }

        #endregion

        #region Parsing

        private void PreParse()
        {
            ResetLastActionIndications();
            UpdateQuery();
            // Only the paged results and errors are cleared, so the child view models not named
            // here keep their state between parses.
            Clear(ChildViewModels.PagedTables | ChildViewModels.Errors);

            vmExecute = new vmExecuteTablePreview(vmSyntax.Query, AvailableCloud, Table);
        }

        /// <summary>
        /// Parses the URL query written in the syntax view model into a data table.
        /// </summary>
        /// <returns>
        /// A data table containing the result of this URL on the given query.
        /// </returns>
        public override object Parse()
        {
            PreParse();

            DataTable dataTable = null;

            dataTable = (DataTable) ExecuteActionWithErrorWrap(() => vmExecute.Parse());
            
            if (dataTable != null)
            {
                SetLastActionIndications(ActionSeverityType.Success, Localized.TableDataEditor.Indication_ParseSuccess);
            }
            return dataTable;
        }

        /// <summary>
        /// Parses the URL query written in the syntax view model into a data table asynchronously.
        /// </summary>
        public object ParseAsynch()
        {
            throw new NotImplementedException("Parse asynch is not implemented yet.");
        }

        private void ParseFinished()
        {
            throw new NotImplementedException("Sql parse finalizer is not supported yet.");
        }

        #endregion
        
        #region Execute

        protected override bool ExecuteCommand_CanExecute(object param)
        {
            // Execution is disabled while the cloud is processing or when there is no cloud.
            return (AvailableCloud != null && !AvailableCloud.IsProcessing);
        }

        private bool PreExecute(bool isHandlingErrors)
        {
            if (isHandlingErrors)
            {
                var ret = ExecuteActionWithErrorWrap(() => PreExecute());

                // ExecuteActionWithErrorWrap yields a non-bool or null result when the wrapped
                // call throws. Both cases count as failure here.
                return ret != null && (ret is bool && (bool) ret);
            }

            return PreExecute();
        }

        private bool PreExecute()
        {
            if (!IsTableHasServer())
            {
                throw new TableEditorExceptions.TableHasNoServerException();
            }
            
            Table materialized;
            if (Table.IsDerived)
            {
                if (!IsDerivedTableHasSqlTransformationDerived())
                {
                    throw new TableEditorExceptions.DerivedSqlTableHasNoSqlDefinitionException(Table);
                }

                // A derived table skips the server-existence check and the validation. Whether
                // materialization succeeds or not, it only reaches the end and returns true.
                TryMaterializeTable(out materialized);
            }
            else
            {
                if (!IsTableOnServer())
                {
                    throw new TableEditorExceptions.TableNotOnServerException();
                }

                // When materialization fails after loading the server definition, the local table
                // is checked field by field against it; every check except Name runs, and the first mismatch
                // throws. When it succeeds, Table and vmSyntax have already been replaced by a
                // SELECT * over the server table, so no check is needed.
                if (!TryMaterializeTable(out materialized) && materialized != null)
                {
                    //A complete check of the table against the server definition.
                    ValidateTableRespondsToServerDefinition(materialized, TableValidations.FieldNames |
                                                                          TableValidations.FieldCount |
                                                                          TableValidations.FieldTypes |
                                                                          TableValidations.FieldVisibility |
                                                                          TableValidations.FieldOrigin, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Executes the URL query asynchronously.
        /// </summary>
        public override object ExecuteAsync()
        {
            object result = null;

            // The parsed table is cached and reused by later executions. A query edited after the
            // first parse will not be reparsed here unless CachedDataTable is cleared.
            if (CachedDataTable == null)
            {
                CachedDataTable = (DataTable) Parse();
            }

            if (CachedDataTable == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(vmSyntax.UpdatedExpression))
            {
                return null;
            }

            AbacusEnvironment.WaitingHandler.SetWaitingStacked();

            //Setting this in advance, so dispatcher will hopefully show the correct value while panel is blocked.
            if (!Table.IsDerived)
            {
                AddressServerState = AddressServerType.CheckTableOnServer;
            }

            // PreExecute runs on a worker thread. The second delegate runs only if it did not
            // throw, and the third receives the exception. Both paths reset AddressServerState and
            // release the stacked wait set above, so they must stay paired.
            ThreadTools.Run("vmTablePreview.ExecuteAsync",
                () => { PreExecute(false);},
                () =>
                          {
                              AddressServerState = AddressServerType.None;
                              result =
                                  vmPagedTables.UpdateCommand.Execute(
                                      new vmPagedTablesDisplay.UpdateCommandArgs(
                                          vmSyntax.Query.Text,
                                          CachedDataTable,
                                          AvailableCloud.CloudID));

                              if (result is Exception)
                              {
                                  HandleException(new TableEditorExceptions.ServerException((Exception) result));
                              }
                              else
                              {
                                  SetLastActionIndications(ActionSeverityType.Success,
                                                           Localized.TableDataEditor.Indication_PopulatingTable);
                              }

                              AbacusEnvironment.WaitingHandler.ReleaseWaitingStacked();
                          }, ex =>
                                 {
                                     AddressServerState = AddressServerType.None;

                                     HandleException(ex);
                                     AbacusEnvironment.WaitingHandler.ReleaseWaitingStacked();
                                 });

            // The paging work finishes after this method returns, so this is always the initial
            // null.
            return result;
        }

        /// <summary>
        /// Executes the URL query synchronously.
        /// </summary>
        public override object Execute()
        {
            object result = null;

            if (CachedDataTable == null)
            {
                CachedDataTable = (DataTable)Parse();
            }

            if (CachedDataTable == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(vmSyntax.UpdatedExpression))
            {
                return null;
            }

            if (!Table.IsDerived)
            {
                AddressServerState = AddressServerType.CheckTableOnServer;
            }

            // A false result means PreExecute threw, and the wrapper has already reported the
            // error.
            if (!PreExecute(true))
            {
                return null;
            }

            DataTable resultDataTable =
                (DataTable) ExecuteActionWithErrorWrap(delegate
                    {
                        result = vmPagedTables.UpdateCommand.Execute(new vmPagedTablesDisplay.UpdateCommandArgs(
                                                                         vmSyntax.Query.Text,
                                                                         CachedDataTable,
                                                                         AvailableCloud.CloudID));
                        // UpdateCommand reports failure by returning the exception instead of
                        // throwing. Rethrowing it wrapped lets ExecuteActionWithErrorWrap report
                        // it.
                        if (result is Exception)
                        {
                            throw new TableEditorExceptions.ServerException((Exception) result);
                        }

                        return null;
                    });


            // The delegate always returns null, so Execute returns null even on success.
            return resultDataTable;
        }
        private void ExecuteFinished()
        {
            throw new NotImplementedException("Sql execution finalizer not supported yet.");
        }
        #endregion

        #region Commit

        private void PreCommit(DataTable resultDataTable)
        {
            ResetLastActionIndications();

            SQLQuery sqlQuery = vmSyntax.Query;

            // Assumes ResultNameMapping and resultDataTable.Columns are aligned by index and that
            // the mapping has no more entries than the columns.
            for (int i = 0; i < sqlQuery.ResultNameMapping.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(sqlQuery.ResultNameMapping[i].OriginalName) &&
                    !sqlQuery.ResultNameMapping[i].OriginalName.ToLower().StartsWith("express"))
                {
                    if (
                        resultDataTable.Columns[i].ExtendedProperties.ContainsKey("OriginalColumnName"))
                    {
                        resultDataTable.Columns[i].ExtendedProperties["OriginalColumnName"]
                            =
                            sqlQuery.ResultNameMapping[i].OriginalName;
                    }
                    else
                    {
                        resultDataTable.Columns[i].ExtendedProperties.Add("OriginalColumnName",
                                                                          sqlQuery.ResultNameMapping[
                                                                              i].
                                                                              OriginalName);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the results of the URL query to the table asynchronously.
        /// </summary>
        public object CommitAsynch()
        {
            throw new NotImplementedException("Commit asynch is not implemented yet.");
        }

        /// <summary>
        /// Commits the results of the URL query to the table.
        /// </summary>
        public override object Commit()
        {
            // Commit always reparses rather than using CachedDataTable, so the saved columns
            // reflect the current query text.
            DataTable resultDataTable = (DataTable) Parse();

            if (resultDataTable == null)
            {
                return null;
            }

            PreCommit(resultDataTable);

            resultDataTable = (DataTable) ExecuteActionWithErrorWrap(delegate
                {
                    (Table.Transformation as TableSqlTransformation).Set(vmSyntax.Query.Text, resultDataTable);

                    SetLastActionIndications(ActionSeverityType.Success,
                                             Localized.TableDataEditor.Inidication_ExpressionSaveSuccess);

                    return resultDataTable;
                });

            return resultDataTable;
        }
        private void CommitFinished()
        {
            throw new NotImplementedException("Sql commit finalizer not supported yet.");
        }

        #endregion

        #region PreCommit
        private void PreCommit()
        {

        }
        #endregion

        #region Rename

        /// <summary>
        /// Renames the schema element.
        /// </summary>
        /// <param name="newTableName">The new name to be given.</param>
        public void RenameAsynch(string newTableName)
        {
            throw new NotImplementedException("Rename asynch is not implemented yet.");
        }

        /// <summary>
        /// Renames the schema element.
        /// </summary>
        /// <param name="newTableName">The new name to be given.</param>
        public void Rename(string newTableName)
        {
            Table.Name = newTableName;
        }

        private void RenameFinished()
        {
            throw new NotImplementedException("Sql rename finalizer not supported yet.");
        }

        #endregion

        /// <summary>
        /// Determines if the given table in memory is synchronized in certain properties with the table given,
        /// </summary>
        /// <remarks>
        /// A table in memory is synchornized with a server table if and only if the two tables have identical columns (exession or not),
        /// order of appearance, visibility, visibility order
        /// and in the case of an sql query if they have the same sql definition.
        /// Only the column display resolver was ignored.
        /// </remarks>
        /// <param name="serverTable">Server's addressed table name, which is used to detemine synchronization.</param>
        /// <param name="validations">
        /// Flag indicating which validations should be performed. Note that to prevent exceptions,
        /// only relevant validations should be made (i.e. TableValidations.FieldTypes when trying to extract data, corrupted data yields exception.
        /// In other situations, a non corrupted validation of TableValidations.FieldTypes may yield the wrong results.
        /// </param>
        /// <param name="isPromptOnFailure">True if a message should pop when validation fails.</param>
        private void ValidateTableRespondsToServerDefinition(Table serverTable, TableValidations validations, bool isPromptOnFailure)
        {
            // The lists hold the non-custom columns, not the visible ones; visibility is checked
            // separately below. Comparison is positional: the i-th local column is paired with the
            // i-th server column.
            var visibleColumns = Table.Columns.Where(c => !c.IsCustom).ToList();
            var visibleServerColumns = serverTable.Columns.Where(c => !c.IsCustom).ToList();

            if (IsIn(TableValidations.FieldCount, validations) &&
                visibleColumns.Count != visibleServerColumns.Count)
            {
                throw new TableEditorExceptions.TableDisplayMismatchFieldCountException(Table.Name, visibleServerColumns.Count, visibleColumns.Count);
            }

            // The loops index the server list by the local count. Leaving out FieldCount from the
            // validations could cause an index error when the server has fewer columns.
            if (IsIn(TableValidations.FieldVisibility, validations))
            {
                for (int i = 0; i < visibleColumns.Count; i++)
                {
                    if (visibleColumns[i].IsVisible != visibleServerColumns[i].IsVisible)
                    {
                        throw new TableEditorExceptions.TableDisplayMismatchFieldVisibilityException(Table.Name,
                                                                                    visibleColumns[i].Name,
                                                                                    visibleServerColumns[i].IsVisible,
                                                                                    visibleColumns[i].IsVisible);
                    }
                }
            }

            if (IsIn(TableValidations.FieldNames, validations))
            {
                for (int i = 0; i < visibleColumns.Count; i++)
                {
                    if (!visibleColumns[i].Name.Equals(visibleServerColumns[i].Name))
                    {
                        throw new TableEditorExceptions.TableDisplayMismatchFieldNameException(Table.Name, visibleServerColumns[i].Name,
                                                                             visibleColumns[i].Name);
                    }
                }
            }

            if (IsIn(TableValidations.FieldOrigin, validations))
            {
                for (int i = 0; i < visibleColumns.Count; i++)
                {
                    if (!visibleColumns[i].OriginalName.Equals(visibleServerColumns[i].OriginalName))
                    {
                        throw
                            new TableEditorExceptions.TableDisplayMismatchFieldOriginException(Table.Name,
                                                                          visibleServerColumns[i].OriginalName,
                                                                          visibleColumns[i].OriginalName);
                    }
                }
            }

            if (IsIn(TableValidations.FieldTypes, validations))
            {
                for (int i = 0; i < visibleColumns.Count; i++)
                {
                    if (visibleColumns[i].DataType != visibleServerColumns[i].DataType)
                    {
                        throw new TableEditorExceptions.TableDisplayMismatchFieldTypeException(Table.Name, visibleColumns[i].Name,
                                                                         visibleServerColumns[i].DataType.ToString(),
                                                                         visibleColumns[i].DataType.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Determines if there is a match between two schema's columns.
        /// </summary>
        /// <param name="c1">First column.</param>
        /// <param name="c2">Second column.</param>
        /// <returns>True if the columns are the same, false otherwise.</returns>
        private bool CheckForColumnsMatch(Column c1, Column c2)
        {
            if (c1 == null || c2 == null || c1.Name != c2.Name || c1.OriginalName != c2.OriginalName ||
                c1.DataType != c2.DataType)
            {
                return false;
            }

            // For custom columns only the first transformation's expression is compared. A custom
            // column with an empty Transformations list would throw here.
            if (c1.IsCustom)
            {
                if (!c2.IsCustom || c1.Transformations[0].Expression != c2.Transformations[0].Expression)
                {
                    return false;
                }
            }
            else if (c2.IsCustom)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if there is a match between two schema's tables.
        /// </summary>
        /// <param name="sTable">Schema table.</param>
        /// <returns>True if the tables are the same, false otherwise.</returns>
        private bool CheckForTableMatch(Table sTable)
        {
            if (sTable.Type != Table.Type)
                return false;

            if (sTable.Type == TableType.Custom)
            {
                // Both casts assume that a TableType.Custom table always carries a
                // TableSqlTransformation. A null SqlQuery counts as empty text.
                string clientSql = (Table.Transformation as TableSqlTransformation).SqlQuery ?? string.Empty;
                string serverSql = (sTable.Transformation as TableSqlTransformation).SqlQuery ?? string.Empty;

                if (clientSql.Trim() != serverSql.Trim())
                    return false;
            }

            List<Column> visibleCols = Table.Columns.Where(c => c.IsVisible).ToList();
            List<Column> visibleCustomCols = visibleCols.Where(c => c.IsCustom).ToList();
            List<Column> visibleRealCols = visibleCols.Except(visibleCustomCols).ToList();

            List<Column> svCols = sTable.Columns.Where(c => c.IsVisible).ToList();
            List<Column> svCustomCols = svCols.Where(c => c.IsCustom).ToList();
            List<Column> svRealCols = svCols.Except(svCustomCols).ToList();

            if ((visibleCustomCols.Count != svCustomCols.Count) || (visibleRealCols.Count != svRealCols.Count))
                return false;

            // Counts are compared first, so the two All/Any passes act as a set match regardless
            // of column order. The second pass covers the real columns again along with the custom
            // ones. Duplicate columns could still match the same server column twice.
            return
                visibleRealCols.All(
                    c => svRealCols.Any(sc => CheckForColumnsMatch(c, sc)))
                && visibleCols.All(c => svCols.Any(sc => CheckForColumnsMatch(c, sc)));
        }

        /// <summary>
        /// Return an SQLTransformation that performs SELECT * FROM [Table name].
        /// </summary>
        /// <param name="table">Table we should match.</param>
        /// <returns>TableSqlTransformation.</returns>
        private TableSqlTransformation GetMaterializedTableTransformation(Table table)
        {
            TableSqlTransformation materializedTableTransformation =
                new TableSqlTransformation() { SqlQuery = string.Format("SELECT * FROM [{0}]", table.Name) };
            return materializedTableTransformation;
        }

        /// <summary>
        /// Checks if the current URL contains an expression which can be understood without actually querying the DataManager.
        /// This works for normal tables (tables which are represented by the FROM [ABCD] expression), and the execution
        /// fetches the data directly.
        /// </summary>
        /// <param name="sTable">(out) The Schema table which is a fetched version of the queried table from the server.
        /// Not valid for sql tables, as this optimization is not done for them.
        /// </param>
        /// <returns>True if materialize was succsssful, false otherwise.</returns>
        private bool TryMaterializeTable(out Table sTable)
        {
            sTable = null;
             
            string modifiedQueryText = vmSyntax.Query.Text;

            TableInfo prismTable = AvailableCloud.ParentViewModel.Manager.cloudManager.GetTableInfo(this.AvailableCloud.CloudID, Table.PhysicalName);

            // An ordered query is never materialized. Replacing it with SELECT * would lose its
            // ORDER BY.
            if (IsOrdered)
            {
                return false;
            }
            // GetTableInfo may return null for a table the server does not know. The caller then
            // has no server definition to validate against.
            if (prismTable == null)
            {
                return false;
            }

            // The name given here is a placeholder. Only the columns and type loaded from the
            // server XML are used for matching, and sTable.Name is taken from that loaded XML.
            sTable = new Table(AvailableCloud.Cloud, "testTable");
            sTable.Load(XElement.Parse(prismTable.TableXML));

            //Validate trees are the same.
            if (!CheckForTableMatch(sTable))
            {
                return false;
            }

            Table materialized = new Table(AvailableCloud.Model, sTable.Name) { Transformation = GetMaterializedTableTransformation(sTable) };

            // This replaces the edited Table and the syntax view model as a side effect. Any later
            // Parse, Execute or Commit works on the materialized SELECT * table, not the one the
            // editor was opened with.
            Table = materialized;
            vmSyntax = new vmTablePreviewSyntax(materialized, AvailableCloud, AbacusEnvironment);
            
            IsMaterialized = true;

            return true;
        }
        
        #endregion

        #region Command Binding

        public GenericCommand RenameCommand
        {
            get
            {
                if (_renameCommand == null)
                {
                    _renameCommand = new GenericCommand(RenameCommand_Execute);
                }
                return _renameCommand;
            }
        }

        private object RenameCommand_Execute(object parameter)
        {
            Rename((string)parameter);

            return null;
        }

        #endregion
    }
}

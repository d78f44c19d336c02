/*
 * View model for editing the SQL query behind a table transformation. Parse, Normalize and Commit
 * each rebuild a vmExecuteTableTransformation from the current query and run the core call through
 * the base error wrapper. Execute chains parse, normalize and the paged tables' UpdateCommand.
 * Commit re-parses, copies the result-name mapping into the column metadata, and saves the query
 * text together with the parsed table on the table's TableSqlTransformation. A rename command sets
 * the table name directly.
 */
using System;
using System.Data;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Exceptions;
using LanveRel.Abacus.UI.TableEditor.Execute.ViewModel;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel
{
    public class vmSqlTableEditor : vmTableEditorBase
    {
        /// <summary>
        /// All four constructors take a vmSqlSyntax and a vmExecuteTableTransformation and forward
        /// everything to the base. They differ only in AvailableTable versus Table and in display
        /// versus editable paged tables.
        /// </summary>
        public vmSqlTableEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, AvailableTable availableTable, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteTableTransformation vmExecute, vmPagedTablesDisplay vmPagedTables)
            : base(abacusEnvironment, availableCloud, availableTable, vmSyntax, vmErrors, vmExecute, vmPagedTables) { }

        public vmSqlTableEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, AvailableTable availableTable, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteTableTransformation vmExecute, vmPagedTablesEditable vmPagedTables)
            : base(abacusEnvironment, availableCloud, availableTable, vmSyntax, vmErrors, vmExecute, vmPagedTables) { }

        public vmSqlTableEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, Table table, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteTableTransformation vmExecute, vmPagedTablesDisplay vmPagedTables)
            : base(abacusEnvironment, availableCloud, table, vmSyntax, vmErrors, vmExecute, vmPagedTables) { }

        public vmSqlTableEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, Table table, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteTableTransformation vmExecute, vmPagedTablesEditable vmPagedTables)
            : base(abacusEnvironment, availableCloud, table, vmSyntax, vmErrors, vmExecute, vmPagedTables) { }


        #region Properties
        public override string EditedElementDisplayName
        {
            // Shows the table's own name, so a Rename is reflected here immediately.
            get { return Table.Name; }
        }

        public override bool IsEditAllowed
        {
            get { return true; }
        }
        #endregion

        #region Normalize Operations
        /// <summary>
        /// Unlike PreParse, this clears the error list and leaves the indications and paged tables
        /// alone. The executer it builds replaces the one created by a preceding Parse.
        /// </summary>
        private void PreNormalize()
        {
            vmErrors.Clear();
            UpdateQuery();
            vmExecute = new vmExecuteTableTransformation(vmSyntax.Query, AvailableCloud, Table);
        }

        private object NormalizeAsynch()
        {
            throw new NotImplementedException("Normalization of sql query in asynch mode is not supported yet.");
        }

        public override object Normalize()
        {
            //Wrap call to core Execute call to have error recorded in error view-model.
            PreNormalize();
            // The wrapper's result is cast to string, so Normalize returns whatever string the
            // executer produced, or null when the wrapper yields null.
            var normalizedExpr = (string)ExecuteActionWithErrorWrap(() => vmExecute.Normalize());

            return normalizedExpr;
        }

        private void NormalizeFinished()
        {
            throw new NotImplementedException("Sql normalizer finalizer not supported yet.");
        }
        #endregion

        #region Parse Operations
        /// <summary>
        /// Clears the previous indications and the paged table display, then builds a new executer
        /// after UpdateQuery so that it receives the query object as it stands after that call.
        /// </summary>
        private void PreParse()
        {
            // Clear 
            ResetLastActionIndications();
            UpdateQuery();

            // Clear child view models
            Clear(ChildViewModels.PagedTables);

            // Create the executer object
            vmExecute = new vmExecuteTableTransformation(vmSyntax.Query, AvailableCloud, Table);
        }

        /// <summary>
        /// The success indication is set only for a non-null table. Callers such as Execute and
        /// Commit treat null as failure and stop.
        /// </summary>
        public override object Parse()
        {
            // A bit of cleanup
            PreParse();

            DataTable resultDataTable = null;

            // Parse expression
            resultDataTable = (DataTable)ExecuteActionWithErrorWrap(() => vmExecute.Parse());

            // Signal parse success
            if (resultDataTable != null) SetLastActionIndications(ActionSeverityType.Success, TableDataEditor.Indication_ParseSuccess);

            return resultDataTable;
        }

        public object ParseAsynch()
        {
            throw (new NotImplementedException("Parse asynch is not implemented yet."));
        }

        private void ParseFinished()
        {
            throw (new NotImplementedException("Sql parse finalizer not supported yet."));
        }
        #endregion

        #region Execute Operations

        private void PreExecute()
        {
            // Sets the populating indication before the server update starts, so the indication is
            // shown while the update runs.
            SetLastActionIndications(ActionSeverityType.Success, TableDataEditor.Indication_PopulatingTable);
        }

        public object ExecuteAsynch()
        {
            // Runs Execute on a named background thread through ThreadTools.Run and returns null
            // at once, so the caller never receives the resulting table from this method.
            ThreadTools.Run("SqlExecutionThread", () => this.Execute(), () => ExecuteFinished());
            return null;
        }

        /// <summary>
        /// Parse and Normalize each build their own executer, so the normalization uses a second
        /// executer created from the same query.
        /// </summary>
        public override object Execute()
        {
            // Parse first
            var resultDataTable = (DataTable)Parse();
            if (resultDataTable == null)
                return null;

            // Normalize
            var normalizedExpr = (string)Normalize();
            // An empty or null normalized query ends execution before the server update; any
            // errors have been recorded by the wrapper inside Normalize.
            if (string.IsNullOrEmpty(normalizedExpr))
                return null;

            // With no edited expression there is nothing to send to the server, so the table from
            // Parse is returned as the result.
            if (string.IsNullOrEmpty(vmSyntax.UpdatedExpression))
                return resultDataTable;
            
            PreExecute();

            // Execute the sql
            resultDataTable = (DataTable) ExecuteActionWithErrorWrap(() =>
                                                                                                {
                                                                                                    // Execute server logic
                                                                                                    object returnValue =
                                                                                                        vmPagedTables.
                                                                                                            UpdateCommand.
                                                                                                            Execute(new
                                                                                                                        vmPagedTablesEditable
                                                                                                                        .
                                                                                                                        UpdateCommandArgs
                                                                                                                        (vmSyntax.Query.Text, resultDataTable, AvailableCloud.CloudID));

                                                                                                    // If return value is an error, throw exception
                                                                                                    if (returnValue is Exception)
                                                                                                        throw new TableEditorExceptions.ServerException(returnValue as Exception);

                                                                                                    // A returned Exception is rethrown as a
                                                                                                    // ServerException inside the wrapper, so the base
                                                                                                    // error handling records it.
                                                                                                    return null;
                                                                                                });

            return resultDataTable;
        }

        private void ExecuteFinished()
        {
            throw (new NotImplementedException("Sql execution finalizer not supported yet."));
        }
        #endregion

        #region Commit Operations

        private void PreCommit(DataTable resultDataTable)
        {
            ResetLastActionIndications();

            // Set original name in a column ex propert of the data table.
            var query = vmSyntax.Query;
            // Mapping entry i is written onto column i of the parsed table, so this assumes the
            // mapping and the columns share the same order. A mapping longer than the column
            // collection makes the column indexer throw.
            for (var index = 0; index < query.ResultNameMapping.Count; index++)
            {
                if (string.IsNullOrWhiteSpace(query.ResultNameMapping[index].OriginalName))
                    continue;

                // The check is case-insensitive because the name is lowered first. For example,
                // "ExpressionA" and "EXPRESS1" are skipped, while "CustomerId" at index 2 is
                // stored on column 2.
                if (query.ResultNameMapping[index].OriginalName.ToLower().StartsWith("express"))
                    continue;

                // An existing key is overwritten and a missing key is added, so repeated commits
                // on the same table never hit a duplicate-key error.
                if (resultDataTable.Columns[index].ExtendedProperties.ContainsKey("OriginalColumnName"))
                    resultDataTable.Columns[index].ExtendedProperties["OriginalColumnName"] = query.ResultNameMapping[index].OriginalName;
                else
                    resultDataTable.Columns[index].ExtendedProperties.Add("OriginalColumnName", query.ResultNameMapping[index].OriginalName);
            }
        }

        public object CommitAsynch()
        {
            throw (new NotImplementedException("Commit asynch is not implemented yet."));
        }

        /// <summary>
        /// Re-parses instead of reusing an earlier result, so the saved table always matches the
        /// current query text.
        /// </summary>
        public override object Commit()
        {
            // Parse first
            var resultDataTable = (DataTable)Parse();
            if (resultDataTable == null) return null;
            // The original column names are stamped onto the table before it is passed to Set, so
            // the saved table carries them.
            PreCommit(resultDataTable);

            // Parse returns a dummy table where each row denotes a columns metadata
            resultDataTable = (DataTable)ExecuteActionWithErrorWrap(() =>
                                                                               {
                                                                                   // Save
                                                                                   ((TableSqlTransformation)Table.Transformation).Set(vmSyntax.Query.Text, resultDataTable);
                                                                                                                                                                                  
                                                                                   // The success indication is set only after Set
                                                                                   // returns, so a failed save never reports success.
                                                                                   SetLastActionIndications(ActionSeverityType.Success,
                                                                                                            TableDataEditor.Inidication_ExpressionSaveSuccess);

                                                                                   return resultDataTable;
                                                                               });

            return resultDataTable;
        }

        private void CommitFinished()
        {
            throw (new NotImplementedException("Sql commit finalizer not supported yet."));
        }

        private void PreCommit()
        {
           
        }

        public void RenameAsynch(string newTableName)
        {
            throw (new NotImplementedException("Rename asynch is not implemented yet."));
        }

      

        /// <summary>
        /// Assigns the name with no validation and no change to the indications. The new name is
        /// what EditedElementDisplayName returns from then on.
        /// </summary>
        public void Rename(string newTableName)
        {
            Table.Name = newTableName;
        }

        private void RenameFinished()
        {
            throw (new NotImplementedException("Sql rename finalizer not supported yet."));
        }
        #endregion

        #region Command
        private GenericCommand _renameCommand;
        /// <summary>
        /// Created on first access, and the same instance is returned afterwards.
        /// </summary>
        public GenericCommand RenameCommand
        {
            get 
            {
                if (_renameCommand == null)
                {
                    _renameCommand = new GenericCommand(RenameCommand_Execute, null);
                }

                return _renameCommand;
            }
        }

        private object RenameCommand_Execute(object parameter)
        {
            // The command parameter is cast to string. A non-string parameter throws
            // InvalidCastException, while null passes through and sets the name to null.
            Rename((string)parameter);
            return null;
        }
        #endregion


    }
}

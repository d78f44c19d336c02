/*
 * View model that edits the expression of one column transformation and checks it against the
 * server. Parse resets indications, rebuilds a vmExecuteColumnTransformation from the current
 * query and transformation, and runs its Parse inside the base error wrapper. Execute chains
 * Parse, a full-query parse, normalization and the paged tables' UpdateCommand, and it stops early
 * when a step yields null. Commit stores the edited expression on the transformation without
 * contacting the server. Because Parse replaces vmExecute on each call, later steps use the
 * executer that the most recent Parse created.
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
    public class vmSqlColumnEditor : vmTableEditorBase
    {
        /// <summary>
        /// The two AvailableTable constructors take a vmSqlSyntax, and the two Table constructors
        /// take a vmColumnSyntax. Every constructor forwards its arguments unchanged to the base,
        /// and within each pair only the paged-table view model type differs.
        /// </summary>
        public vmSqlColumnEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, AvailableTable availableTable, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteColumnTransformation vmExecute, vmPagedTablesDisplay vmPagedTables)
            : base(abacusEnvironment, availableCloud, availableTable, vmSyntax, vmErrors, vmExecute, vmPagedTables) 
        {
        }

        public vmSqlColumnEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, AvailableTable availableTable, vmSqlSyntax vmSyntax, vmErrors vmErrors, vmExecuteColumnTransformation vmExecute, vmPagedTablesEditable vmPagedTables)
            : base(abacusEnvironment, availableCloud, availableTable, vmSyntax, vmErrors, vmExecute, vmPagedTables) 
        {
        }

        public vmSqlColumnEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, Table table, vmColumnSyntax vmSyntax, vmErrors vmErrors, vmExecuteColumnTransformation vmExecute, vmPagedTablesDisplay vmPagedTables)
            : base(abacusEnvironment, availableCloud, table, vmSyntax, vmErrors, vmExecute, vmPagedTables)
        {
        }

        public vmSqlColumnEditor(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, Table table, vmColumnSyntax vmSyntax, vmErrors vmErrors, vmExecuteColumnTransformation vmExecute, vmPagedTablesEditable vmPagedTables)
            : base(abacusEnvironment, availableCloud, table, vmSyntax, vmErrors, vmExecute, vmPagedTables) 
        {
        }

        #region Properties
        public override string EditedElementDisplayName
        {
            // Dereferences vmColumnSyntax, so this works only when the editor was built with a
            // vmColumnSyntax. With a vmSqlSyntax it throws a NullReferenceException.
            get { return vmColumnSyntax.Transformation.Column.Name; }
        }

        public override bool IsEditAllowed
        {
            get { return true; }
        }

        public vmColumnSyntax vmColumnSyntax
        {
            // The as cast returns null when vmSyntax is not a vmColumnSyntax. Every member that
            // reaches through this property depends on the column form of the syntax view model.
            get { return vmSyntax as vmColumnSyntax; }
        }
        #endregion

        #region Parse Operations

        /// <summary>
        /// Runs before each parse. It clears the previous result indications and the paged table
        /// display, then builds a new executer after UpdateQuery, so the executer receives the
        /// query object as it stands after that call.
        /// </summary>
        private void PreParse()
        {
            // Clear 
            ResetLastActionIndications();
            UpdateQuery();

            // Clear child view models
            Clear(ChildViewModels.PagedTables);

            // Create the executer object
            vmExecute = new vmExecuteColumnTransformation(vmSyntax.Query, AvailableCloud, Table, vmColumnSyntax.Transformation);
        }

        /// <summary>
        /// The success indication is set only when the wrapped parse returns a non-null result. A
        /// null return leaves the indications cleared by PreParse, and Execute stops at that point.
        /// </summary>
        public override object Parse()
        {
            // A bit of cleanup
            PreParse();

            object resultDataTable = null;

            // Parse expression
            resultDataTable = ExecuteActionWithErrorWrap(() => vmExecute.Parse());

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
        private object PreExecute()
        {
            // The indication is set before the full parse starts, so it stays visible while
            // ParseFully runs.
            SetLastActionIndications(ActionSeverityType.Success, TableDataEditor.Indication_PopulatingTable);

            // Replaces the query text with the full-query wrap of the edited expression.
            // ParseFully, the normalization and the server update in Execute therefore all work on
            // this text rather than on the text that Parse used.
            vmSyntax.Query.Text = vmColumnSyntax.UpdatedExpressionFullQueryWrap;

            // vmExecute is the vmExecuteColumnTransformation created by the preceding PreParse, so
            // this cast relies on Parse having run first.
            object resultDataTable = ExecuteActionWithErrorWrap(() => (vmExecute as vmExecuteColumnTransformation).ParseFully());

            return resultDataTable;
        }

        public object ExecuteAsynch()
        {
            // Runs Execute on a named background thread through ThreadTools.Run and returns null
            // at once, so the caller never receives the execution result from this method.
            ThreadTools.Run("ExpressionExecutionThread", () => this.Execute(), () => ExecuteFinished());
            return null;
        }

        /// <summary>
        /// Order matters: Parse creates the executer, PreExecute rewrites the query text, and only
        /// then do the normalization and the server update run. A null result from either parse
        /// step ends the method with null before anything is sent to the server.
        /// </summary>
        public override object Execute()
        {

            // Parse first
            DataTable resultDataTable = (DataTable)Parse();
            if (resultDataTable == null) return null;

            // 1. PreExecute: Post parsing, normalization and all error recordings
            resultDataTable = (DataTable) PreExecute();
            if (resultDataTable == null) return null;

            // 2. Normalize
            string normalizedExpr = (string)vmExecute.Normalize();

            // 3. Execute
            object executeResult = ExecuteActionWithErrorWrap(() =>
                                                                         {
                                                                             // Execute server logic
                                                                             object returnValue = vmPagedTables.UpdateCommand.Execute(new vmPagedTablesEditable.UpdateCommandArgs
                                                                                                                                  (vmSyntax.Query.Text, resultDataTable, AvailableCloud.CloudID));
                                                                             
                                                                             // If return value is an error, throw exception
                                                                             if (returnValue is Exception)
                                                                                 throw new TableEditorExceptions.ServerException(returnValue as Exception);

                                                                             // Inside the wrapper, a returned Exception is turned
                                                                             // into a ServerException, which lets the base error
                                                                             // handling record server failures the same way as
                                                                             // parse errors.
                                                                             return null;
                                                                         });


            return executeResult;
        }

        private void ExecuteFinished()
        {
            throw (new NotImplementedException("Expression execution finalizer not supported yet."));
        }
        #endregion

        #region Commit Operations

        private void PreCommit(DataTable resultDataTable)
        {
            ResetLastActionIndications();

            // Set original name in a column ex propert of the data table.
            var query = vmSyntax.Query;
            for (var index = 0; index < query.ResultNameMapping.Count; index++)
            {
                if (string.IsNullOrWhiteSpace(query.ResultNameMapping[index].OriginalName))
                    continue;

                if (query.ResultNameMapping[index].OriginalName.ToLower().StartsWith("express"))
                    continue;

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

        public override object Commit()
        {
            ResetLastActionIndications();

            // IsNullOrEmpty is checked first, so Trim is never called on null. An empty or
            // whitespace-only expression, for example "   ", is stored as the literal NULL.
            if (string.IsNullOrEmpty(vmColumnSyntax.UpdatedExpression) || string.IsNullOrEmpty(vmColumnSyntax.UpdatedExpression.Trim()))
                vmColumnSyntax.Transformation.Expression = "NULL";
            else
                vmColumnSyntax.Transformation.Expression = vmColumnSyntax.UpdatedExpression;

            // The success indication is set unconditionally, because this path neither parses nor
            // calls the server.
            SetLastActionIndications(ActionSeverityType.Success, TableDataEditor.Inidication_ExpressionSaveSuccess);

            return vmColumnSyntax.Transformation.Expression;
        }

        private void CommitFinished()
        {
            throw (new NotImplementedException("Sql commit finalizer not supported yet."));
        }

        #endregion
    }
}

using Localized = LanveRel.Abacus.UI.Resources.Localized;
#region usings

using System;
using System.Windows;
using System.Windows.Input;

using Prism;
using NQuery;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources;
using LanveRel.Abacus.UI.TableEditor.Execute.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.exceptions;

#endregion

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel
{
    /// <summary>
    /// Abstract "root" node to view-model a table editor user interface.
    /// </summary>
    /// <remarks>
    /// Supported "parse, execute, commit" pattern.
    /// </remarks>
    public abstract class vmTableEditorBase
        : BindableObject
    {
        #region Enums

        /// <summary>
        /// Availble child view models.
        /// </summary>
        protected enum ChildViewModels
        {
            /// <summary>Not defined.</summary>
            None = 0x00,

            /// <summary>Errors.</summary>
            Errors = 1 << 0,
            
            /// <summary>PagedTables.</summary>
            PagedTables = 1 << 1,
            
            /// <summary>Syntax.</summary>
            Syntax = 1 << 2,

            /// <summary>All.</summary>
            All = Errors | PagedTables | Syntax,
        }

        /// <summary>
        /// Available action severity types.
        /// </summary>
        public enum ActionSeverityType
        {
            /// <summary>No action.</summary>
            None,

            /// <summary>Successful action.</summary>
            Success, 

            /// <summary>Information action.</summary>
            Information,
            
            /// <summary>Warning action.</summary>
            Warning,
            
            /// <summary>Error action.</summary>
            Error,
        }

        /// <summary>
        /// Allow UI editing.
        /// </summary>
        public abstract bool IsEditAllowed
        {
            get;
        }

        /// <summary>
        /// This is the server call in progress. None means no call, and IsAddressingServer is
        /// derived from this state alone.
        /// </summary>
        public enum AddressServerType
        {
            None,
            CheckTableOnServer,
            FetchShema,
            GetRowCount,
        }

        #endregion

        #region Fields

        bool _isNameless;
        String _lastActionMessage;
        ActionSeverityType _lastActionSeverity;

        bool _isAddressingServer;
        /// <summary>
        /// Starts at None, so IsAddressingServer is false until AddressServerState is set to
        /// another value.
        /// </summary>
        AddressServerType _addressServerState = AddressServerType.None;

        string _lastNotificationMessage;
        
        /// <summary>Parse command</summary>
        GenericCommand _parseCommand;
        /// <summary>Execute command</summary>
        GenericCommand _executeCommand;
        /// <summary>Async execute command</summary>
        GenericCommand _executeCommandAsync;
        /// <summary>Commit command</summary>
        GenericCommand _commitCommand;
        /// <summary>Normalize command</summary>
        GenericCommand _normalizeCommand;

        #endregion

        #region Properties

        /// <value>Localized table to resource description.</value>
        public abstract String EditedElementDisplayName { get; }

        /// <summary>
        /// Check providing the given children model subset
        /// exist inside the composite children model.
        /// </summary>
        /// <remarks>
        /// Logical &comp; operation.
        /// </remarks>
        /// <param name="doIExist">The subset to look for existence..</param>
        /// <param name="inHere">The super set to witch subset an existence reside in.</param>
        /// <returns>True; if does exist, False; otherwise.</returns>
        protected bool IsIn(ChildViewModels doIExist, ChildViewModels inHere)
        {
            // Cast.
            var doExist = (int)doIExist;
            // This is a subset test: true only when every bit of doIExist is also set in inHere.
            // For example, Errors|Syntax (5) in All (7) gives 5 & 7 = 5, which is true.
            // Errors|Syntax in Errors|PagedTables (3) gives 1, which is false. None (0) is in any
            // set.
            var isHere = (int)inHere;

            // Bitwise condition.
            return (doExist & isHere) == doExist;
        }

        #endregion

        #region Ctor

        /// <summary>Mother Ctor.</summary>
        private vmTableEditorBase(AbacusEnvironment abacusEnvironment, AvailableCloud availableCloud, vmSyntaxBase vmSyntax, vmErrorsBase vmErrors, vmExecuteBase vmExecute, vmPagedTablesBase<vmPagedTableBase> vmPagedTables)
            : base(abacusEnvironment)
        {
            // Retain.
            AbacusEnvironment = abacusEnvironment;
            AvailableCloud = availableCloud;

            // Cast.
            this.vmErrors = vmErrors;
            this.vmExecute = vmExecute;
            this.vmPagedTables = vmPagedTables;
            // All four child view models may be null. Only vmPagedTables gets a back-reference to
            // this editor as its parent.
            this.vmSyntax = vmSyntax;
                
            // Require.
            if (vmPagedTables != null)
            {
                // Initialize PagedTables with a parent.
                vmPagedTables.ParentVM = this;
            }
        }

        /// <summary>Host initializing Ctor.</summary>
        public vmTableEditorBase(
            AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud,
            AvailableTable availableTable,
            vmSyntaxBase vmSyntax,
            vmErrorsBase vmErrors,
            vmExecuteBase vmExecute,
            vmPagedTablesBase<vmPagedTableBase> vmPagedTables)
            : this(abacusEnvironment, availableCloud, vmSyntax, vmErrors, vmExecute, vmPagedTables)
        {
            // Retain.
            AvailableTable = availableTable;
            // availableTable must not be null here. Table is taken from it, so both constructors
            // leave Table set, but only this one sets AvailableTable; the new-table constructor
            // leaves it null.
            Table = availableTable.Table;
        }

        /// <summary>New Table Editor Ctor.</summary>
        public vmTableEditorBase(
            AbacusEnvironment abacusEnvironment,
            AvailableCloud availableCloud,
            LanveRel.InformationSourceManager.Abacus.Model.Table table,
            vmSyntaxBase vmSyntax,
            vmErrorsBase vmErrors,
            vmExecuteBase vmExecute,
            vmPagedTablesBase<vmPagedTableBase> vmPagedTables)
            : this(abacusEnvironment, availableCloud, vmSyntax, vmErrors, vmExecute, vmPagedTables)
        {
            // Retain.
            Table = table;
        }

        #endregion

        #region Explicit Properties

        /// <value>Last action message to user about the result of the last atomic operation.</value>
        public string LastActionMessage { get { return this._lastActionMessage; } set { this.UpdateOnChangeAndRaise(ref this._lastActionMessage, value, "LastActionMessage"); } }

        /// <value>Last action serverity indication to user about the result of the last atomic operation.</value>
        public ActionSeverityType LastActionSeverity { get { return this._lastActionSeverity; } set { this.UpdateOnChangeAndRaise(ref this._lastActionSeverity, value, "LastActionSeverity"); } }

        /// <value>Producing a named table flag.</value>
        public bool IsNameless 
        {
            get 
            { 
                return this._isNameless; 
            }
            set
            {
                // Returning early on an unchanged value means PropertyChanged is raised only on a
                // real change.
                if (value == this._isNameless) return;

                // Cast range.
                this._isNameless = value;

                this.RaisePropertyChanged("IsNameless");
            }
        }
        #endregion

        #region Abstract Explicit Properties

        /// <value>The notification message for indications in the user interface.</value>
        public string LastNotificationMessage { get { return this._lastNotificationMessage; } set { this.UpdateOnChangeAndRaise(ref this._lastNotificationMessage, value, "LastNotificationMessage"); } }

        /// <value>vmExecank; executing control.</value>
        public vmExecuteBase vmExecute { get; set; }

        /// <value>vmSyntax; syntax editing control.</value>
        public vmSyntaxBase vmSyntax { get; set; }

        /// <value>vmPagedTables; control over returned paged tables.</value>
        public vmPagedTablesBase<vmPagedTableBase> vmPagedTables { get; set; }

        /// <value>vmErrors; control over indetified errors.</value>
        public vmErrorsBase vmErrors { get; set; }

        /// <value>Available cloud host object.</value>
        public AvailableCloud AvailableCloud { get; set; }

        /// <value>Environment to operate within</value>
        public AbacusEnvironment AbacusEnvironment { get; set; }

        /// <value>Available table host object.</value>
        public AvailableTable AvailableTable { get; set; }

        /// <value>Table host, referenced by the current table editor.</value>
        public LanveRel.InformationSourceManager.Abacus.Model.Table Table { get; set; }

        /// <value>Addressing server inidcator.</value>
        public bool IsAddressingServer { get { return this._addressServerState != AddressServerType.None; } }

        /// <value>Address server state.</value>
        public AddressServerType AddressServerState { get { return this._addressServerState; } set { this.UpdateOnChangeAndRaise(ref this._addressServerState, value, "AddressServerState", "IsAddressingServer"); } }

        #endregion

        #region Methods

        /// <summary>
        /// Reset the last action user indications.
        /// </summary>
        protected void ResetLastActionIndications()
        {
            // Severity is reset before the message, the same order SetLastActionIndications uses.
            this.LastActionSeverity = ActionSeverityType.None;
            this.LastActionMessage = string.Empty;
        }

        /// <summary>
        /// Set the last action user indications.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="message"></param>
        protected void SetLastActionIndications(ActionSeverityType severity, string message)
        {
            // Severity is assigned before the message, so code reacting to the message change
            // already reads the new severity.
            this.LastActionSeverity = severity; 
            this.LastActionMessage = message;
        }

        /// <summary>
        /// Clear an arbitrary composite of view models.
        /// Clear is likely to happen when a "Parse" activity is commenced. "Parse" will
        /// rebuild sub-models such as vmSyntax and vmErrors, and needs to clear 
        /// existing objects.
        /// </summary>
        /// <param name="models">Composition of models to clear.</param>
        protected virtual void Clear(ChildViewModels models)
        {
            // Clear commands.
            if (vmSyntax != null && this.IsIn(ChildViewModels.Syntax, models))
            {
                // Do nothing.
            }

            // Clear errors.
            if (vmErrors != null && this.IsIn(ChildViewModels.Errors, models))
            {
                // Only errors and paged tables are cleared. A Syntax bit in the mask leaves
                // vmSyntax untouched.
                vmErrors.Clear();
            }

            // Clear paged tables.
            if (vmPagedTables != null && this.IsIn(ChildViewModels.PagedTables, models))
            {
                // Paged tables are cleared through their own command with a null parameter, so
                // anything that command does on clear also happens here.
                vmPagedTables.ClearCommand.Execute(null);
            }
        }

        /// <summary>
        /// Update query object.
        /// </summary>
        protected void UpdateQuery()
        {
            // Cache query object.
            Query query = vmSyntax.Query;

            // Update query object text.
            query.Text = vmSyntax.UpdatedExpressionQueryWrap;
        }

        /// <summary>
        /// Error handler that is consistant across the table editor model.
        /// </summary>
        /// <remarks>
        /// Known/Unknown effection.
        /// </remarks>
        /// <param name="ex"></param>
        internal virtual void HandleException(Exception ex)
        {
            // Iteration insurance.
            if (ex == null) return;

            // Update indications.
            this.SetLastActionIndications(ActionSeverityType.Error, Localized.TableDataEditor.Indication_Error);

            // Cache.
            var vmErrorsOrOtherwise = this.vmErrors as vmErrors;
            if (vmErrorsOrOtherwise == null) return;

            // Evaluate.
            // Known exception processing.
            #region Compilation exception

            if (ex is CompilationException)
            {
                // Update errors vm.
                vmErrorsOrOtherwise.Add(ex as CompilationException);

                // Exit.
                return;
            }

            #endregion

            // Unknown exception processing.
            #region Abacus runtime exception

            if (ex is AbacusADO.AbacusCatalogException)
            {
                // Update errors vm.
                if (ExceptionTools.IsKnownException(ex))
                {
                    // Each branch returns after adding exactly one entry, and the Error indication
                    // is set before any branch, so every non-null exception marks the last action
                    // as failed. Catalog exceptions are entered as RuntimeError items.
                    vmErrorsOrOtherwise.Add(new RuntimeError(ExceptionTools.GetMessage(ex)));
                }
                else
                {
                    // An unrecognised catalog exception is wrapped in KnownException, so its
                    // message comes through the same GetMessage path as recognised ones.
                    vmErrorsOrOtherwise.Add(new RuntimeError(ExceptionTools.GetMessage(new KnownException(ex))));
                }

                // Exit.
                return;
            }

            #endregion
            
            // Default.
            if (ExceptionTools.IsKnownException(ex))
            {
                // Update errors vm.
                vmErrorsOrOtherwise.Add(ExceptionTools.GetMessage(ex));
            }
            else
            {
                // Update errors vm.
                vmErrorsOrOtherwise.Add(ExceptionTools.GetMessage(new KnownException(ex)));
            }
        }

        /// <summary>
        /// Error handler that is consistant across the table editor model.
        /// </summary>
        /// <remarks>
        /// Known/Unknown effection.
        /// </remarks>
        /// <param name="ex"></param>
        internal virtual void HandleExceptionAndClearPreviousExceptions(Exception ex)
        {
            // Reflective update.
            if (this.vmErrors != null) this.vmErrors.Clear();

            // Update.
            this.HandleException(ex);
        }

        /// <summary>
        /// Error wrap type.
        /// </summary>
        protected virtual object ExecuteActionWithErrorWrap(GenericReturnCallback<object> action)
        {
            // Try context.
            try
            {
                // Ivoke given delegate.
                return action.Invoke();
            }

                // Catch general errors to be as 
                // wide reaching as possible.
            catch (Exception ex)
            {
                // Update errors vm.
                this.HandleException(ex);
            }

            // Nothing by default.
            return null;
        }

        #endregion
        
        #region Virtual Members

        /// <summary>
        /// Virtual action method.
        /// Action: Parse, by which satisfying query composition dependency.
        /// </summary>
        /// <returns>Generic result, bahavior defined by inheriting parties.</returns>
        public virtual object Parse()
        {
            // The base actions all forward to vmExecute without a null check, so vmExecute must be
            // set before any of these commands runs.
            return this.vmExecute.Parse();
        }

        /// <summary>
        /// Virtual action method.
        /// Action: Execute, by which preparing a result from stage the query arrived at.
        /// </summary>
        /// <returns>Generic result, bahavior defined by inheriting parties.</returns>
        public virtual object Execute()
        {
            return this.vmExecute.Execute();
        }

        /// <summary>
        /// Virtual action method.
        /// Action: Execute, by which preparing a result from stage the query arrived at.
        /// </summary>
        /// <returns>Generic result, bahavior defined by inheriting parties.</returns>
        public virtual object ExecuteAsync()
        {
            // In this class ExecuteAsync makes the same vmExecute.Execute call as Execute. Only an
            // override changes that.
            return this.vmExecute.Execute();
        }

        /// <summary>
        /// Virtual action method.
        /// Action Commit, by which table is to be persisted finaly.
        /// </summary>
        /// <returns>Generic result, bp inheriting parties.</returns>
        public virtual object Commit()
        {
            // Commit forwards to vmExecute. The command wrapper below drops whatever it returns.
            return this.vmExecute.Commit();
        }

        /// <summary>
        /// Virtual action method.
        /// Action Normaliz the expression, e.g. no sspaces, no new lines.
        /// </summary>
        /// <returns>Generic result, bp inheriting parties.</returns>
        public virtual object Normalize()
        {
            // Get normalized result.
            return this.vmExecute.Normalize();
        }
        #endregion

        #region Command Properties

        #region Parse command

        /// <value>Generic command to Parse expression.</value>
        public GenericCommand ParseCommand
        {
            get
            {
                if (this._parseCommand == null)
                {
                    // The command is built once, on first read, so every binding shares one
                    // instance. F6 is its shortcut, and no CanExecute delegate is given.
                    var shortCuts = new InputGestureCollection();
                    shortCuts.Add(new KeyGesture(Key.F6));

                    this._parseCommand = new GenericCommand(ParseCommand_Execute, null, shortCuts);
                }
                return this._parseCommand;
            }
        }

        /// <summary>
        /// Excute the Parse plan.
        /// Action: Parse, by which satisfying query composition dependency.
        /// </summary>
        object ParseCommand_Execute(Object parameter)
        {
            // Access satisfaction by virtual design.
            return this.Parse();
        }

        #endregion

        #region Execute command

        /// <value>Generic command to Execute expression.</value>
        public GenericCommand ExecuteCommand
        {
            get
            {
                if (this._executeCommand == null)
                {
                    // F5 runs this command. It shares ExecuteCommand_CanExecute with
                    // ExecuteCommandAsync.
                    this._executeCommand = new GenericCommand(ExecuteCommand_Execute, ExecuteCommand_CanExecute, new InputGestureCollection(new[] { new KeyGesture(Key.F5) }));
                }
                return this._executeCommand;
            }
        }

        /// <value>Generic command to Execute expression.</value>
        public GenericCommand ExecuteCommandAsync
        {
            get
            {
                if (this._executeCommandAsync == null)
                {
                    // There is no gesture collection here, so F5 reaches only the synchronous
                    // ExecuteCommand.
                    this._executeCommandAsync = new GenericCommand(ExecuteCommandAsync_Execute, ExecuteCommand_CanExecute);
                }
                return this._executeCommandAsync;
            }
        }

        /// <summary>
        /// Execute CanExecute; to manage start of execution available state.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected virtual bool ExecuteCommand_CanExecute(Object param)
        {
            // A null cloud disables execution. The cloud must also be processed and not currently
            // processing, so a cloud being processed again after an earlier run is blocked too.
            return AvailableCloud != null && AvailableCloud.IsProcessed && !AvailableCloud.IsProcessing;
        }

        /// <summary>
        /// Excute the execute plan.
        /// Action: Execute, by which preparing a result from stage the query arrived at.
        /// </summary>
        object ExecuteCommand_Execute(Object parameter)
        {
            // Access satisfaction by virtual design.
            this.Execute();

            // The result of Execute is dropped, and the command always returns null.
            return null;
        }

        /// <summary>
        /// Excute the execute plan.
        /// Action: Execute, by which preparing a result from stage the query arrived at.
        /// </summary>
        object ExecuteCommandAsync_Execute(Object parameter)
        {
            // Access satisfaction by virtual design.
            this.ExecuteAsync();

            return null;
        }
        #endregion

        #region Commit command

        /// <value>Generic command to Commit result.</value>
        public GenericCommand CommitCommand
        {
            get
            {
                if (this._commitCommand == null)
                {
                    var shortCuts = new InputGestureCollection();
                    // Ctrl+S commits. No CanExecute delegate is given.
                    shortCuts.Add(new KeyGesture(Key.S, ModifierKeys.Control));

                    this._commitCommand = new GenericCommand(CommitCommand_Execute, null, shortCuts);
                }
                return this._commitCommand;
            }
        }

        /// <summary>
        /// Excute the commit plan.
        /// Action Commit, by which table is to be persisted finaly.
        /// </summary>
        object CommitCommand_Execute(Object parameter)
        {
            // Access satisfaction by virtual design.
            this.Commit();

            return null;
        }
        #endregion

        #region Normalize command

        /// <value>Generic command to Commit result.</value>
        public GenericCommand NoramalizeCommand
        {
            get
            {
                // Cache.
                var shortCuts = new InputGestureCollection();
                // The shortcut is Ctrl+Alt+Shift+M. A collection is built on every read, but only
                // the one from the first read is passed to the command.
                shortCuts.Add(new KeyGesture(Key.M, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift));

                // Sync load.
                if (this._normalizeCommand == null)
                {
                    // This command is enabled whenever AvailableCloud is set, without the
                    // processing checks that execution needs.
                    this._normalizeCommand = new GenericCommand(NoramalizeCommand_Execute, NoramalizeCommand_CanExecute, shortCuts);
                }

                // Cand behavior.
                return this._normalizeCommand;
            }
        }

        /// <summary>
        /// Execute CanExecute; to manage start of execution available state.
        /// </summary>
        protected virtual bool NoramalizeCommand_CanExecute(Object param)
        {
            // Reduce.
            return this.AvailableCloud != null;
        }

        /// <summary>
        /// Excute the commit plan.
        /// Action Commit, by which table is to be persisted finaly.
        /// </summary>
        object NoramalizeCommand_Execute(Object parameter)
        {
            // Access satisfaction by virtual design.
            string value = (string)this.Normalize();

            // Set.
            System.Windows.Clipboard.SetText(string.IsNullOrEmpty(value) ? "No Result" : value);

            // Nothing is returned. The normalized text reaches the user only through the
            // clipboard, as "No Result" when it is null or empty. The string cast throws if an
            // override of Normalize returns another type.
            return null;
        }
        #endregion

        #endregion
    }
}

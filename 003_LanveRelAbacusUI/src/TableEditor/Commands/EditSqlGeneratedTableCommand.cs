/*
 * Opens or reuses editor windows for a table: a read-only preview, a custom SQL table editor, or a
 * column-expression editor. Args carries the cloud, table, optional column transformation and the
 * mode that picks the editor. ExecuteCore dispatches on that mode under a lock. Each loader first
 * looks for an open window for the same table, using GetEditorWindow, and brings that window
 * forward instead of creating a new one. New windows are tracked in _tableEditors until their
 * Closed event removes them. HasOpenWindows, IsEditing and GetEditorWindow all read that shared
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.TableEditor.View;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Syntax;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;
using Prism.Dravovex.Windows;
using LanveRel.Abacus.UI.TableEditor.Execute.ViewModel;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.TableEditor.Commands
{
    public class EditSqlGeneratedTableCommand : GenericCommand
    {

        /// <summary>
        /// Parameter bag passed as the command argument. CanExecuteCore rejects it unless both
        /// AvailableCloud and the resolved Table are set.
        /// </summary>
        public class Args
        {
            public enum Mode { None, Table, CustomTable, Expression };

            public const Mode DEFAULT_MODE = Mode.Table;

            private Mode _intialMode = Mode.Table;
            private AvailableCloud _availableCloud;
            private Table _table;
            private bool _isNameless;
            private ColumnTransformation _columnTransformation;

            public Mode InitialMode
            {
                get { return _intialMode; }
                set { _intialMode = value; }
            }
            public AvailableCloud AvailableCloud
            {
                get { return _availableCloud; }
                set { _availableCloud = value; }
            }
            public Table Table
            {
                get 
                {
                    // In Expression mode, the table comes from the transformation's column, so a
                    // caller can leave _table null and set only ColumnTransformation. Every other
                    // mode returns _table as set.
                    switch (_intialMode)
                    {
                        case Mode.Expression:
                            if (_columnTransformation != null)
                                return _columnTransformation.Column.Table;
                            else
                                return _table;                          
                        case Mode.Table:
                        case Mode.CustomTable:
                            return _table;
                        default:
                            return _table;
                    }
                    
                }
                set { _table = value; }
            }
            public ColumnTransformation ColumnTransformation
            {
                get { return _columnTransformation; }
                set { _columnTransformation = value; }
            }
            public bool IsNameless
            {
                get { return _isNameless; }
                set { _isNameless = value; }
            }
            /// <summary>
            /// Reads the mode-dependent Table getter, so in Expression mode a transformation alone
            /// can make the args valid.
            /// </summary>
            public bool IsValid
            {
                get { return AvailableCloud != null && Table != null; }
            }

            /// <summary>
            /// Derived only from which fields are filled, not from InitialMode. A transformation
            /// wins over a table, and CustomTable is never returned. For example, with both fields
            /// set the result is Expression, and with neither set it is None.
            /// </summary>
            public Mode PropertiesMode
            {
                get
                {
                    if (_columnTransformation != null)
                        return Mode.Expression;
                    else
                    if (_table != null)
                        return Mode.Table;
                    else
                        return EditSqlGeneratedTableCommand.Args.Mode.None;
                }
            }
        }

        /// <summary>
        /// The base is built with no handlers, and the real execute and can-execute callbacks are
        /// attached afterwards. This is why Environment and the window list exist before either
        /// callback can run.
        /// </summary>
        public EditSqlGeneratedTableCommand(AbacusEnvironment env)
            : base(null, null)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            Environment = env;
            _tableEditors = new List<TableEditorWindow>();
            ExecuteHandler = new GenericArgReturnCallback<object, object>(ExecuteCore);
            CanExecuteHandler = new Predicate<object>(CanExecuteCore);
        }

        #region Properties

        public AbacusEnvironment Environment { get; private set; }

        #endregion
        #region Actions
        private void LoadTablePreview(Args args)
        {
            // The lookup is by table only, so an open editor of any kind for this table is brought
            // forward, even one of a different mode.
            TableEditorWindow window = GetEditorWindow(args.Table);

            if (window != null)
            {
                // Restoring from Minimized before Activate makes the existing window visible again
                // rather than only focused in the taskbar.
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                window.Show();
                return;
            }

            // The waiting indicator covers building the view models. It is released before
            // ShowChildDialog, so it does not stay on while the editor is open.
            Environment.WaitingHandler.SetWaiting(true, true, true);

            vmTablePreviewSyntax lSyntax = new vmTablePreviewSyntax(args.Table,
                args.AvailableCloud, Environment);
            vmErrors errors = new vmErrors(vmErrorsBase.SupportedIndications.Description,
                vmErrorsBase.ErrorContext.Table);
            vmTablePreview vm = new vmTablePreview(Environment, args.AvailableCloud, args.Table, lSyntax, errors, null, new vmPagedTablesDisplay(Environment, args.AvailableCloud));

            window = new TableEditorWindow(vm, Environment);
            // Registering before adding the window to the list ensures that closing it always
            // removes it again, which keeps HasOpenWindows and IsEditing accurate.
            window.Closed += new EventHandler(HandleEditorWindowClosed);
            _tableEditors.Add(window);

            Environment.WaitingHandler.ReleaseWaiting();

            Environment.ApplicationWindow.ShowChildDialog(window);
        }

        private void LoadCustomTableEditor(Args args)
        {
            TableEditorWindow window = GetEditorWindow(args.Table);
            if (window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                window.Show();
                return;
            }

            Environment.WaitingHandler.SetWaiting(true, true, true);

            vmSqlSyntax lSyntax = new vmSqlSyntax(args.Table,
                args.AvailableCloud, Environment);
            vmErrors errors = new vmErrors(vmErrorsBase.ErrorContext.Table);
            // IsNameless is passed only to the custom table editor. The preview and expression
            // editors do not receive it.
            vmSqlTableEditor vm = new vmSqlTableEditor(Environment, args.AvailableCloud, args.Table, lSyntax, errors, null, new vmPagedTablesDisplay(Environment, args.AvailableCloud)) { IsNameless = args.IsNameless };

            window = new TableEditorWindow(vm, Environment);
            window.Closed += new EventHandler(HandleEditorWindowClosed);
            _tableEditors.Add(window);

            Environment.WaitingHandler.ReleaseWaiting();

            Environment.ApplicationWindow.ShowChildDialog(window);

        }

        private void LoadExpressionEditor(Args args)
        {
            // args.Table here resolves to the transformation column's table, so an open editor for
            // that table is reused even if it edits another column or the table itself.
            TableEditorWindow window = GetEditorWindow(args.Table);
            if (window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                window.Show();
                return;
            }

            Environment.WaitingHandler.SetWaiting(true, true, true);

            vmColumnSyntax lSyntax = new vmColumnSyntax(args.ColumnTransformation,
                args.AvailableCloud, Environment);
            vmErrors errors = new vmErrors(vmErrorsBase.ErrorContext.Column);
            vmSqlColumnEditor vm = new vmSqlColumnEditor(Environment, args.AvailableCloud, args.Table, lSyntax, errors, null, new vmPagedTablesDisplay(Environment, args.AvailableCloud));

            window = new TableEditorWindow(vm, Environment);
            window.Closed += new EventHandler(HandleEditorWindowClosed);
            _tableEditors.Add(window);

            Environment.WaitingHandler.ReleaseWaiting();

            Environment.ApplicationWindow.ShowChildDialog(window);
        }

        #endregion

        private object ExecuteCore(object arg)
        {
            // Locks on the command instance, the same lock the Closed handler takes, so adding and
            // removing windows in _tableEditors do not interleave.
            lock (this)
            {
                Args args = arg as Args;

                // Mode.None matches no case, so nothing opens. The command always returns null,
                // whichever editor it shows.
                switch (args.InitialMode)
                {
                    case Args.Mode.Expression:
                        LoadExpressionEditor(args);
                        break;
                    case Args.Mode.CustomTable:
                        LoadCustomTableEditor(args);
                        break;
                    case Args.Mode.Table:
                        LoadTablePreview(args);
                        break;
                }
            }

            return null;
        }

        #region Windows

        private List<TableEditorWindow> _tableEditors;

        /// <summary>
        /// Unsubscribes before removing the window so the closed window no longer holds a reference
        /// back to this command.
        /// </summary>
        private void HandleEditorWindowClosed(object sender, EventArgs e)
        {
            lock (this)
            {
                var tableEditor = sender as TableEditorWindow;
                tableEditor.Closed -= HandleEditorWindowClosed;
                _tableEditors.Remove(tableEditor);
            }
        }

        #endregion

        /// <summary>
        /// A null argument or one of another type gives false, so the command stays disabled until
        /// a valid Args is supplied.
        /// </summary>
        private bool CanExecuteCore(object arg)
        {
            Args args = arg as Args;
            return args != null && args.IsValid;
        }

        #region Public Methods
        public bool HasOpenWindows { get { return _tableEditors.Count > 0; } }

        public bool IsEditing(Table t)
        {
            return GetEditorWindow(t) != null;
        }

        /// <summary>
        /// Intersect uses the default equality of Table. The result is true when any open editor's
        /// table appears in tables, and false for an empty sequence.
        /// </summary>
        public bool IsEditing(IEnumerable<Table> tables)
        {
            return _tableEditors.Select(w => w.vmTableEditor.Table).Intersect(tables).Count() > 0;
        }

        /// <summary>
        /// Returns the first tracked window whose view model table equals t by ==, or null when
        /// none is open.
        /// </summary>
        public TableEditorWindow GetEditorWindow(Table t)
        {
            return _tableEditors.FirstOrDefault((w) =>
                                               w.vmTableEditor.Table == t);
        }

        #endregion
    }
}

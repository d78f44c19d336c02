/*
 * Hosts one table-editing view model (SQL table editor, SQL column editor or table preview) in a
 * window, and persists window geometry and splitter lengths through the shared TableEditorSettings
 * instance. Assigning the vmTableEditor dependency property drives everything else: its change
 * callback rewires the rename flag, the title bindings and the commit hook. Closing is gated by
 * OnClosing, which compares the original and updated expressions and, when they differ, parses the
 * expression and either saves or asks the user. A commit command on the view model is intercepted
 * and turned into a Close call, and a flag tells the closing path that the user already asked to
 * save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;

namespace LanveRel.Abacus.UI.TableEditor.TableEditor.View
{
    /// <summary>
    /// Interaction logic for TableEditorWindow.xaml
    /// </summary>
    public partial class TableEditorWindow : WindowBase
    {
        /// <summary>
        /// Set only by CommitCommand_BeforeExecution just before it calls Close, and read and reset
        /// in AllowClosureWhenExpressionWasNotSaved. It lets a commit-triggered close save silently
        /// when the expression parses, while a plain close always prompts.
        /// </summary>
        bool _isSaveBeforeClosing = false;

        #region Constructors

        /// <summary>
        /// The name editor handlers are attached before Init, because Init assigns vmTableEditor
        /// and so runs vmTable_Changed, which may switch the window into rename mode.
        /// </summary>
        public TableEditorWindow(vmTableEditorBase vmTableEditor, AbacusEnvironment abacusEnvironment)
        {
            this.InitializeComponent();

            // Size and state come from the settings singleton and are written back in OnClosed.
            Width = TableEditorSettings.Instance.WindowSize.Width;
            Height = TableEditorSettings.Instance.WindowSize.Height;
            WindowState = TableEditorSettings.Instance.WindowState;

            tableNameEditor.RenameApplied += HandleTableNameEditorRenameApplied;
            tableNameEditor.RenameCanceled += HandleTableNameEditorRenameCanceled;

            // Assigning the view model here raises vmTable_Changed, which sets up the bindings
            // that keep Title and IsInRename in sync.
            this.Init(vmTableEditor, abacusEnvironment);

        }

        #endregion

        #region Public Properties

        public AbacusEnvironment Env { get; set; }

        /// <summary>
        /// This and the next two flags test the runtime type of vmTableEditor, so all of them are
        /// false while it is null.
        /// </summary>
        public bool IsTableEditor
        {
            get { return vmTableEditor is vmSqlTableEditor; }
        }

        public bool IsTablePreview
        {
            get { return vmTableEditor is vmTablePreview; }
        }

        public bool IsColumnEditor
        {
            get { return vmTableEditor is vmSqlColumnEditor; }
        }

        /// <summary>
        /// Null unless IsTableEditor is true, so callers that dereference it check the flag first
        /// or rely on the view model type.
        /// </summary>
        public vmSqlTableEditor TableEditor
        {
            get { return IsTableEditor ? vmTableEditor as vmSqlTableEditor : null; }
        }

        public vmSqlColumnEditor ColumnEditor
        {
            get { return IsColumnEditor ? vmTableEditor as vmSqlColumnEditor : null; }
        }

        /// <summary>
        /// Set to true by IsInRename_ValueChanged each time rename mode is entered, and not cleared
        /// in this class. AllowClosure uses it to drop a renamed table whose updated expression is
        /// empty.
        /// </summary>
        public bool IsRenameNeeded { get; set; }
         #endregion

        #region Public Methods

        public void Init(vmTableEditorBase vmTableEditor, AbacusEnvironment env)
        {
            Env = env;
            this.vmTableEditor = vmTableEditor;
        }

        /// <summary>
        /// Saves location, state and size. For non-preview windows it also saves the splitter
        /// lengths as strings; GridLengthConverter renders a star length of 2 as "2*". Conversion
        /// errors are swallowed so that the settings are still saved.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            TableEditorSettings.Instance.WindowLocation = new Point(Left, Top);
            TableEditorSettings.Instance.WindowState = this.WindowState;
            TableEditorSettings.Instance.WindowSize = new Size(Width, Height);
            if (!IsTablePreview)
            {
                try
                {
                    GridLengthConverter glconv = new GridLengthConverter();
                    string sqlLen = glconv.ConvertToString(editorView.SqlLength);
                    string displayLen = glconv.ConvertToString(editorView.DisplayLength);

                    TableEditorSettings.Instance.SqlLength = sqlLen;
                    TableEditorSettings.Instance.DisplayLength = displayLen;
                }
                catch
                {
                }
            }
            // Runs after both branches, so a failed splitter conversion still persists the window
            // geometry.
            TableEditorSettings.Instance.Save();
            base.OnClosed(e);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// This method and SetUnbusy do nothing when Env is null.
        /// </summary>
        private void SetBusy()
        {
            if (Env != null)
                Env.WaitingHandler.SetWaiting(true, true, true);
        }

        private void SetUnbusy()
        {
            if (Env != null)
                Env.WaitingHandler.ReleaseWaiting();
        }

        /// <summary>
        /// Puts the caret at the end of the syntax editor's text and scrolls to it. Previews are
        /// skipped. A table editor is skipped while its table is nameless, so focus stays on the
        /// name editor during a rename.
        /// </summary>
        private void FocusOnSyntaxEditor()
        {
            if (IsTablePreview)
                return;

            if (IsColumnEditor || (!TableEditor.IsNameless && editorView.syntaxControl.syntaxEditorControl != null))
            {
                editorView.syntaxControl.syntaxEditorControl.SyntaxEditor.Focus();
                // Setting the offset to the text length places the caret after the last character;
                // for a 20-character query the offset becomes 20.
                editorView.syntaxControl.syntaxEditorControl.SyntaxEditor.Caret.Offset = editorView.syntaxControl.syntaxEditorControl.SyntaxEditor.Text.Length;
                editorView.syntaxControl.syntaxEditorControl.SyntaxEditor.SelectedView.ScrollToCaret();
            }
        }

        #region Title Mgmnt

        /// <summary>
        /// Acts only for a table editor that is still nameless. It asks whether to leave the
        /// rename, and ResultButton is read as soon as ShowChildDialog returns.
        /// </summary>
        private void HandleTableNameEditorRenameCanceled(object sender, RoutedEventArgs e)
        {
            if (!IsTableEditor || !TableEditor.IsNameless)
                return;

            ButtonWrapper btnYes = ButtonsWrapper.DefaultButtons.ButtonYes;
            btnYes.Tooltip = string.Format(SqlTableEditor.btn_LeaveRename_Yes_Tooltip, vmTableEditor.Table.Name);

            ButtonWrapper btnNo = ButtonsWrapper.DefaultButtons.ButtonNo;
            btnNo.Tooltip = string.Format(SqlTableEditor.btn_LeaveRename_No_Tooltip, vmTableEditor.Table.Name);

            var msg = new MessageCustomBoxArgs(SqlTableEditor.message_LeaveRename_Title,
                string.Format(SqlTableEditor.message_LeaveRename_Body, this.TableEditor.Table.Name),
                new ButtonsWrapper(new List<ButtonWrapper>
                    {
                        btnYes,
                        btnNo
                    }));

            this.Env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(msg));
            // IsNameless stays true only when No is chosen. Yes, or any other result, ends rename
            // mode through the two-way IsInRename binding.
            this.TableEditor.IsNameless = msg.ResultButton == btnNo;

        }

        /// <summary>
        /// Writes the typed name to the table and ends rename mode. It then moves focus to the
        /// syntax editor after a 50 ms timer instead of inline.
        /// </summary>
        void HandleTableNameEditorRenameApplied(object sender, RoutedGenericArgs<string> args)
        {
            this.TableEditor.Table.Name = this.tableNameEditor.CurrentName;
            this.TableEditor.IsNameless = false;
            TimerService.Run(TimeSpan.FromMilliseconds(50) , (o) =>
                {
                    if (!this.IsLoaded)
                        return false;

                    FocusOnSyntaxEditor();
                    // The callback reports whether the caret is still not visible after focusing,
                    // and it returns false when the window is no longer loaded.
                    return !this.editorView.syntaxControl.syntaxEditorControl.SyntaxEditor.SelectedView.IsCaretVisible;
                });
        }

        #endregion

        #region ClosingMgmnt

        /// <summary>
        /// A null result is treated by AllowClosureWhenExpressionWasNotSaved as an expression that
        /// failed to parse.
        /// </summary>
        private DataTable TryParseExpression()
        {
            return (DataTable)this.vmTableEditor.Parse();
        }
        
        /// <summary>
        /// Outcome of the closing prompts. AbortExit makes AllowClosure return false, which cancels
        /// the close.
        /// </summary>
        enum ExitMode
        {
            Exit,
            SaveAndExit,
            AbortExit
        }
        
        /// <summary>
        /// Used when the user committed but the expression does not parse. It offers
        /// save-and-close, close without saving, or cancel, and lists the current errors.
        /// </summary>
        private ExitMode PromptSavingInvalidExpression()
        {
            ButtonWrapper btnSaveAndClose = new ButtonWrapper(
                "btnSaveAndExit",
                SqlTableEditor.promptSavingInvalidExpression_btnSaveAndClose_caption,
                SqlTableEditor.promptSavingInvalidExpression_btnSaveAndClose_tooltip,
                true,
                true,
                true,
                false,
                true);

            ButtonWrapper btnCloseOnly = new ButtonWrapper(
                "btnCloseOnly",
                SqlTableEditor.promptSavingInvalidExpression_btnCloseDontSave_caption,
                SqlTableEditor.promptSavingInvalidExpression_btnCloseDontSave_tooltip,
                true,
                true,
                true,
                false,
                false);

            ButtonWrapper btnCancel = new ButtonWrapper(
                "btnCancel",
                SqlTableEditor.prompt_btnCancel_caption,
                SqlTableEditor.prompt_btnCancel_tooltip,
                true,
                true,
                true,
                true,
                false);

            StringBuilder sb = new StringBuilder();
            int counter = 0;
            // The prefix ++counter numbers the errors from 1, so errors described A and B produce
            // the lines "1. A" and "2. B".
            vmTableEditor.vmErrors.Errors.ToList().ForEach(e => sb.AppendLine(string.Format("{0}. {1}", ++counter, e.Description)));

            var msg = new MessageCustomBoxArgs(
                SqlTableEditor.promptSavingInvalidExpression_title,
                null,
                string.Format(SqlTableEditor.promptSavingInvalidExpression_message_errors, sb.ToString()),
                SqlTableEditor.promptSavingInvalidExpression_message_footer,
                new ButtonsWrapper(
                    new List<ButtonWrapper> {
                            btnSaveAndClose,
                            btnCloseOnly,
                            btnCancel }));

            this.Env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(msg));

            // Any result other than the two action buttons, including dismissing the dialog, maps
            // to AbortExit and keeps the window open.
            if (msg.ResultButton == btnSaveAndClose)
                return ExitMode.SaveAndExit;
            else if (msg.ResultButton == btnCloseOnly)
                return ExitMode.Exit;
            else
                return ExitMode.AbortExit;
        }

        /// <summary>
        /// Used for a plain close with unsaved changes to an expression that parses. It shows no
        /// error list.
        /// </summary>
        private ExitMode PromptClosingValidExpression()
        {
            ButtonWrapper btnSaveAndExit = new ButtonWrapper(
                "btnSaveAndExit",
                SqlTableEditor.promptClosingValidExpression_btnSaveAndExit_caption,
                SqlTableEditor.promptClosingValidExpression_btnSaveAndExit_tooltip,
                true,
                true,
                true,
                false,
                true);

            ButtonWrapper btnDontSaveAndExit = new ButtonWrapper(
                "btnCloseOnly",
                SqlTableEditor.promptClosingValidExpression_btnCloseDontSave_caption,
                SqlTableEditor.promptClosingValidExpression_btnCloseDontSave_tooltip,
                true,
                true,
                true,
                false,
                false);

            ButtonWrapper btnCancel = new ButtonWrapper(
                "btnCancel",
                SqlTableEditor.prompt_btnCancel_caption,
                SqlTableEditor.prompt_btnCancel_tooltip,
                true,
                true,
                true,
                true,
                false);

            var msg = new MessageCustomBoxArgs(
                SqlTableEditor.promptClosingValidExpression_title,
                SqlTableEditor.promptClosingValidExpression_message,
                new ButtonsWrapper(
                    new List<ButtonWrapper> {
                            btnSaveAndExit,
                            btnDontSaveAndExit,
                            btnCancel }));

            this.Env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(msg));

            if (msg.ResultButton == btnSaveAndExit)
                return ExitMode.SaveAndExit;
            else if (msg.ResultButton == btnDontSaveAndExit)
                return ExitMode.Exit;
            else
                return ExitMode.AbortExit;
        }

        /// <summary>
        /// Used for a plain close with unsaved changes to an expression that fails to parse. It
        /// lists the numbered errors the same way as PromptSavingInvalidExpression, but has no
        /// footer.
        /// </summary>
        private ExitMode PromptClosingInvalidExpression()
        {
            ButtonWrapper btnSaveAndExit = new ButtonWrapper(
                "btnSaveAndExit",
                SqlTableEditor.promptClosingInvalidExpression_btnSaveAndExit_caption,
                SqlTableEditor.promptClosingInvalidExpression_btnSaveAndExit_tooltip,
                true,
                true,
                true,
                false,
                true);

            ButtonWrapper btnDontSaveAndExit = new ButtonWrapper(
                "btnCloseOnly",
                SqlTableEditor.promptClosingInvalidExpression_btnCloseDontSave_caption,
                SqlTableEditor.promptClosingInvalidExpression_btnCloseDontSave_tooltip,
                true,
                true,
                true,
                false,
                false);

            ButtonWrapper btnCancel = new ButtonWrapper(
                "btnCancel",
                SqlTableEditor.prompt_btnCancel_caption,
                SqlTableEditor.prompt_btnCancel_tooltip,
                true,
                true,
                true,
                true,
                false);
            StringBuilder sb = new StringBuilder();
            int counter = 0;
            vmTableEditor.vmErrors.Errors.ToList().ForEach(err => sb.AppendLine(string.Format("{0}. {1}", ++counter, err.Description)));
            var msg = new MessageCustomBoxArgs(
                SqlTableEditor.promptClosingInvalidExpression_title,
                SqlTableEditor.promptClosingInvalidExpression_message,
                string.Format(SqlTableEditor.promptClosingInvalidExpression_message_errors, sb.ToString()),
                null,
                new ButtonsWrapper(
                    new List<ButtonWrapper> {
                            btnSaveAndExit,
                            btnDontSaveAndExit,
                            btnCancel }));

            this.Env.ApplicationWindow.ShowChildDialog(new MessageCustomBox(msg));

            if (msg.ResultButton == btnSaveAndExit)
                return ExitMode.SaveAndExit;
            else if (msg.ResultButton == btnDontSaveAndExit)
                return ExitMode.Exit;
            else
                return ExitMode.AbortExit;
        }

        /// <summary>
        /// Decision table: commit with a valid parse saves without asking; commit with an invalid
        /// parse uses PromptSavingInvalidExpression; a plain close uses
        /// PromptClosingInvalidExpression or PromptClosingValidExpression depending on the parse.
        /// Parsing happens once, before any prompt.
        /// </summary>
        private bool AllowClosureWhenExpressionWasNotSaved()
        {
            ExitMode exitMode = ExitMode.AbortExit;
            DataTable dataTable = TryParseExpression();
            if (_isSaveBeforeClosing)
            {
                if (dataTable == null)
                {
                    exitMode = PromptSavingInvalidExpression();
                }
                else
                {
                    exitMode = ExitMode.SaveAndExit;
                }
            }
            else
            {
                if (dataTable == null)
                {
                    exitMode = PromptClosingInvalidExpression();
                }
                else
                {
                    exitMode = PromptClosingValidExpression();
                }
            }

            // Only the parse result of null is replaced, so Set below always receives a DataTable,
            // even when the query could not be parsed.
            if (dataTable == null)
            {
                // Keeps history changes made without executing a query when the editor dialog is closed
                if (this.vmTableEditor.Table.DataTable != null)
                {
                    dataTable = vmTableEditor.Table.DataTable;
                }
                else
                {
                    // Execution never took place, we have no datatable to commit. 
                    // This happens when a table result is renamed and recreated
                    dataTable = new DataTable(vmTableEditor.Table.Name);
                }
            }

            // Reset before acting on the choice, so that after a cancelled close the next plain
            // close prompts normally.
            _isSaveBeforeClosing = false;
            switch (exitMode)
            {
                case ExitMode.Exit:
                    // A table editor whose table ended up with no columns is removed from its
                    // cloud's table list when leaving without saving.
                    if (IsTableEditor && !vmTableEditor.Table.HasColumns)
                    {
                        this.vmTableEditor.Table.Cloud.Tables.Remove(
                            this.vmTableEditor.Table);
                    }

                    return true;

                // A column editor commits through its own Commit method. Otherwise the query text
                // and the parsed or fallback DataTable are stored on the table's
                // TableSqlTransformation.
                case ExitMode.SaveAndExit:
                    if (vmTableEditor is vmSqlColumnEditor)
                    {
                        (vmTableEditor as vmSqlColumnEditor).Commit();
                    }
                    else
                    {
                        (vmTableEditor.Table.Transformation as TableSqlTransformation).Set(
                            vmTableEditor.vmSyntax.Query.Text,
                            dataTable);
                    }
                    return true;

                case ExitMode.AbortExit:
                    return false;
            }

            // Reached only for an ExitMode value outside the three named ones, and then it keeps
            // the window open.
            return false;
        }

        /// <summary>
        /// Both expressions are trimmed and stripped of carriage returns, so line endings and
        /// surrounding whitespace do not count as edits; "SELECT 1\r\n" and "SELECT 1" both become
        /// "SELECT 1".
        /// </summary>
        private bool AllowClosure()
        {
            string current = vmTableEditor.vmSyntax.Expression.Trim().Replace("\r", string.Empty);
            string updated = vmTableEditor.vmSyntax.UpdatedExpression.Trim().Replace("\r", string.Empty);
            bool wasExpressionUpdated = !current.Equals(updated);


            // A table editor in a rename whose updated expression is empty has its table removed
            // from the cloud and closes without any prompt.
            if (IsTableEditor && IsRenameNeeded && string.IsNullOrEmpty(updated))
            {
                vmTableEditor.Table.Cloud.Tables.Remove(vmTableEditor.Table);
                return true;
            }
            // The short-circuit means an unchanged expression closes at once, with no parse and no
            // prompt.
            return !wasExpressionUpdated || AllowClosureWhenExpressionWasNotSaved();
        }

        /// <summary>
        /// The base handler runs first, and then the prompts in AllowClosure decide whether the
        /// close is cancelled.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = !AllowClosure();
        }

        /// <summary>
        /// Reacts only when the command argument is a table or column editor. ForceCancel stops the
        /// command's own execution, and the save then happens through the closing path that Close
        /// triggers.
        /// </summary>
        private void CommitCommand_BeforeExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
        {
            if (args == null ||
                !(
                    args.CommandArgument is vmSqlTableEditor ||
                    args.CommandArgument is vmSqlColumnEditor
                )
               )
                return;
            args.ForceCancel = true;
            _isSaveBeforeClosing = true;
            this.Close();
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Restores the splitter lengths saved in OnClosed. An empty or malformed setting throws,
        /// is ignored, and leaves the view's defaults in place.
        /// </summary>
        private void editorView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsTablePreview)
            {
                try
                {
                    GridLengthConverter glconv = new GridLengthConverter();
                    GridLength sqlLen = (GridLength)glconv.ConvertFromString(TableEditorSettings.Instance.SqlLength);
                    GridLength displayLen = (GridLength)glconv.ConvertFromString(TableEditorSettings.Instance.DisplayLength);

                    editorView.SqlLength = sqlLen;
                    editorView.DisplayLength = displayLen;
                }
                catch
                {
                }
            }
            // Runs after the layout restore, for previews too, where FocusOnSyntaxEditor returns
            // immediately.
            FocusOnSyntaxEditor();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Casts the dependency object to this window type, giving null for any other type.
        /// </summary>
        private static TableEditorWindow This(DependencyObject d)
        {
            return d as TableEditorWindow;
        }

        /// <summary>
        /// Returns the names of every other table in the same cloud, compared by reference; editing
        /// B in a cloud of A, B and C yields A and C. A null table yields null.
        /// </summary>
        private static IEnumerable<string> GetSiblingTableNames(Table table)
        {

            if (table == null)
                return null;

            var result = new List<string>();
            foreach (var t in table.Cloud.Tables)
            {
                if (t != table)
                    result.Add(t.Name);
            }
            return result;
        }

        #region tn: WindowTitleProvider
        /// <summary>
        /// Maps the view model type to a title. Null gives the generic title, and unrecognised
        /// types give an empty string. The preview check comes first.
        /// </summary>
        public static readonly GenericConverter<vmTableEditorBase, string> WindowTitleProvider = new GenericConverter<vmTableEditorBase, string>(args =>
            args.Value == null
                ? SqlTableEditor.Window_Title
                : args.Value is vmTablePreview
                    ? string.Format(SqlTableEditor.Window_Title_WithTableName_Preview, args.Value.EditedElementDisplayName)
                    : args.Value is vmSqlColumnEditor
                        ? string.Format(SqlTableEditor.Window_Title_WithColumnName, args.Value.EditedElementDisplayName)
                        : args.Value is vmSqlTableEditor
                            ? string.Format(SqlTableEditor.Window_Title_WithTableName, args.Value.EditedElementDisplayName)
                            : string.Empty
            );
        #endregion /tn: WindowTitleProvider




        #region tn: vmTableEditor
        /// <summary>
        /// Defaults to null. Every change runs vmTable_Changed, which moves the bindings from the
        /// old view model to the new one.
        /// </summary>
        public static readonly DependencyProperty vmTableEditorProperty = DependencyProperty.Register("vmTableEditor",
            typeof(vmTableEditorBase), typeof(TableEditorWindow), new PropertyMetadata(null, vmTable_Changed));

        /// <summary>
        /// When the callback runs, the property already holds e.NewValue, so IsTableEditor and
        /// TableEditor describe the new view model. The old view model's rename binding is always
        /// removed; its name binding or transformation binding is removed depending on its type.
        /// </summary>
        static void vmTable_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = This(d);
            if (e.OldValue != null)
            {
                win.UnBind(IsInRenameProperty);
                if (e.OldValue is vmSqlTableEditor)
                {
                    win.UnBind(EditedTableNameProperty);
                }
                else if (e.OldValue is vmSqlColumnEditor)
                {
                    win.UnBind(EditedColumnTransformationProprety);
                }
            }

            if (win.IsTableEditor)
                win.NameFilter = GetSiblingTableNames(win.TableEditor.Table);

            if (e.NewValue != null)
            {
                // A two-way binding, so rename state set on the window flows back to the view
                // model's IsNameless and the other way round.
                e.NewValue.Bind("IsNameless", win, IsInRenameProperty, BindingMode.TwoWay);
                // Previews and SQL table editors both feed the table name one-way into
                // EditedTableName, whose callback rebuilds Title.
                if (e.NewValue is vmTablePreview)
                {
                    (e.NewValue as vmTablePreview).Table.Bind("Name", win, EditedTableNameProperty, BindingMode.OneWay);
                }

                if (e.NewValue is vmSqlTableEditor)
                {
                    (e.NewValue as vmSqlTableEditor).Table.Bind("Name", win, EditedTableNameProperty, BindingMode.OneWay);
                } 
                else if (e.NewValue is vmSqlColumnEditor)
                {
                    (e.NewValue as vmSqlColumnEditor).vmColumnSyntax.Bind("Transformation",
                        win, EditedColumnTransformationProprety, BindingMode.OneWay);
                }
                (e.NewValue as vmTableEditorBase).CommitCommand.BeforeExecution += win.CommitCommand_BeforeExecution;
            }
        }

        public vmTableEditorBase vmTableEditor
        {
            get { return (vmTableEditorBase)GetValue(vmTableEditorProperty); }
            set { SetValue(vmTableEditorProperty, value); }
        }
        #endregion

        #region tn: EditedTableName
        public static readonly DependencyProperty EditedTableNameProperty = DependencyProperty.Register("EditedTableName", typeof(string),
    typeof(TableEditorWindow), new PropertyMetadata(string.Empty, EditedTableName_NameChanged));

        /// <summary>
        /// A null name gives the generic title. Otherwise the preview or editor title format is
        /// chosen from the current view model.
        /// </summary>
        private static void EditedTableName_NameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = This(d);
            win.Title =
                e.NewValue == null
                    ? SqlTableEditor.Window_Title
                    : win.IsTablePreview
                        ? string.Format(SqlTableEditor.Window_Title_WithTableName_Preview, e.NewValue as string)
                        : string.Format(SqlTableEditor.Window_Title_WithTableName, e.NewValue as string);
        }

        public string EditedTableName
        {
            get { return (string)GetValue(EditedTableNameProperty); }
            set { SetValue(EditedTableNameProperty, value); }
        }
        #endregion
        #region tn: EditedColumnTransformation
        public static readonly DependencyProperty EditedColumnTransformationProprety = DependencyProperty.Register("EditedColumnTransformation", typeof(ColumnTransformation),
    typeof(TableEditorWindow), new PropertyMetadata(null, EditedColumnTransformation_TransformationChanged));

        /// <summary>
        /// Builds the title from the transformation's column name, or uses the generic title when
        /// the transformation is null.
        /// </summary>
        private static void EditedColumnTransformation_TransformationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = This(d);
            win.Title = e.NewValue == null
                ? SqlTableEditor.Window_Title
                : string.Format(
                    SqlTableEditor.Window_Title_WithColumnName,
                    (e.NewValue as ColumnTransformation).Column.Name);
        }

        public ColumnTransformation EditedColumnTransformation
        {
            get { return (ColumnTransformation)GetValue(EditedColumnTransformationProprety); }
            set { SetValue(EditedColumnTransformationProprety, value); }
        }
        #endregion
        #region tn: NameFilter
        /// <summary>
        /// Holds the sibling table names computed in vmTable_Changed for the current table editor.
        /// </summary>
        public static DependencyProperty NameFilterProperty = DependencyProperty.Register("NameFilter", typeof(IEnumerable<string>), typeof(TableEditorWindow));

        public IEnumerable<string> NameFilter
        {
            get { return (IEnumerable<string>)GetValue(NameFilterProperty); }
            set { SetValue(NameFilterProperty, value); }
        }
        #endregion

        #region tn: RenameHandlingInformation
        public static readonly DependencyProperty IsInRenameProperty = DependencyProperty.Register("IsInRename", typeof(bool),
        typeof(TableEditorWindow), new PropertyMetadata(false, IsInRename_ValueChanged));

        /// <summary>
        /// Entering rename mode marks IsRenameNeeded and pushes the value to the view model's
        /// IsNameless. It then schedules a single 50 ms focus attempt on the name editor under a
        /// named timer key, and the callback returns false after that one attempt.
        /// </summary>
        private static void IsInRename_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = This(d);
            bool inRename = (bool)e.NewValue;
            if (inRename)
                window.IsRenameNeeded = true;
            (window.vmTableEditor as vmSqlTableEditor).IsNameless = inRename;
            // This is a hack. A workaround for an exception in table editing
            if (inRename)
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(50);
                TimerServiceHandler method = (o) =>
                {
                    window.tableNameEditor.Focus();
                    return false;
                };
                TimerService.Run(timeout, method, "AbacusUI_tableEditor_tableNameEditor_autoFocus");
            }

        }
        public bool IsInRename
        {
            get { return (bool)GetValue(IsInRenameProperty); }
            set { SetValue(IsInRenameProperty, value); }
        }
        #endregion

        #endregion


    }
}

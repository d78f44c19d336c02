namespace LanveRel.Abacus.UI.Resources.Localized {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    
    
    /// <summary>
    /// Strongly-typed resource class for looking up localized strings of the SQL table editor.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class SqlTableEditor {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;
        
        internal SqlTableEditor() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("LanveRel.Abacus.UI.Resources.Localized.SqlTableEditor", typeof(SqlTableEditor).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's UI culture for all resource lookups using this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static string btn_AutoComplete_Tooltip {
            get { return ResourceManager.GetString("btn_AutoComplete_Tooltip", resourceCulture); }
        }
        
        public static string btn_Commit_Tooltip {
            get { return ResourceManager.GetString("btn_Commit_Tooltip", resourceCulture); }
        }
        
        public static string btn_Execute_Tooltip {
            get { return ResourceManager.GetString("btn_Execute_Tooltip", resourceCulture); }
        }
        
        public static string btn_LeaveRename_No_Tooltip {
            get { return ResourceManager.GetString("btn_LeaveRename_No_Tooltip", resourceCulture); }
        }
        
        public static string btn_LeaveRename_Yes_Tooltip {
            get { return ResourceManager.GetString("btn_LeaveRename_Yes_Tooltip", resourceCulture); }
        }
        
        public static string btn_Parse_Tooltip {
            get { return ResourceManager.GetString("btn_Parse_Tooltip", resourceCulture); }
        }
        
        public static string btn_Redo_Tooltip {
            get { return ResourceManager.GetString("btn_Redo_Tooltip", resourceCulture); }
        }
        
        public static string btn_SaveAndExit_Tooltip {
            get { return ResourceManager.GetString("btn_SaveAndExit_Tooltip", resourceCulture); }
        }
        
        public static string btn_Table_SaveChangesBeforeLeaving_Cancel_Tooltip {
            get { return ResourceManager.GetString("btn_Table_SaveChangesBeforeLeaving_Cancel_Tooltip", resourceCulture); }
        }
        
        public static string btn_Table_SaveChangesBeforeLeaving_No_Tooltip {
            get { return ResourceManager.GetString("btn_Table_SaveChangesBeforeLeaving_No_Tooltip", resourceCulture); }
        }
        
        public static string btn_Table_SaveChangesBeforeLeaving_Yes_Tooltip {
            get { return ResourceManager.GetString("btn_Table_SaveChangesBeforeLeaving_Yes_Tooltip", resourceCulture); }
        }
        
        public static string btn_Undo_Tooltip {
            get { return ResourceManager.GetString("btn_Undo_Tooltip", resourceCulture); }
        }
        
        public static string button_Close {
            get { return ResourceManager.GetString("button_Close", resourceCulture); }
        }
        
        public static string Error_Header_Column {
            get { return ResourceManager.GetString("Error_Header_Column", resourceCulture); }
        }
        
        public static string Error_Header_Description {
            get { return ResourceManager.GetString("Error_Header_Description", resourceCulture); }
        }
        
        public static string Error_Header_Line {
            get { return ResourceManager.GetString("Error_Header_Line", resourceCulture); }
        }
        
        public static string header_edit {
            get { return ResourceManager.GetString("header_edit", resourceCulture); }
        }
        
        public static string header_errors {
            get { return ResourceManager.GetString("header_errors", resourceCulture); }
        }
        
        public static string header_functions {
            get { return ResourceManager.GetString("header_functions", resourceCulture); }
        }
        
        public static string header_output {
            get { return ResourceManager.GetString("header_output", resourceCulture); }
        }
        
        public static string header_run {
            get { return ResourceManager.GetString("header_run", resourceCulture); }
        }
        
        public static string menu_Functions_Conditional_Header {
            get { return ResourceManager.GetString("menu_Functions_Conditional_Header", resourceCulture); }
        }
        
        public static string menu_Functions_Conditional_Tooltip {
            get { return ResourceManager.GetString("menu_Functions_Conditional_Tooltip", resourceCulture); }
        }
        
        public static string menu_Functions_Datetime_Header {
            get { return ResourceManager.GetString("menu_Functions_Datetime_Header", resourceCulture); }
        }
        
        public static string menu_Functions_Datetime_Tooltip {
            get { return ResourceManager.GetString("menu_Functions_Datetime_Tooltip", resourceCulture); }
        }
        
        public static string menu_Functions_Mathematic_Header {
            get { return ResourceManager.GetString("menu_Functions_Mathematic_Header", resourceCulture); }
        }
        
        public static string menu_Functions_Mathematic_Tooltip {
            get { return ResourceManager.GetString("menu_Functions_Mathematic_Tooltip", resourceCulture); }
        }
        
        public static string menu_Functions_Textual_Header {
            get { return ResourceManager.GetString("menu_Functions_Textual_Header", resourceCulture); }
        }
        
        public static string menu_Functions_Textual_Tooltip {
            get { return ResourceManager.GetString("menu_Functions_Textual_Tooltip", resourceCulture); }
        }
        
        public static string menu_Tables_Header {
            get { return ResourceManager.GetString("menu_Tables_Header", resourceCulture); }
        }
        
        public static string menu_Tables_Tooltip {
            get { return ResourceManager.GetString("menu_Tables_Tooltip", resourceCulture); }
        }
        
        public static string message_Column_SaveChangesBeforeLeaving_Body {
            get { return ResourceManager.GetString("message_Column_SaveChangesBeforeLeaving_Body", resourceCulture); }
        }
        
        public static string message_Column_SaveChangesBeforeLeaving_Title {
            get { return ResourceManager.GetString("message_Column_SaveChangesBeforeLeaving_Title", resourceCulture); }
        }
        
        public static string message_Default_SaveChangesBeforeLeaving_Body {
            get { return ResourceManager.GetString("message_Default_SaveChangesBeforeLeaving_Body", resourceCulture); }
        }
        
        public static string message_Default_SaveChangesBeforeLeaving_Title {
            get { return ResourceManager.GetString("message_Default_SaveChangesBeforeLeaving_Title", resourceCulture); }
        }
        
        public static string message_LeaveRename_Body {
            get { return ResourceManager.GetString("message_LeaveRename_Body", resourceCulture); }
        }
        
        public static string message_LeaveRename_Title {
            get { return ResourceManager.GetString("message_LeaveRename_Title", resourceCulture); }
        }
        
        public static string message_Table_SaveChangesBeforeLeaving_Body {
            get { return ResourceManager.GetString("message_Table_SaveChangesBeforeLeaving_Body", resourceCulture); }
        }
        
        public static string message_Table_SaveChangesBeforeLeaving_Title {
            get { return ResourceManager.GetString("message_Table_SaveChangesBeforeLeaving_Title", resourceCulture); }
        }
        
        public static string prompt_btnCancel_caption {
            get { return ResourceManager.GetString("prompt_btnCancel_caption", resourceCulture); }
        }
        
        public static string prompt_btnCancel_tooltip {
            get { return ResourceManager.GetString("prompt_btnCancel_tooltip", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_btnCloseDontSave_caption {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_btnCloseDontSave_caption", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_btnCloseDontSave_tooltip {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_btnCloseDontSave_tooltip", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_btnSaveAndExit_caption {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_btnSaveAndExit_caption", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_btnSaveAndExit_tooltip {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_btnSaveAndExit_tooltip", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_message {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_message", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_message_errors {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_message_errors", resourceCulture); }
        }
        
        public static string promptClosingInvalidExpression_title {
            get { return ResourceManager.GetString("promptClosingInvalidExpression_title", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_btnCloseDontSave_caption {
            get { return ResourceManager.GetString("promptClosingValidExpression_btnCloseDontSave_caption", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_btnCloseDontSave_tooltip {
            get { return ResourceManager.GetString("promptClosingValidExpression_btnCloseDontSave_tooltip", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_btnSaveAndExit_caption {
            get { return ResourceManager.GetString("promptClosingValidExpression_btnSaveAndExit_caption", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_btnSaveAndExit_tooltip {
            get { return ResourceManager.GetString("promptClosingValidExpression_btnSaveAndExit_tooltip", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_message {
            get { return ResourceManager.GetString("promptClosingValidExpression_message", resourceCulture); }
        }
        
        public static string promptClosingValidExpression_title {
            get { return ResourceManager.GetString("promptClosingValidExpression_title", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_btnCloseDontSave_caption {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_btnCloseDontSave_caption", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_btnCloseDontSave_tooltip {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_btnCloseDontSave_tooltip", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_btnSaveAndClose_caption {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_btnSaveAndClose_caption", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_btnSaveAndClose_tooltip {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_btnSaveAndClose_tooltip", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_message_errors {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_message_errors", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_message_footer {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_message_footer", resourceCulture); }
        }
        
        public static string promptSavingInvalidExpression_title {
            get { return ResourceManager.GetString("promptSavingInvalidExpression_title", resourceCulture); }
        }
        
        public static string serverAddressing_checkTableOnServer {
            get { return ResourceManager.GetString("serverAddressing_checkTableOnServer", resourceCulture); }
        }
        
        public static string serverAddressing_countRows {
            get { return ResourceManager.GetString("serverAddressing_countRows", resourceCulture); }
        }
        
        public static string serverAddressing_getTableSchema {
            get { return ResourceManager.GetString("serverAddressing_getTableSchema", resourceCulture); }
        }
        
        public static string tableName {
            get { return ResourceManager.GetString("tableName", resourceCulture); }
        }
        
        public static string Window_Title {
            get { return ResourceManager.GetString("Window_Title", resourceCulture); }
        }
        
        public static string Window_Title_WithColumnName {
            get { return ResourceManager.GetString("Window_Title_WithColumnName", resourceCulture); }
        }
        
        public static string Window_Title_WithTableName {
            get { return ResourceManager.GetString("Window_Title_WithTableName", resourceCulture); }
        }
        
        public static string Window_Title_WithTableName_Preview {
            get { return ResourceManager.GetString("Window_Title_WithTableName_Preview", resourceCulture); }
        }
    }
}

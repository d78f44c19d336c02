/*
 * Backs the editor for one column's transformation expression. The expression text is bound to the
 * ColumnTransformation, and the table's other visible columns are listed as available fields. A
 * DataContext is built from the cloud on first use. The user's updated expression is wrapped in a
 * SELECT over the column's table. Every constructor sets the transformation before calling
 * RevaluateAvailableFields, and relies on the base constructor having set _table from
 * transformation.Column.Table. The static wrappers fill constant format strings: {0} the
 * expression, {1} the column name, {2} the table name and {3} the other columns.
 */
#region Using Directives
using System;
using System.Linq;
using System.Text;

using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using NQuery;
using LanveRel.Abacus.UI.Browser.Data;

using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using NQuery.Compilation;
using NQuery.Symbols;
#endregion

namespace LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel
{
    using AvailableTable = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTable;
    using AvailableTables = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTables;
    public class vmColumnSyntax : vmSyntaxBase
    {
        #region Constructor
        /// <summary>
        /// The transformation must be non-null, because the base call reads
        /// transformation.Column.Table before this body runs.
        /// </summary>
        public vmColumnSyntax(ColumnTransformation transformation, AbacusEnvironment abacusEnvironment)
            : base(transformation.Column.Table, abacusEnvironment)
        {
            // _transformation is assigned first because RevaluateAvailableFields uses
            // Transformation.Column to leave the edited column out of the field list.
            _transformation = transformation; RevaluateAvailableFields();
        }
        #region Constructor with Available Cloud
        /// <summary>
        /// Also passes a cloud to the base, so DataContext can later derive its context from it.
        /// </summary>
        public vmColumnSyntax(ColumnTransformation transformation, AvailableCloud availableCloud, AbacusEnvironment abacusEnvironment)
            : base(transformation.Column.Table, availableCloud, abacusEnvironment) { _transformation = transformation; RevaluateAvailableFields(); }
        /// <summary>
        /// Passes a ready data context as well; DataContext then returns it as is and never casts
        /// the cloud.
        /// </summary>
        public vmColumnSyntax(ColumnTransformation trnasformation, AvailableCloud availableCloud, DataContext dataContext, AbacusEnvironment abacusEnvironment)
            : base(trnasformation.Column.Table, availableCloud, dataContext, abacusEnvironment) { _transformation = trnasformation; RevaluateAvailableFields(); }
        #endregion
        #endregion

        #region Private Members
        ColumnTransformation _transformation;
        AvailableFields _availableFields;
        /// <summary>
        /// Holds the editor's current text apart from Transformation.Expression; both query-wrap
        /// properties read this field, not the stored expression.
        /// </summary>
        string _updatedExpression;
        #endregion

        #region Public Properties
        public override string Language                     {get { return "LanveRel.Abacus.UI.TableEditor.Syntax.Model.Languages.ExpressionLanguage.xml"; }}
    
        public override string  Expression
        {
            // A stored "NULL" in any letter case is shown as empty, which undoes
            // ForceNullWhenEmpty. The setter stores text unchanged, so an empty string stays empty
            // until it is wrapped.
            get { return ("NULL".Equals(Transformation.Expression, StringComparison.OrdinalIgnoreCase)) ? string.Empty: Transformation.Expression; }
            set { Transformation.Expression     = value; }
        }
        public override string UpdatedExpression
        {
            get { return _updatedExpression; }
            set { _updatedExpression = value; }
        }
        public override string UpdatedExpressionQueryWrap
        {
            // Wraps only the edited expression; e.g. "A+1" for column Total in table Sales gives
            // SELECT (\r\nA+1\r\n) AS "Total" FROM [Sales] "Sales".
            get { return GetWrappedSql(UpdatedExpression); }
        }
        public string UpdatedExpressionFullQueryWrap
        {
            // Adds the table's other visible columns to the SELECT, as built by GetWrappedSqlFull.
            get { return GetWrappedSqlFull(UpdatedExpression, Transformation, Table); }
        }
       

        public override AvailableFunctions AvailableFunctions
        {
            get
            {
                // Created on first read; since the setter ignores assignments, this lazily made
                // instance is the only one.
                if (_availableFunctions == null)
                {
                    _availableFunctions = new AvailableFunctions();
                }
                return _availableFunctions;
            }
            set { }
        }
        public override AvailableTable AvailableTable
        {
            // Column editing has no single available table, so both reading and writing throw
            // NotSupportedException.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override DataContext DataContext
        {
            get
            {
                // With no context given and no cloud there is nothing to derive, so the base Query
                // is built with a null context.
                if (_dataContext == null && Cloud == null) return null;
                if (_dataContext == null)
                {
                    // IsInEdit is set only around the cast and then cleared; there is no finally
                    // block, so an exception from the cast leaves it set.
                    Transformation.Column.IsInEdit = true;
                    // The explicit cast needs Cloud to be, or convert to, a DataContext; the
                    // result is cached for later reads.
                    _dataContext = (DataContext)Cloud;
                    Transformation.Column.IsInEdit = false;
                }
                return _dataContext;
            }
        }
        #region Cloud Transformation Related
        public ColumnTransformation Transformation
        {
            get { return _transformation; }
            set
            {
                // The reference check skips the change notification when the same transformation
                // is assigned again.
                if (_transformation == value) return;
                _transformation = value;
                RaisePropertyChanged("Transformation");
            }
        }
        #endregion
        #region Available Fields
        public override AvailableFields AvailableFields
        {
            get { return _availableFields; }
            set
            {
                // IsAvailableFieldsSupported is notified too, because the base computes it from
                // AvailableFields.
                if (value == _availableFields) return;
                _availableFields = value;
                RaisePropertyChanged("AvailableFields");
                RaisePropertyChanged("IsAvailableFieldsSupported");
            }
        }
        #endregion
        #endregion


        #region Private Methods
        string GetWrappedSql(string columnExpression)
        {
            // Uses the current column and table names. ForceNullWhenEmpty runs here and again in
            // the static overload, which leaves "NULL" unchanged on the second pass.
            return GetWrappedSql(SyntaxTools.ForceNullWhenEmpty(columnExpression), Transformation.Column.Name, Table.Name);
        }
        private void RevaluateAvailableFields()
        {
            // A new empty list is set first, so a missing or column-less table leaves no fields
            // rather than stale ones; each call raises both notifications.
            AvailableFields = new AvailableFields();
            if (_table == null || _table.Columns == null || _table.Columns.Count == 0) return;
            // Keeps visible columns other than the edited one, sorted by name, each wrapped as an
            // AvailableField.
            var otherColumns = from c in _table.Columns where c.IsVisible && (Transformation == null || c != Transformation.Column) orderby c.Name select new AvailableField(c);
            otherColumns.ToList().ForEach(f => AvailableFields.Add(f));

        }
        #endregion

        #region Static Methods
        public static string GetWrappedSql(string columnExpression, string columnName, string tableName)
        {
            return string.Format(EXPRESSION_QUERY_WRAPPER_STRUCTURE, SyntaxTools.ForceNullWhenEmpty(columnExpression), columnName, tableName);
        }
        public static string GetWrappedSqlFull(string columnExpression, ColumnTransformation transformation, Table table)
        {
            // Builds a comma-separated select list. A custom column inlines its first
            // transformation's expression, e.g. (\r\nA*2\r\n) AS "Double". Any other column
            // appears as [Sales].[Price] AS "Price".
            StringBuilder strColumns = new StringBuilder();
            foreach (Column c in table.Columns)
                if (c.IsVisible && c != transformation.Column)
                {
                    if (strColumns.Length > 0) strColumns.Append(",");
                    //if custom - use expression
                    if (c.IsCustom)
                        strColumns.AppendFormat("\r\n({0}\r\n) AS \"{1}\"", SyntaxTools.ForceNullWhenEmpty(c.Transformations[0].Expression), c.Name);
                    else
                        strColumns.AppendFormat("\r\n[{0}].[{1}] AS \"{1}\"", table.Name, c.Name);
                }
            // Tests the stored transformation.Expression, not columnExpression, for any other
            // visible custom column's name as a substring; e.g. "Double+1" matches the custom
            // column Double.
            var usesCustomColumns = (!string.IsNullOrEmpty(transformation.Expression) && table.Columns.Where(c => c.IsVisible && c.IsCustom && c != transformation.Column).Any(c => transformation.Expression.Contains(c.Name)));
            // Uses the plain wrapper, which ignores {3}, when there are no other columns. The
            // edited expression goes last when it names a custom column and first otherwise.
            var wrapper = strColumns.Length == 0 ? EXPRESSION_QUERY_WRAPPER_STRUCTURE : usesCustomColumns ? EXPRESSION_QUERY_WRAPPER_STRUCTURE_FULL_LAST : EXPRESSION_QUERY_WRAPPER_STRUCTURE_FULL_FIRST;
            return string.Format(wrapper, SyntaxTools.ForceNullWhenEmpty(columnExpression), transformation.Column.Name, table.Name, strColumns.ToString());
        }
        #endregion

        #region Constants
        /// <summary>
        /// Placeholders are {0} expression, {1} alias of the edited column, and {2} table name,
        /// used both bracketed and quoted.
        /// </summary>
        public const string EXPRESSION_QUERY_WRAPPER_STRUCTURE = "SELECT (\r\n{0}\r\n) AS \"{1}\" FROM [{2}] \"{2}\"";
        public const string EXPRESSION_QUERY_WRAPPER_STRUCTURE_FULL_FIRST = "SELECT (\r\n{0}\r\n) AS \"{1}\", {3} FROM [{2}] \"{2}\"";
        public const string EXPRESSION_QUERY_WRAPPER_STRUCTURE_FULL_LAST = "SELECT {3}, (\r\n{0}\r\n) AS \"{1}\" FROM [{2}] \"{2}\"";

        /// <summary>
        /// Index constants that name each placeholder position in the wrapper formats.
        /// </summary>
        public const int EXPRESSION_QUERY_WRAPPER_INDEX_EXPRESSION      = 0;      //{0}
        public const int EXPRESSION_QUERY_WRAPPER_INDEX_COLUMNNAME      = 1;      //{1}
        public const int EXPRESSION_QUERY_WRAPPER_INDEX_TABLENAME       = 2;      //{2}
        public const int EXPRESSION_QUERY_WRAPPER_INDEX_ADDED_COLUMNS   = 3;      //{3}

        public const int EXPRESSION_QUERY_WRAPPER_START_OFFSET_LINE     = 1;
        public const int EXPRESSION_QUERY_WRAPPER_START_OFFSET_COLUMN   = 0;

        #endregion
    }
}

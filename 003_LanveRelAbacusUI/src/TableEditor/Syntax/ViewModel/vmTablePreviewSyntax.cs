using System;
using System.Linq;
using System.Text;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using NQuery;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.ViewModel
{
    using AvailableTable = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTable;
    using AvailableTables = LanveRel.Abacus.UI.TableEditor.Syntax.Model.AvailableTables;
    /// <summary>
    /// view model of a simple table preview syntax. contains specialized syntactic behaviors relevant to the case of
    /// editing a simple table preview expression of a json table.
    /// </summary>
    public class vmTablePreviewSyntax : vmSyntaxBase
    {
        /// <summary>
        /// Template for a star select; {0} is the table name, already bracketed by the caller.
        /// </summary>
        public const string EXPRESSION_QUERY_WRAPPER_STRUCTURE_ASTERIK_NO_BRACKETS =
            "SELECT * FROM {0}";

        /// <summary>
        /// Template for a column select; {0} is the column list and {1} the bracketed table name,
        /// each on its own line.
        /// </summary>
        public const string EXPRESSION_QUERY_WRAPPER_STRUCTURE_COLUMNS_NO_BRACKETS =
            "SELECT \n{0}\n FROM {1}";

        public const int EXPRESSION_QUERY_WRAPPER_ASTERIK_INDEX_TABLENAME   = 0;
        public const int EXPRESSION_QUERY_WRAPPER_COLUMNS_INDEX_COUMNS      = 0;
        public const int EXPRESSION_QUERY_WRAPPER_COLUMNS_INDEX_TABLENAME   = 1;

        /// <summary>
        /// Chooses between a star select and an explicit column list when the default preview query
        /// is built.
        /// </summary>
        public enum ColumnIndication
        {
            Asterik = 0,
            Columns = 1
        }

        /*
         *  Constructors
         */
        private string _updatedExpression;

        /// <summary>
        /// Data Context constructor.
        /// </summary>
        /// <param name="table">Current Table.</param>
        /// <param name="abacusEnvironment"></param>
        public vmTablePreviewSyntax(Table table, AbacusEnvironment abacusEnvironment)
            : base(table, abacusEnvironment)
        {
        }

        /// <summary>
        /// Full Constructor.
        /// </summary>
        /// <param name="table">Current table</param>
        /// <param name="availableCloud">The Cloud.</param>
        /// <param name="abacusEnvironment"></param>
        public vmTablePreviewSyntax(Table table, AvailableCloud availableCloud, AbacusEnvironment abacusEnvironment)
            : base(table, availableCloud, abacusEnvironment)
        {
        }

        /// <summary>
        /// Full Constructor.
        /// Introduced since only cloud datacontext is not enough when we want to work
        /// in a custom context outside the Cloud.
        /// </summary>
        /// <param name="table">Current table</param>
        /// <param name="availableCloud">The Cloud.</param>
        /// <param name="dataContext">Data Context to use in the Table Editor</param>
        /// <param name="abacusEnvironment"></param>
        public vmTablePreviewSyntax(Table table, AvailableCloud availableCloud, DataContext dataContext, AbacusEnvironment abacusEnvironment)
            : base(table, availableCloud, dataContext, abacusEnvironment)
        {
        }

        #region Property implementation
        /// <summary>
        /// Language configuration file name.
        /// </summary>
        public override string Language
        {
            get { return "LanveRel.Abacus.UI.TableEditor.Syntax.Model.Languages.SqlLanguage.xml"; }
        }

        /// <summary>
        /// The Syntax text.
        /// </summary>
        private string _expression;
        public override string Expression
        {
            get
            {
                // Computed once and then cached; after a set, the stored text is kept even if the
                // table's columns change later.
                if (_expression == null)
                {
                    // If SQLPreview transformation has no sql or is not derived at all
                    if (_table != null && _table.IsDerived == true)
                    {
                        // A derived table previews its saved SQL; the cast assumes a derived table
                        // always carries a TableSqlTransformation.
                        _expression = (_table.Transformation as TableSqlTransformation).SqlQuery;
                    }

                    // the transformation in empty or not derieved, use standard auto expression
                    else
                    {
                        // A table that is not derived gets a generated SELECT over its visible
                        // columns, e.g. SELECT [T].[a] AS [a], ([x]+1) AS [b] FROM [T].
                        _expression = GetWrappedSql(ColumnIndication.Columns);
                    }
                }
                return _expression;
            }
            set
            {
                _expression = value;
            }
        }

        /// <summary>
        /// The final expression.
        /// </summary>
        public override string UpdatedExpression
        {
            get
            {
                // Shares storage with Expression, so an edit here replaces the cached preview
                // text.
                return Expression;
            }
            set
            {
                Expression = value;
            }
        }

        /// <summary>
        /// Method to return the query which is wrapped around the expression.
        /// </summary>
        public override string UpdatedExpressionQueryWrap
        {
            get { return UpdatedExpression; }
        }

        /// <summary>
        /// Available Functions in SQL code (should be a constant list).
        /// </summary>
        public override AvailableFunctions AvailableFunctions
        {
            get
            {
                // No function suggestions are offered for the preview.
                return null;
            }
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Available suggestions
        /// </summary>
        public override AvailableTables AvailableTables
        {
            get
            {
                if (_availableTables == null && Table != null)
                {
                    // Unlike the SQL editor, the full table list is kept and the current table is
                    // handed to AvailableTables separately.
                    _availableTables = new AvailableTables(Cloud.TablesWithDefinedColumns.ToList(), Table);
                }
                return _availableTables;
            }
            set
            {
                _availableTables = value;
            }
        }

        /// <summary>
        /// Available tables for suggestion.
        /// </summary>
        public override AvailableTable AvailableTable
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Current Data context.
        /// We will use NQuery data context which includes 'tables' dictionary.
        /// </summary>
        public override DataContext DataContext
        {
            get
            {
                if (_dataContext == null && Cloud == null) return null;

                if (_dataContext == null)
                {
                    // The cloud context is used as is; the current table stays bound so the
                    // preview can select from it.
                    _dataContext = Cloud;
                }

                return _dataContext;
            }
        }

        /// <summary>
        /// Available Fields in NQuery code.
        /// </summary>
        public override AvailableFields AvailableFields
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region Syntactic query wrapping mechanism

        /// <summary>
        /// Builds the select list of the visible columns of a given table
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private string GetColumnTranslation(Table table)
        {
            StringBuilder columnsTranslation = new StringBuilder();
            bool first = true;

            // Only visible columns appear; a table with none visible yields an empty list and so a
            // SELECT with no columns.
            foreach (var col in table.Columns.Where(c => c.IsVisible == true))
            {
                if (first == true)
                {
                    first = false;
                }
                else
                {
                    // The separator goes before every column except the first, so no trailing
                    // comma is left; AppendLine puts each column on its own line.
                    columnsTranslation.AppendLine(", ");
                }

                string columnName = Bracketizer.InBrackets(col.Name);
                string tableName = Bracketizer.InBrackets(table.Name);

                if (col.IsCustom == true)
                {
                    // A custom column is emitted as its first transformation's expression in
                    // parentheses, aliased to the column name, e.g. ([x]*2) AS [c];
                    // SyntaxTools.ForceNullWhenEmpty handles an empty expression, and an empty
                    // Transformations list throws.
                    columnsTranslation.AppendFormat
                       ("({0}) AS {1}",
                        SyntaxTools.ForceNullWhenEmpty(col.Transformations[0].Expression),
                        columnName);
                }
                else
                {
                    // A regular column is qualified with the table name and aliased to its own
                    // name, e.g. [T].[a] AS [a].
                    columnsTranslation.AppendFormat
                    ("{0}.{1} AS {1}",
                     tableName,
                     columnName);
                }
            }

            return columnsTranslation.ToString();
        }

        public string GetWrappedSql(string tableName)
        {
            string tableNameWithBrackets = Bracketizer.InBrackets(tableName);

            return String.Format(EXPRESSION_QUERY_WRAPPER_STRUCTURE_ASTERIK_NO_BRACKETS, tableNameWithBrackets);
        }

        public string GetWrappedSql(string tableName, string columnsSet)
        {
            string tableNameWithBrackets = Bracketizer.InBrackets(tableName);

            return String.Format(EXPRESSION_QUERY_WRAPPER_STRUCTURE_COLUMNS_NO_BRACKETS, columnsSet, tableNameWithBrackets);
        }

        public string GetWrappedSql(ColumnIndication columnIndication)
        {
            switch(columnIndication)
            {
                case ColumnIndication.Asterik:
                    {
                        return GetWrappedSql(Table.Name);
                    }

                case ColumnIndication.Columns:
                    {
                        return GetWrappedSql(Table.Name, GetColumnTranslation(Table));
                    }
            }

            // Reached only for values outside the two defined enum members, such as an integer
            // cast to ColumnIndication.
            throw new NotImplementedException("Undefined column indication enumeration.");
        }

        #endregion
    }
}

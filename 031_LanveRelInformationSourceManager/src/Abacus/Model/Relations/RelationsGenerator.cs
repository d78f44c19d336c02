using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Data.SqlClient;
using NQuery;

namespace LanveRel.InformationSourceManager.Abacus.Model.Relations
{
	/// <summary>
    /// Represents utilities to building relations from a source (see static methods).
	/// </summary>
	public class RelationsGenerator
	{
        private DataContext _dataContext;
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationsGenerator"/> class.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        public RelationsGenerator(DataContext dataContext)
        {
            // May be null, for example when a Cloud that is not a DataContext is passed through
            // the other constructor; the instance methods pass it on unchanged.
            _dataContext = dataContext;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationsGenerator"/> class.
        /// </summary>
        /// <param name="cloud">The cloud.</param>
        public RelationsGenerator(Cloud cloud)
            : this((DataContext)cloud)
        {
        }

        #region public utilities   
        /// <summary>
        /// Gets the column expression.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public static string GetColumnExpression(Column column)
        {
            // Empty string means no usable first transformation; later transformations are never
            // looked at.
            if ((column == null) ||
                 column.Transformations == null ||
                 column.Transformations.Count == 0 ||
                 column.Transformations[0] == null)
            {
                return string.Empty;
            }

            return column.Transformations[0].Expression;
        }
        /// <summary>
        /// Gets the default wrapped SQL.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public static string GetDefaultWrappedSql(Column column)
        {
            // Placeholder {1} is never used. The table name is used both for the bracketed source
            // and for the alias. Expects column.Transformations[0] to exist, unlike
            // GetColumnExpression.
            return string.Format("SELECT ({0}) AS \"{2}\" FROM [{3}] \"{4}\"",
                column.Transformations[0].Expression,
                GetColumnExpression(column),
                column.Name,
                column.Table.Name, column.Table.Name);
        }
        /// <summary>
        /// Checks if a column is transformation.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public static bool IsColumnTransformation(Column column)
        {
            return column != null && column.IsCustom;
        }
        /// <summary>
        /// Checks if a table is transformation.
        /// </summary>
        /// <param name="transformationType">Type of the transformation.</param>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        public static bool IsTableTransformation(Type transformationType, Table table)
        {
            // True when table.Transformation is an instance of the type passed in.
            return table != null && 
                table.IsDerived &&
                table.Transformation != null &&
                transformationType.IsInstanceOfType(table.Transformation);
        }
        /// <summary>
        /// Determines whether [is table SQL transformation].
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns>
        /// 	<c>true</c> if [is table SQL transformation] [the specified table]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTableSqlTransformation(Table table)
        {
            return IsTableTransformation(typeof(TableSqlTransformation), table);
        }
        /// <summary>
        /// Gets the table expression.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        public static string GetTableExpression(Table table)
        {
            if (table == null || 
                !table.IsDerived ||
                table.Transformation == null ||
                !(table.Transformation is TableSqlTransformation))
            {
                return string.Empty;
            }
            // The type check above makes this cast non-null.
            return ((table.Transformation as TableSqlTransformation)).SqlQuery;
        }
        /// <summary>
        /// Generates relations for Physical Tables
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        private static IEnumerable<Column> GeneratePhysicalTableRelations(Table table, DataContext dataContext)
        {
            // Deferred: nothing runs until the result is enumerated, and each column goes to
            // GenerateRelations(Column, DataContext), which throws.
            return from c in table.Columns
                   from relations in GenerateRelations(c, dataContext)
                   select relations;
        }
        /// <summary>
        /// Generates relations for Derived Tables
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="dataContext">The data context.</param>
        /// <returns></returns>
        private static IEnumerable<Column> GenerateDerivedTableRelations(Table table, DataContext dataContext)
        {
            throw new NotImplementedException("Generate Derived Table Relations is not supported yet...");
        }
        #endregion
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        public IEnumerable<Column> GenerateRelations(Table table)
        {
            return GenerateRelations(table, _dataContext);
        }
        /// <summary>
        /// Generates the context.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="cloud">The cloud.</param>
        /// <returns></returns>
        public static IEnumerable<Column> GenerateContext(Table table, Cloud cloud)
        {
            return GenerateRelations(table, cloud);
        }
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="dataContext">The data context.</param>
        /// <returns></returns>
        public static IEnumerable<Column> GenerateRelations(Table table, DataContext dataContext)
        {
            // A table that is derived but has no transformation, or not derived but has one, gives
            // null, not an empty sequence.
            IEnumerable<Column> relations = null;
            //resolve if is derived
            if (table.IsDerived && table.Transformation != null)
            {
                relations = GenerateDerivedTableRelations(table, dataContext);
            }
            else if (!table.IsDerived && table.Transformation == null)
            {
                relations = GeneratePhysicalTableRelations(table, dataContext);
            }
            return relations;
        }
        #region Generate for columns

        /// <summary>
        /// Generates custom column relations.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="dataContext">The data context.</param>
        /// <returns>Collection of Column that holds the relations.</returns>
        private static IEnumerable<Column> GenerateCustomColumnRelations(Column column, DataContext dataContext)
        {
            ColumnTransformation transformation = column.Transformations[0];
            string expression = transformation.Expression;
            throw new NotImplementedException("Generate custom column relations is not supported yet...");
        }
        /// <summary>
        /// Generates relations from physical column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="dataContext">The data context.</param>
        /// <returns>Collection of Column that holds the relations.</returns>
        private static IEnumerable<Column> GeneratePhysicalColumnRelations(Column column, DataContext dataContext)
        {
            // A physical column relates only to itself.
            return new List<Column>(){column};
        }

        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public IEnumerable<Column> GenerateRelations(Column column)
        {
            return GenerateRelations(column, _dataContext);
        }
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="cloud">The cloud.</param>
        /// <returns></returns>
        public static IEnumerable<Column> GenerateRelations(Column column, Cloud cloud)
        {
            return GenerateRelations(column, (DataContext)cloud);
        }
        /// <summary>
        /// Generates relations from specified <paramref name="column"/> and <paramref name="dataContext"/>.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="dataContext">The data context.</param>
        /// <returns>Collection of Column that holds the relations.</returns>
        public static IEnumerable<Column> GenerateRelations(Column column, DataContext dataContext)
        {
            throw new NotImplementedException("Relations generation is not supported yet...");
        }
        #endregion

        #region Generate for SQL
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <returns></returns>
        public IEnumerable<Column> GenerateRelations(string sql)
        {
            return GenerateRelations(sql, _dataContext);
        }
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="cloud">The cloud.</param>
        /// <returns></returns>
        public static IEnumerable<Column> GenerateRelations(string sql, Cloud cloud)
        {
            return GenerateRelations(sql, (DataContext)cloud);
        }
        /// <summary>
        /// Generates the relations.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="dataContext">The data context.</param>
        /// <exception cref="NotImplementedException">generation from SQL is not supported</exception>
        /// <returns></returns>
        public static IEnumerable<Column> GenerateRelations(string sql, DataContext dataContext)
        {
            throw new NotImplementedException("GenerateRelations");
        }
        #endregion
	}
}

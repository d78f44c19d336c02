/*
 * Turns an ISqlTable into SQL Server script by overriding steps of the shared SqlScripter
 * translation. The static entry point creates a new generator and calls GenerateScript. The
 * generator takes its elements by name from the single SqlServerElementFactory instance and fills
 * in their parameters and tags. The overrides wrap string constants in a CastToSqlVariant element
 * and division denominators in NullIffZero. Averages are taken over a decimal cast with default
 * precision 20 and scale 6. Row limits and paging become TOP and OFFSET, and a table with no
 * columns and no source table becomes a bare table reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase.Translation
{
    /// <summary>
    /// Translates a <see cref="ISqlTable"/> to its SQL scriptable form.
    /// </summary>
    public class SqlServerScriptGenerator : SqlScripter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerScriptGenerator"/> class.
        /// </summary>
        public SqlServerScriptGenerator()
        {
            this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            this.sqlType = SqlType.SqlServer;
            // Default decimal cast used by ColumnAggregationTranslator for averages: precision 20,
            // scale 6.
            defualtBaseColumnCastInfo = new BaseColumnCastInfo( BaseColumnCast.Decimal, 20, 6 );
        }

        /// <summary>
        /// Transalates a From Element (a constant).
        /// </summary>
        /// <param name="constantValue">The constant value</param>
        /// <returns>A static string element</returns>
        protected override IElement ColumnConstantTranslator( object constantValue )
        {
            // A null constant skips the wrapping and goes straight to the base translation. So
            // does any constant whose base translation is not a static string.
            if ( constantValue != null )
            {
                IElement elem = base.ColumnConstantTranslator( constantValue );
                if ( elem is IStaticStringElement )
                {
                    IStaticStringElement staticStringElement = (IStaticStringElement)elem;

                    // Parameter 0 of the CastToSqlVariant element receives the string literal, so
                    // text constants are written inside that cast.
                    IElement cast = this.elementFactory.CreateElement( "CastToSqlVariant" );
                    cast.Parameters[0].Value = (IElement)staticStringElement;

                    return cast;
                }
            }
            return base.ColumnConstantTranslator( constantValue );
        }

        /// <summary>
        /// Translate an BinaryNumeric element into SQL script.
        /// </summary>
        /// <param name="binaryNumeric">Binary numeric to be translated</param>
        /// <param name="info">Translation information</param>
        /// <returns>The SQL script</returns>
        protected override IElement BinaryNumericTranslator( IBinaryNumeric binaryNumeric,
            TranslationInfo info )
        {
            IElement answer = base.BinaryNumericTranslator( binaryNumeric, info );

            //Devide by zero are handled by Null
            if ( answer is IStaticStringElement )
            {
                // A static string result has no denominator parameter to rewrite, so it is
                // returned unchanged.
                return answer;
            }
            else if ( binaryNumeric.Operator == NumericOperator.Divide && answer != null )
            {
                // Parameter 1 of the base result holds the divisor. It is placed inside a
                // NullIffZero element and put back in the same slot, so for a / b the divisor
                // becomes NullIffZero(b).
                IElement denomitator = answer.Parameters[ 1 ].Value;

                IElement nullif = ElementFactory.CreateElement( "NullIffZero" );
                nullif.Parameters[ 0 ].Value = denomitator;
                answer.Parameters[ 1 ].Value = nullif;
            }

            return answer;
        }

        /// <summary>
        /// Creates the SQL script of a SQL table.
        /// </summary>
        /// <param name="sqlTable">Sql Table to translate</param>
        /// <param name="nestedLevel">Nested levels found in the table's where
        /// clause</param>
        /// <returns>The SQL script</returns>
        protected override IElement CreateSqlTableScriptElements( ISqlTable sqlTable, int nestedLevel )
        {
            // A table with neither a source table nor columns is only a reference to an existing
            // table, so it becomes a Table element instead of a SELECT.
            if ( sqlTable.FromTable == null && sqlTable.Columns.Count == 0 )
            {
                IElement summary = ElementFactory.CreateElement( "Table" );
                if ( sqlTable.SchemaName != null && sqlTable.SchemaName != "" )
                {
                    IStaticStringElement temp
                        = (IStaticStringElement)ElementFactory.CreateElement( "StaticStringElement" );
                    // Schema names are written unquoted; with the default quoting, dbo would
                    // render as N'dbo'.
                    temp.UseQuat = false;
                    temp.Value = sqlTable.SchemaName;
                    summary.Parameters[ 0 ].Value = temp;

                    summary.Tags[ 0 ].Value = this.GetElementName( sqlTable.Name );

                    // A second Table element holding only the name is rendered to text and stored
                    // in tag 1. The element then carries the schema in parameter 0 and the bare
                    // name as well, and InnerSqlTableTranslator below clears that parameter 0.
                    IElement summary_new2 = ElementFactory.CreateElement( "Table" );
                    summary_new2.Tags[ 0 ].Value = this.GetElementName( sqlTable.Name );
                    summary.Tags[ 1 ].Value = summary_new2.StringValue();
                }
                else
                {
                    summary.Tags[ 0 ].Value = this.GetElementName( sqlTable.Name );
                }
                return summary;
            }

            ISelect select = (ISelect)ElementFactory.CreateElement( "Select" );

            // A RestrictRows value of 0 or less means no row limit.
            if ( sqlTable.RestrictRows > 0 )
            {
                select.UseTop = true;
                select.Top = sqlTable.RestrictRows;
            }

            select.Distinct = sqlTable.IsDistinct;
            // Select columns are translated with their aliases, and GROUP BY columns without them.
            select.Columns = ColumnCollectionTranslator( sqlTable.Columns, true, new TranslationInfo( sqlTable ) );
            select.GroupBy = ColumnCollectionTranslator( sqlTable.GroupBy, false, new TranslationInfo( sqlTable ) );

            this.OrderByUpdate( sqlTable.OrderBy, select );

            // The WHERE clause gets a TranslationInfo not tied to this table, unlike the columns
            // and GROUP BY.
            select.WhereClause =
                ExpressionTranslator( sqlTable.WhereClause, new TranslationInfo() );

            // With NoFromClause set, the select has no FROM part; otherwise the source comes from
            // SelectFromTableTranslator at the current nesting level.
            if ( !sqlTable.NoFromClause )
            {
                select.SructedTableName = SelectFromTableTranslator( sqlTable, nestedLevel );
            }

            // Paging overrides RestrictRows. With RestrictRows 100 and paging of 20 rows from
            // offset 40, Top becomes 20 and Offset 40. A RowCount of 0 or a RowOffset of -1 leaves
            // paging off.
            if ( sqlTable.PagingInfo != null
                  && sqlTable.PagingInfo.RowCount > 0
                  && sqlTable.PagingInfo.RowOffset > -1 )
            {
                select.UseTop = true;
                select.Top = sqlTable.PagingInfo.RowCount;
                select.UseOffset = true;
                select.Offset = sqlTable.PagingInfo.RowOffset;
            }

            IElement selectElement = this.UnionWithTranslator( sqlTable, select );

            return selectElement;
        }


        /// <summary>
        /// Casts the specified result column using a specific baseColumnCastInfo.
        /// </summary>
        /// <param name="resultColumn">The result column.</param>
        /// <param name="baseColumnCastInfo">Information about the basic cast.</param>
        /// <returns>The casted column</returns>
        protected override IElement ElementForcedCast( IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo )
        {
            // Only decimal casts get a precision and scale; other casts use the base element as it
            // is.
            if ( baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal )
            {
                IElement castElement = base.ElementForcedCast( resultColumn, baseColumnCastInfo );

                IStaticNumericElement first = (IStaticNumericElement)this.ElementFactory.CreateElement( "StaticNumericElement" );
                first.Value = baseColumnCastInfo.Precision;

                IStaticNumericElement second = (IStaticNumericElement)this.ElementFactory.CreateElement( "StaticNumericElement" );
                second.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection errorMsgCollection = new SqlElementsCollection();
                errorMsgCollection.Delimiter = ", ";
                errorMsgCollection.Add( first );
                errorMsgCollection.Add( second );

                // Parameter 1 of the base cast is replaced by the precision and scale literals
                // joined by ", ". For example, precision 20 and scale 6 give the literals 20 and 6
                // separated by a comma and a space.
                castElement.Parameters[ 1 ].Value = (IElement)errorMsgCollection;

                return castElement;
            }
            else
            {
                return base.ElementForcedCast( resultColumn, baseColumnCastInfo );
            }
        }


        /// <summary>
        /// Translates a column 
        /// </summary>
        /// <param name="sqlColumn">The sqlColumn to translate</param>
        /// <param name="useAlias">If true, the column will have AS [col alias] appended</param>
        /// <param name="info">The translation info</param>
        /// <returns>The SQL script</returns>
        protected override IElement ColumnTranslator( ISqlColumn sqlColumn, bool useAlias, TranslationInfo info )
        {
            IElement column = null;

            // When the translation supplies values for data columns, a column whose name matches
            // one exactly (case-sensitive) is replaced by that value. The constant is returned at
            // once, with no cast, aggregation or alias.
            if ( info.DataColumnsToValues != null )
            {
                foreach ( KeyValuePair<IDataColumn, object> pair in info.DataColumnsToValues )
                {
                    IDataColumn dataColumn = pair.Key;
                    object val = pair.Value;

                    if ( sqlColumn.Name.Equals( dataColumn.Name ) )
                    {
                        return this.ColumnConstantTranslator( val );
                    }
                }
            }

            if ( sqlColumn.NumericExpression != null )
            {
                // Numeric expressions are wrapped from the inside out: member function modifiers,
                // then time functions, then aggregation, so the aggregation is outermost.
                IElement expression = ExpressionTranslator( sqlColumn.NumericExpression, info );
                IElement memberFunction = ColumnMemberFunctionModifiersTranslator( sqlColumn, expression );
                IElement timeFunction = ColumnTimeFunctionsTranslator( sqlColumn, memberFunction );

                column = this.ColumnAggregationTranslator( sqlColumn, timeFunction );
            }
            else if ( sqlColumn.IsConstant )
            {
                IElement constant = this.ColumnConstantTranslator( sqlColumn.ConstantValue );

                // Constants are cast to the info's base cast before aggregation. A decimal cast
                // gets its precision and scale from ElementForcedCast above.
                constant = ElementForcedCast( constant, info.BaseElementCastInfo );
                column = this.ColumnAggregationTranslator( sqlColumn, constant );
            }
            else
            {
                column = this.ColumnBasicTranslator( sqlColumn, info );
            }

            // The alias becomes a CalculatedColumn wrapping the translated column. With useAlias
            // false, as for GROUP BY, the bare column is returned.
            if ( sqlColumn.Alias != null && sqlColumn.Alias != null && useAlias )
            {
                ICalculatedColumn calculatedColumn = (ICalculatedColumn)this.ElementFactory.CreateElement( "CalculatedColumn" );
                calculatedColumn.Value = column;
                calculatedColumn.Name = this.GetElementName( sqlColumn.Alias );
                return calculatedColumn;
            }

            return column;
        }

        /// <summary>
        /// Translates an inner sql table.
        /// </summary>
        /// <param name="sqlTable">The SQL table.</param>
        /// <param name="asNumericExpression">If true tell the translator to translate as a numeric expression.</param>
        /// <param name="nestedLevel">The nested level this sql table is in</param>
        /// <returns>The scripted element</returns>
        protected override IElement InnerSqlTableTranslator( ISqlTable sqlTable, bool asNumericExpression, int nestedLevel )
        {
            IElement answer = base.InnerSqlTableTranslator( sqlTable, asNumericExpression, nestedLevel );
            // When the inner table is a bare schema-qualified table reference and translation is
            // inside a numeric expression, parameter 0 is cleared. That is the slot that holds the
            // schema in a Table element, so the schema is dropped from the reference.
            if ( sqlTable != null && sqlTable.FromTable == null && sqlTable.Columns.Count == 0 && sqlTable.SchemaName != null && sqlTable.SchemaName != "" && this.inNumericExpression )
            {
                answer.Parameters[ 0 ].Value = null;
            }
            return answer;
        }

        /// <summary>
        /// Translates the aggregation of a column; averages are taken over a decimal cast.
        /// </summary>
        /// <param name="sqlColumn">Column containing the aggregation type</param>
        /// <param name="column">The column to aggregate</param>
        /// <returns>The SQL script</returns>
        protected override IElement ColumnAggregationTranslator( ISqlColumn sqlColumn, IElement column )
        {
            // Averages are computed over the column cast to decimal with the default precision and
            // scale (20, 6), so an integer column does not produce an integer average.
            if ( sqlColumn.Aggregation == ColumnAggregation.Avg )
            {
                IElement cast = this.ElementFactory.CreateElement( "CastToDecimal" );
                cast.Parameters[ 0 ].Value = column;

                IStaticNumericElement first = (IStaticNumericElement)this.ElementFactory.CreateElement( "StaticNumericElement" );
                first.Value = defualtBaseColumnCastInfo.Precision;

                IStaticNumericElement second = (IStaticNumericElement)this.ElementFactory.CreateElement( "StaticNumericElement" );
                second.Value = defualtBaseColumnCastInfo.Scale;

                SqlElementsCollection errorMsgCollection = new SqlElementsCollection();
                errorMsgCollection.Delimiter = ", ";
                errorMsgCollection.Add( first );
                errorMsgCollection.Add( second );

                cast.Parameters[ 1 ].Value = (IElement)errorMsgCollection;

                IElement elem = this.ElementFactory.CreateElement( "Average" );
                elem.Parameters[ 0 ].Value = cast;
                return elem;
            }
            else
            {
                // Every other aggregation is left to the base translation.
                return base.ColumnAggregationTranslator( sqlColumn, column );
            }
        }


        /// <summary>
        /// Translate the SqlTable object into SQL script
        /// </summary>
        /// <param name="sqlTable">The SqlTable object to translate</param>
        /// <returns>The SQL script</returns>
        public static string TranslateSqlTable( ISqlTable sqlTable )
        {
            // A new generator is made on each call, so per-translation state such as
            // inNumericExpression is not shared; the element factory behind it is shared.
            SqlServerScriptGenerator scripter = new SqlServerScriptGenerator();

            return scripter.GenerateScript( sqlTable );
        }
    }
}

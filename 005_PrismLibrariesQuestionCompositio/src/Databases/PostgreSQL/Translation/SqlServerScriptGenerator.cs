using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// Represents a translator of IsqlTables and their components.
    /// </summary>
    public class SqlServerScriptGenerator:SqlScripter
    {
        string _providerName;


        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerScriptGenerator"/> class.
        /// </summary>
        public SqlServerScriptGenerator()
        {
            // Both constructors set the same three fields, so a change to one must be repeated in
            // the other.
            elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
            // Averages and forced decimal casts take precision 20 and scale 6 from here, giving
            // DECIMAL(20, 6), which keeps six digits after the point.
            defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerScriptGenerator"/> class.
        /// </summary>
        public SqlServerScriptGenerator(string providerName)
        {
            elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
            defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
            _providerName = providerName;
        }



        /// <summary>
        /// Translates a constant value as a SQL column.
        /// </summary>
        /// <param name="constantValue">The constant value.</param>
        /// <returns>A SQL script element.</returns>
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            // A null constant skips the wrapping and goes straight to the base translation.
            if (constantValue != null)
            {
                IElement returning = base.ColumnConstantTranslator(constantValue);
                // Only string literals are wrapped, so text constants reach SQL Server as
                // sql_variant while numeric and other constants stay as the base produced them.
                if (returning is IStaticStringElement)
                {
                    IStaticStringElement staticStringValue = (IStaticStringElement)returning;
                    IElement result = ElementFactory.CreateElement("CastToSqlVariant");
                    result.Parameters[0].Value = (IElement)staticStringValue;
                    return result;
                }
            }
            return base.ColumnConstantTranslator(constantValue);
        }


        /// <summary>
        /// Translates a binary numeric operation into a scripting instruction.
        /// </summary>
        /// <param name="binaryNumeric">The binary numeric operation to translate.</param>
        /// <param name="info">A structure contains information about the translation procudures.</param>
        /// <returns>A SQL script element.</returns>
        /// <remarks>
        /// This is SQL server implementation, includes NULLIF, therefore divishion output can be NULL.
        /// </remarks>
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement result = base.BinaryNumericTranslator(binaryNumeric, info);
            // The static-string case is skipped because a literal has no operand parameters to
            // rewrite.
            if (!(result is IStaticStringElement)&&
                binaryNumeric.Operator == NumericOperator.Divide
                && result!=null)
            {
                // Parameter 1 is taken as the divisor; wrapping it makes a zero divisor yield NULL
                // instead of a divide-by-zero error, so the quotient can be NULL.
                IElement divisor = result.Parameters[1].Value;
                IElement nullIffZero = ElementFactory.CreateElement("NullIffZero");
                nullIffZero.Parameters[0].Value = divisor;
                result.Parameters[1].Value = nullIffZero;
            }

            return result;
        }

        /// <summary>
        /// Translates a SQL table into a scripting instruction.
        /// </summary>
        /// <param name="sqlTable">The SQL table to translate.</param>
        /// <param name="nestedLevel">The nested level of inner tables being translated.</param>
        /// <returns>A SQL script element.</returns>
        /// <remarks>
        /// This method does not return a decorated script element because restrict
        /// row count is performed over the top statement.
        /// </remarks>
        protected override IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
        {
            // A table with no source table and no columns is a plain table reference, not a
            // sub-select, so it is emitted as a bare table element.
            if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
            {
                string elementTypeName = "Table";
                IElement elementTable = ElementFactory.CreateElement(elementTypeName);
                // With a schema name, the schema goes into parameter 0 unquoted, so it is emitted
                // verbatim as an identifier part rather than as a N'...' literal.
                if (sqlTable.SchemaName != null && sqlTable.SchemaName != "")
                {
                    IStaticStringElement s = (IStaticStringElement)ElementFactory.CreateElement("StaticStringElement");
                    s.UseQuat = false;
                    s.Value = sqlTable.SchemaName;

                    elementTable.Parameters[0].Value = (IElement)s;
                    elementTable.Tags[0].Value = GetElementName(sqlTable.Name);

                    // use an optional tag 1 for the view where switch from table schema name to view Id
                    IElement optionalElementTable = ElementFactory.CreateElement(elementTypeName);
                    optionalElementTable.Tags[0].Value = GetElementName(sqlTable.Name);
                    elementTable.Tags[1].Value = optionalElementTable.StringValue();
                }
                else
                {
                    elementTable.Tags[0].Value = GetElementName(sqlTable.Name);
                }
                return elementTable;
            }

            ISelect elementSelect = (ISelect)ElementFactory.CreateElement("Select");

            // Zero or a negative RestrictRows leaves TOP off, so no row limit is applied.
            if (sqlTable.RestrictRows > 0)
            {
                elementSelect.UseTop = true;
                elementSelect.Top = sqlTable.RestrictRows;
            }
            elementSelect.Distinct = sqlTable.IsDistinct;
            // The FROM clause is left off here and added below only when the table asks for one.
            elementSelect.NoFromClause = true;
            #region SELECT columns
            elementSelect.Columns = ColumnCollectionTranslator(
                sqlTable.Columns,
                true,
                new TranslationInfo(sqlTable));
            #endregion
            elementSelect.GroupBy = ColumnCollectionTranslator(
                sqlTable.GroupBy,
                false,
                new TranslationInfo(sqlTable));
            #region ORDER BY
            OrderByUpdate(sqlTable.OrderBy, elementSelect); 
            #endregion

            elementSelect.WhereClause = ExpressionTranslator(
                sqlTable.WhereClause,
                new TranslationInfo());

            if (!sqlTable.NoFromClause)
            {
                elementSelect.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);
            }

            // Paging runs after the row restriction and replaces its TOP value with the page size.
            // RowOffset 0 is accepted; RowCount 0 or a negative offset turns paging off.
            if (sqlTable.PagingInfo != null && sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
            {
                elementSelect.UseTop = true;
                elementSelect.Top = sqlTable.PagingInfo.RowCount;
                elementSelect.UseOffset = true;
                elementSelect.Offset = sqlTable.PagingInfo.RowOffset;
            }

            // Any UNION parts are attached last, after the select is fully built.
            IElement result = UnionWithTranslator(sqlTable, elementSelect);
            return result;
        }

        /// <summary>
        /// Casts a result column according to a base column cast information structure.
        /// </summary>
        /// <param name="resultColumn">The result column.</param>
        /// <param name="baseColumnCastInfo">The base column cast information structure.</param>
        /// <returns>A SQL script element of the result column.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="resultColumn"/> is null.</exception>.
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            // Only decimal casts get explicit precision and scale; every other cast goes to the
            // base unchanged.
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement result = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                IStaticNumericElement param1 = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                param1.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement param2 = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                param2.Value = baseColumnCastInfo.Scale;
                SqlElementsCollection castParams = new SqlElementsCollection();
                castParams.Delimiter = ", ";
                castParams.Add(param1);
                castParams.Add(param2);
                // Parameter 1 of the cast becomes the list "precision, scale", for example "20,
                // 6".
                result.Parameters[1].Value = (IElement)castParams;
                return result;
            }
            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }

        #region COLUMN TRANSLATORS
        /// <summary>
        /// Translates an SQL column into a SQL script element.
        /// </summary>
        /// <param name="sqlColumn">The SQL column.</param>
        /// <param name="useAlias">Specifies whether to use the column alias property of the SQL column.
        /// Set to true to use the column alias for the returning element.</param>
        /// <param name="info">Extra information about the tranlation process.</param>
        /// <returns>The returning SQL script element.</returns>
        protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            IElement columnElement = null;

            // A column whose name matches a supplied data column is replaced by that value as a
            // constant, and alias, aggregation and cast handling are skipped. The first match
            // wins.
            if (info.DataColumnsToValues != null)
            {
                foreach (KeyValuePair<IDataColumn, object> pairColumnToValue in info.DataColumnsToValues)
                {
                    IDataColumn dataColumn = pairColumnToValue.Key;
                    object dataValue = pairColumnToValue.Value;

                    if (sqlColumn.Name.Equals(dataColumn.Name))
                    {
                        return ColumnConstantTranslator(dataValue);
                    }
                }
            }

            if (sqlColumn.NumericExpression != null)
            {
                IElement numericExpression = ExpressionTranslator(sqlColumn.NumericExpression, info);
                IElement columnWithModifiers = ColumnMemberFunctionModifiersTranslator(sqlColumn, numericExpression);
                IElement TimeFunctionColumn = ColumnTimeFunctionsTranslator(sqlColumn, columnWithModifiers);
                // Order matters: member-function modifiers first, then time functions, then
                // aggregation wraps the whole result.
                columnElement = ColumnAggregationTranslator(sqlColumn, TimeFunctionColumn);
            }
            else if (sqlColumn.IsConstant)
            {
                IElement constantElement = ColumnConstantTranslator(sqlColumn.ConstantValue);
                // Constants are cast with the info's cast settings before being aggregated.
                constantElement = ElementForcedCast(constantElement, info.BaseElementCastInfo);
                columnElement = ColumnAggregationTranslator(sqlColumn, constantElement);
            }
            else
            {
                columnElement = ColumnBasicTranslator(sqlColumn, info);
            }

            // Without an alias, or when aliases are not wanted, the bare column element is
            // returned.
            if (sqlColumn.Alias == null || ((sqlColumn.Alias != null) && !useAlias))
            {
                return columnElement;
            }

            ICalculatedColumn result = (ICalculatedColumn)ElementFactory.CreateElement("CalculatedColumn");
            result.Value = columnElement;
            ((IElement)result).Name = GetElementName(sqlColumn.Alias);
            return (IElement)result.DeclarationColumn();

        }
        #endregion

        /// <summary>
        /// Translates a SQL table into a SQL script element.
        /// </summary>
        /// <param name="sqlTable">The SQL table to translate.</param>
        /// <param name="asNumericExpression">Specify if the script element should be as numeric expression.</param>
        /// <param name="nestedLevel">The nested level of inner tables being translated.</param>
        /// <returns>A SQL script element of the result table.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sqlTable"/> is null.</exception>
        protected override IElement InnerSqlTableTranslator(ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
        {
            IElement result = base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);
            //because in SQL server, we use schema name as a column, we override element that was created and remove the parameters
            if (sqlTable != null && sqlTable.FromTable == null && sqlTable.Columns.Count == 0 && 
                sqlTable.SchemaName!=null && sqlTable.SchemaName!="" && inNumericExpression)
            {
                result.Parameters[0].Value = null;
            }
            return result;
        }

        /// <summary>
        /// Translates a column with its specified aggregation into a scripting element.
        /// </summary>
        /// <param name="sqlColumn">The column to translate.</param>
        /// <param name="column">The column scripting object.</param>
        /// <returns>An aggregated column as scripting element.</returns>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            // AVG takes its argument cast to the default decimal, for example AVG(CAST(x AS
            // DECIMAL(20, 6))), so an average over integer data is not truncated to an integer.
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {               
                IElement castElement = ElementFactory.CreateElement("CastToDecimal");
                castElement.Parameters[0].Value = column;
                IStaticNumericElement param1 = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                param1.Value = defualtBaseColumnCastInfo.Precision;
                IStaticNumericElement param2 = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                param2.Value = defualtBaseColumnCastInfo.Scale;
                SqlElementsCollection castParams = new SqlElementsCollection();
                castParams.Delimiter = ", ";
                castParams.Add(param1);
                castParams.Add(param2);
                castElement.Parameters[1].Value = (IElement)castParams;

                IElement result = ElementFactory.CreateElement("Average");
                result.Parameters[0].Value = castElement;
                return result;
            }
            return base.ColumnAggregationTranslator(sqlColumn, column);
        }

        /// <summary>
        /// Get the sql script from table
        /// </summary>
        /// <param name="sqlTable">The SQL table to translate.</param>
        /// <returns>The SQL script of the table.</returns>
        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A new generator with the default settings is created on every call.
            SqlServerScriptGenerator scriptGenerator = new SqlServerScriptGenerator();
            string result = scriptGenerator.GenerateScript(sqlTable);
            return result;
        }
    }

}

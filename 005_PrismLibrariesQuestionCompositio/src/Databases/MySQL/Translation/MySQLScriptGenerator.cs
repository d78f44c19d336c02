/*
 * Turns the library's abstract query and table descriptions into MySQL script text by overriding
 * translation hooks of SqlScripter, with every element taken from the shared MySQLElementFactory.
 * Numeric results other than date-time functions, and averages, are wrapped in a CastToDecimal
 * element with a default precision of 20 and a scale of 6. Divisors are wrapped in NullIffZero,
 * and time-based columns in NullIffZero plus, for timestamps, CastToDate. Identifiers are quoted
 * with backticks, and table columns map SqlDbType values to column type text, with one primary key
 * allowed per table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using INumericExpression = Prism.Libraries.QuestionComposition.Databases.Translation.INumericExpression;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
	public class MySQLScriptGenerator : SqlScripter
	{
        private Dictionary<string, string> namesDictionary;
        /// <summary>
        /// Static, so every generator shares it, and each new generator resets it to zero.
        /// </summary>
        private static int nameCounter;

		public MySQLScriptGenerator()
		{
			this.elementFactory = MySQLElementFactory.getSqlServerElementFactory();
			this.sqlType = SqlType.SqlServer;
            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
            this.namesDictionary = new Dictionary<string, string>();
            MySQLScriptGenerator.nameCounter = 0;
        }

        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            return base.ColumnConstantTranslator(constantValue);
        }

        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement retElement = base.BinaryNumericTranslator(binaryNumeric, info);
            
            // Applies only to a division that yields a structured element; a static-string or null
            // result is returned unchanged. Parameter 1 is the divisor, so a / b becomes a /
            // NullIffZero(b), in whatever form the NullIffZero resource renders.
            if (!(retElement is IStaticStringElement) && binaryNumeric.Operator == NumericOperator.Divide && retElement != null)
            {
                IElement expresion = retElement.Parameters[1].Value;
                IElement rightSide = this.ElementFactory.CreateElement("NullIffZero");
                rightSide.Parameters[0].Value = expresion;
                retElement.Parameters[1].Value = rightSide;
            }
            return retElement;
        }

        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            // For decimal casts, the base cast's second parameter is replaced by a list of
            // precision and scale joined with ', ', e.g. precision 20 and scale 6 give '20, 6'.
            // Other cast kinds use the base result as is.
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement castedExp = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                IStaticNumericElement precisionElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionElement.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement scaleElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleElement.Value = baseColumnCastInfo.Scale;
                SqlElementsCollection expElement = new SqlElementsCollection();
                expElement.Delimiter = ", ";
                expElement.Add(precisionElement);
                expElement.Add(scaleElement);
                castedExp.Parameters[1].Value = expElement;
                return castedExp;
            }
            else
            {
                return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
            }
        }

        protected override IElement NumericExpressionTranslator(INumericExpression numericExpression, TranslationInfo info)
        {
            IElement retElement = base.NumericExpressionTranslator(numericExpression, info);

            // Date-time functions, whether direct or wrapped in a column, keep their own type, so
            // dates are never forced to decimal.
            if (numericExpression is DateTimeFunction)
                return retElement;
            else if (numericExpression is ISqlColumn && ((ISqlColumn)numericExpression).NumericExpression is DateTimeFunction)
                return retElement;

            // Every other numeric result becomes CastToDecimal(expression, precision, scale) from
            // the default cast info, e.g. (expr, 20, 6).
            IElement castExp = this.ElementFactory.CreateElement("CastToDecimal");
            castExp.Parameters[0].Value = retElement;
            IStaticNumericElement precisionElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
            precisionElement.Value = this.defualtBaseColumnCastInfo.Precision;
            IStaticNumericElement scaleElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
            scaleElement.Value = this.defualtBaseColumnCastInfo.Scale;
            SqlElementsCollection collection = new SqlElementsCollection();
            collection.Delimiter = ", ";
            collection.Add(precisionElement);
            collection.Add(scaleElement);
            castExp.Parameters[1].Value = collection;
            return castExp;
        }

        protected override IElement ColumnBasicTranslator(ISqlColumn sqlColumn, TranslationInfo info)
        {
            IElement retElement = base.ColumnBasicTranslator(sqlColumn, info);

            //Date should be casted only in the output element
            if (sqlColumn.Type == ColumnType.Years ||
                sqlColumn.Type == ColumnType.Quarters ||
                sqlColumn.Type == ColumnType.Months ||
                sqlColumn.Type == ColumnType.Days ||
                sqlColumn.Type == ColumnType.TimeStemp ||
                (sqlColumn.Level != null && ((ILevelExpression)sqlColumn.Level).ParentDimension.DimensionType == DimensionTypes.TimeStamp))
            {
                // A column counts as time-based when its type is a date-part or timestamp kind, or
                // when its level's parent dimension is a timestamp dimension; Level must be an
                // ILevelExpression, or the cast throws.
                IElement nullIffZero = this.ElementFactory.CreateElement("NullIffZero");
                nullIffZero.Parameters[0].Value = retElement;
                IElement dateElement = this.ElementFactory.CreateElement("CastToDate");
                dateElement.Parameters[0].Value = nullIffZero;
                
                // Only timestamp columns get the date cast; date parts such as Years or Months are
                // returned as the NullIffZero wrapper alone, and dateElement is discarded for
                // them.
                if (sqlColumn.Type == ColumnType.TimeStemp || (sqlColumn.Level != null && ((ILevelExpression)sqlColumn.Level).ParentDimension.DimensionType == DimensionTypes.TimeStamp))
                {
                    return dateElement;
                }
                else 
                {
                    return nullIffZero;
                }
            }

            return retElement;
        }

        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            IElement retElement = base.ColumnAggregationTranslator(sqlColumn, column);
            // Averages are cast to decimal with the default precision and scale, e.g.
            // CastToDecimal(average, 20, 6); other aggregations return the base translation.
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                IElement castExp = this.ElementFactory.CreateElement("CastToDecimal");
                castExp.Parameters[0].Value = retElement;
                IStaticNumericElement precisionElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionElement.Value = this.defualtBaseColumnCastInfo.Precision;
                IStaticNumericElement scaleElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleElement.Value = this.defualtBaseColumnCastInfo.Scale;
                SqlElementsCollection collection = new SqlElementsCollection();
                collection.Delimiter = ", ";
                collection.Add(precisionElement);
                collection.Add(scaleElement);
                castExp.Parameters[1].Value = collection;
                return castExp;
            }
            return base.ColumnAggregationTranslator(sqlColumn, column);
        }

        /// <summary>
        /// Names are wrapped in backticks; a backtick inside the name is doubled.
        /// </summary>
        protected override string GetElementName(string name)
        {
            // E.g. my`col becomes `my``col`.
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>
        /// isKey is shared by reference across all columns of one table and must start false; it is
        /// how the method detects a second primary key.
        /// </summary>
        protected override IElement TableColumnTranslator(ref bool isKey, IDataColumn column)
        {
            IElement tableColumn = this.ElementFactory.CreateElement("TableColumn");
            tableColumn.Tags[0].Value = this.GetElementName(column.Name);
            // NVarChar is written as VARCHAR, and every other type uses its SqlDbType enum name,
            // e.g. Decimal or Int.
            if (column.DataType == SqlDbType.NVarChar)
                tableColumn.Tags[1].Value = "VARCHAR";
            else
                tableColumn.Tags[1].Value = column.DataType.ToString();

            // Numeric non-date columns put precision and scale into parameter 0, e.g. precision 18
            // and scale 2 set the tags to '18' and '2'; otherwise, text columns get their size as
            // an unquoted literal.
            if (column.NumericPrecision > 0 && !column.IsDateTime)
            {
                IElement numericPrecision = this.ElementFactory.CreateElement("NumericPrecision");
                numericPrecision.Tags[0].Value = column.NumericPrecision.ToString();
                numericPrecision.Tags[1].Value = column.NumericScale.ToString();
                tableColumn.Parameters[0].Value = numericPrecision;
            }
            else if (column.IsText)
            {
                IStaticStringElement textSize = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                textSize.UseQuat = false;
                textSize.Value = column.DataRealSize.ToString();
                tableColumn.Parameters[0].Value = textSize;
            }

            if (column.IsPrimaryKey)
            {
                // A second primary-key column throws ArgumentException before any of its tags is
                // set.
                if (isKey)
                    throw new ArgumentException("Cannot assign two columns as primary keys.");

                tableColumn.Tags[3].Value = "PRIMARY KEY";
                isKey = true;
            }

            return tableColumn;
        }
        /// <summary>
        /// Generates a script that adds a row to the table.
        /// </summary>
        /// <param name="tableName">The table name</param>
        /// <param name="values">The string containing all the values.</param>
        /// <returns>The insert query.</returns>
        protected override string GetInsertIntoClause(string tableName, string values)
        {
            IElement qTable = this.ElementFactory.CreateElement("Table");
            qTable.Tags[0].Value = this.GetElementName(tableName);
            // values is inserted verbatim, so the caller must supply already formatted literals;
            // e.g. table Sales with values "1, 'x'" yields INSERT INTO, then the rendered Table
            // element for `Sales`, then VALUES (1, 'x').
            return "INSERT INTO " + qTable.StringValue() + " VALUES (" + values + ")";
        }

        /// <summary>
        /// Quotes a name in square brackets and doubles each ']', e.g. a]b gives [a]]b]; names
        /// whose first four characters are '.sys' in any case are returned unchanged.
        /// </summary>
        private static string GetQualifiedTableName(string tableName)
        {
            if(tableName.Length >= 4 && tableName.Substring(0,4).ToLower() == ".sys")
            {
                return tableName;
            }

            StringBuilder sb = new StringBuilder();
            for(int i = 0; i < tableName.Length; i++)
            {
                if(tableName[i] == ']')
                {
                    sb.Append("]]");
                } 
                else 
                {
                    sb.Append(tableName[i]);
                }
            }

            return "[" + sb.ToString() + "]";
        }

        private SqlElementsCollection GetPartitionElements(ISqlColumnCollection partitionByColumns)
        {
            // Translates the partition columns through the base collection translator, passing
            // false and a fresh TranslationInfo, and joins the results with ', '.
            ElementCollection elements =  base.ColumnCollectionTranslator(partitionByColumns, false, new TranslationInfo());
            return new SqlElementsCollection(elements) { Delimiter = ", " };
        }

        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A new generator per call gives each script its own names dictionary but resets the
            // shared nameCounter.
            MySQLScriptGenerator translator = new MySQLScriptGenerator();
            return translator.GenerateScript(sqlTable);
        }
	}
}

/*
 * Turns the abstract SQL element tree into Oracle text by overriding SqlScripter hooks. Numeric
 * expressions and averages are wrapped in a decimal cast that uses the default precision and scale
 * set in the constructor. Divisors are routed through a NullIffZero element. Names go through
 * GetElementName, which quotes short names and maps names over 30 characters to generated
 * o-numbered names kept in a per-instance dictionary. Table column declarations map data types to
 * Oracle type names, dates are emitted as TO_DATE calls, and TranslateSqlTable builds a fresh
 * generator for each table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
    /// <summary>
    /// Implements basic cast and string manipulation functions, 
    /// which are needed for proper result generation in Oracle
    /// </summary>
    public class OracleScriptGenerator : SqlScripter
    {
        #region Private fileds

        /// <summary>
        /// Maps each name longer than 30 characters to its generated short name, so every later use
        /// of the same long name, whether in a column, an alias or an INSERT, gets the same
        /// replacement.
        /// </summary>
        private Dictionary<string, string> namesDictionary;

        #endregion

        #region Private static Fields

        /// <summary>
        /// Counter behind the generated names. It is static, so all instances share it, and each
        /// constructor call resets it to 0, so names restart at o1 for the newest generator.
        /// </summary>
        private static int nameCounter;

        #endregion

        #region Contructors

        public OracleScriptGenerator()
        {
            // Get a general element factory for SQL server
            this.elementFactory = OracleElementFactory.getSqlServerElementFactory();
            // Set the type of SQL to make translation
            this.sqlType = SqlType.SqlServer;

            // Default cast used by NumericExpressionTranslator and ColumnAggregationTranslator:
            // decimal with precision 20 and scale 6, rendered as the argument pair 20, 6.
            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);

            this.namesDictionary = new Dictionary<string, string>();
            nameCounter = 0;
        }

        #endregion

        #region Overriden Methods

        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            return base.ColumnConstantTranslator(constantValue);
        }

        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            // The base builds the binary element first. A static string result is left untouched,
            // and only division results are reshaped.
            IElement element = base.BinaryNumericTranslator(binaryNumeric, info);

            if (!(element is IStaticStringElement))
            {
                if (binaryNumeric.Operator == NumericOperator.Divide && element != null)
                {
                    // Parameter 1 of the division element holds the divisor. It is moved inside a
                    // NullIffZero element, which then takes its place, so for a / b the divisor
                    // slot holds NullIffZero(b) instead of b.
                    IElement rightSide = element.Parameters[1].Value;

                    IElement nullIffZero = ElementFactory.CreateElement("NullIffZero");
                    nullIffZero.Parameters[0].Value = rightSide;

                    element.Parameters[1].Value = nullIffZero;
                }
            }

            return element;
        }

        protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            // Only columns whose NumericExpression2 is a NumericFunction take this path; every
            // other column, including one with a non-function NumericExpression2, falls to the
            // base translation.
            if (sqlColumn.NumericExpression2 != null)
            {
                if (sqlColumn.NumericExpression2 is NumericFunction)
                {
                    IElement column = this.NumericFunctionTranslator((NumericFunction)sqlColumn.NumericExpression2, info);
                    // With no alias, or when aliases are not wanted (as in the partition list
                    // built by GetPartitionElements), the translated function is returned bare.
                    if (sqlColumn.Alias == null || (sqlColumn.Alias != null && !useAlias))
                    {
                        return column;
                    }
                    ICalculatedColumn returnColumn = (ICalculatedColumn)ElementFactory.CreateElement("CalculatedColumn");
                    returnColumn.Value = column;
                    // The alias passes through GetElementName, so it is quoted or shortened by the
                    // same 30-character rule as other names.
                    returnColumn.Name = GetElementName(sqlColumn.Alias);
                    return returnColumn.DeclarationColumn();
                }
            }
            return base.ColumnTranslator(sqlColumn, useAlias, info);
        }

        /// <summary>
        /// Casting every all cast to decimal be default in order to provideuniform behavior 
        /// accross all translations.
        /// </summary>
        /// <param name="resultColumn">The column over which we will do the decimal caset.</param>
        /// <param name="baseColumnCastInfo">Indicates the specific cast to use for the SqlCast function.</param>
        /// <returns>An element which does decimal cast with a given column.</returns>
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            // Only decimal casts are reshaped: the base cast element is kept and its second
            // parameter is replaced by the precision and scale list, so Decimal with 20 and 6
            // gives the arguments 20, 6. Other cast kinds come back as the base built them.
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement result = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                IStaticNumericElement precision = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = baseColumnCastInfo.Precision;

                IStaticNumericElement scale = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection collection = new SqlElementsCollection();
                collection.Delimiter = ", ";
                collection.Add(precision);
                collection.Add(scale);
                result.Parameters[1].Value = collection;
                return result;
            }

            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }

        /// <summary>
        /// Should cast to Decimal any Column with NumericExpression
        /// </summary>
        /// <param name="numericExpression">The numeric expresion to be translated</param>
        /// <param name="info">Information about the translation</param>
        /// <returns>The translated expression</returns>
        protected override IElement NumericExpressionTranslator(INumericExpression numericExpression, TranslationInfo info)
        {
            // The base translation always runs first. Date-time results, either a DateTimeFunction
            // itself or a column whose NumericExpression is one, are returned as they are, so
            // dates are not cast to a number.
            IElement element = base.NumericExpressionTranslator(numericExpression, info);

            if (numericExpression is DateTimeFunction)
            {
                return element;
            }

            if (numericExpression is ISqlColumn
                && ((ISqlColumn)numericExpression).NumericExpression is DateTimeFunction)
            {
                return element;
            }

            // Everything else is wrapped as CastToDecimal(element, 20, 6), using the default
            // precision and scale from the constructor.
            IElement castToDecimal = this.ElementFactory.CreateElement("CastToDecimal");
            castToDecimal.Parameters[0].Value = element;

            IStaticNumericElement precision = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
            precision.Value = this.defualtBaseColumnCastInfo.Precision;

            IStaticNumericElement scale = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
            scale.Value = this.defualtBaseColumnCastInfo.Scale;

            SqlElementsCollection collection = new SqlElementsCollection();
            collection.Delimiter = ", ";
            collection.Add(precision);
            collection.Add(scale);
            castToDecimal.Parameters[1].Value = collection;

            return castToDecimal;
        }

        /// <summary>
        /// The Average Agregation can return differrent data type in different sql servers
        /// so this metod makes sure that the return type will be decimal.
        /// </summary>
        /// <param name="sqlColumn">The column that will be translated</param>
        /// <param name="column">The translated expression</param>
        /// <returns>Translated element</returns>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            IElement element = base.ColumnAggregationTranslator(sqlColumn, column);

            // Only Avg is cast; every other aggregation keeps the base element unchanged.
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                IElement castToDecimal = this.ElementFactory.CreateElement("CastToDecimal");
                castToDecimal.Parameters[0].Value = element;

                IStaticNumericElement precision = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = this.defualtBaseColumnCastInfo.Precision;

                IStaticNumericElement scale = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = this.defualtBaseColumnCastInfo.Scale;

                SqlElementsCollection collection = new SqlElementsCollection();
                collection.Delimiter = ", ";
                collection.Add(precision);
                collection.Add(scale);
                castToDecimal.Parameters[1].Value = collection;

                return castToDecimal;
            }

            return element;
        }

        protected override string GetElementName(string name)
        {
            // Names over 30 characters get a generated replacement: the first new long name
            // becomes o1, the next o2, and repeats return the stored entry. Generated names are
            // returned without quotes, while names of 30 characters or fewer are wrapped in double
            // quotes, so Sales becomes "Sales".
            if (name.Length > 30)
            {
                String newName = "";

                if (!this.namesDictionary.TryGetValue(name, out newName))
                {
                    nameCounter++;
                    newName = "o" + nameCounter.ToString();
                    this.namesDictionary.Add(name, newName);
                }

                return newName;
            }
            return "\"" + name + "\"";
        }

        protected override string GetInsertIntoClause(string tableName, string values)
        {
            // The table name follows the same quoting and shortening rule, and values are placed
            // inside the parentheses exactly as passed.
            return "INSERT INTO " + this.GetElementName(tableName) + " VALUES (" + values + ")";
        }

        /// <summary>
        /// Translate a table column declaration (in a table view definition)
        /// </summary>
        /// <param name="isKey">Whether the column is a part of the view key</param>
        /// <param name="column">The data column that will be translated</param>
        /// <returns>The translation of the column declaration</returns>
        protected override IElement TableColumnTranslator(ref bool isKey, IDataColumn column)
        {
            IElement columnElement = this.ElementFactory.CreateElement("TableColumn");
            // Tag 0 holds the column name, tag 1 the type name and tag 3 the key marker; parameter
            // 0 holds the precision or the text size.
            columnElement.Tags[0].Value = GetElementName(column.Name);


            // NVarChar maps to NVARCHAR2, DateTime to DATE and any floating-point column to
            // NUMBER. Other types use the lower-case SqlDbType name, so Int becomes int.
            if (column.DataType == System.Data.SqlDbType.NVarChar)
            {
                columnElement.Tags[1].Value = "NVARCHAR2";
            }
            else if (column.DataType == System.Data.SqlDbType.DateTime)
            {
                columnElement.Tags[1].Value = "DATE";
            }
            else if (column.IsFloatingPoint)
            {
                columnElement.Tags[1].Value = "NUMBER";
            }
            else
            {
                columnElement.Tags[1].Value = column.DataType.ToString().ToLower();
            }

            // A positive precision on a non-date column takes priority over the text size.
            // Precision is capped at 38, so 50 becomes 38, while the scale is passed on unchanged.
            if (column.NumericPrecision > 0 && !column.IsDateTime)
            {
                int precision = 0;

                if (column.NumericPrecision > 38)
                {
                    precision = 38;
                }
                else
                {
                    precision = column.NumericPrecision;
                }
                IElement numericPrecision = this.ElementFactory.CreateElement("NumericPrecision");

                numericPrecision.Tags[0].Value = precision.ToString();
                numericPrecision.Tags[1].Value = column.NumericScale.ToString();

                columnElement.Parameters[0].Value = numericPrecision;
            }
            else if (column.IsText)
            {
                // The size must render without quotes, so UseQuat is turned off and 255 is written
                // as 255 rather than N'255'.
                IStaticStringElement dataRealSize = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                dataRealSize.UseQuat = false;
                dataRealSize.Value = column.DataRealSize.ToString();
                columnElement.Parameters[0].Value = dataRealSize;
            }

            // isKey is carried by reference across all columns of one table: the first primary key
            // sets it, and a second primary-key column throws ArgumentException.
            if (column.IsPrimaryKey)
            {
                if (isKey)
                {
                    throw new ArgumentException("Cannot assign two columns as primary keys.");
                }
                columnElement.Tags[3].Value = "PRIMARY KEY";
                isKey = true;
            }

            return columnElement;
        }

        /// <summary>
        /// Gets the string representation of a given DateTime element in the current SQL format.
        /// </summary>
        /// <param name="dt">Date time</param>
        /// <returns>The string representation of the given DateTime</returns>
        protected override string GetDateTimeValue(DateTime dt)
        {
            // Years before 1900 are moved to 1900 with the other parts kept, so 0001-03-04 becomes
            // 1900-03-04; a 29 February date in such a year becomes 28 February, because 1900 is
            // not a leap year.
            dt = Helpers.RaiseTo1900(dt);

            // The "u" format gives yyyy-MM-dd HH:mm:ss followed by Z. Trimming the Z leaves text
            // that matches the YYYY-MM-DD HH24:MI:SS mask given to TO_DATE.
            StringBuilder availablePeriodStr = new StringBuilder("TO_DATE('");
            availablePeriodStr.Append(dt.ToString("u").TrimEnd(new char[] { 'Z' }));
            availablePeriodStr.Append("', 'YYYY-MM-DD HH24:MI:SS')");

            return availablePeriodStr.ToString();
        }

        #endregion

        #region Private Methods

        private SqlElementsCollection GetPartitionElements(ISqlColumnCollection partitionByColumns)
        {
            // Partition columns are translated without aliases and with a fresh TranslationInfo,
            // then joined with ", ".
            Prism.Runtime.UAS.AbstractLanguage.ElementCollection elements =
                this.ColumnCollectionTranslator(partitionByColumns,
                false, new TranslationInfo());

            SqlElementsCollection result = new SqlElementsCollection(elements);
            result.Delimiter = ", ";

            return result;
        }

        private static string GetQualifiedTableName(string tableName)
        {
            // A name whose first four characters are .sys, in any case, is returned untouched;
            // names shorter than four characters skip this check.
            if (tableName.Length > 3 && tableName.Substring(0, 4).ToLower() == ".sys")
            {
                return tableName;
            }
            StringBuilder sb = new StringBuilder();
            // Otherwise each ] is doubled, so a]b becomes a]]b.
            for (int i = 0; i < tableName.Length; i++)
            {
                if (tableName[i] == ']')
                    sb.Append("]]");
                else
                    sb.Append(tableName[i]);
            }
            return sb.ToString();
        }

        #endregion

        #region Public Static Methods

        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A new generator per table starts with an empty name dictionary and resets the shared
            // counter, so generated names start again at o1.
            OracleScriptGenerator sqlServerScriptGenerator = new OracleScriptGenerator();
            return sqlServerScriptGenerator.GenerateScript(sqlTable);
        }

        #endregion

    }
}

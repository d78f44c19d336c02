using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;
using System;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    /// <summary>This class generates SQL Server compatible SQL scripts from the provided query.
    /// </summary>
    public class SqlServerScriptGenerator : SqlScripter
    {
        /// <summary>Initializes a new SqlServerScriptGenerator instance.</summary>
        public SqlServerScriptGenerator()
        {
            this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            this.sqlType = SqlType.SqlServer;
            // Default target for forced decimal casts and averages is precision 20, scale 6, so
            // results keep six decimal places.
            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
        }

        /// <summary>Gets the element that represents a static parameter based on
        /// <see cref="TranslationInfo.CurrentParameter" />.</summary>
        /// <param name="constantValue">The constant value.</param>
        /// <returns>The element that represents a static parameter.</returns>
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            // A null constant skips the wrapping and goes straight to the base translation.
            if (constantValue != null)
            {
                IElement result = base.ColumnConstantTranslator(constantValue);
                // Static string constants are cast to sql_variant so they can sit in a column
                // beside values of other types.
                if (result is IStaticStringElement)
                {
                    IStaticStringElement staticResult = (IStaticStringElement)result;
                    IElement value = ElementFactory.CreateElement("CastToSqlVariant");
                    value.Parameters[0].Value = (IElement)staticResult;
                    return value;
                }
            }
            // Reached for null constants and for results that are not static strings; the base
            // translator runs a second time here.
            return base.ColumnConstantTranslator(constantValue);
        }


        /// <summary>Translates left and right hand side of the given numeric expression,
        /// and returns an element that represets the operator and the operands, also
        /// based on a special case for divide operand.</summary>
        /// <param name="binaryNumeric">The IBinaryNumeric instance to translate.</param>
        /// <param name="info">Translation context information.</param>
        /// <returns>An IElement that represents the binaryNumeric.</returns>
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric,
            TranslationInfo info)
        {
            IElement value = base.BinaryNumericTranslator(binaryNumeric, info);
            // Static string results and non-divide operators pass through unchanged.
            if (!(value is IStaticStringElement) &&
                binaryNumeric.Operator == NumericOperator.Divide &&
                value != null)
            {
                // wrap the divisor so that a zero divisor yields null
                IElement divisor = value.Parameters[1].Value;
                // Parameter 1 is the divisor; wrapping it means a zero divisor gives NULL instead
                // of a divide-by-zero error.
                IElement castedDivisor = ElementFactory.CreateElement("NullIffZero");
                castedDivisor.Parameters[0].Value = divisor;
                value.Parameters[1].Value = castedDivisor;
            }
            return value;
        }


        /// <summary>Casts the resultColumn to the given cast type in
        /// baseColumnCastInfo.</summary>
        /// <param name="resultColumn">The source column used in the cast function.</param>
        /// <param name="baseColumnCastInfo">A BaseColumnCastInfo value defining the target data
        /// type of the cast function.</param>
        /// <returns>The element defining the cast function.</returns>
        protected override IElement ElementForcedCast(IElement resultColumn,
            BaseColumnCastInfo baseColumnCastInfo)
        {
            // Only decimal casts need the precision and scale argument; every other cast type is
            // left to the base translation.
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement value = base.ElementForcedCast(resultColumn, baseColumnCastInfo);

                IStaticNumericElement precision =
                    (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement scale =
                    (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = baseColumnCastInfo.Scale;
                SqlElementsCollection paramList = new SqlElementsCollection();
                paramList.Delimiter = ", ";
                paramList.Add(precision);
                paramList.Add(scale);

                // Parameter 1 of the cast element receives the argument list, rendered for example
                // as "20, 6".
                value.Parameters[1].Value = (IElement)paramList;
                
                return value;
            }
            else
            {
                return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
            }
        }

        /// <summary>Creates an element to represent the processing of aggregating the specified ISqlColumn using the column aggregation defined in the ISqlColumn.</summary>
        /// <param name="sqlColumn">The ISqlColumn instance.</param>
        /// <param name="column">The column.</param>
        /// <returns>The element that represents the processing of aggregating the specified ISqlColumn.</returns>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            // Averages are taken over values cast to decimal(20, 6), so an integer column averages
            // to a fractional result instead of being truncated.
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                IElement castedColumn = ElementFactory.CreateElement("CastToDecimal");
                castedColumn.Parameters[0].Value = column;

                IStaticNumericElement precision =
                    (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = defualtBaseColumnCastInfo.Precision;
                IStaticNumericElement scale =
                    (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = defualtBaseColumnCastInfo.Scale;
                SqlElementsCollection paramList = new SqlElementsCollection();
                paramList.Delimiter = ", ";
                paramList.Add(precision);
                paramList.Add(scale);
                castedColumn.Parameters[1].Value = (IElement)paramList;

                IElement value = ElementFactory.CreateElement("Average");
                value.Parameters[0].Value = castedColumn;
                
                return value;
            }
            else
            {
                return base.ColumnAggregationTranslator(sqlColumn, column);
            }
        }

        /// <summary>Gets the element that representing the SQL statement for an inner subtable.
        /// </summary>
        /// <param name="sqlTable">The ISqlTable instance.</param>
        /// <param name="asNumericExpression">Whether the table is used as a numeric expression.</param>
        /// <param name="nestedLevel">The nesting level of the table.</param>
        /// <returns>An element representing the SQL statement for an inner table.</returns>
        protected override IElement InnerSqlTableTranslator(ISqlTable sqlTable,
            bool asNumericExpression, int nestedLevel)
        {
            IElement retVal = base.InnerSqlTableTranslator(sqlTable,
                asNumericExpression, nestedLevel);

            // A bare named schema table with no source table and no columns, used inside a numeric
            // expression, has parameter 0 cleared.
            if (sqlTable != null &&
                sqlTable.FromTable == null &&
                sqlTable.Columns.Count == 0 &&
                sqlTable.SchemaName != null &&
                sqlTable.SchemaName != "" &&
                this.inNumericExpression == true)
            {
                retVal.Parameters[0].Value = null;
            }

            return retVal;
        }

        /// <summary>Translates the given  <see cref="ISqlTable" /> instance into a
        /// SQL Server compatible script.</summary>
        /// <param name="sqlTable">The IsqlTable instance.</param>
        /// <returns>A string that holds the SQL script of the query.</returns>
        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            SqlServerScriptGenerator sqlServerScriptTranslator =
                new SqlServerScriptGenerator();

            return sqlServerScriptTranslator.GenerateScript(sqlTable);
        }
    }
}

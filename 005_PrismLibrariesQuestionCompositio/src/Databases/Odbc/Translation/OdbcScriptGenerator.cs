/*
 * Turns an ISqlTable description into SQL Server-dialect script text, reusing the SqlScripter base
 * and overriding a few translation steps. The overrides wrap string constants in a
 * CastToSqlVariant element, wrap divisors in NullIffZero, and add precision and scale to decimal
 * casts. They also turn distinct counts into a plain Count plus a DISTINCT select. Distinct-count
 * handling relies on the instance field useDistinctFroBaseSelect, which is set when a
 * DistinctCount column is translated and read when a table's select is built.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;


namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
    public class OdbcScriptGenerator : SqlScripter
    {
        /// <summary>
        /// Starts false and is only ever set to true. Once any distinct count is translated, every
        /// later qualifying select built by this generator instance gets DISTINCT.
        /// </summary>
        bool useDistinctFroBaseSelect;
        public OdbcScriptGenerator() : base()
        {
            this.elementFactory = OdbcElementFactory.getSqlServerElementFactory();
            this.sqlType = SqlType.SqlServer;
            // Default cast for base columns: decimal with precision 20 and scale 6, which
            // ElementForcedCast writes out as the cast's two parameters.
            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
            useDistinctFroBaseSelect = false;
        }

        #region Query

        //Overrided to handle the translation of the "orderBy" property
        protected override IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
        {
            ISelect select = (ISelect)ElementFactory.CreateElement("Select");
            select.Columns = ColumnCollectionTranslator(sqlTable.Columns, true, new TranslationInfo(sqlTable));
            select.GroupBy = ColumnCollectionTranslator(sqlTable.GroupBy, false, new TranslationInfo(sqlTable));
            OrderByUpdate(sqlTable.OrderBy, select);
            select.WhereClause = ExpressionTranslator(sqlTable.WhereClause, new TranslationInfo());
            select.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);

            // DISTINCT is forced when the table asks for it, or when a distinct count has been
            // seen and this table's from-table has no from-table of its own and no columns. The
            // flag is tested after the columns above are translated, so a distinct count
            // translated there is already reflected.
            if (sqlTable.IsDistinct || (useDistinctFroBaseSelect && sqlTable.FromTable.FromTable == null && sqlTable.FromTable.Columns.Count == 0))
            {
                select.Distinct = true;
            }

            IElement result = UnionWithTranslator(sqlTable, select);

            return result;
        }

        //Overrided to handle the elementForcedCast type matching.
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            // A null constant skips the wrapping and goes straight to the base translation.
            if (constantValue != null)
            {
                IElement element = base.ColumnConstantTranslator(constantValue);

                //There is a problem with both ODBC and ADO.NET to identify between StringVarChar and StringVarNChar, so this way we ensure a match to StringVarNChar
                if (element is IStaticStringElement)
                {
                    IStaticStringElement stringElement = (IStaticStringElement)element;

                    // The string element becomes the first parameter of the cast. Other constant
                    // kinds are returned as the base translation produced them.
                    IElement result = ElementFactory.CreateElement("CastToSqlVariant");

                    result.Parameters[0].Value = (IElement)stringElement;

                    return result;
                }
            }

            return base.ColumnConstantTranslator(constantValue);
        }

        //Overrided to avoid divides by 0 and null results
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement element = base.BinaryNumericTranslator(binaryNumeric, info);

            //If the result isn't a string (since string operations are translated to + operator) and the operator is a divide, then wrap the divisor with the NullIffZero function call
            if (!(element is IStaticStringElement) && binaryNumeric.Operator == NumericOperator.Divide && element != null)
            {
                // Parameters[1] holds the divisor. For example, a / b is rebuilt with
                // NullIffZero(b) as its divisor, while the dividend is left unchanged.
                IElement divisor = element.Parameters[1].Value;
                IElement nullIffZero = this.ElementFactory.CreateElement("NullIffZero");
                nullIffZero.Parameters[0].Value = divisor;

                element.Parameters[1].Value = nullIffZero;
            }

            return element;
        }

        //Overrided to apply the cast info's precision and scale to decimal types.
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            // With the default cast info, precision 20 and scale 6 are joined with ", " into "20,
            // 6". That list replaces whatever the base put in the cast's second parameter.
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement decimalCastElement = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = baseColumnCastInfo.Scale;
                SqlElementsCollection castParameterList = new SqlElementsCollection();
                castParameterList.Delimiter = ", ";
                castParameterList.Add(precision);
                castParameterList.Add(scale);
                decimalCastElement.Parameters[1].Value = (IElement)castParameterList;

                return decimalCastElement;
            }
            else
            {
                //Here we take care of general items that are forced to be cast (int, string)
                return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
            }
        }

        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            // Emits Count over the column with no DISTINCT inside it. Uniqueness comes instead
            // from the flag, which makes a qualifying select DISTINCT.
            if (sqlColumn.Aggregation == ColumnAggregation.DistinctCount)
            {
                useDistinctFroBaseSelect = true;

                IElement count = ElementFactory.CreateElement("Count");
                count.Parameters[0].Value = column;

                return count;
            }
            else
            {
                return base.ColumnAggregationTranslator(sqlColumn, column);
            }
        }

        #endregion

        /// <summary>
        /// Hides the base static method with new. A fresh generator per call means the
        /// distinct-count flag starts cleared for every script.
        /// </summary>
        new public static string TranslateSqlTable(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlTable sqlTable)
        {
            OdbcScriptGenerator sqlServerScriptGenerator = new OdbcScriptGenerator();

            return sqlServerScriptGenerator.GenerateScript(sqlTable);
        }
    }
}

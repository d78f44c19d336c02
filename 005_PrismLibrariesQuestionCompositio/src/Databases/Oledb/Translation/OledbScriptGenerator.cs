/*
 * Generates SQL script for an ISqlTable using the OLE DB element factory and SQL Server dialect
 * settings. It overrides the base scripter's hooks in several ways. String constants are wrapped
 * in CastToSqlVariant. Divisors are wrapped in NullIffZero. Decimal casts receive an explicit
 * precision and scale. A distinct count becomes Count over a distinct base select. The
 * distinct-count flag is generator state, set while columns are translated and read afterwards
 * when the select is built.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
    public class OledbScriptGenerator : SqlScripter
    {

        public OledbScriptGenerator()
            : base()
        {
            elementFactory = OledbElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
            // The default forced cast is Decimal with precision 20 and scale 6, which
            // ElementForcedCast renders as the parameter list "20, 6".
            defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
            useDistinctFroBaseSelect = false;
        }


        /// <summary>
        /// Order matters here. Translating the columns first can set useDistinctFroBaseSelect
        /// through ColumnAggregationTranslator, and that flag is read by the distinct check below.
        /// </summary>
        protected override IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
        {
            #region Setting up SQL structure

            ISelect selectScript = (ISelect)ElementFactory.CreateElement("Select");

            selectScript.Columns = ColumnCollectionTranslator(sqlTable.Columns, true,
                                                                 new TranslationInfo(sqlTable));

            selectScript.GroupBy = ColumnCollectionTranslator(sqlTable.GroupBy, false,
                                                                 new TranslationInfo(sqlTable));

            OrderByUpdate(sqlTable.OrderBy, selectScript);

            selectScript.WhereClause = ExpressionTranslator(sqlTable.WhereClause, new TranslationInfo());
            selectScript.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);

            // Distinct is applied when the table asks for it. It is also applied when a distinct
            // count was seen and this table selects directly from a base table, meaning its source
            // has no source of its own and no columns.
            if ((sqlTable.IsDistinct) || (useDistinctFroBaseSelect && sqlTable.FromTable.FromTable == null && sqlTable.FromTable.Columns.Count == 0))
            {
                selectScript.Distinct = true;
            }

            // Union parts are attached last, around the finished select.
            IElement sqlScript = UnionWithTranslator(sqlTable, selectScript);

            return sqlScript;
            #endregion
        }

        /// <summary>
        /// Only a non-null constant whose base translation is a static string is wrapped as
        /// CastToSqlVariant(constant). Every other case returns the base translation unchanged.
        /// </summary>
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            if (constantValue != null)
            {
                IElement transtatedElement = base.ColumnConstantTranslator(constantValue);
                if (transtatedElement is IStaticStringElement)
                {
                    IStaticStringElement staticString = (IStaticStringElement)transtatedElement;
                    IElement returnedElementVal = ElementFactory.CreateElement("CastToSqlVariant");
                    returnedElementVal.Parameters[0].Value = staticString;

                    return returnedElementVal;
                }

            }
            return base.ColumnConstantTranslator(constantValue);
        }

        /// <summary>
        /// For a division such as a / b, the divisor becomes NullIffZero(b), so the divisor's
        /// element is wrapped in place. Other operators, static string results and null results
        /// pass through unchanged.
        /// </summary>
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement transtatedElement = base.BinaryNumericTranslator(binaryNumeric, info);
            if ((!(transtatedElement is IStaticStringElement)) && (binaryNumeric.Operator == NumericOperator.Divide) &&
                (transtatedElement != null))
            {
                IElement divideValue = transtatedElement.Parameters[1].Value;
                IElement nullIffZero = ElementFactory.CreateElement("NullIffZero");
                nullIffZero.Parameters[0].Value = divideValue;

                transtatedElement.Parameters[1].Value = nullIffZero;
            }

            return transtatedElement;
        }


        /// <summary>
        /// For Decimal, the second parameter of the base cast element is replaced with precision
        /// and scale. With the defaults, the cast gets "20, 6". Other cast kinds use the base
        /// result as is.
        /// </summary>
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            if(baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement castElement = base.ElementForcedCast(resultColumn, baseColumnCastInfo);

                IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = baseColumnCastInfo.Precision;

                IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection castParams = new SqlElementsCollection();
                castParams.Delimiter = ", ";
                castParams.Add(precision);
                castParams.Add(scale);

                castElement.Parameters[1].Value = castParams;
                return castElement;
            }
            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }

        /// <summary>
        /// DistinctCount becomes a plain Count(column). Its distinctness comes from the base
        /// select, which is marked distinct through the flag set here, and the flag stays set for
        /// the rest of this generator's work.
        /// </summary>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            if (sqlColumn.Aggregation == ColumnAggregation.DistinctCount)
            {                
                useDistinctFroBaseSelect = true;

                IElement distinctCount = ElementFactory.CreateElement("Count");
                distinctCount.Parameters[0].Value = column;

                return distinctCount;
            }

            return base.ColumnAggregationTranslator(sqlColumn, column);
        }

        /// <summary>
        /// Starts false in the constructor and is only ever set to true.
        /// </summary>
        private bool useDistinctFroBaseSelect;

        /// <summary>
        /// A new generator is created for each call, so the distinct-count flag from one table
        /// cannot affect another translation.
        /// </summary>
        public static String TranslateSqlTable(ISqlTable sqlTable)
        {
            OledbScriptGenerator scriptGenerator = new OledbScriptGenerator();
            return scriptGenerator.GenerateScript(sqlTable);
        }
    }
}

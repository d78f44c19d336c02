/*
 * Turns an ISqlTable query model into HQL script text. It builds a tree of elements from the Hydra
 * element factory and renders that tree with StringValue. CreateSqlTableScriptElements does the
 * core work: a bare table reference becomes a Table element, and anything else becomes a Select.
 * That Select's columns, grouping, ordering, filter, source, paging and unions come from inherited
 * translators, several of which are overridden here to change division, averages, decimal casts,
 * string constants, date-time construction and nested schema tables. GenerateScript and
 * GenerateOptimizedScript place the inherited pre-statements, the main query and the
 * post-statements in order, joined by "; ".
 */
using System;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public class HydraScriptGenerator: SqlScripter
    {
        /// <summary>
        /// Sets inherited state that every translator reads: the element factory, the HQL dialect,
        /// and a default cast of Decimal with precision 20 and scale 6, which
        /// ColumnAggregationTranslator uses for averages.
        /// </summary>
        public HydraScriptGenerator()
        {
            elementFactory = HydraElementFactory.getHydraElementFactory();
            sqlType = Prism.Libraries.QuestionComposition.Databases.Translation.Common.SqlType.HQL;
            defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
        }

        /// <summary>
        /// Builds the element tree for one table. Both script generators call it with nestedLevel
        /// 0; optimize chooses between the optimized and the regular column list.
        /// </summary>
        protected IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel, bool optimize)
        {
            // A table with no source table and no columns is a plain reference to a stored table,
            // so it becomes a Table element rather than a subquery.
            if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
            {
                IElement table = ElementFactory.CreateElement("Table");
                if (sqlTable.SchemaName != null && sqlTable.SchemaName != "")
                {
                    IStaticStringElement schemaNameStaticStringElement = (IStaticStringElement)ElementFactory.CreateElement("StaticStringElement");
                    schemaNameStaticStringElement.UseQuat = false;
                    schemaNameStaticStringElement.Value = sqlTable.SchemaName;
                    // With a schema, the schema goes into the first parameter unquoted and the
                    // name into tag 0, while tag 1 holds the rendered text of a second,
                    // schema-less Table element with the same name.
                    table.Parameters[0].Value = schemaNameStaticStringElement;

                    table.Tags[0].Value = GetElementName(sqlTable.Name);

                    IElement innerTable = ElementFactory.CreateElement("Table");
                    innerTable.Tags[0].Value = GetElementName(sqlTable.Name);
                    table.Tags[1].Value = innerTable.StringValue();
                    
                }
                else
                {
                    table.Tags[0].Value = GetElementName(sqlTable.Name);
                }

                return table;
            }

            ISelect select = (ISelect)ElementFactory.CreateElement("Select");
            
            // A RestrictRows of zero or less leaves Top unset.
            if (sqlTable.RestrictRows > 0)
            {
                select.UseTop = true;
                select.Top = sqlTable.RestrictRows;
            }

            select.Distinct = sqlTable.IsDistinct;
            if (optimize)
            {
                // The optimized path ignores sqlTable.Columns and takes its columns from the
                // argument-less OptimizedColumnCollectionTranslator.
                select.Columns = OptimizedColumnCollectionTranslator();
            }
            else
            {
                select.Columns = ColumnCollectionTranslator(
                    sqlTable.Columns, 
                    true,
                    new TranslationInfo(sqlTable));
            }

            // Group-by columns pass false as the second argument, whereas the select list passes
            // true.
            select.GroupBy = ColumnCollectionTranslator(
                sqlTable.GroupBy,
                false,
                new TranslationInfo(sqlTable));

            OrderByUpdate(sqlTable.OrderBy, select);

            // The where clause gets a TranslationInfo built without the table, unlike the column
            // and group-by translations.
            select.WhereClause = ExpressionTranslator(
                sqlTable.WhereClause, 
                new TranslationInfo());

            if (!sqlTable.NoFromClause)
            {
                // Skipped when NoFromClause is set, so no source table is emitted.
                select.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);
            }

            if (sqlTable.PagingInfo != null)
            {
                // Paging applies only when RowCount is positive and RowOffset is zero or more, and
                // it then replaces any Top taken from RestrictRows. For example, RestrictRows 100
                // with RowCount 20 and RowOffset 40 yields Top 20 and Offset 40.
                if (sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
                {
                    select.UseTop = true;
                    select.Top = sqlTable.PagingInfo.RowCount;
                    
                    select.UseOffset = true;
                    select.Offset = sqlTable.PagingInfo.RowOffset;
                }

            }

            // The union step runs last, so it receives the finished select and returns the element
            // that is rendered.
            IElement result = UnionWithTranslator(sqlTable, select);
            return result;
        }

        /// <summary>
        /// Same assembly as GenerateScript, but it builds the query through the optimized column
        /// path.
        /// </summary>
        public string GenerateOptimizedScript(SqlTable table)
        {
            IElement script = this.CreateSqlTableScriptElements(table, 0, true);
            SqlElementsCollection tSqlScript = new SqlElementsCollection();
            tSqlScript.Delimiter = "; ";
            // Null pre- or post-statement lists are skipped, so the script can be the query alone.
            if (preStatments != null)
            {
                for (int i = 0; i < preStatments.Count; i++)
                {
                    tSqlScript.Add(preStatments[i]);
                }
            }
            tSqlScript.Add(script);
            if (postStatments != null)
            {
                for (int i = 0; i < postStatments.Count; i++)
                {
                    tSqlScript.Add(postStatments[i]);
                }
            }
            return tSqlScript.StringValue();
        }

        protected override IElement DateTimeFunctionTranslator(IDateTimeFunction dateTimeFunction, TranslationInfo info)
        {
            StaticStringElement result = (StaticStringElement)ElementFactory.CreateElement("StaticStringElement");
            // Only Make_Date_Time fills the element. Any other function type returns the
            // StaticStringElement exactly as the factory created it.
            if (dateTimeFunction.Type == DateTimeFunctionType.Make_Date_Time)
            {
                string yearStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[0], false, info).StringValue();
                string monthStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[1], false, info).StringValue();
                string dayStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[2], false, info).StringValue();
                string hourStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[3], false, info).StringValue();
                string minStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[4], false, info).StringValue();
                string secStr = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[5], false, info).StringValue();
                // Expects six parameters in order (year, month, day, hour, minute, second), each
                // cast to ISqlColumn. It renders them into UNIX_TIMESTAMP("y-m-d h:mi:s") using
                // each part's translated text.
                string timestamp = string.Format("UNIX_TIMESTAMP(\"{0}-{1}-{2} {3}:{4}:{5}\")", yearStr, monthStr, dayStr, hourStr, minStr, secStr);
                
                result.Value = timestamp;
                // Turns quoting off so the function call is emitted as is, not wrapped as an
                // N'...' string literal.
                result.useQuote = false;
            }
            return result;
        }

        protected override IElement ColumnBasicTranslator(ISqlColumn sqlColumn, TranslationInfo info)
        {
            IElement result = ElementFactory.CreateElement("Column");
            result.Tags[0].Value = GetElementName(sqlColumn.Name);
            if (sqlColumn.TableName != null)
            {
                IElement table = ElementFactory.CreateElement("Table");
                table.Tags[0].Value = GetElementName(sqlColumn.TableName);
                // The table qualifier goes into the second parameter only when TableName is
                // non-null.
                result.Parameters[1].Value = table;
            }

            // The wrappers nest in this order: forced cast innermost, then member-function
            // modifiers, then time functions, then aggregation outermost. An average therefore
            // applies to the already cast column.
            result = ElementForcedCast(result, info.BaseElementCastInfo);
            result = ColumnMemberFunctionModifiersTranslator(sqlColumn, result);
            result = ColumnTimeFunctionsTranslator(sqlColumn, result);
            result = ColumnAggregationTranslator(sqlColumn, result);
            return result;
        }

        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            if (constantValue != null)
            {
                // For non-null constants whose base translation is a string literal, the literal
                // is wrapped in a CastToSqlVariant element. Numbers, other kinds and null keep the
                // base translation.
                IElement element = base.ColumnConstantTranslator(constantValue);
                if (element is IStaticStringElement)
                {
                    IStaticStringElement statticStringElement = (IStaticStringElement)element;
                    IElement resultElement = ElementFactory.CreateElement("CastToSqlVariant");
                    resultElement.Parameters[0].Value = statticStringElement;
                    return resultElement;                    
                }              
            }
            return base.ColumnConstantTranslator(constantValue);
        }

        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement result = base.BinaryNumericTranslator(binaryNumeric, info);
            // For division, the divisor in the second parameter is wrapped in a NullIffZero
            // element. This is skipped when the base returns null or a static string.
            if (!(result is IStaticStringElement) && binaryNumeric.Operator == NumericOperator.Divide && result!= null)
            {
                IElement secondNumeric = result.Parameters[1].Value;
                IElement nullIfZero = ElementFactory.CreateElement("NullIffZero");
                nullIfZero.Parameters[0].Value = secondNumeric;
                result.Parameters[1].Value = nullIfZero;
            }
            return result;
        }

        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            // For a Decimal cast, the base builds the cast, and then its second parameter is
            // replaced by a "precision, scale" list. The default info gives "20, 6".
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement result = base.ElementForcedCast(resultColumn, baseColumnCastInfo);

                IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                precision.Value = baseColumnCastInfo.Precision;

                IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection parmeters = new SqlElementsCollection();
                parmeters.Delimiter = ", ";
                parmeters.Add(precision);
                parmeters.Add(scale);

                result.Parameters[1].Value = parmeters;
                return result;
            }
            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }

        protected override IElement InnerSqlTableTranslator(ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
        {
            IElement result = base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);

            // Applies the same plain-table test as CreateSqlTableScriptElements, plus a non-empty
            // schema, and only while the inherited inNumericExpression flag is set. It then clears
            // the first parameter of the base result.
            if (sqlTable != null &&
                sqlTable.FromTable == null &&
                sqlTable.Columns.Count == 0 &&
                sqlTable.SchemaName != null &&
                sqlTable.SchemaName != "" &&
                this.inNumericExpression)
            {
                result.Parameters[0].Value = null;
            }
            return result;
        }

        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                // An average wraps the column in CastToDecimal and then in Average, and does not
                // call the base for Avg.
                IElement castWrapper = ElementFactory.CreateElement("CastToDecimal");
                castWrapper.Parameters[0].Value = column;

                IStaticNumericElement precision = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                // Uses defualtBaseColumnCastInfo rather than any per-column cast, so averages
                // always get precision 20 and scale 6 as set in the constructor.
                precision.Value = defualtBaseColumnCastInfo.Precision;

                IStaticNumericElement scale = (IStaticNumericElement)ElementFactory.CreateElement("StaticNumericElement");
                scale.Value = defualtBaseColumnCastInfo.Scale;

                SqlElementsCollection parmeters = new SqlElementsCollection();
                parmeters.Delimiter = ", ";
                parmeters.Add(precision);
                parmeters.Add(scale);

                castWrapper.Parameters[1].Value = parmeters;

                IElement priorOperator = ElementFactory.CreateElement("Average");
                priorOperator.Parameters[0].Value = castWrapper;
                return priorOperator;
            }
            return base.ColumnAggregationTranslator(sqlColumn, column);
        }



        /// <summary>
        /// The non-optimized counterpart of GenerateOptimizedScript: pre-statements, the query from
        /// the regular column path, then post-statements, joined by "; ".
        /// </summary>
        public override string GenerateScript(ISqlTable sqlTable)
        {
            IElement select = this.CreateSqlTableScriptElements(sqlTable, 0, false);
            SqlElementsCollection tSqlScript = new SqlElementsCollection();
            tSqlScript.Delimiter = "; ";
            if (preStatments != null)
            {
                for (int i = 0; i < preStatments.Count; i++)
                {
                    tSqlScript.Add(preStatments[i]);
                }
            }
            tSqlScript.Add(select);
            if (postStatments != null)
            {
                for (int i = 0; i < postStatments.Count; i++)
                {
                    tSqlScript.Add(postStatments[i]);
                }
            }
            return tSqlScript.StringValue();
        }

        public static string TranslateSqlTable(ISqlTable sqlTable )
        {
            // Creates a new generator for each call, so no instance state is shared between calls.
            HydraScriptGenerator generator = new HydraScriptGenerator();
            return generator.GenerateScript(sqlTable);
        }

    }
}

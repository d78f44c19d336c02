/*
 * Turns the abstract ISqlTable query model into SQL Server script elements by overriding hooks of
 * the SqlScripter base, which drives the walk and calls these overrides as it meets tables,
 * columns, constants, casts, aggregations and divisions. Most overrides let the base build an
 * element first and then reshape it with elements created by name from the factory set in the
 * constructor. String constants get a sql_variant wrapper, divisors are wrapped against zero, AVG
 * arguments and decimal casts get explicit precision and scale, and paging becomes TOP plus
 * OFFSET. TranslateSqlTable is the static entry point that builds a fresh generator and returns
 * the text from GenerateScript.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
    public class SqlServerScriptGenerator : Prism.Libraries.QuestionComposition.Databases.Translation.SqlScripter
    {

        public SqlServerScriptGenerator()
        {
            // The SQL Server element factory is stored here for the translation hooks to create
            // their elements from.
            this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = Libraries.QuestionComposition.Databases.Translation.Common.SqlType.SqlServer;
            // Default cast is Decimal with precision 20 and scale 6; ColumnAggregationTranslator
            // reads these two numbers to build the decimal cast placed inside AVG.
            defualtBaseColumnCastInfo = new Libraries.QuestionComposition.Databases.Translation.BaseColumnCastInfo(Libraries.QuestionComposition.Databases.Translation.BaseColumnCast.Decimal, 20, 6);
        }
        /// <summary>
        /// The ColumnConstantTranslator creates a use specific ( SqlServer ,
        /// just like other elements that are translated) element that represent 
        /// a constant column.
        /// </summary>
        /// <param name="constantValue"></param>
        /// <returns></returns>
        protected override IElement ColumnConstantTranslator(Object constantValue)
        {
            // Null constants skip the wrap and take the plain base result at the end.
            if (constantValue != null)
            {
                IElement constElement = base.ColumnConstantTranslator(constantValue);
                // Only string constants are wrapped: the base's static string element, for example
                // one rendering N'abc', becomes parameter 0 of the factory's CastToSqlVariant
                // element.
                if (constElement is Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement)
                {
                    Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement innerconstElement = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement)constElement;
                    IElement element = this.ElementFactory.CreateElement("CastToSqlVariant");
                    element.Parameters[0].Value = (IElement)innerconstElement;
                    return element;
                }
            }
            // Numbers, other non-string constants and null fall through to the plain base
            // translation.
            return base.ColumnConstantTranslator(constantValue);
        }


        /// <summary>
        /// The BinaryNumericTranslator creates an element of 
        /// type <see cref="BinaryNumerics"/> of a use specific language ( SqlServer )
        /// from a <see cref="IBinaryNumeric"/> element and a <see cref="TranslationInfo"/> as inputs.
        /// 
        /// The translation will act as an null iff zero.
        /// </summary>
        /// <param name="binaryNumeric">A <see cref="IBinaryNumeric"/> element to be translated.</param>
        /// <param name="info">The inner state of the translation.</param>
        /// <returns>A SqlServer element representing this element to be translates.</returns>
        protected override IElement BinaryNumericTranslator(Prism.Libraries.QuestionComposition.Databases.Translation.IBinaryNumeric binaryNumeric, Prism.Libraries.QuestionComposition.Databases.Translation.TranslationInfo info)
        {
            // The base builds the binary element first; only a division result that is neither
            // null nor a static string element is rewritten afterwards.
            IElement element = base.BinaryNumericTranslator(binaryNumeric, info);
            if (!(element is Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement) &&
                binaryNumeric.Operator == QuestionComposition.Databases.Translation.NumericOperator.Divide &&
                element != null)
            {
                // Parameter 1 is taken as the right operand, the divisor, and only it is wrapped
                // in NullIffZero, so for b / c a zero c gives null for the quotient rather than a
                // division error.
                IElement oldVal = element.Parameters[1].Value;
                IElement nestedFunction = this.ElementFactory.CreateElement("NullIffZero");
                nestedFunction.Parameters[0].Value = oldVal;
                element.Parameters[1].Value = nestedFunction;
            }
            return element;
        }


        /// <summary>
        /// Builds the script element for one table: a bare table reference when it has no source
        /// table and no columns, otherwise a full select that is finally handed to
        /// UnionWithTranslator. nestedLevel is only forwarded to SelectFromTableTranslator.
        /// </summary>
        protected override IElement CreateSqlTableScriptElements(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlTable sqlTable, int nestedLevel)
        {
            // A table with neither FromTable nor Columns is emitted as a plain table reference
            // rather than a select.
            if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
            {
                IElement sqlScriptRes = this.ElementFactory.CreateElement("Table");
                if (sqlTable.SchemaName != null && sqlTable.SchemaName != "")
                {
                    // The schema text goes into parameter 0 with UseQuat false, so it renders as a
                    // raw identifier instead of an N'...' literal.
                    Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement e = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                    e.UseQuat = false;
                    e.Value = sqlTable.SchemaName;
                    sqlScriptRes.Parameters[0].Value = (IElement)e;
                    sqlScriptRes.Tags[0].Value = GetElementName(sqlTable.Name);
                    // A second, schema-less Table element is rendered only to obtain its text for
                    // tag 1, giving the name without the schema alongside the schema-qualified
                    // reference.
                    IElement comment = this.ElementFactory.CreateElement("Table");
                    comment.Tags[0].Value = GetElementName(sqlTable.Name);
                    sqlScriptRes.Tags[1].Value = comment.StringValue();
                }
                else
                {
                    // Without a schema only the name tag is set; parameter 0 and tag 1 are left as
                    // the factory created them.
                    sqlScriptRes.Tags[0].Value = GetElementName(sqlTable.Name);
                }
                return sqlScriptRes;
            }
            else
            {
                Libraries.QuestionComposition.Databases.Translation.Common.ISelect selectElement = (Libraries.QuestionComposition.Databases.Translation.Common.ISelect)this.ElementFactory.CreateElement("Select");
                // RestrictRows of 0 or less means no TOP limit.
                if (sqlTable.RestrictRows > 0)
                {
                    selectElement.UseTop = true;
                    selectElement.Top = sqlTable.RestrictRows;
                }
                selectElement.Distinct = sqlTable.IsDistinct;
                // NoFromClause is forced on here; the FROM source is supplied separately through
                // SructedTableName below unless the model table itself says it has no FROM clause.
                selectElement.NoFromClause = true;
                // Select columns are translated with aliases, while GROUP BY columns use useAlias
                // false so they render as bare expressions, since SQL Server does not accept
                // select-list aliases in GROUP BY.
                selectElement.Columns = ColumnCollectionTranslator(sqlTable.Columns, true, new Libraries.QuestionComposition.Databases.Translation.TranslationInfo(sqlTable));
                selectElement.GroupBy = ColumnCollectionTranslator(sqlTable.GroupBy, false, new Libraries.QuestionComposition.Databases.Translation.TranslationInfo(sqlTable));
                OrderByUpdate(sqlTable.OrderBy, selectElement);
                // The WHERE clause gets a TranslationInfo built without the table, unlike the two
                // column lists above.
                selectElement.WhereClause = ExpressionTranslator(sqlTable.WhereClause, new Libraries.QuestionComposition.Databases.Translation.TranslationInfo());
                if (!sqlTable.NoFromClause)
                {
                    selectElement.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);
                }
                // Paging runs after RestrictRows, so it overrides TOP: with RestrictRows 100 and
                // paging RowCount 10, RowOffset 20, the select ends with Top 10 and Offset 20.
                // Paging needs RowCount above 0 and RowOffset of 0 or more; otherwise the
                // RestrictRows setting stands.
                if (sqlTable.PagingInfo != null && sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
                {
                    selectElement.UseTop = true;
                    selectElement.Top = sqlTable.PagingInfo.RowCount;
                    selectElement.UseOffset = true;
                    selectElement.Offset = sqlTable.PagingInfo.RowOffset;
                }
                // Union handling comes last so it receives the fully configured select, paging
                // included.
                IElement unionRes = UnionWithTranslator(sqlTable, selectElement);
                return unionRes;
            }
        }

        /// <summary>
        /// Decimal casts get explicit precision and scale; every other cast kind is left entirely
        /// to the base.
        /// </summary>
        protected override IElement ElementForcedCast(IElement resultColumn, Libraries.QuestionComposition.Databases.Translation.BaseColumnCastInfo baseColumnCastInfo)
        {
            if (baseColumnCastInfo.BaseElementCast == Libraries.QuestionComposition.Databases.Translation.BaseColumnCast.Decimal)
            {
                // The base builds the cast element, and its parameter 1 is then replaced by a
                // two-item list of precision and scale joined with ", ", for example 20 and 6.
                IElement baseColumnTypeElement = base.ElementForcedCast(resultColumn, baseColumnCastInfo);
                Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement precisionElement = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionElement.Value = baseColumnCastInfo.Precision;
                Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement scaleElement = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleElement.Value = baseColumnCastInfo.Scale;
                Libraries.QuestionComposition.Databases.Translation.Common.SqlElementsCollection precisionAndScaleParameters = new Libraries.QuestionComposition.Databases.Translation.Common.SqlElementsCollection();
                precisionAndScaleParameters.Delimiter = ", ";
                precisionAndScaleParameters.Add(precisionElement);
                precisionAndScaleParameters.Add(scaleElement);
                baseColumnTypeElement.Parameters[1].Value = (IElement)precisionAndScaleParameters;
                return baseColumnTypeElement;
            }
            return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
        }


        /// <summary>
        /// Translates one model column, checking in order a substitution from
        /// info.DataColumnsToValues, a numeric expression, a constant, then a plain column
        /// reference, and finally wraps the result with its alias when one exists and useAlias is
        /// true.
        /// </summary>
        protected override IElement ColumnTranslator(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlColumn sqlColumn, bool useAlias, Prism.Libraries.QuestionComposition.Databases.Translation.TranslationInfo info)
        {

            IElement columnRes = null;
            if (info.DataColumnsToValues != null)
            {
                // The first data column whose Name equals the column's Name wins and is returned
                // as a constant at once, so no alias, cast or aggregation is applied to the
                // substituted value.
                foreach (KeyValuePair<IDataColumn, object> dataColToVal in info.DataColumnsToValues)
                {
                    IDataColumn dataColName = dataColToVal.Key;
                    object dataColValue = dataColToVal.Value;
                    if (sqlColumn.Name.Equals(dataColName.Name))
                    {
                        return ColumnConstantTranslator(dataColValue);
                    }
                }
            }
            if (sqlColumn.NumericExpression != null)
            {

                // Numeric expressions pass through member-function modifiers, then time functions,
                // then aggregation, each step taking the previous result, so the aggregate applies
                // to the already modified expression.
                IElement exprRes = ExpressionTranslator(sqlColumn.NumericExpression, info);
                IElement columnAfterMemFuncTranslated = ColumnMemberFunctionModifiersTranslator(sqlColumn, exprRes);
                columnRes = ColumnTimeFunctionsTranslator(sqlColumn, columnAfterMemFuncTranslated);
                columnRes = ColumnAggregationTranslator(sqlColumn, columnRes);
            }
            else
            {
                if (sqlColumn.IsConstant)
                {

                    IElement constCol = ColumnConstantTranslator(sqlColumn.ConstantValue);
                    // Constant columns are forced to the info's base cast before aggregation, for
                    // example to a decimal with the info's precision and scale when that cast kind
                    // is Decimal.
                    constCol = ElementForcedCast(constCol, info.BaseElementCastInfo);
                    columnRes = ColumnAggregationTranslator(sqlColumn, constCol);
                }
                else
                {
                    columnRes = ColumnBasicTranslator(sqlColumn, info);
                }
            }
        // If no alias was defined for this column, or if no alias should be used, just return the definition
            if (sqlColumn.Alias == null || (sqlColumn.Alias != null && !useAlias))
            {
                return columnRes;
            }
        // If alias was defined for this column and  alias should be used, return the definition as a calculated column
            else
            {
                // The calculated column holds the translated expression as its Value and the alias
                // as its element Name.
                Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn calcExresAndAlias = (Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)this.ElementFactory.CreateElement("CalculatedColumn");
                calcExresAndAlias.Value = columnRes;
                ((IElement)calcExresAndAlias).Name = GetElementName(sqlColumn.Alias);
                return calcExresAndAlias;
            }
        }

        /// <summary>
        /// Lets the base translate a nested table, then adjusts only bare schema-qualified table
        /// references.
        /// </summary>
        protected override IElement InnerSqlTableTranslator(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
        {
            IElement innerSqlTableSqlScript =  base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);
            // For a table with no source, no columns and a non-empty schema, while the inherited
            // inNumericExpression flag is set, parameter 0, which CreateSqlTableScriptElements
            // filled with the schema, is cleared so only the name tags remain.
            if (sqlTable != null && sqlTable.FromTable == null && sqlTable.Columns.Count == 0 &&
                sqlTable.SchemaName != null && sqlTable.SchemaName != "" && inNumericExpression)
            {
                innerSqlTableSqlScript.Parameters[0].Value = (IElement)null;
            }
            return innerSqlTableSqlScript;
        }
        /// <summary>
        /// AVG gets special handling: the column is cast to decimal with the default precision and
        /// scale from the constructor, 20 and 6, before averaging, because SQL Server's AVG over an
        /// integer column returns an integer, so averaging 1 and 2 would give 1 instead of 1.5. All
        /// other aggregations go to the base.
        /// </summary>
        protected override IElement ColumnAggregationTranslator(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlColumn sqlColumn, IElement column)
        {
            if (sqlColumn.Aggregation == QuestionComposition.Databases.Translation.ColumnAggregation.Avg)
            {
                IElement castToSqlColumn = this.ElementFactory.CreateElement("CastToDecimal");
                castToSqlColumn.Parameters[0].Value = column;
                Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement precisionElement = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionElement.Value = defualtBaseColumnCastInfo.Precision;
                Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement scaleElement = (Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleElement.Value = defualtBaseColumnCastInfo.Scale;
                Libraries.QuestionComposition.Databases.Translation.Common.SqlElementsCollection precisionAndScaleParameters = new Libraries.QuestionComposition.Databases.Translation.Common.SqlElementsCollection();
                precisionAndScaleParameters.Delimiter = ", ";
                precisionAndScaleParameters.Add(precisionElement);
                precisionAndScaleParameters.Add(scaleElement);
                castToSqlColumn.Parameters[1].Value = (IElement)precisionAndScaleParameters;

                // The Average element takes the cast as parameter 0, so the cast sits inside the
                // aggregate rather than around it.
                IElement aggrElement = this.ElementFactory.CreateElement("Average");
                aggrElement.Parameters[0].Value = castToSqlColumn;
                return aggrElement;
            }
            else
                return base.ColumnAggregationTranslator(sqlColumn, column);
        }

        /// <summary>
        /// Each call builds a new generator, so no translation state carries over between calls.
        /// </summary>
        public static string TranslateSqlTable(Prism.Libraries.QuestionComposition.Databases.Translation.ISqlTable sqlTable)
        {
            SqlServerScriptGenerator sqlServerTranslator = new SqlServerScriptGenerator();
            return sqlServerTranslator.GenerateScript(sqlTable);
        }
    }
}

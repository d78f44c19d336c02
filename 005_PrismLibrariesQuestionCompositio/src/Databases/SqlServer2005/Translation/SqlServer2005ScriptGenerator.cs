/*
 * Specializes the generic SqlScripter for SQL Server by swapping in SQL Server element shapes at
 * several translation hooks. It uses the shared element factory, which builds four element kinds
 * directly and loads every other name from an embedded XML template. String constants are wrapped
 * in CastToSqlVariant and division denominators in NullIffZero. Decimal casts and AVG get explicit
 * precision and scale, bracketed names are stripped, and table columns become TableColumn
 * definitions with at most one primary key. TranslateSqlTable is a static entry point that runs
 * GenerateScript on a fresh instance.
 */
using System;


using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;
namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation
{
    public class SqlServer2005ScriptGenerator : SqlScripter
    {
        public SqlServer2005ScriptGenerator()
        {
            // The factory is a process-wide singleton; template elements other than the four
            // built-in kinds are read from embedded resources and cached there.
            this.elementFactory = SqlServer2005ElementFactory.getSqlServerElementFactory();
            this.sqlType = SqlType.SqlServer;
            // Decimal 20,6 is also the precision and scale that ColumnAggregationTranslator
            // applies to AVG.
            this.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 20, 6);
        }

        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            if (constantValue != null)
            {
                // Only a non-null constant that the base turns into a static string element is
                // wrapped; its string element becomes the first parameter of CastToSqlVariant.
                IElement baseIEl = base.ColumnConstantTranslator(constantValue);
                if (baseIEl is IStaticStringElement)
                {
                    IStaticStringElement baseStatic = (IStaticStringElement)baseIEl;
		            IElement sqlCast = ElementFactory.CreateElement("CastToSqlVariant");
                    sqlCast.Parameters[0].Value = (IElement)baseStatic;
		            return sqlCast;
                }
            }
            // Reached for null constants and for base results that are not string elements; the
            // base translation runs again here.
            return base.ColumnConstantTranslator(constantValue);
        }

        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement returnedElement = base.BinaryNumericTranslator(binaryNumeric, info);

            // Applies only to a non-null Divide result that is not a static string. Parameters[1]
            // is taken as the denominator and replaced with NullIffZero wrapping it, so the tree a
            // / b becomes a / NullIffZero(b).
            if ((returnedElement is IStaticStringElement == false) && (binaryNumeric.Operator == NumericOperator.Divide) && returnedElement != null)
            {
                IElement exprDenominator = returnedElement.Parameters[1].Value;
                IElement nullIffZeroElement = ElementFactory.CreateElement("NullIffZero");
                nullIffZeroElement.Parameters[0].Value = exprDenominator;
                returnedElement.Parameters[1].Value = nullIffZeroElement;
            }
            return returnedElement;
        }

        // CastToDecimal(column, (20,6))
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                // Precision and scale go into the cast's second parameter as a two-item collection
                // with a ", " delimiter, e.g. 20 and 6 for the default cast info.
                IElement castElement = (IElement)base.ElementForcedCast(resultColumn, baseColumnCastInfo);

                IStaticNumericElement precisionParameter = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionParameter.Value = baseColumnCastInfo.Precision;
                IStaticNumericElement scaleParameter = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleParameter.Value = baseColumnCastInfo.Scale;
                SqlElementsCollection casts = new SqlElementsCollection();
                casts.Delimiter = ", ";
                casts.Add(precisionParameter);
                casts.Add(scaleParameter);
                castElement.Parameters[1].Value = (IElement)casts;

                return castElement;
            }
            else
            {            
                return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
            }
        }

        protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            // Only columns whose NumericExpression2 is a NumericFunction are handled here;
            // everything else goes to the base translation.
            if ((sqlColumn.NumericExpression2 != null) &&
                (sqlColumn.NumericExpression2 is NumericFunction))
            {
                IElement functionElement = NumericFunctionTranslator((NumericFunction)sqlColumn.NumericExpression2, info);

                // The alias is used only when it exists and useAlias is true; otherwise the bare
                // function element is returned.
                if ((sqlColumn.Alias == null) ||
                    (sqlColumn.Alias != null && useAlias == false))
                {
                    return functionElement;
                }
                else
                {
                    // The function is wrapped in a CalculatedColumn named after the alias, and its
                    // declaration form is returned.
                    ICalculatedColumn calculatedColumn = (ICalculatedColumn)this.ElementFactory.CreateElement("CalculatedColumn");
                    calculatedColumn.Value = functionElement;
                    ((IElement)calculatedColumn).Name = sqlColumn.Alias;
                    return calculatedColumn.DeclarationColumn();
                }
            }

            return base.ColumnTranslator(sqlColumn, useAlias, info);
        }

        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            // AVG has its argument cast to decimal first, with the generator's default precision
            // and scale, giving Average(CastToDecimal(col, 20, 6)). Other aggregations go to the
            // base.
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                IElement castToDecimalElement = this.ElementFactory.CreateElement("CastToDecimal");
                castToDecimalElement.Parameters[0].Value = column;

                IStaticNumericElement precisionParameter = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                precisionParameter.Value = this.defualtBaseColumnCastInfo.Precision;
                IStaticNumericElement scaleParameter = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                scaleParameter.Value = this.defualtBaseColumnCastInfo.Scale;
                SqlElementsCollection casts = new SqlElementsCollection();
                casts.Delimiter = ", ";
                casts.Add(precisionParameter);
                casts.Add(scaleParameter);
                castToDecimalElement.Parameters[1].Value = (IElement)casts;

                IElement average = this.ElementFactory.CreateElement("Average");
                average.Parameters[0].Value = castToDecimalElement;
                return average;
            }

            return base.ColumnAggregationTranslator(sqlColumn, column);
        }

        protected override string GetElementName(string name)
        {
            // Removes every square bracket, e.g. "[dbo].[Orders]" becomes "dbo.Orders".
            name = name.Replace("[", string.Empty).Replace("]", string.Empty);
            return name;
        }

        private SqlElementsCollection GetPartitionElements(ISqlColumnCollection partitionByColumns)
        {
            // Partition columns are translated without aliases and joined with ", ".
            ElementCollection ElementsCollection = ColumnCollectionTranslator(partitionByColumns, false, new TranslationInfo());
            SqlElementsCollection SQLElementsCollection = new SqlElementsCollection(ElementsCollection);
            SQLElementsCollection.Delimiter = ", ";
            return SQLElementsCollection;
        }

        protected override IElement TableColumnTranslator(ref bool isKey, IDataColumn column)
        {
            IElement tableColumn = ElementFactory.CreateElement("TableColumn");
            // Tags[0] holds the name with brackets stripped and Tags[1] holds the data type's
            // string form.
            tableColumn.Tags[0].Value = GetElementName(column.Name);
            tableColumn.Tags[1].Value = (column.DataType).ToString();

            if (column.NumericPrecision > 0)
            {
                IElement numericPrecision = ElementFactory.CreateElement("NumericPrecision");
                numericPrecision.Tags[0].Value = (column.NumericPrecision).ToString();
                numericPrecision.Tags[1].Value = (column.NumericScale).ToString();
                tableColumn.Parameters[0].Value = numericPrecision;
            }

            // A text column also writes Parameters[0], so a column with positive precision that is
            // also text ends up with the text size instead of NumericPrecision.
            if (column.IsText)
            {
                IStaticStringElement textSize = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                textSize.UseQuat = false;
                // A size of zero or less falls back to "5", written unquoted.
                if (column.DataRealSize > 0)
                    textSize.Value = (column.DataRealSize).ToString();
                else
                    textSize.Value = "5";
                tableColumn.Parameters[0].Value = (IElement)textSize;
            }

            if (column.IsPrimaryKey)
            {
                // isKey is shared by reference across all columns of one table, so the second
                // primary-key column throws ArgumentException.
                if (isKey)
                    throw new System.ArgumentException("Cannot assign two columns as primary keys.");
                tableColumn.Tags[3].Value = "PRIMARY KEY";
                isKey = true;
            }
            return tableColumn;
        }

        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A new generator is built on each call; the factory underneath is the shared
            // singleton.
            SqlServer2005ScriptGenerator generator = new SqlServer2005ScriptGenerator();
            return generator.GenerateScript(sqlTable);
        }
    }
}

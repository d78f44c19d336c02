/*
 * Translates an ISqlTable query model into a SQL script for Abacus by overriding translation hooks
 * of SqlScripter. Most overrides call the base translator first and then reshape the element tree
 * it returns: they wrap values in decimal or integer casts, guard divisions, force plain equality
 * in joins, lowercase both sides of boolean functions, and replace awkward column names.
 * GenerateScript is the entry point. It builds the main statement, puts any pre-statements before
 * it, headed by a START TRANSACTION, puts post-statements after it, and joins them all with one
 * fixed delimiter. The instance keeps a name map and counter that GetElementName reuses, so
 * generated names stay consistent only within one generator.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using Prism.Libraries.QuestionComposition;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
    using Prism.Runtime.UAS.AbstractLanguage;
    using IBooleanExpression = Prism.Libraries.QuestionComposition.Databases.Translation.IBooleanExpression;
    using INumericExpression = Prism.Libraries.QuestionComposition.Databases.Translation.INumericExpression;

    /// <summary>
    /// Every translator override relies on the constructor having set the element factory, the
    /// dialect and the default decimal cast. Element names passed to CreateElement in this class
    /// are resolved by that factory.
    /// </summary>
    public class AbacusScriptGenerator : SqlScripter
    {
        /// <summary>
        /// Maps each name that GetElementName has to replace to its generated identifier, so
        /// repeated uses of one alias produce the same identifier throughout a script.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> namesDictionary;
        /// <summary>
        /// Incremented before each new name is built, so the first replacement is "o1" and the next
        /// is "o2". It is never reset within an instance.
        /// </summary>
        private int nameCounter;

        public AbacusScriptGenerator()
        {
            base.elementFactory = AbacusElementFactory.getMonetElementFactory();
            base.sqlType = SqlType.SqlServer;
            // Precision 12 and scale 6 are read back wherever this class builds a decimal cast
            // itself: typed nulls and Avg aggregations both get "12, 6" as their second cast
            // parameter.
            base.defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Decimal, 12, 6);
            this.namesDictionary = new Dictionary<string, string>();
            // Starts empty, so GenerateScript adds START TRANSACTION only when statements have
            // been placed in this list before it runs.
            base.preStatments = new SqlElementsCollection();
        }

        public override string GenerateScript(ISqlTable sqlTable)
        {
            // The main statement is built at nesting level 0 before the pre- and post-statement
            // lists are read, but it is still emitted between them.
            IElement element = base.CreateSqlTableScriptElements(sqlTable, 0);
            SqlElementsCollection elements = new SqlElementsCollection();
            // This exact string is placed between consecutive statements in the returned script,
            // so anything that splits the script back into statements must use the same text.
            elements.Delimiter = ";B99E3EF2-599E-44f4-85E5-8DDD80960701 ";
            if (base.preStatments != null)
            {
                // The START TRANSACTION element is inserted into the shared preStatments list
                // itself, at index 0, rather than into the local collection.
                if (base.preStatments.Count > 0)
                {
                    IStaticStringElement element2 = (IStaticStringElement)base.ElementFactory.CreateElement("StaticStringElement");
                    // With UseQuat false the text is emitted as bare SQL rather than as a quoted
                    // literal, as with the other keyword strings built in this class.
                    element2.UseQuat = false;
                    element2.Value = "START TRANSACTION ";
                    base.preStatments.Insert(0, element2);
                }
                for (int i = 0; i < base.preStatments.Count; i++)
                {
                    elements.Add(base.preStatments[i]);
                }
            }
            // The resulting order is: pre-statements (headed by START TRANSACTION when present),
            // then the main statement, then post-statements.
            elements.Add(element);
            if (base.postStatments != null)
            {
                for (int i = 0; i < base.postStatments.Count; i++)
                {
                    elements.Add(base.postStatments[i]);
                }
            }
            return elements.StringValue();
        }

        /// <summary>
        /// Delegates unchanged; the base union translation is kept for this dialect.
        /// </summary>
        protected override IElement UnionWithTranslator(ISqlTable sqlTable, IElement baseTableSelect)
        {
            return base.UnionWithTranslator(sqlTable, baseTableSelect);
        }

        /// <summary>
        /// Non-null string constants get every backslash doubled, so a\b is emitted as a\\b. A null
        /// constant becomes the base null element wrapped in CastToDecimal with the default "12,
        /// 6", giving a typed decimal null. Non-null values that are not static strings are
        /// returned exactly as the base produced them.
        /// </summary>
        protected override IElement ColumnConstantTranslator(object constantValue)
        {
            IElement result = base.ColumnConstantTranslator(constantValue);
            if (constantValue != null)
            {
                if (result is IStaticStringElement)
                {
                    ((StaticStringElement)result).Value = ((StaticStringElement)result).Value.Replace(@"\", @"\\");
                    return result;
                }
            }
            else if (constantValue == null)
            {
                // The base element produced for null becomes parameter 0 of the cast; parameter 1
                // receives the precision and scale pair built below.
                IElement result2 = base.ElementFactory.CreateElement("CastToDecimal");
                result2.Parameters[0].Value = result;

                IStaticNumericElement element2 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element2.Value = base.defualtBaseColumnCastInfo.Precision;

                IStaticNumericElement element3 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element3.Value = base.defualtBaseColumnCastInfo.Scale;

                // The two numbers are joined by ", ", which gives "12, 6" with the default cast
                // info.
                SqlElementsCollection elements = new SqlElementsCollection();
                elements.Delimiter = ", ";
                elements.Add(element2);
                elements.Add(element3);

                result2.Parameters[1].Value = elements;
                return result2;
            }
            return result;
        }

        /// <summary>
        /// A division whose right side is the literal number 0 is never emitted; it is replaced by
        /// the typed decimal null from ColumnConstantTranslator. Any other binary operation has
        /// both operands translated and placed into the operator element. For divisions the right
        /// operand is additionally wrapped in NullIffZero, so a / b becomes a / NullIffZero(b).
        /// </summary>
        protected override IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement element = null;
            IElement element2 = base.NumericOperatorTranslator(binaryNumeric.Operator);

            // Only a literal number on the right is checked here. Divisors that are expressions
            // fall through to the NullIffZero wrapping below.
            if (binaryNumeric.Operator == NumericOperator.Divide && binaryNumeric.RExpression is INumber)
            {
                INumber number = (INumber)binaryNumeric.RExpression;
                if (number.Value == 0)
                {
                    return this.ColumnConstantTranslator(null);
                }
            }

            // A missing operand leaves the matching operator parameter null instead of being
            // translated.
            IElement lExpression = null;
            if (binaryNumeric.LExpression != null)
            {
                lExpression = base.ExpressionTranslator(binaryNumeric.LExpression, info);
            }

            IElement rExpression = null;
            if (binaryNumeric.RExpression != null)
            {
                rExpression = base.ExpressionTranslator(binaryNumeric.RExpression, info);
            }

            element2.Parameters[0].Value = lExpression;
            element2.Parameters[1].Value = rExpression;
            element = element2;

            IElement result = element;
            if (!(result is IStaticStringElement))
            {
                if (binaryNumeric.Operator == NumericOperator.Divide && result != null)
                {
                    // This reads back the operand that was just translated, so the wrapper
                    // surrounds exactly the translated divisor.
                    IElement rightSide = result.Parameters[1].Value;

                    IElement element5 = base.ElementFactory.CreateElement("NullIffZero");
                    element5.Parameters[0].Value = rightSide;

                    result.Parameters[1].Value = element5;
                }
            }
            return result;
        }

        /// <summary>
        /// Two cases are handled here, and everything else goes to the base. When
        /// NumericExpression2 is a NumericFunction, it is translated through this class's
        /// NumericFunctionTranslator. When the expression is a one-column subquery counting rows,
        /// it becomes Coalesce(subquery, 0) before the column's own aggregation is applied, so an
        /// empty count yields 0 rather than NULL.
        /// </summary>
        protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            if (sqlColumn.NumericExpression2 != null && sqlColumn.NumericExpression2 is NumericFunction)
            {
                IElement element = this.NumericFunctionTranslator((NumericFunction)sqlColumn.NumericExpression2, info);
                // This reduces to "no alias, or aliases not wanted". In that case the bare
                // expression is returned instead of a named calculated column.
                if ((sqlColumn.Alias == null) || ((sqlColumn.Alias != null) && !useAlias))
                {
                    return element;
                }
                ICalculatedColumn element2 = (ICalculatedColumn)base.ElementFactory.CreateElement("CalculatedColumn");
                element2.Value = element;
                // The alias goes through GetElementName, so it is either quoted or replaced by a
                // generated "o" name.
                element2.Name = this.GetElementName(sqlColumn.Alias);
                return element2.DeclarationColumn();
            }
            if (((sqlColumn.NumericExpression != null) && (sqlColumn.NumericExpression is SqlTable)) && (((SqlTable)sqlColumn.NumericExpression).Columns.Count == 1))
            {
                if ((((SqlTable)sqlColumn.NumericExpression).Columns[0].Aggregation == ColumnAggregation.Count) || (((SqlTable)sqlColumn.NumericExpression).Columns[0].Aggregation == ColumnAggregation.DistinctCount))
                {
                    // Coalesce receives a single parameter holding both arguments, the subquery
                    // and the literal 0, joined by ", ".
                    SqlElementsCollection elements = new SqlElementsCollection();
                    elements.Delimiter = ", ";
                    IElement element3 = base.ExpressionTranslator(sqlColumn.NumericExpression, info);
                    IStaticNumericElement element4 = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                    element4.Value = 0;
                    elements.Add(element3);
                    elements.Add(element4);
                    IElement element5 = base.ElementFactory.CreateElement("Coalesce");
                    element5.Parameters[0].Value = elements;
                    // The column's own aggregation is applied to the coalesced value through this
                    // class's override, so Avg here would also get the decimal cast.
                    IElement result = this.ColumnAggregationTranslator(sqlColumn, element5);
                    if ((sqlColumn.Alias == null) || ((sqlColumn.Alias != null) && !useAlias))
                    {
                        return result;
                    }
                    ICalculatedColumn element7 = (ICalculatedColumn)base.ElementFactory.CreateElement("CalculatedColumn");
                    element7.Value = result;
                    element7.Name = this.GetElementName(sqlColumn.Alias);
                    return element7.DeclarationColumn();
                }
            }
            return base.ColumnTranslator(sqlColumn, useAlias, info);
        }

        /// <summary>
        /// For decimal casts, the base cast element's parameter 1 is replaced with "precision,
        /// scale" taken from the given info, for example "12, 6". All other cast kinds are returned
        /// exactly as the base built them.
        /// </summary>
        protected override IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement element = base.ElementForcedCast(resultColumn, baseColumnCastInfo);

                IStaticNumericElement element2 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element2.Value = baseColumnCastInfo.Precision;

                IStaticNumericElement element3 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element3.Value = baseColumnCastInfo.Scale;

                SqlElementsCollection elements = new SqlElementsCollection();
                elements.Delimiter = ", ";
                elements.Add(element2);
                elements.Add(element3);

                element.Parameters[1].Value = elements;

                return element;
            }
            else
            {
                return base.ElementForcedCast(resultColumn, baseColumnCastInfo);
            }
        }

        /// <summary>
        /// The base translation is returned uncast for anything date-like: a DateTimeFunction, a
        /// column wrapping one, a column whose level lies in a Time or TimeStamp dimension, or a
        /// table whose last column's level does. After that, a Rank function is wrapped in
        /// CastToInt and a measures-level column in CastToDecimal. Everything else passes through
        /// unchanged.
        /// </summary>
        protected override IElement NumericExpressionTranslator(INumericExpression numericExpression, TranslationInfo info)
        {
            IElement element = base.NumericExpressionTranslator(numericExpression, info);
            if (numericExpression is DateTimeFunction)
            {
                return element;
            }
            else if (numericExpression is ISqlColumn && ((ISqlColumn)numericExpression).NumericExpression is DateTimeFunction)
            {
                return element;
            }
            else if (numericExpression is ISqlColumn && ((ISqlColumn)numericExpression).Level != null)
            {
                if (((ILevelExpression)((ISqlColumn)numericExpression).Level).ParentDimension.DimensionType == DimensionTypes.Time ||
                    ((ILevelExpression)((ISqlColumn)numericExpression).Level).ParentDimension.DimensionType == DimensionTypes.TimeStamp)
                {
                    return element;
                }
            }
            // Only the last column of the table decides whether it counts as a date-time table.
            if (numericExpression is SqlTable && ((SqlTable)numericExpression).Columns.Last.Level != null)
            {
                if (((ILevelExpression)((SqlTable)numericExpression).Columns.Last.Level).ParentDimension.DimensionType == DimensionTypes.Time ||
                    ((ILevelExpression)((SqlTable)numericExpression).Columns.Last.Level).ParentDimension.DimensionType == DimensionTypes.TimeStamp)
                {
                    return element;
                }
            }

            IElement result = null;
            if (numericExpression is INumericFunction && ((INumericFunction)numericExpression).Type == NumericFunctionType.Rank)
            {
                result = base.ElementFactory.CreateElement("CastToInt");
                result.Parameters[0].Value = element;
            }
            else if (numericExpression is ISqlColumn && ((ISqlColumn)numericExpression).Level != null && ((ISqlColumn)numericExpression).Level.LevelType == LevelTypes.Measures_Level)
            {
                // Only parameter 0 is set here, unlike the null and Avg casts, which also fill
                // precision and scale in parameter 1.
                result = base.ElementFactory.CreateElement("CastToDecimal");
                result.Parameters[0].Value = element;
            }
            else
            {
                return element;
            }
            return result;
        }

        protected override IElement DateTimeFunctionTranslator(IDateTimeFunction dateTimeFunction, TranslationInfo info)
        {
            IElement result = null;
            // Only CreateFromLevels is handled; any other date-time function type returns null.
            if (dateTimeFunction.Type == DateTimeFunctionType.CreateFromLevels)
            {
                // The element stored in "year" is the whole date-time creator; its six parameter
                // slots are filled below.
                IElement year = base.ElementFactory.CreateElement("DateTimeCreator");

                IElement element2 = null;
                IElement element3 = null;
                IElement element4 = null;
                IElement element5 = null;
                IElement element6 = null;
                IElement element7 = null;

                // The array holds six nulls, copied from the locals. Slot i corresponds to
                // function parameter i, and a slot stays null unless a branch below assigns it.
                IElement[] elements = new IElement[] { element2, element3, element4, element5, element6, element7 };
                for (int i = 0; i < dateTimeFunction.Parameters.Count; i++)
                {
                    if (((SqlColumn)dateTimeFunction.Parameters[i]).Type != ColumnType.Quarters)
                    {
                        if (!((ISqlColumn)dateTimeFunction.Parameters[i]).IsConstant || Convert.ToDouble(((ISqlColumn)dateTimeFunction.Parameters[i]).ConstantValue) != 0)
                        {
                            elements[i] = this.ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[i], false, info);
                        }
                    }
                    else if (dateTimeFunction.Parameters.Count == 2)
                    {
                        // A quarter column is handled only when the function has exactly two
                        // parameters. It is turned into the quarter's first month through
                        // QuarterToFirstMonth, and in any other layout its slot stays null.
                        IElement rightSide = this.ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[i], false, info);
                        IElement firstMonth = base.ElementFactory.CreateElement("QuarterToFirstMonth");
                        firstMonth.Parameters[0].Value = rightSide;
                        elements[i] = firstMonth;
                    }
                }
                // Slots beyond the supplied parameters are filled with constants: indices 0 to 2
                // get 1 and indices 3 to 5 get 0. With parameters [year, quarter], the creator
                // receives year, QuarterToFirstMonth(quarter), 1, 0, 0, 0.
                for (int i = dateTimeFunction.Parameters.Count; i < 6; i++)
                {
                    if (i < 3)
                    {
                        elements[i] = this.ColumnConstantTranslator(1);
                    }
                    else
                    {
                        elements[i] = this.ColumnConstantTranslator(0);
                    }
                }
                // Setup the date time creator
                for (int i = 0; i < elements.Length; i++)
                {
                    // This copies all six slots, nulls included, so the creator element must
                    // expose at least six parameters.
                    year.Parameters[i].Value = elements[i];
                }

                result = year;
            }
            return result;
        }

        /// <summary>
        /// For Avg the base result is discarded and rebuilt as CastToDecimal(Average(column)) with
        /// the default "12, 6". Every other aggregation returns the base result.
        /// </summary>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            IElement result = base.ColumnAggregationTranslator(sqlColumn, column);
            if (sqlColumn.Aggregation == ColumnAggregation.Avg)
            {
                IElement avg = base.ElementFactory.CreateElement("Average");
                avg.Parameters[0].Value = column;

                IElement element3 = base.ElementFactory.CreateElement("CastToDecimal");
                element3.Parameters[0].Value = avg;

                IStaticNumericElement element4 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element4.Value = base.defualtBaseColumnCastInfo.Precision;

                IStaticNumericElement element5 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element5.Value = base.defualtBaseColumnCastInfo.Scale;

                SqlElementsCollection elements = new SqlElementsCollection();
                elements.Delimiter = ", ";
                elements.Add(element4);
                elements.Add(element5);

                element3.Parameters[1].Value = elements;
                return element3;
            }
            return result;
        }

        protected override IElement BooleanFunctionTranslator(IBooleanFunction booleanFunction)
        {
            // convert like to lowercase
            booleanFunction.Parameters[2] = (StaticString)booleanFunction.Parameters[2].ToString().ToLower();
            // Parameter 2 was overwritten on the caller's function object before this call, so the
            // base translation already carries the lowered text.
            IElement element = base.BooleanFunctionTranslator(booleanFunction);
            IElement element2 = base.ElementFactory.CreateElement("ToLower");
            // The translated element's first operand is moved inside a ToLower element. Both sides
            // are then compared in lower case, and this applies to every boolean function routed
            // here.
            element2.Parameters[0].Value = element.Parameters[0].Value;
            element.Parameters[0].Value = element2;
            return element;
        }

        /// <summary>
        /// With a negative distance, the base element's parameter 0 is cleared and parameter 2
        /// receives the absolute distance, so -3 becomes 3. Zero and positive distances keep the
        /// base result unchanged.
        /// </summary>
        protected override IElement MemberFunctionTranslator(ILevel modifierLevel, int distance, IElement column)
        {
            IElement result = base.MemberFunctionTranslator(modifierLevel, distance, column);
            if (distance < 0)
            {
                IStaticNumericElement element2 = (IStaticNumericElement)base.ElementFactory.CreateElement("StaticNumericElement");
                element2.Value = distance * -1;
                result.Parameters[0].Value = null;
                result.Parameters[2].Value = element2;
            }
            return result;
        }

        /// <summary>
        /// The nullEquality argument is ignored: joins always use plain equality, without the
        /// null-matching form.
        /// </summary>
        protected override IElement JoinOnConditionColumnsEqualityTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn, bool nullEquality)
        {
            return base.JoinOnConditionColumnsEqualityTranslator(leftSqlColumn, rightSqlColumn, false);
        }

        /// <summary>
        /// Multi-level join conditions also reduce to the same plain column equality.
        /// </summary>
        protected override IElement JoinOnCondtionMultiLevelTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn)
        {
            IElement result = base.JoinOnConditionColumnsEqualityTranslator(leftSqlColumn, rightSqlColumn, false);
            return result;
        }

        /// <summary>
        /// Rank reads partition columns from parameter 1 and the order-by from parameter 3.
        /// ConditionalAggregation with Count or DistinctCount reads the aggregation kind from
        /// parameter 0, the condition from 1, the key column from 2 and the counted column from 3.
        /// Other function types and aggregations go to the base translator.
        /// </summary>
        protected override IElement NumericFunctionTranslator(INumericFunction numericFunction, TranslationInfo info)
        {
            if (numericFunction.Type == NumericFunctionType.Rank)
            {
                ISqlColumnCollection columns = (ISqlColumnCollection)numericFunction.Parameters[1];
                OrderByColumn orderBy = (OrderByColumn)numericFunction.Parameters[3];
                ISqlColumnCollection ssColumns = (ISqlColumnCollection)numericFunction.Parameters[4];
                OrderByColumn ssOrderBy = (OrderByColumn)numericFunction.Parameters[5];

                ElementCollection paritionElements = this.ColumnCollectionTranslator(columns, false, info);
                SqlElementsCollection SqlPartitionByColumns = new SqlElementsCollection(paritionElements);
                SqlPartitionByColumns.Delimiter = ", ";

                // The order column is translated with a fresh TranslationInfo rather than the
                // caller's info, and its direction text is then written into Tags[2].
                IElement trlOrderColumn = this.ColumnTranslator(orderBy.Column, false, new TranslationInfo());
                trlOrderColumn.Tags[2].Value = orderBy.Direction.ToString();

                IElement rank;
                // Rank is chosen only when a seventh parameter exists and is the boolean true.
                // Otherwise DenseRank is used.
                if (numericFunction.Parameters.Count == 7 && numericFunction.Parameters[6] is bool && (bool)numericFunction.Parameters[6])
                {
                    rank = base.ElementFactory.CreateElement("Rank");
                }
                else
                {
                    rank = base.ElementFactory.CreateElement("DenseRank");
                }

                // Without partition columns, the element chosen above is replaced by Rank2, so the
                // Rank or DenseRank choice does not reach the output in that case.
                if (SqlPartitionByColumns.Count > 0)
                {
                    rank.Parameters[0].Value = SqlPartitionByColumns;
                }
                else
                {
                    rank = base.ElementFactory.CreateElement("Rank2");
                }
                
                rank.Parameters[1].Value = trlOrderColumn;
                
                return rank;
            }
            else if (numericFunction.Type == NumericFunctionType.ConditionalAggregation)
            {
                if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Count || (ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.DistinctCount)
                {
                    IElement result = null;
                    IElement condition = base.ExpressionTranslator((IBooleanExpression)numericFunction.Parameters[1], info);
                    IElement kcolumn = base.NumericExpressionTranslator((INumericExpression)numericFunction.Parameters[2], info);

                    IElement countColumn = null;
                    // A counted column that is a null constant is emitted as the bare keyword NULL
                    // instead of going through numeric translation.
                    if ((numericFunction.Parameters[3] is ISqlColumn) && ((ISqlColumn)numericFunction.Parameters[3]).IsConstant && ((ISqlColumn)numericFunction.Parameters[3]).ConstantValue == null)
                    {
                        IStaticStringElement tempCountColumn = (IStaticStringElement)base.ElementFactory.CreateElement("StaticStringElement");
                        tempCountColumn.UseQuat = false;
                        tempCountColumn.Value = "NULL";
                        countColumn = tempCountColumn;
                    }
                    else
                    {
                        countColumn = base.NumericExpressionTranslator((INumericExpression)numericFunction.Parameters[3], info);
                    }

                    // COUNT uses ConditionalAggregation with the function text in parameter 0.
                    // DistinctCount swaps in a separate element whose three parameters start with
                    // the condition.
                    result = base.ElementFactory.CreateElement("ConditionalAggregation");
                    IStaticStringElement funtion = (IStaticStringElement)base.ElementFactory.CreateElement("StaticStringElement");
                    funtion.UseQuat = false;
                    if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Count)
                    {
                        funtion.Value = "COUNT";
                    }
                    else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.DistinctCount)
                    {
                        result = base.ElementFactory.CreateElement("ConditionalAggregationDistinctCount");
                        result.Parameters[0].Value = condition;
                        result.Parameters[1].Value = kcolumn;
                        result.Parameters[2].Value = countColumn;

                        return result;
                    }
                    result.Parameters[0].Value = funtion;
                    result.Parameters[1].Value = condition;
                    result.Parameters[2].Value = kcolumn;
                    result.Parameters[3].Value = countColumn;

                    return result;
                }
            }
            return base.NumericFunctionTranslator(numericFunction, info);
        }

        /// <summary>
        /// The &amp;&amp; binds tighter than ||, so a name is replaced when it contains "-", or
        /// when it contains both "(" and ")". Replaced names are memoized: "a-b" gives "o1" on
        /// every call and "x(y)" then gives "o2". A name with only "(" is quoted. Other names are
        /// returned wrapped in double quotes as they are, while generated names are not quoted.
        /// </summary>
        protected override string GetElementName(string name)
        {
            if (name.Contains("-") || name.Contains("(") && name.Contains(")"))
            {
                string result = "";
                if (!this.namesDictionary.TryGetValue(name, out result))
                {
                    this.nameCounter++;
                    result = "o" + this.nameCounter.ToString();
                    this.namesDictionary.Add(name, result);
                }
                return result;
            }
            else
            {
                return "\"" + name + "\"";
            }
        }

        /// <summary>
        /// The column name is written to Tags[0], the SQL type to Tags[1], the text length to
        /// Parameters[0] and the key marker to Tags[3]. The isKey flag is shared by reference
        /// across all columns of one table, and a second primary key throws ArgumentException.
        /// </summary>
        protected override IElement TableColumnTranslator(ref bool isKey, IDataColumn column)
        {
            IElement element = base.ElementFactory.CreateElement("TableColumn");
            element.Tags[0].Value = this.GetElementName(column.Name);
            if (column.IsText)
            {
                element.Tags[1].Value = "VARCHAR";
            }
            else if (column.DataType == System.Data.SqlDbType.DateTime)
            {
                element.Tags[1].Value = "TIMESTAMP";
            }
            else if (column.IsFloatingPoint)
            {
                // Floating-point columns with both precision and scale 0 are declared BIGINT, and
                // any other precision or scale gives DOUBLE.
                if (column.NumericScale == 0 && column.NumericPrecision == 0)
                {
                    element.Tags[1].Value = "BIGINT";
                }
                else
                {
                    element.Tags[1].Value = "DOUBLE";
                }
            }
            else
            {
                // Remaining types are emitted as the SqlDbType member name, for example "Int".
                element.Tags[1].Value = column.DataType.ToString();
            }

            // A length is written only for text columns, and only when precision is not positive
            // or the column is a date-time. It is DataRealSize, or 5 when that is zero or
            // negative.
            if (column.NumericPrecision <= 0 || column.IsDateTime)
            {
                if (column.IsText)
                {
                    IStaticStringElement element2 = (IStaticStringElement)base.ElementFactory.CreateElement("StaticStringElement");
                    element2.UseQuat = false;
                    if (column.DataRealSize <= 0)
                    {
                        element2.Value = "5";
                    }
                    else
                    {
                        element2.Value = column.DataRealSize.ToString();
                    }
                    element.Parameters[0].Value = element2;
                }
            }
            if (column.IsPrimaryKey)
            {
                if (isKey)
                {
                    throw new ArgumentException("Cannot assign two columns as primary keys.");
                }
                element.Tags[3].Value = "PRIMARY KEY";
                isKey = true;
            }
            return element;
        }

        protected override string GetDateTimeValue(DateTime dt)
        {
            // Years before 1900 are raised to 1900 keeping month, day and time; milliseconds are
            // dropped, and 29 February becomes 28 February since 1900 is not a leap year.
            dt = Helpers.RaiseTo1900(dt);
            StringBuilder builder = new StringBuilder("TO_DATE('");
            // The "u" format is yyyy-MM-dd HH:mm:ssZ. It applies no time zone conversion, and
            // trimming the trailing Z leaves exactly the shape the TO_DATE mask below expects.
            builder.Append(dt.ToString("u").TrimEnd(new char[] { 'Z' }));
            builder.Append("', 'YYYY-MM-DD HH24:MI:SS')");
            return builder.ToString();
        }
        /// <summary>
        /// Translates partition columns with a fresh TranslationInfo and joins them with ", ", the
        /// same steps the Rank branch performs inline.
        /// </summary>
        private SqlElementsCollection GetPartitionElements(ISqlColumnCollection partitionByColumns)
        {
            ElementCollection paritionElements = this.ColumnCollectionTranslator(partitionByColumns, false, new TranslationInfo());
            SqlElementsCollection SqlPartitionByColumns = new SqlElementsCollection(paritionElements);
            SqlPartitionByColumns.Delimiter = ", ";
            return SqlPartitionByColumns;
        }

        /// <summary>
        /// Names starting with ".sys", compared case-insensitively, are returned untouched. The
        /// length check keeps Substring from throwing on names shorter than four characters.
        /// Otherwise every "]" is doubled, so "a]b" becomes "a]]b".
        /// </summary>
        private static string GetQualifiedTableName(string tableName)
        {
            if ((tableName.Length >= 4) && (tableName.Substring(0, 4).ToLower() == ".sys"))
            {
                return tableName;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < tableName.Length; i++)
            {
                if (tableName[i] == ']')
                {
                    builder.Append("]]");
                }
                else
                {
                    builder.Append(tableName[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each call uses a new generator, so the name map, the name counter and the pre-statement
        /// list start empty, and the first generated name is "o1" again.
        /// </summary>
        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            AbacusScriptGenerator generator = new AbacusScriptGenerator();
            return generator.GenerateScript(sqlTable);
        }
    }
}

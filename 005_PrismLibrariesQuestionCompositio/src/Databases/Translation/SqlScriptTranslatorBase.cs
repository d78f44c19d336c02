/*
 * Turns an ISqlTable description into a tree of script elements and renders that tree as SQL text
 * with StringValue. CreateSqlTableScriptElements fills a Select with the select list, GROUP BY,
 * ORDER BY, WHERE and FROM parts. SelectFromTableTranslator builds the FROM part and its joins,
 * and InnerSqlTableTranslator calls back into CreateSqlTableScriptElements for every nested
 * source, so a chain of FromTable links becomes nested selects. Column, boolean, comparison,
 * join-condition, aggregation and time-function translators each return one element subtree, and
 * the callers plug these into numbered Parameters slots of the parent element. Every element comes
 * from the shared elementFactory, which the base constructor leaves unassigned, so it must be set
 * before any translation call.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    // SqlTableJoinType and ComparisonOperator stand in SqlTableJoinType.cs and ComparisonOperator.cs.

    /// <summary>
    /// Scriptier for Sql DataBase
    /// </summary>
    public class SqlScriptTranslatorBase : ISqlScriptTranslator
    {
        #region members

        /// <summary>
        /// Source of every element this class creates; every translator reads it through
        /// ElementFactory, so while it is null any translation fails on the first CreateElement
        /// call.
        /// </summary>
        protected ISqlElementFactory elementFactory;
        /// <summary>
        /// Passed to each AccumelatedAnd built for join conditions. The base constructor does not
        /// assign it, so it keeps the enum's default value unless a derived constructor sets it.
        /// </summary>
        protected SqlType sqlType;
        #endregion

        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SqlScriptTranslatorBase()
        {
           
        }

        #endregion


        /// <summary>
        /// Represent the type of the sql scripier.
        /// </summary>
        public SqlType SqlType
        {
            get
            {
                return sqlType;
            }
        }

        /// <summary>
        /// Holds the sql element fabric to create the individual sql elements in the sql select.
        /// </summary>
        public ISqlElementFactory ElementFactory
        {
            get
            {
                return this.elementFactory;
            }
        }

        
        #region CreateSqlTableScript
        /// <summary>
        /// Create Sql Table Script
        /// </summary>
        public string CreateSqlTableScript(ISqlTable sqlTable)
        {
            // Builds the whole element tree first, including every nested select and join, and
            // only then renders it; nothing is turned into text before this single StringValue
            // call.
            IElement tableScript = this.CreateSqlTableScriptElements(sqlTable);
            return tableScript.StringValue();
        }

        /// <summary>
        /// this function translate sql table to the containing sql select.
        /// </summary>
        /// <param name="sqlTable"></param>
        /// <returns></returns>
        internal IElement CreateSqlTableScriptElements(ISqlTable sqlTable)
        {
            //--------------------------------
            // Create the basic sql select
            //--------------------------------
            ISelect sqlSelect = (ISelect)this.ElementFactory.CreateElement("Select");

            // Copied as it is, so DISTINCT applies to the whole select list of this level only;
            // nested selects take the flag from their own table.
            sqlSelect.Distinct = sqlTable.IsDistinct;

            //--------------------------------
            // Add the columns expression
            //--------------------------------
            sqlSelect.Columns = this.ColumnCollectionTranslator(sqlTable.Columns, true);


            //--------------------------------
            // Add the group by part
            //--------------------------------
            sqlSelect.GroupBy = this.ColumnCollectionTranslator(sqlTable.GroupBy, false);

            //------------------------
            // add the sorting
            //------------------------
            this.OrderByUpdate(sqlTable.OrderBy, sqlSelect);

            

            //--------------------------------
            // Add the where clause
            //--------------------------------
            sqlSelect.WhereClause = BooleanExpressionTranslator(sqlTable.WhereClause);

            //------------------------------------
            // Add the join part
            //------------------------------------
            sqlSelect.SructedTableName = SelectFromTableTranslator(sqlTable);

            // The same method builds both the outer statement and every nested select placed in a
            // TempTable, so every change here affects each level of nesting.
            return sqlSelect;
        }

        /// <summary>
        /// this function translate the from part of the sql table, including its joins.
        /// </summary>
        /// <param name="sqlTable"></param>
        /// <returns></returns>
        internal IElement SelectFromTableTranslator(ISqlTable sqlTable)
        {
            // The outer table must have a FromTable, because InnerSqlTableTranslator reads that
            // argument's own FromTable to choose between a plain table and a nested select.
            IElement sqlTableElement =  InnerSqlTableTranslator(sqlTable.FromTable);

            // With no joins the single table element is returned directly, without a wrapping
            // collection.
            if (sqlTable.JoinInfo.Count == 0)
            {
                return sqlTableElement;
            }

            // The base table and each join element are rendered one after another with a space
            // between them, giving "base JOIN t1 ON ... JOIN t2 ON ...", in the order JoinInfo
            // enumerates its entries.
            SqlElementsCollection tableJoins = new SqlElementsCollection();
            tableJoins.Delimiter = " ";

            tableJoins.Add(sqlTableElement);
            foreach (KeyValuePair<ISqlTable, ISqlTableJoinInfo> joinInfo in sqlTable.JoinInfo)
            {
                ISqlTable joinedSqlTable = joinInfo.Key;
                ISqlTableJoinInfo joinData = joinInfo.Value;

                // Virtual call, so a derived translator can choose a different join element, for
                // example a hash join, while the FROM layout stays the same.
                IElement joinedSqlTableElement = JoinTranslator(joinData, joinedSqlTable);
 
                tableJoins.Add(joinedSqlTableElement);
            }

            // The collection, not a Select, is returned, so the caller places it directly as the
            // select's table part.
            return tableJoins;


        }

        /// <summary>
        /// Update the order by for the select
        /// </summary>
        /// <param name="orderByColumns"></param>
        /// <param name="resultSelect"></param>
        internal void OrderByUpdate(List<IOrderByColumn> orderByColumns, ISelect resultSelect)
        {
            // An empty list leaves AscendingOrder and OrderBy untouched. The columns are
            // translated without alias, so the ORDER BY repeats the column expression rather than
            // naming a declared alias.
            for (int i = 0; i < orderByColumns.Count; i++ )
            {
               IOrderByColumn orderColumn = orderByColumns[i];
               IElement column = this.ColumnTranslator(orderColumn.Column, false);
               // AscendingOrder is one flag for the whole select and is reset on every pass, so
               // the direction of the last column decides it for all of them. Example: [A
               // ascending, B descending] ends with AscendingOrder false, and A is sorted
               // descending too.
               resultSelect.AscendingOrder = true;
               if (orderColumn.Direction == OrderByDirection.Desc)
               {
                   resultSelect.AscendingOrder = false;
               }

               // Columns are appended, so the ORDER BY keeps the order of the input list.
               resultSelect.OrderBy.Add(column);
            }
        }

        /// <summary>
        /// this function translate sql columns to the matching sql element collection
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="useAlias"></param>
        /// <returns></returns>
        internal ElementCollection ColumnCollectionTranslator(ISqlColumnCollection columns, bool useAlias)
        {
            // A fresh collection per call; an empty column list gives an empty collection, and the
            // columns keep their input order.
            ElementCollection columnsElement = new ElementCollection();
            for (int i = 0; i < columns.Count; i++)
            {
                ISqlColumn columnInfo = columns[i];
               
                //-------------------------------
                // Sql Column
                //-------------------------------
                IElement column = this.ColumnTranslator(columnInfo, useAlias);
                
                //-------------------------------
                // Add to elements
                //-------------------------------
                columnsElement.Add(column);
            }
            return columnsElement;
        }

        /// <summary>
        /// Create a table element, or a temp table holding the inner select when the table has its own source.
        /// </summary>
        /// <param name="sqlTable"></param>
        /// <returns></returns>
        internal IElement InnerSqlTableTranslator(ISqlTable sqlTable)
        {
            IElement sqlTableElement;
            // A table with no FromTable of its own is a leaf and is referred to by name. Any other
            // table is rendered as a nested select, which ends the recursion only when the
            // FromTable chain reaches a leaf.
            if (sqlTable.FromTable == null)
            {
                //-------------------------------
                // Table
                //-------------------------------
                sqlTableElement = this.ElementFactory.CreateElement("Table");
                // Tags[0] carries the table name for the "Table" element; the same slot is used
                // for column qualifiers in ColumnTranslator.
                sqlTableElement.Tags[0].Value = sqlTable.Name;

                return sqlTableElement;
            }

            //-------------------------
            // Create the table name
            //-------------------------
            IStaticStringElement tableName = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
            // UseQuat is turned off for the nested select's name, while the string constants in
            // comparisons keep the factory default.
            tableName.UseQuat = false;
            tableName.Value = sqlTable.Name;


            sqlTableElement = this.ElementFactory.CreateElement("TempTable");

            // Recursion: the nested table's complete select goes in slot 0 and its name in slot 1,
            // so the nested select is referred to by that name in the enclosing query.
            sqlTableElement.Parameters[0].Value = this.CreateSqlTableScriptElements(sqlTable);
            sqlTableElement.Parameters[1].Value = tableName;

            return sqlTableElement;
        }

        /// <summary>
        /// this function translate sql join to string
        /// </summary>
        /// <param name="joinInfo"></param>
        /// <param name="joinedTable"></param>
        /// <returns></returns>
        internal virtual IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable joinedTable)
        {
            // Only slots 1 and 2 of the join element are filled: slot 1 gets the joined table (a
            // plain table or a nested select) and slot 2 the ON condition. Slot 0 keeps the
            // factory's default.
            IElement tableElement = this.InnerSqlTableTranslator(joinedTable);

            //----------------------------
            // Join on condition
            //----------------------------
            IElement joinCondition = this.JoinOnConditionTranslator(joinInfo.JoinLeftColumns, joinInfo.JoinRightColumns);

            // A join type other than the three below leaves joinElement null, and the slot
            // assignment after the branches then throws NullReferenceException.
            IElement joinElement = null;
            if (joinInfo.Type == SqlTableJoinType.Inner)
            {
                joinElement = ElementFactory.CreateElement("InnerJoinNew");
            }
            else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
            {
                joinElement = ElementFactory.CreateElement("LeftOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.RightOuter)
            {
                joinElement = ElementFactory.CreateElement("RightOuterJoin");
            }

            joinElement.Parameters[1].Value = tableElement;
            joinElement.Parameters[2].Value = joinCondition;

            return  joinElement;


        }

        /// <summary>
        /// Join On Condition Translator
        /// </summary>
        /// <param name="leftColumns"></param>
        /// <param name="rightColumns"></param>
        /// <returns></returns>
        internal IElement JoinOnConditionTranslator(ISqlColumnCollection leftColumns, ISqlColumnCollection rightColumns)
        {
            //------------------------------------
            // Accumelated and for the conditions
            //------------------------------------
            AccumelatedAnd accumelatedConditions = new AccumelatedAnd(this.SqlType);

            //------------------------------------
            // Group the columns by dimension
            //------------------------------------
            Dictionary<IDimension, ISqlColumnCollection> leftDimensionToColumns = leftColumns.DimensionToColumns();
            // Both sides are grouped by dimension so that each dimension's columns are compared
            // only with the other side's columns of the same dimension.
            Dictionary<IDimension, ISqlColumnCollection> rightDimensionToColumns = rightColumns.DimensionToColumns();

            // One parenthesized group per dimension on the left side. Example: left {Time: [Year,
            // Month], Geo: [Country]} gives "(Year cond AND Month cond) AND (Country cond)", where
            // each cond is the null-aware equality built in ColumnsEqualityTranslator.
            foreach (KeyValuePair<IDimension, ISqlColumnCollection> pair in leftDimensionToColumns)
            {
                //--------------------------------
                // Get object left and right
                //--------------------------------
                IDimension dimension = pair.Key;
                ISqlColumnCollection leftDimensionColumns = pair.Value;
                // Dictionary indexer: every dimension on the left must also exist on the right, or
                // KeyNotFoundException is thrown. Dimensions that appear only on the right are
                // ignored.
                ISqlColumnCollection rightDimensionColumns = rightDimensionToColumns[dimension];

                //--------------------------------
                // dimentional join
                //--------------------------------
                IElement columnsJoin = this.JoinDimensionalOnConditionTranslator(leftDimensionColumns, rightDimensionColumns);

                //--------------------------------
                // Add parentheses
                //--------------------------------
                IElement columnsJoinParentheses = ElementFactory.CreateElement("Parentheses");
                // The parentheses keep each dimension's own AND group together inside the outer
                // AND.
                columnsJoinParentheses.Parameters[0].Value = columnsJoin;
                
                //--------------------------------
                // Add the condition to the rest
                //--------------------------------
                accumelatedConditions.Add(columnsJoinParentheses);
            }

            // AccumelatedAnd is itself an element and is returned directly as the ON condition;
            // with no left columns it holds no conditions.
            return accumelatedConditions;
        }

        /// <summary>
        /// Join in dimension on condition translation
        /// </summary>
        /// <param name="joinOnConditionLeftColumns">collection of left columns. must be the same in count as the right</param>
        /// <param name="joinOnConditionRightColumns"></param>
        /// <returns></returns>
        internal IElement JoinDimensionalOnConditionTranslator(ISqlColumnCollection joinOnConditionLeftColumns, ISqlColumnCollection joinOnConditionRightColumns)
        {
            //-----------------------
            // Create a new and
            //-----------------------
            AccumelatedAnd leftJoinCondition = new AccumelatedAnd(this.SqlType);

            //------------------------------------
            // Add all the join columns conditions
            //------------------------------------
            for (int i = 0; i < joinOnConditionLeftColumns.Count; i++ )
            {
                // Columns are paired by position, so the left and right lists must be in matching
                // order, and the right list must hold at least as many columns as the left. Extra
                // right columns are never read.
                ISqlColumn joinLeftColumn = joinOnConditionLeftColumns[i];
                // Pairing by index means that reordering either column collection silently changes
                // which columns are compared.
                ISqlColumn joinRightColumn = joinOnConditionRightColumns[i];

                //-------------------------------
                // translate the columns equality
                //-------------------------------
                IElement columnEquality = this.ColumnsEqualityTranslator(joinLeftColumn, joinRightColumn, true);

                //-------------------------------
                // Add equality
                //-------------------------------
                leftJoinCondition.Add(columnEquality);
            }

            return leftJoinCondition;
        }

        /// <summary>
        /// This function translate the equality of two columns, optionally treating two nulls as equal
        /// </summary>
        /// <param name="leftSqlColumn"></param>
        /// <param name="rightSqlColumn"></param>
        /// <param name="nullEquality"></param>
        /// <returns></returns>
        internal IElement ColumnsEqualityTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn, bool nullEquality)
        {
            //------------------------
            // Create the left column
            //------------------------
            IElement leftColumn = this.ColumnTranslator(leftSqlColumn, false);

            //------------------------
            // create the second column
            //------------------------
            IElement rightColumn = this.ColumnTranslator(rightSqlColumn, false);

            //----------------------------
            // create the join on condition
            //----------------------------
            IElement columnsJoin = this.ElementFactory.CreateElement("Equal");

            // Slot 0 holds the left operand and slot 1 the right one, giving "left = right".
            columnsJoin.Parameters[0].Value = leftColumn;
            columnsJoin.Parameters[1].Value = rightColumn;

            //-----------------------
            // Check if need null equality
            //-----------------------
            if (nullEquality)
            {
                //-----------------------
                // Equality if both columns are null
                //-----------------------
                IElement leftIsNull = this.ElementFactory.CreateElement("IsNull");
                // The same left and right element objects are placed both under Equal and under
                // IsNull, so these subtrees are shared, not duplicated.
                leftIsNull.Parameters[0].Value = leftColumn;

                IElement rightIsNull = this.ElementFactory.CreateElement("IsNull");
                rightIsNull.Parameters[0].Value = rightColumn;

                IElement bothAreNulls = this.ElementFactory.CreateElement("And");
                bothAreNulls.Parameters[0].Value = leftIsNull;
                bothAreNulls.Parameters[1].Value = rightIsNull;

                IElement bothAreNullsParentheses = this.ElementFactory.CreateElement("Parentheses");
                bothAreNullsParentheses.Parameters[0].Value = bothAreNulls;

                //-----------------------
                // Add to the other sql expression
                //-----------------------
                IElement nullEqualityOperator = this.ElementFactory.CreateElement("Or");

                // Resulting shape: "l = r OR (l IS NULL AND r IS NULL)". Plain "=" is never true
                // for two nulls, so the second branch is what lets null keys match.
                nullEqualityOperator.Parameters[0].Value = columnsJoin;
                nullEqualityOperator.Parameters[1].Value = bothAreNullsParentheses;
               

                // No outer parentheses are added here; JoinOnConditionTranslator wraps the whole
                // dimension group instead.
                return nullEqualityOperator;
            }

            

            // Plain equality, used when null equality is not asked for.
            return columnsJoin;
        }

        /// <summary>
        /// this function translate a boolean expression, it wrap it in parentheses if the expression
        /// is in the parentheses.
        /// </summary>
        /// <param name="booleanExpression"></param>
        /// <returns></returns>
        internal IElement BooleanExpressionTranslator(IBooleanExpression booleanExpression)
        {
            // Stays null when the expression is none of the four kinds handled below; the
            // InParentheses check can still wrap that null in a Parentheses element.
            IElement resultSqlElement = null;

            // A binary node is translated depth-first: both sides recursively, then the operator.
            // A missing side leaves its operator slot null.
            if (booleanExpression is IBinaryBoolean)
            {
                //-----------------------
                // Check if and or or
                //-----------------------
                IBinaryBoolean binaryBoolean = (IBinaryBoolean)booleanExpression;

                IElement lElement = null;
                if (binaryBoolean.LExpression != null)
                {
                    lElement = this.BooleanExpressionTranslator(binaryBoolean.LExpression);
                }
                
                IElement rElement = null;
                if (binaryBoolean.RExpression != null)
                {
                    rElement = this.BooleanExpressionTranslator(binaryBoolean.RExpression);
                }

                // BooleanOperatorTranslator returns null for any operator other than And or Or,
                // and the slot assignments below then throw NullReferenceException.
                IElement booleanOperator = BooleanOperatorTranslator(binaryBoolean.Operator);
                booleanOperator.Parameters[0].Value = lElement;
                booleanOperator.Parameters[1].Value = rElement;

                resultSqlElement = booleanOperator;
            }
            else if(booleanExpression is IComparisonExpression)
            {
                // Comparisons such as "col > 5" get their own translator, which picks the right
                // operand type from the flags set on the expression.
                resultSqlElement = this.ComparisonExpressionTranslator((IComparisonExpression)booleanExpression);
            }
            else if (booleanExpression is ISqlColumn)
            {
                //------------------
                // This is a column
                //------------------
                resultSqlElement = this.ColumnTranslator((ISqlColumn)booleanExpression, false);
            }
            else if (booleanExpression is INumber)
            {
                //------------------
                // This is a number
                //------------------
                IStaticNumericElement numericConstElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                // A number taken as a boolean expression becomes a numeric literal; this is also
                // the path numeric expressions take from ColumnTranslator.
                numericConstElement.Value = ((INumber)booleanExpression).Value;
                resultSqlElement = numericConstElement;
            }


            //---------------------
            // Add parentheses if needed
            //---------------------
            if (booleanExpression.InParentheses)
            {
                // The parentheses flag lives on the expression, so grouping in the source tree is
                // reproduced exactly, whatever kind of node was translated.
                IExpression numExpResult = booleanExpression;
                if (numExpResult.InParentheses)
                {
                    // Wraps whatever result was built, including binary nodes. Example: "a AND (b
                    // OR c)" keeps its grouping because the "b OR c" node has InParentheses set.
                    IElement numericExpressionParentheses = this.ElementFactory.CreateElement("Parentheses");
                    numericExpressionParentheses.Parameters[0].Value = resultSqlElement;
                    resultSqlElement = numericExpressionParentheses;
                }
            }
 
            return resultSqlElement;
        }

        /// <summary>
        /// Translate a boolean operator to a boolean sql operator
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        internal IElement BooleanOperatorTranslator(BooleanOperator op)
        {
            // Only And and Or are mapped; any other value is returned as null.
            IElement booleanOperatorResult = null;

            if (op == BooleanOperator.And)
            {
                booleanOperatorResult = this.ElementFactory.CreateElement("And");
            }
            else if (op == BooleanOperator.Or)
            {
                booleanOperatorResult = this.ElementFactory.CreateElement("Or"); 
            }

            return booleanOperatorResult;

            
        }

        /// <summary>
        /// this function translate comparison expression
        /// </summary>
        /// <param name="comparisonExp"></param>
        /// <returns></returns>
        internal IElement ComparisonExpressionTranslator(IComparisonExpression comparisonExp)
        {
            //------------------------
            // Create left column
            //------------------------
            IElement leftColumn = this.ColumnTranslator(comparisonExp.LeftColumn, false);


            //-------------------------------
            // Create the right column\expression\value
            //-------------------------------
            IElement rightColumn = null;
            // The flags are tested in a fixed order (column, string, int, decimal) and the first
            // true one wins. If none is set, rightColumn stays null and slot 1 of the operator is
            // left null.
            if (comparisonExp.IsColumnComparison)
            {
                //------------------
                // This is a linked column
                //------------------
                rightColumn = this.ColumnTranslator(comparisonExp.ComparedColumn, false);
            }
            else if (comparisonExp.IsStringComparison)
            {
                //------------------
                // This is a string constant
                //------------------
                IStaticStringElement stringConstElement = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                // The string constant keeps the factory's default UseQuat, unlike the nested
                // select name in InnerSqlTableTranslator.
                stringConstElement.Value = comparisonExp.ComparedString;
                rightColumn = stringConstElement;
            }
            else if (comparisonExp.IsIntComparison)
            {
                //------------------
                // This is a number
                //------------------
                IStaticNumericElement numericConstElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                // Int and decimal comparisons produce the same kind of numeric element; only the
                // value's source differs.
                numericConstElement.Value = comparisonExp.ComparedInt;
                rightColumn = numericConstElement;
            }
            else if (comparisonExp.IsDecimalComparison)
            {
                //------------------
                // This is a number
                //------------------
                IStaticNumericElement numericConstElement = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                // The decimal is converted to double, so digits beyond double precision are
                // rounded before they reach the script.
                numericConstElement.Value = Convert.ToDouble(comparisonExp.ComparedDecimal);
                rightColumn = numericConstElement;
            }

            //------------------------
            // Create the operator, add the operands, and return the value
            //------------------------
            IElement operatorResult = this.OperatorTranslator(comparisonExp.Operator);

            // Slot order gives "left op right"; the column from the comparison is always on the
            // left side.
            operatorResult.Parameters[0].Value = leftColumn;
            operatorResult.Parameters[1].Value = rightColumn;
            return operatorResult;

        }

        /// <summary>
        /// convert a comparison operator to the sql comparison operator.
        /// </summary>
        /// <param name="comparisonOperator"></param>
        /// <returns></returns>
        internal IElement OperatorTranslator(ComparisonOperator comparisonOperator)
        {
            // Six comparison operators are mapped to elements; any other value returns null, and
            // the caller then throws when it fills the slots.
            IElement operatorResult = null;
            if (comparisonOperator == ComparisonOperator.EqualTo)
            {
                operatorResult = this.ElementFactory.CreateElement("Equal");
            }
            else if (comparisonOperator == ComparisonOperator.GreaterThan)
            {
                operatorResult = this.ElementFactory.CreateElement("GreaterThan");
            }
            else if (comparisonOperator == ComparisonOperator.GreaterThanOrEqualTo)
            {
                operatorResult = this.ElementFactory.CreateElement("GreaterThanEqual");
            }
            else if (comparisonOperator == ComparisonOperator.LessThan)
            {
                operatorResult = this.ElementFactory.CreateElement("LessThan");
            }
            else if (comparisonOperator == ComparisonOperator.LessThanOrEqualTo)
            {
                operatorResult = this.ElementFactory.CreateElement("LessThanEqual");
            }
            else if (comparisonOperator == ComparisonOperator.NotEqualTo)
            {
                operatorResult = this.ElementFactory.CreateElement("NotEqual");
            }

            return operatorResult;
           
        }

        /// <summary>
        /// This function translate a sql column,
        /// also translate the constant sql column
        /// and the numeric expression column.
        /// </summary>
        /// <param name="sqlColumn"></param>
        /// <param name="useAlias">if setted the alias will appear</param>
        /// <returns></returns>
        internal IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias)
        {
            // The kind of column is decided in fixed precedence: a numeric expression first, then
            // a constant, and only then a named column.
            IElement resultColumn = null;

            if (sqlColumn.NumericExpression != null)
            {
                // The numeric expression must also be an IBooleanExpression, or this cast throws
                // InvalidCastException; the boolean translator handles its numbers, columns and
                // comparisons.
                resultColumn = this.BooleanExpressionTranslator((IBooleanExpression)sqlColumn.NumericExpression);
            }
            else if (sqlColumn.IsConstant)
            {
                //------------------------
                // constant column
                //------------------------
                IStaticStringElement staticColumn = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
                // Constants are rendered as string elements through ToString, so ConstantValue
                // must not be null, and numeric constants are also emitted in string form.
                staticColumn.Value = sqlColumn.ConstantValue.ToString();
                resultColumn = staticColumn;
            }
            else
            {
                //-------------------------------
                // normal bdm column
                //-------------------------------
                resultColumn = this.ElementFactory.CreateElement("Column");
                // Tags[0] holds the column name, in the same way as table names in "Table"
                // elements.
                resultColumn.Tags[0].Value = sqlColumn.Name;
            }

            //-------------------------------
            // create table name
            //-------------------------------
            if (sqlColumn.TableName != null)
            {
                IElement table = this.ElementFactory.CreateElement("Table");
                table.Tags[0].Value = sqlColumn.TableName;
                // The qualifier goes into slot 1 of whatever element was built above, whether a
                // named column, an expression or a constant.
                resultColumn.Parameters[1].Value = table;
            }
            
            //------------------------
            // Aggregation functions
            //------------------------
            resultColumn = this.ColumnAggregationTranslator(sqlColumn, resultColumn);
            
         
            //------------------------
            // Apply Time Functions
            //------------------------
            resultColumn = this.ColumnTimeFunctionTranslator(sqlColumn, resultColumn);

           
            //-------------------------------
            // Use Alias
            //-------------------------------
            if (sqlColumn.Alias != null && useAlias)
            {
                //-------------------------
                // Use declaration elements
                //-------------------------
                ICalculatedColumn columnWithAlias = (ICalculatedColumn)this.ElementFactory.CreateElement("CalculatedColumn");
                // The fully wrapped expression, including aggregation and time function, becomes
                // the value the alias names.
                columnWithAlias.Value = resultColumn;
                columnWithAlias.Name = sqlColumn.Alias;

                // With an alias, the declaration form of the calculated column is returned instead
                // of the bare expression; this only happens for select-list columns, because every
                // other caller passes useAlias false.
                return columnWithAlias.DeclarationColumn();
            } 
            

            
            // Without an alias, or when useAlias is false, the wrapped expression is returned as
            // it is.
            return resultColumn;


           
        }

        /// <summary>
        /// Wraps the sql column with the time function
        /// </summary>
        /// <param name="sqlColumn"></param>
        /// <param name="resultColumn"></param>
        /// <returns></returns>
        internal IElement ColumnTimeFunctionTranslator(ISqlColumn sqlColumn, IElement resultColumn)
        {
            // At most one time function is applied, chosen by the column Type; any other Type
            // returns the element unchanged.
            if (sqlColumn.Type == ColumnType.Years)
            {
                IElement year = this.ElementFactory.CreateElement("Year");
                year.Parameters[0].Value = resultColumn;
                return year;
            }
            else if (sqlColumn.Type == ColumnType.Quarters)
            {
                IElement quarter = this.ElementFactory.CreateElement("Quarter");
                quarter.Parameters[0].Value = resultColumn;
                return quarter;
            }
            else if (sqlColumn.Type == ColumnType.Months)
            {
                IElement month = this.ElementFactory.CreateElement("Month");
                month.Parameters[0].Value = resultColumn;
                return month;
            }
            else if (sqlColumn.Type == ColumnType.Days)
            {
                IElement day = this.ElementFactory.CreateElement("Day");
                day.Parameters[0].Value = resultColumn;
                return day;
            }
            else if (sqlColumn.Type == ColumnType.Hours)
            {
                IElement hour = this.ElementFactory.CreateElement("Hour");
                hour.Parameters[0].Value = resultColumn;
                return hour;
            }
            else if (sqlColumn.Type == ColumnType.Minutes)
            {
                IElement minute = this.ElementFactory.CreateElement("Minute");
                minute.Parameters[0].Value = resultColumn;
                return minute;
            }
            else if (sqlColumn.Type == ColumnType.Seconds)
            {
                IElement second = this.ElementFactory.CreateElement("Second");
                second.Parameters[0].Value = resultColumn;
                return second;
            }

            return resultColumn;
        }

        /// <summary>
        /// ColumnAggregationTranslator
        /// </summary>
        /// <param name="sqlColumn"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        internal IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {

            // None, or any value not handled below, returns the column element unchanged.
            if (sqlColumn.Aggregation != ColumnAggregation.None)
            {
                

                //----------------
                // Create the sum operation
                //----------------
                if (sqlColumn.Aggregation == ColumnAggregation.Sum)
                {
                    // Sum is the only aggregation here with no float cast, so it keeps the
                    // column's own type.
                    IElement hashSum = this.ElementFactory.CreateElement("Sum");
                    hashSum.Parameters[0].Value = column;

                    return hashSum;
                }
                //------------------
                // Create average operation
                //------------------
                else if (sqlColumn.Aggregation == ColumnAggregation.Avg)
                {
                    // For Avg, Max and Min the cast is applied to the input before aggregating,
                    // giving Average(CastToFloat(col)).
                    IElement floatCast = this.ElementFactory.CreateElement("CastToFloat");
                    floatCast.Parameters[0].Value = column;


                    IElement averageCount = this.ElementFactory.CreateElement("Average");
                    averageCount.Parameters[0].Value = floatCast;

                    return averageCount;
                }
                //------------------
                // Create Maximum count
                //------------------
                else if (sqlColumn.Aggregation == ColumnAggregation.Max)
                {
                    IElement floatCast = this.ElementFactory.CreateElement("CastToFloat");
                    floatCast.Parameters[0].Value = column;


                    IElement  maximumCount = this.ElementFactory.CreateElement("Maximum");
                    maximumCount.Parameters[0].Value = floatCast;

                    return maximumCount;
                }
                //------------------
                // Create minimum  count
                //------------------
                else if (sqlColumn.Aggregation == ColumnAggregation.Min)
                {
                    IElement floatCast = this.ElementFactory.CreateElement("CastToFloat");
                    floatCast.Parameters[0].Value = column;

                    IElement minimumCount = this.ElementFactory.CreateElement("Minimum");
                    minimumCount.Parameters[0].Value = floatCast;
                    
                    return minimumCount;
                }
                //------------------
                // Create count operation
                //------------------
                else if (sqlColumn.Aggregation == ColumnAggregation.Count)
                {
                    // For Count and DistinctCount the cast goes outside instead, giving
                    // CastToFloat(Count(col)), so the count itself is done first and only its
                    // result becomes float.
                    IElement count = this.ElementFactory.CreateElement("Count");
                    count.Parameters[0].Value = column;

                    IElement floatCast = this.ElementFactory.CreateElement("CastToFloat");
                    floatCast.Parameters[0].Value = count;
                    
                    return floatCast;
                }
                //------------------
                // Create distinct count operation
                //------------------
                else if (sqlColumn.Aggregation == ColumnAggregation.DistinctCount)
                {
                    IElement distinctCount = this.ElementFactory.CreateElement("DistinctCount");
                    distinctCount.Parameters[0].Value = column;

                    IElement floatCast = this.ElementFactory.CreateElement("CastToFloat");
                    floatCast.Parameters[0].Value = distinctCount;

                    return floatCast;
                }
            }

            // Reached for None and for any aggregation value without a branch above.
            return column;
        }
       
        #endregion

    }
}

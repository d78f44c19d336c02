using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    /// <summary>This class can translate ISqlTable instances to a SQL Server script.
    /// </summary>
    public class SqlServerScriptCreator : SqlScriptTranslatorBase
    {
        /// <summary>Initializes a new SqlServerScriptCreator instance.</summary>
        public SqlServerScriptCreator()
        {
            this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            this.sqlType = SqlType.SqlServer;
        }

        /// <summary>Determines if the given sql table contains a measure
        /// dimension.</summary>
        /// <param name="sqlTable">The ISqlTable instance.</param>
        /// <returns>True if the sql table contains a measure dimension. Otherwise false.</returns>
        internal bool IsMeasureJoin(ISqlTable sqlTable)
        {
            // A table with no columns is never treated as a measure join.
            bool value = false;

            if (sqlTable.Columns.Count > 0)
            {
                // Only the last column decides; it is expected to be the measure column when a
                // measure dimension is present.
                int index = sqlTable.Columns.Count - 1;

                // The cast assumes the column's Level is an ILevelExpression; any other level type
                // throws InvalidCastException.
                if (((ILevelExpression)sqlTable.Columns[index].Level).ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    value = true;
                }
            }

            return value;
        }


        /// <summary>Yields a table which is joined based on the join fields defined in the
        /// given ISqlTableJoinInfo instance.</summary>
        /// <param name="joinInfo">Definition of the join.</param>
        /// <param name="joinedTable">The table on the right side of the join.</param>
        /// <returns>A table element which is result of the join.</returns>
        internal override IElement JoinTranslator(ISqlTableJoinInfo joinInfo,
            ISqlTable joinedTable)
        {
            IElement joinedTableSyntax = InnerSqlTableTranslator(joinedTable);
            IElement joinClause = JoinOnConditionTranslator(joinInfo.JoinLeftColumns,
                joinInfo.JoinRightColumns);

            bool isMeasureJoin = IsMeasureJoin(joinedTable);

            IElement value = null;

            if (joinInfo.Type == SqlTableJoinType.Inner)
            {
                // Inner joins whose right side carries a measure dimension use the hash-join
                // element; all other inner joins use the plain inner-join element.
                if (isMeasureJoin)
                {
                    value = ElementFactory.CreateElement("InnerHashJoin");
                }
                else
                {
                    value = ElementFactory.CreateElement("InnerJoinNew");
                }
            }
            else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
            {
                value = ElementFactory.CreateElement("LeftOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.RightOuter)
            {
                value = ElementFactory.CreateElement("RightOuterJoin");
            }

            // For a join type outside the three handled cases, value stays null and this line
            // throws. Parameter 1 holds the joined table and parameter 2 holds the ON clause.
            value.Parameters[1].Value = joinedTableSyntax;
            value.Parameters[2].Value = joinClause;

            return value;
        }

        /// <summary>Translates a <see cref="ISqlTable" /> instance to a SQL Server
        /// script.</summary>
        /// <param name="sqlTable">The ISqlTable.</param>
        /// <returns>An SQL text.</returns>
        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            SqlServerScriptCreator sqlServerScriptTranslator = new SqlServerScriptCreator();
            return sqlServerScriptTranslator.CreateSqlTableScript(sqlTable);
        }
    }
}

/*
 * Adapts the shared SQL script translator to this dialect. The constructor plugs in the shared
 * element factory and the SqlServer type. JoinTranslator picks a join template element from the
 * join type and from whether the joined table ends on a measure level, then fills it in.
 * TranslateSqlTable is the static entry point that runs CreateSqlTableScript on a new creator.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// A translator for sql table object into machine readable string sql object .
    /// </summary>
    public class SqlServerScriptCreator : SqlScriptTranslatorBase
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SqlServerScriptCreator()
        {
            elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
        }

        internal bool IsMeasureJoin(ISqlTable sqlTable)
        {
            // A join counts as a measure join when the joined table's last column sits on a level
            // whose parent dimension is of type Measure, and a table with no columns never counts.
            // The cast assumes that column's Level is an ILevelExpression.
            bool isMeasureJoin = false;

            if (sqlTable.Columns.Count > 0)
            {
                int last_level_index = sqlTable.Columns.Count - 1;

                if (((ILevelExpression)sqlTable.Columns[last_level_index].Level).ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    isMeasureJoin = true;
                }
            }

            return isMeasureJoin;
        }

        internal override IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable joinedTable)
        {

            // The joined table is translated first, then the on-condition is built from the paired
            // left and right column lists.
            IElement joinedColumns = this.InnerSqlTableTranslator(joinedTable);
            IElement onConditionn = JoinOnConditionTranslator(joinInfo.JoinLeftColumns, joinInfo.JoinRightColumns);

            bool isMeasureJoin = IsMeasureJoin(joinedTable);

            IElement joinTranslationElement = null;

            if (joinInfo.Type == SqlTableJoinType.Inner)
            {
                // Inner joins on measure tables get the InnerHashJoin template, and all other
                // inner joins get InnerJoinNew.
                if(isMeasureJoin)
                    joinTranslationElement = this.ElementFactory.CreateElement("InnerHashJoin");
                else
                    joinTranslationElement = this.ElementFactory.CreateElement("InnerJoinNew");
            }
            else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
            {
                joinTranslationElement = this.ElementFactory.CreateElement("LeftOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.RightOuter)
            {
                joinTranslationElement = this.ElementFactory.CreateElement("RightOuterJoin");
            }

            // Every template takes the translated table in parameter 1 and the on-condition in
            // parameter 2, while parameter 0 keeps what the template loaded with. A join type
            // other than the three above arrives here with a null element.
            joinTranslationElement.Parameters[1].Value = joinedColumns;
            joinTranslationElement.Parameters[2].Value = onConditionn;

            return joinTranslationElement;
        }

        /// <summary>
        /// uses the "global" translation object to translate the given query structure.
        /// </summary>
        /// <param name="sqlTable">the structure to be translated. (in the meta data language)</param>
        /// <returns>a string containing the sql representation of the current sql table object.</returns>
        public static String TranslateSqlTable(ISqlTable sqlTable)
        {
            // Each call builds its own creator, but all creators share the one factory and its
            // cache.
            SqlServerScriptCreator scriptCreator = new SqlServerScriptCreator();
            return scriptCreator.CreateSqlTableScript(sqlTable);
        }
    }
}

using System;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    /// <summary>
    /// HydraScriptCreator
    /// </summary>
    public class HydraScriptCreator : SqlScriptTranslatorBase
    {
        public HydraScriptCreator()
        {
            this.elementFactory = HydraElementFactory.getHydraElementFactory();
            this.sqlType = SqlType.SqlServer;
        }


        /// <summary>
        /// is the join representing a join on measure
        /// </summary>
        /// <returns></returns>
        internal bool IsMeasureJoin(ISqlTable sqlTable)
        {
            bool isMeasureJoin =  false;

            //-----------------------
            // Check if the last column belongs to the measure dimension
            //-----------------------
            if (sqlTable.Columns.Count > 0)
            {
                int colIndex = sqlTable.Columns.Count - 1;
                // Only the last column is checked, as a heuristic. Its Level must be an
                // ILevelExpression or the cast throws, and a null Level throws
                // NullReferenceException.
                if (((ILevelExpression)sqlTable.Columns[colIndex].Level).ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    isMeasureJoin =  true;
                }
            }

            return isMeasureJoin;
        }

        /// <summary>
        /// this function translate sql join to string
        /// overridden to use a hash join for inner joins on measures
        /// </summary>
        /// <param name="joinInfo"></param>
        /// <param name="joinedTable"></param>
        /// <returns></returns>
        internal override IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable joinedTable)
        {
            IElement tableElement = this.InnerSqlTableTranslator(joinedTable);

            //----------------------------
            // Join on condition
            //----------------------------
            IElement joinCondition = this.JoinOnConditionTranslator(joinInfo.JoinLeftColumns, joinInfo.JoinRightColumns);

            //---------------
            // Heuristic to check if this is a measure join
            //---------------
            bool isMeasureJoin = this.IsMeasureJoin(joinedTable);

            IElement joinElement = null;
            if (joinInfo.Type == SqlTableJoinType.Inner)
            {
                if (isMeasureJoin)
                {
                    // Hash join is chosen only for inner joins whose joined table ends in a
                    // measure column. Outer joins keep the default join elements.
                    joinElement = ElementFactory.CreateElement("InnerHashJoin");
                }
                else
                {
                    joinElement = ElementFactory.CreateElement("InnerJoinNew");
                }
            }
            else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
            {
                //------------------------
                // left join
                //-------------------------
                joinElement = ElementFactory.CreateElement("LeftOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.RightOuter)
            {
                //------------------------
                // Right join
                //-------------------------
                joinElement = ElementFactory.CreateElement("RightOuterJoin");
            }

            // An undefined join type leaves joinElement null and throws here.
            joinElement.Parameters[1].Value = tableElement;
            joinElement.Parameters[2].Value = joinCondition;

            return joinElement;


        }


        /// <summary>
        /// Create the script based on the table schematic.
        /// </summary>
        /// <returns></returns>
        public static string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A fresh instance is created per call, so no state is shared between translations.
            HydraScriptCreator sqlScriptier = new HydraScriptCreator();

            return sqlScriptier.CreateSqlTableScript(sqlTable);
        }
    }
}

/*
 * Translates SQL table descriptions into SQL Server script, creating every element through the
 * shared SqlServerElementFactory. JoinTranslator chooses a join template by join type. For inner
 * joins it also checks whether the joined table ends in a measure column. It then fills the
 * template's parameters with the translated inner table and the ON condition. TranslateSqlTable is
 * a static entry point that runs the base class script creation on a new creator.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
    public class SqlServerScriptCreator : SqlScriptTranslatorBase
    {
        public SqlServerScriptCreator()
        {
            elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
        }

        /// <summary>
        /// Only the last column is checked. A table with no columns is never a measure join.
        /// Otherwise the result depends on whether that column's level belongs to a dimension of
        /// type Measure.
        /// </summary>
        internal bool IsMeasureJoin(ISqlTable sqlTable)
        {
            bool retVal = false;
            if (sqlTable.Columns.Count > 0)
            {
                int index = sqlTable.Columns.Count - 1;
                if (((ILevelExpression)sqlTable.Columns[index].Level).ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    retVal = true;
                }
            }
            return retVal;
        }


		internal override IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable joinedTable)
		{
			IElement innerSqlTable = this.InnerSqlTableTranslator(joinedTable);

			IElement joinCondition = this.JoinOnConditionTranslator(joinInfo.JoinLeftColumns,joinInfo.JoinRightColumns);

            bool isMeasureJoin = IsMeasureJoin(joinedTable);
			IElement retVal = null;
			// Only Inner, LeftOuter and RightOuter produce an element. For any other type retVal
			// stays null, and the Parameters access below throws NullReferenceException.
			if(joinInfo.Type == SqlTableJoinType.Inner)
			{
                if (isMeasureJoin)
                {
                    retVal = ElementFactory.CreateElement("InnerHashJoin");
                }
                else
                {
                    retVal = ElementFactory.CreateElement("InnerJoinNew");
                }
			}
			else if(joinInfo.Type == SqlTableJoinType.LeftOuter)
			{
                retVal = ElementFactory.CreateElement("LeftOuterJoin");
			}
			else if(joinInfo.Type == SqlTableJoinType.RightOuter)
			{
                retVal = ElementFactory.CreateElement("RightOuterJoin");
			}
			// The join templates take the joined table in parameter 1 and the ON condition in
			// parameter 2.
			retVal.Parameters[1].Value = innerSqlTable;
			retVal.Parameters[2].Value = joinCondition;

			return retVal;
		}

		public static string TranslateSqlTable(ISqlTable sqlTable)
		{
			// A new creator is made for each call, but it shares the same factory instance.
			SqlServerScriptCreator ssc = new SqlServerScriptCreator();
			return ssc.CreateSqlTableScript(sqlTable);
		}
    }
}

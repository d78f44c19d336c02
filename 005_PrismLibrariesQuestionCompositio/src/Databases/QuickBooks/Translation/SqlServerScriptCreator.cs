/*
 * Translates SQL table descriptions into SQL Server script elements. The constructor selects the
 * SQL Server element factory and dialect. JoinTranslator builds a join element from the join type
 * and from whether the joined table ends in a measure column. TranslateSqlTable wraps creating a
 * translator and generating the script into one call.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
	public class SqlServerScriptCreator : SqlScriptTranslatorBase
	{
		public SqlServerScriptCreator()
		{
			elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
			sqlType = Prism.Libraries.QuestionComposition.Databases.Translation.Common.SqlType.SqlServer;
		}

		internal bool IsMeasureJoin(ISqlTable sqlTable)
		{
			var isMeasureJoin = false;
			if (sqlTable.Columns.Count > 0)
			{
				int lastCollumnIndex = sqlTable.Columns.Count - 1;
				// Only the last column decides; its Level is cast to ILevelExpression, so a Level
				// of another type throws InvalidCastException, while an empty column list simply
				// yields false.
				if (((Data.Calculations.ILevelExpression)sqlTable.Columns[lastCollumnIndex].Level).ParentDimension.DimensionType == Data.DimensionTypes.Measure)
				{
					isMeasureJoin = true;
				}
			}
			return isMeasureJoin;
		}

		internal override IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable joinedTable)
		{
			var innerTableElement = InnerSqlTableTranslator(joinedTable);
			var joinConditionElement = JoinOnConditionTranslator(joinInfo.JoinLeftColumns, joinInfo.JoinRightColumns);
			bool isMeasureJoin = IsMeasureJoin(joinedTable);

			IElement joinElement = null;
			if (joinInfo.Type == SqlTableJoinType.Inner)
			{
				// Inner joins onto a table whose last column is a measure use the element named
				// InnerHashJoin; all other inner joins use InnerJoinNew.
				if( isMeasureJoin )
				{
					joinElement = ElementFactory.CreateElement("InnerHashJoin");
				}
				else 
				{
					joinElement = ElementFactory.CreateElement("InnerJoinNew");
				}
			}
			else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
			{
				joinElement = ElementFactory.CreateElement("LeftOuterJoin");
			}
			else if (joinInfo.Type == SqlTableJoinType.RightOuter)
			{
				joinElement = ElementFactory.CreateElement("RightOuterJoin");
			}
			// Slots 1 and 2 receive the translated joined table and the ON condition; a join type
			// other than the three handled leaves joinElement null, and this line then throws
			// NullReferenceException.
			joinElement.Parameters[1].Value = innerTableElement;
			joinElement.Parameters[2].Value = joinConditionElement;

			return joinElement;
		}

		public static string TranslateSqlTable(ISqlTable sqlTable)
		{
			var scriptCreator = new SqlServerScriptCreator();
			return scriptCreator.CreateSqlTableScript(sqlTable);
		}
	}
}

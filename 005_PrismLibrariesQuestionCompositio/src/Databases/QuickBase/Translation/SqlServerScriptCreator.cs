using System;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBase.Translation
{
    /// <summary>
    /// Translates a <see cref="ISqlTable"/> to its SQL script
    /// </summary>
    public class SqlServerScriptCreator : SqlScriptTranslatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerScriptCreator"/> class.
        /// </summary>
        public SqlServerScriptCreator()
        {
            // Uses the shared factory, so all translators share one template cache.
            this.elementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            sqlType = SqlType.SqlServer;
        }

        /// <summary>
        /// Determines whether [is measure join] [the specified SQL table].
        /// </summary>
        /// <param name="sqlTable">The SQL table.</param>
        /// <returns>
        ///   <c>true</c> if [is measure join] [the specified SQL table]; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsMeasureJoin( ISqlTable sqlTable )
        {
            bool isMeasure = false;
            if ( sqlTable.Columns.Count > 0 )
            {
                int index = sqlTable.Columns.Count - 1;
                // Every column's Level is cast to ILevelExpression, so a column whose level is of
                // another type throws InvalidCastException.
                if ( ((ILevelExpression)sqlTable.Columns[ index ].Level).ParentDimension.DimensionType == DimensionTypes.Measure )
                {
                    isMeasure = true;
                }
            }
            return isMeasure;
        }

        /// <summary>
        /// Both the inner table and the ON condition are translated before the join kind is chosen.
        /// The templates take the table in parameter 1 and the condition in parameter 2.
        /// </summary>
        internal override IElement JoinTranslator( ISqlTableJoinInfo joinInfo, ISqlTable joinedTable )
        {
            IElement innerSqlTranslation = this.InnerSqlTableTranslator( joinedTable );
            IElement onClause = this.JoinOnConditionTranslator( joinInfo.JoinLeftColumns, joinInfo.JoinRightColumns );

            bool isMeasure = IsMeasureJoin( joinedTable );

            IElement joinElement = null;

            if ( joinInfo.Type == SqlTableJoinType.Inner )
            {
                // Inner joins whose joined table ends in a measure column use the hash-join
                // template, and other inner joins use the plain template. Outer joins do not make
                // this distinction.
                if ( isMeasure )
                {
                    joinElement = ElementFactory.CreateElement( "InnerHashJoin" );
                }
                else
                {
                    joinElement = ElementFactory.CreateElement( "InnerJoinNew" );
                }
            }
            else if ( joinInfo.Type == SqlTableJoinType.LeftOuter )
            {
                joinElement = ElementFactory.CreateElement( "LeftOuterJoin" );
            }
            else if ( joinInfo.Type == SqlTableJoinType.RightOuter )
            {
                joinElement = ElementFactory.CreateElement( "RightOuterJoin" );
            }

            // joinElement is assigned only for Inner, LeftOuter and RightOuter, so any other join
            // type fails here.
            joinElement.Parameters[1].Value = innerSqlTranslation;
            joinElement.Parameters[2].Value = onClause;

            return joinElement;
        }
        /// <summary>
        /// Translates a <see cref="ISqlTable"/> to its SQL script
        /// </summary>
        /// <param name="sqlTable">The SqlTable object to translate</param>
        /// <returns>The SQL script</returns>
        public static string TranslateSqlTable( ISqlTable sqlTable )
        {
            SqlServerScriptCreator scripter = new SqlServerScriptCreator();

            string answer = scripter.CreateSqlTableScript( sqlTable );

            return answer;
        }
    }
}

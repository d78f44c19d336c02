namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// The table a measure (or calculated measure) was translated into. The table is simple when
    /// it is a plain aggregation over the base table with no background scope.
    /// </summary>
    public class MeasureTranslationInfo
    {
        SqlTable resultTable;
        bool isSimpleTable;

        public MeasureTranslationInfo(SqlTable resultTable)
        {
            this.resultTable = resultTable;
            this.isSimpleTable = false;
        }

        public SqlTable ResultTable
        {
            get { return resultTable; }
            set { resultTable = value; }
        }

        public bool IsSimpleTable
        {
            get { return isSimpleTable; }
            set { isSimpleTable = value; }
        }
    }
}

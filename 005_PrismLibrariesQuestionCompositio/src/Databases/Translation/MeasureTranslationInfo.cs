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

        /// <summary>
        /// Plain measures stacked on the main measure table, in slicer order.
        /// </summary>
        public System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression> Measures { get; } = new System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression>();

        /// <summary>
        /// Measures that need a table of their own, in slicer order.
        /// </summary>
        public System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression> Formulas { get; } = new System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression>();

        /// <summary>
        /// The output column of each measure, in the order of the slicer members.
        /// </summary>
        public System.Collections.Generic.List<SqlColumn> OrderedColumns { get; } = new System.Collections.Generic.List<SqlColumn>();

        /// <summary>
        /// The shared table of the plain measures, if any.
        /// </summary>
        public SqlTable MeasureTable { get; set; }

        /// <summary>
        /// The tables of the measures in Formulas.
        /// </summary>
        public System.Collections.Generic.List<SqlTable> FormulaTables { get; } = new System.Collections.Generic.List<SqlTable>();

        public bool IsSimpleTable
        {
            get { return isSimpleTable; }
            set { isSimpleTable = value; }
        }
    }
}

using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase
{
    /// <summary>
    /// Reader returned by QuickBaseDatabase.ExecuteReportReader: reads the rows of a QuickBase
    /// table fetched into a Table.
    /// </summary>
    public class QuickBaseDataReader : GenericDataReader
    {
        public QuickBaseDataReader(Table table)
            : base(table)
        {
        }
    }
}

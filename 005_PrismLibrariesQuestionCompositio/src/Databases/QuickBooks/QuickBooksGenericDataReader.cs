/*
 * Hands the reader from the QuickBooks command to GenericDataReader and adds no members, so the
 * base class does all reading.
 */
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
    /// <summary>
    /// Reader returned by QuickBooksGenericCommand.
    /// </summary>
    public class QuickBooksGenericDataReader : GenericDataReader
    {
        public QuickBooksGenericDataReader(IDataReader reader)
            : base(reader)
        {
        }
    }
}

/*
 * Passes the reader from the PostgreSQL command to GenericDataReader and adds no members, so the
 * base class does all reading.
 */
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    /// <summary>
    /// Reader returned by NpgsqlGenericCommand.
    /// </summary>
    public class NpgsqlGenericDataReader : GenericDataReader
    {
        public NpgsqlGenericDataReader(IDataReader reader)
            : base(reader)
        {
        }
    }
}

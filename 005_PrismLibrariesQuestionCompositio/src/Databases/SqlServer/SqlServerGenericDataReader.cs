/*
 * Passes the reader from the SQL Server command to GenericDataReader and adds no members, so the
 * base class does all reading.
 */
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
    /// <summary>
    /// Reader returned by SqlServerGenericCommand.
    /// </summary>
    public class SqlServerGenericDataReader : GenericDataReader
    {
        public SqlServerGenericDataReader(IDataReader reader)
            : base(reader)
        {
        }
    }
}

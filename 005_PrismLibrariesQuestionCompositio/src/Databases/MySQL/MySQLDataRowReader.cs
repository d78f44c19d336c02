/*
 * Declares an internal class that holds no state and has only an empty constructor.
 */
namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    internal class MySQLDataRowReader
    {
        public MySQLDataRowReader()
        {
        }
    }
}

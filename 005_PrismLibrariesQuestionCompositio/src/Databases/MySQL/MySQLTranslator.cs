/*
 * Declares an internal class that keeps no state and has only an empty public constructor, so
 * creating one has no further effect.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Prism.Runtime.Common;
using DataTable = System.Data.DataTable;
using Prism.Libraries.QuestionComposition.UalClient;
using SpreadsheetGear;
using PSExcel = Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    internal class MySQLTranslator
    {

        public MySQLTranslator()
        {
        }
    }
}

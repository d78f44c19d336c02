/*
 * Writes SQL text for each kind of request defined alongside it: queries, deletes, updates,
 * inserts, creating and dropping tables and views, added columns, indexes and dumps. Most
 * overloads return a list of strings, so one request can give several statements.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlScripter
    {
        CultureInfo Culture { get; set; }

        string GenerateScript(ISqlTable sqlTable);
        List<string> GenerateScript(ISqlDelete sqlDelete);
        List<string> GenerateScript(ISqlUpdate sqlUpdate);
        /// <summary>
        /// Takes an error callback and a row cap, and uses out parameters to report whether the run
        /// was cancelled and whether rows remain.
        /// </summary>
        List<string> GenerateScript(ISqlInsert sqlInsert, InsertTableCallback errorCallback, int maxCount, out bool cancelled,out bool hasMoreRows);
        string GenerateScript(string tableName, ITableSchema tableSchema, IDataRow row);
        string GenerateScript(ISqlCreateTableDump sqlCreateTableDump);
        string GenerateScript(ISqlCreateTableFromDump sqlCreateTableFromDump);
        List<string> GenerateScript(ISqlAddColumn sqlAddColumn);
        List<string> GenerateScript(ISqlCreateTable sqlCreateTable);
        List<string> GenerateScript(ISqlCreateView sqlCreateView);
        List<string> GenerateScript(ITableIndexDictionary indexes);
        List<string> GenerateScript(ISqlDropTable sqlDropTable);
        List<string> GenerateScript(ISqlDropView sqlDropView);

        bool NameingConventionEnforcmentDisabled { get; set; }
    }
}

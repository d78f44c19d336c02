/*
 * Turns a query table into a script for one SQL dialect, and reports that dialect and the element
 * factory it uses.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlScriptTranslator
    {
        SqlType SqlType { get; }
        ISqlElementFactory ElementFactory { get; }
        string CreateSqlTableScript(ISqlTable sqlTable);
    }
}

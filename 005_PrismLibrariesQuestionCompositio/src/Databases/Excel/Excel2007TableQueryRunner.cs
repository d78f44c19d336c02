using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    /// <summary>
    /// Simple query runner that runs its <see cref="T:Prism.QuestionComposition.TableQuery"/> query against an Excel 2007 database.
    /// </summary>
    public class Excel2007TableQueryRunner : TableQueryRunner<Excel2007Database>
    {
    }
}

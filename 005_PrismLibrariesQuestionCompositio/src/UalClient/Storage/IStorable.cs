/*
 * Something stored from a data source, which can give the query that fetches it.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
    public interface IStorable
    {
        DataSource DataSource { get; }

        IQuery GetFetchQuery();
    }
}

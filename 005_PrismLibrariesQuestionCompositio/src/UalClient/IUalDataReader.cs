/*
 * Data reader that adds the current value and a null test, the foreground members, the data source
 * and the wrapped reader, and can return an empty row when there are no results.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    public interface IUalDataReader : IDataReader
    {
        Boolean IsNull();

        IMember[] ForegroundMembers { get; }
        Object Value { get; }
        Boolean HasRows { get; }
        Boolean ReturnEmptyRowForNoResults { get; set; }
        DataSource DataSource { get; }
        IDataReader DataReader { get; }
    }
}

/*
 * Internal delegate that returns a Boolean and passes back a query and a data reader through out
 * parameters.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal delegate Boolean UalDataReaderProviderMethod(out Query query, out UalDataReader dataReader);
}

/*
 * Receives the row errors from storing a query's results and, through the ref parameter, sets
 * whether to skip, retry or cancel.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.UalClient.Storage.TemporaryStorage
{
    public delegate void StoreQueryCallback(List<ErroneousRowItem> errors, ref StoreQueryErrorBehaviour onErrorBehavior);

}

/*
 * Declares a typed runner that executes one kind of query against one kind of database with the
 * given arguments.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IDatabaseQueryRunner<TDatabase, TQuery, TQueryArgs, TResult>
        where TDatabase: IDatabase 
        where TQuery: DatabaseQuery
    {
        TResult Run(TDatabase db, TQuery q, TQueryArgs qargs);
    }
}

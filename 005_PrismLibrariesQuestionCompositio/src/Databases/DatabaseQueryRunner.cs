/*
 * Bridges untyped query dispatch to typed runners. Callers holding only object references call the
 * non-generic Run, which checks for nulls and runtime types. It then forwards to the strongly
 * typed Run that each subclass implements.
 */
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public abstract class DatabaseQueryRunnerBase
    {
        public abstract object Run(object db, object q, object qargs);
    }

    public abstract class DatabaseQueryRunner<TDatabase, TQuery, TQueryArgs, TResult> : DatabaseQueryRunnerBase, IDatabaseQueryRunner<TDatabase, TQuery, TQueryArgs, TResult>
        where TDatabase : IDatabase
        where TQuery : DatabaseQuery
    {
        public abstract TResult Run(TDatabase db, TQuery q, TQueryArgs qargs);

        public sealed override object Run(object db, object q, object qargs)
        {
            PrismNullArgumentException.VerifyNotNull(q, "q");
            PrismNullArgumentException.VerifyNotNull(db, "db");

            TypeErrorException.CheckType<TQuery>(q);
            TypeErrorException.CheckType<TDatabase>(db);
            // A null query argument is allowed and becomes default(TQueryArgs). A non-null
            // argument of the wrong type is rejected before any cast is attempted.
            if (qargs != null)
                TypeErrorException.CheckType<TQueryArgs>(qargs);
            return this.Run((TDatabase)db, (TQuery)q, qargs != null ? (TQueryArgs)qargs : default(TQueryArgs));
        }
    }

}

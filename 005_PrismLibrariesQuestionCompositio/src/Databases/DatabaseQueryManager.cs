/*
 * Keeps a process-wide registry that maps a database type to the query types it can run and to the
 * runner type for each. Register fills the two-level map, and so does RegisterAttached, which
 * reads QueryRunnerAttribute markers on the database type. GetRunner later looks up both keys and
 * builds a fresh runner instance. Lookups on unknown types return an empty list or null rather
 * than throwing.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Prism.Runtime.Base.Exceptions;

    public static class DatabaseQueryManager
    {
        /// <summary>
        /// The outer key is the database type, the inner key is the query type, and the inner value
        /// is the runner type to instantiate.
        /// </summary>
        static Dictionary<Type, Dictionary<Type, Type>> _queryRunners = new Dictionary<Type, Dictionary<Type,Type>>();

        #region Methods (5)

        public static bool IsRegistered(Type databaseType)
        {
            return _queryRunners.ContainsKey(databaseType);
        }

        public static IEnumerable<Type> GetQueryTypes(Type databaseType)
        {
            Dictionary<Type, Type> _runners = null;
            if (_queryRunners.TryGetValue(databaseType, out _runners))
            {
                // Returns the dictionary's live key view, so later registrations for this database
                // show up in it.
                return _runners.Keys;
            }
            else
            {
                return new List<Type>(0);
            }
        }

        public static DatabaseQueryRunnerBase GetRunner(Type databaseType, Type queryType)
        {
            Type runnerType = null;
            DatabaseQueryRunnerBase queryRunner = null;
            Dictionary<Type, Type> _runners = null;
            if (_queryRunners.TryGetValue(databaseType, out _runners))
            {
                if (_runners.TryGetValue(queryType, out runnerType))
                {
                    // A new runner is made on each call, so no runner instance is shared between
                    // calls; the runner type needs a public parameterless constructor.
                    queryRunner = (DatabaseQueryRunnerBase)Activator.CreateInstance(runnerType);
                }  
            }
            
            return queryRunner;
        }

        internal static void RegisterAttached(Type databaseType)
        {
            PrismNullArgumentException.VerifyNotNull(databaseType, "databaseType");

            IEnumerable<Attribute> attributes = Attribute.GetCustomAttributes(databaseType);
            foreach (QueryRunnerAttribute attribute in attributes.OfType<QueryRunnerAttribute>())
            {
                // Passes false for overrideExisting, so a runner already registered for that query
                // type is kept.
                Register(databaseType, attribute.QueryType, attribute.RunnerType, false);
            }
        }

        public static void Register(Type databaseType, Type queryType, Type queryRunnerType, bool overrideExisting)
        {
            PrismNullArgumentException.VerifyNotNull(databaseType, "databaseType");
            PrismNullArgumentException.VerifyNotNull(queryType, "queryType");
            PrismNullArgumentException.VerifyNotNull(queryRunnerType, "queryRunnerType");

            Dictionary<Type, Type> _runners = null;
            if (!_queryRunners.TryGetValue(databaseType, out _runners))
            {
                _runners = new Dictionary<Type, Type>();
                _queryRunners[databaseType] = _runners;
            }

            // Without overrideExisting, the first registration for a database/query pair wins and
            // later ones are silently ignored.
            if (!overrideExisting && _runners.ContainsKey(queryType))
            {
                return;
            }

            _runners[queryType] = queryRunnerType;
        }
        #endregion Methods
    }
}

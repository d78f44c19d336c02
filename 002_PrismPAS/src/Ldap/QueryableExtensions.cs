using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Prism.PAS.Ldap
{
    /// <summary>
    /// The query operators of directory queries that LINQ has no form for.
    /// </summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// Adds a raw LDAP filter, such as (objectClass=user), to the query.
        /// </summary>
        public static IQueryable<T> FilterWith<T>(this IQueryable<T> source, string filter)
        {
            return source.Provider.CreateQuery<T>(Expression.Call(null,
                ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                source.Expression, Expression.Constant(filter)));
        }

        /// <summary>
        /// Runs the query and gives each entry found as its distinguished name with the given
        /// attributes (all of them when none are named).
        /// </summary>
        public static IEnumerable<KeyValuePair<string, Dictionary<string, object>>> ListAttributes<T>(this IQueryable<T> source, params string[] attributes)
        {
            return (IEnumerable<KeyValuePair<string, Dictionary<string, object>>>)source.Provider.Execute(Expression.Call(null,
                ((MethodInfo)MethodBase.GetCurrentMethod()).MakeGenericMethod(typeof(T)),
                source.Expression, Expression.Constant(attributes)));
        }

        internal static bool IsNullOrEmptyString(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    /// <summary>
    /// A source of directory queries.
    /// </summary>
    public interface IDirectoryContext : System.IDisposable
    {
        IQueryable<T> Query<T>() where T : class;

        IQueryable<T> Query<T>(System.DirectoryServices.Protocols.SearchScope scope) where T : class;
    }
}

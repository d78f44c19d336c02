/*
 * Supplies the LINQ provider behind DirectoryQuery. QueryProvider maps the generic and non-generic
 * IQueryProvider entry points onto two abstract methods. DirectoryQueryProvider implements those
 * methods by using QueryTranslator and its object mapping to turn the expression into a query
 * command, then running that command on the stored connection with the fixed search scope.
 */
using System;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Prism.PAS.Ldap.Mapping;
using Prism.PAS.Ldap.QueryCommands;
using Prism.PAS.Ldap.Visitors;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap
// ReSharper restore CheckNamespace
{
    internal abstract class QueryProvider : IQueryProvider
    {
        public IQueryable CreateQuery(Expression expression)
        {
            // Only the generic CreateQuery builds queries.
            throw new NotSupportedException();
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new DirectoryQuery<TElement>(this, expression);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return Execute(expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            // The untyped result is cast, so TResult must match what the translated command
            // returns or an InvalidCastException follows.
            return (TResult)Execute(expression);
        }

        public abstract string GetQueryText(Expression expression);

        public abstract object Execute(Expression expression);
    }

    internal class DirectoryQueryProvider : QueryProvider, IDisposable
    {
        private IObjectMapping _mapping;

        private readonly SearchScope _scope;
        private DirectoryConnection _conneciton;




        public DirectoryQueryProvider(DirectoryConnection connection, SearchScope scope, IObjectMapping mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");

            if (connection == null)
                throw new ArgumentNullException("connection");

            _scope = scope;

            _conneciton = connection;

            _mapping = mapping;
        }
        public TextWriter Log { private get; set; }

        /// <summary>
        /// A new translator is created on each call, so no translation state carries over from one
        /// query to the next.
        /// </summary>
        IQueryCommand TranslateExpression(Expression expression)
        {
            var translator = new QueryTranslator(_mapping);

            return translator.Translate(expression, _mapping.ObjectCategory);
        }

        public override string GetQueryText(Expression expression)
        {
            var searchCommand = TranslateExpression(expression);

            return searchCommand.ToString();
        }

        public override object Execute(Expression expression)
        {
            var searchCommand = TranslateExpression(expression);

            // Writes the command text before the search runs, so callers can see each search as it
            // is sent.
            if (Log != null)
                Log.WriteLine(searchCommand.ToString());

            return searchCommand.Execute(_conneciton, _scope);
        }

        public void Dispose()
        {
            // Only drops references and does not close the connection; DirectoryContext decides
            // whether it owns that connection.
            _mapping = null;
            _conneciton = null;
            Log = null;
        }

    }
}

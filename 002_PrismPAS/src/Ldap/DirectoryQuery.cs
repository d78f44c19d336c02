/*
 * Represents an LDAP query as a LINQ expression tree that a QueryProvider translates and runs.
 * Query operators such as Where create new DirectoryQuery instances through the provider's
 * CreateQuery, and each one carries a longer expression. Nothing reaches the directory until
 * GetEnumerator calls the provider's Execute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap
// ReSharper restore CheckNamespace
{
    internal sealed class DirectoryQuery<T> : IOrderedQueryable<T>
    {
        private readonly QueryProvider _provider;

        private readonly Expression _expression;

        public DirectoryQuery(QueryProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            _provider = provider;

            // A new query's expression is a constant that refers to the query itself, and it forms
            // the root node that later operators wrap.
            _expression = Expression.Constant(this);
        }

        public DirectoryQuery(QueryProvider provider, Expression expression)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            if (expression == null)
                throw new ArgumentNullException("expression");

            _provider = provider;

            _expression = expression;
        }

        public Expression Expression
        {
            get { return _expression; }
        }

        public Type ElementType
        {
            get { return typeof (T); }
        }

        public IQueryProvider Provider
        {
            get { return _provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            var result = _provider.Execute(_expression);

            // Execute returns object, so the result is cast to IEnumerable<T>; each enumeration
            // calls Execute and runs the search again.
            return ((IEnumerable<T>) result).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            // Returns the translated query text without running the search.
            return _provider.GetQueryText(_expression);
        }
    }
}

/*
 * Translates a LINQ expression tree over a mapped type into one QueryCommand. Visit walks the
 * chain of query operator calls from its innermost source outward, adding filter parts from Where,
 * FilterWith and predicate arguments and recording the result kind from the outermost recognised
 * operator. Filter turns a predicate body into LDAP filter syntax recursively, and Compare turns a
 * property comparison into (attribute=value) through the mapping's attribute names. Filter parts
 * and the result kind build up in instance fields, so each translator translates one expression,
 * and Translate then puts the object category first and ANDs the parts together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Prism.PAS.Ldap.Exceptions;
using Prism.PAS.Ldap.Mapping;
using Prism.PAS.Ldap.QueryCommands;

namespace Prism.PAS.Ldap.Visitors
{
    /// <summary>
    /// Translates a LINQ query over a mapped type into an LDAP filter: Where (==, !=, Equals,
    /// StartsWith, EndsWith, Contains, &amp;&amp;, ||, !), FilterWith, First/Single(OrDefault),
    /// Count, Any and ListAttributes.
    /// </summary>
    internal class QueryTranslator
    {
        private readonly IObjectMapping _mapping;
        /// <summary>
        /// Filter parts in the order their operators appear in the query, ANDed together by
        /// Translate.
        /// </summary>
        private readonly List<string> _filters = new List<string>();
        /// <summary>
        /// Stays Enumerate unless a terminal operator or ListAttributes replaces it.
        /// </summary>
        private QueryCommandType _type = QueryCommandType.Enumerate;
        private string[] _attributes;

        public QueryTranslator(IObjectMapping mapping)
        {
            _mapping = mapping;
        }

        public IQueryCommand Translate(Expression expression, string objectCategory)
        {
            Visit(expression);

            // The category filter goes first; with category person and one Where giving (cn=Jo)
            // the result is (&(objectCategory=person)(cn=Jo)).
            if (!objectCategory.IsNullOrEmptyString())
                _filters.Insert(0, "(objectCategory=" + objectCategory + ")");

            string filter;
            // With no parts, (objectClass=*) matches every entry below the search base, and a
            // single part is used without an extra (&...) wrapper.
            if (_filters.Count == 0)
                filter = "(objectClass=*)";
            else if (_filters.Count == 1)
                filter = _filters[0];
            else
                filter = "(&" + string.Concat(_filters) + ")";

            return new QueryCommand(_mapping, filter, _type, _attributes);
        }

        private void Visit(Expression expression)
        {
            var call = expression as MethodCallExpression;
            if (call == null)
            {
                // The constant at the root of the chain is the queryable source itself; any other
                // non-call node cannot be translated.
                if (expression is ConstantExpression)
                    return;
                throw new FilterException("Cannot translate " + expression);
            }

            // Recursing into the source argument first handles inner operators before outer ones,
            // so filter parts are added in query order.
            Visit(call.Arguments[0]);

            switch (call.Method.Name)
            {
                case "Where":
                    _filters.Add(Filter(StripQuotes(call.Arguments[1]).Body));
                    return;
                case "FilterWith":
                    var filter = (string)((ConstantExpression)call.Arguments[1]).Value;
                    // Raw filter text is added unescaped and only parenthesised when missing:
                    // objectClass=user becomes (objectClass=user).
                    _filters.Add(filter.StartsWith("(") ? filter : "(" + filter + ")");
                    return;
                case "ListAttributes":
                    _type = QueryCommandType.ListAttributes;
                    // An empty or null array here makes QueryCommand request every attribute.
                    _attributes = (string[])((ConstantExpression)call.Arguments[1]).Value;
                    return;
            }

            QueryCommandType type;
            // Any other call must be a Queryable method whose name parses to a result kind, so
            // operators such as Select, OrderBy or Take are rejected.
            if (call.Method.DeclaringType != typeof(Queryable) || !Enum.TryParse(call.Method.Name, out type) || type == QueryCommandType.Enumerate || type == QueryCommandType.ListAttributes)
                throw new FilterException(call.Method.Name + " is not supported.");

            _type = type;
            // Predicate overloads such as First(u => ...) add their predicate as one more ANDed
            // part.
            if (call.Arguments.Count > 1)
                _filters.Add(Filter(StripQuotes(call.Arguments[1]).Body));
        }

        private static LambdaExpression StripQuotes(Expression expression)
        {
            // Queryable methods receive their lambdas wrapped in Quote nodes, which are unwrapped
            // to reach the lambda.
            while (expression.NodeType == ExpressionType.Quote)
                expression = ((UnaryExpression)expression).Operand;
            return (LambdaExpression)expression;
        }

        private string Filter(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.AndAlso:
                    return "(&" + Filter(((BinaryExpression)expression).Left) + Filter(((BinaryExpression)expression).Right) + ")";
                case ExpressionType.OrElse:
                    return "(|" + Filter(((BinaryExpression)expression).Left) + Filter(((BinaryExpression)expression).Right) + ")";
                case ExpressionType.Not:
                    return "(!" + Filter(((UnaryExpression)expression).Operand) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                    var binary = (BinaryExpression)expression;
                    // Both operand orders are tried, so u.Name == "Jo" and "Jo" == u.Name give the
                    // same filter.
                    var equal = Compare(binary.Left, binary.Right, "", "") ?? Compare(binary.Right, binary.Left, "", "");
                    if (equal == null)
                        break;
                    // != is the negated equality: with Name mapped to cn, u.Name != "Jo" gives
                    // (!(cn=Jo)).
                    return expression.NodeType == ExpressionType.Equal ? equal : "(!" + equal + ")";
                case ExpressionType.Call:
                    var call = (MethodCallExpression)expression;
                    // Only instance calls with one argument are accepted, such as
                    // u.Name.StartsWith("Jo"); static calls like string.Equals(a, b) are rejected.
                    if (call.Object == null || call.Arguments.Count != 1)
                        break;
                    string result = null;
                    if (call.Method.Name == "Equals")
                        result = Compare(call.Object, call.Arguments[0], "", "");
                    else if (call.Method.Name == "StartsWith")
                        result = Compare(call.Object, call.Arguments[0], "", "*");
                    else if (call.Method.Name == "EndsWith")
                        result = Compare(call.Object, call.Arguments[0], "*", "");
                    else if (call.Method.Name == "Contains")
                        result = Compare(call.Object, call.Arguments[0], "*", "*");
                    if (result != null)
                        return result;
                    break;
            }
            throw new FilterException("Cannot translate " + expression + " into an LDAP filter.");
        }

        /// <summary>
        /// (attribute=value) when member is a mapped property of the query's parameter and value
        /// does not depend on it; null otherwise.
        /// </summary>
        private string Compare(Expression member, Expression value, string before, string after)
        {
            // Convert nodes are peeled off so comparisons that cast the property, such as nullable
            // or enum ones, still find the member.
            while (member.NodeType == ExpressionType.Convert)
                member = ((UnaryExpression)member).Operand;
            var property = member as MemberExpression;
            // Only members read straight off the lambda parameter qualify; anything else returns
            // null so the caller can try the operands swapped.
            if (property == null || !(property.Expression is ParameterExpression))
                return null;

            var attribute = _mapping.GetAttributeName(property.Member.Name);
            // A property the mapping does not name throws, so an unmapped comparison is never left
            // out of the filter.
            if (attribute == null)
                throw new FilterException(property.Member.Name + " is not mapped to a directory attribute.");

            // The value side is compiled and run, so captured variables and method calls are
            // evaluated before the search is sent.
            var evaluated = Expression.Lambda(value).Compile().DynamicInvoke();
            if (evaluated == null)
                return "(!(" + attribute + "=*))";
            // Wildcards are added after escaping, so StartsWith("Jo") gives (cn=Jo*) while a '*'
            // inside the value stays a literal.
            return "(" + attribute + "=" + before + Escape(evaluated.ToString()) + after + ")";
        }

        /// <summary>
        /// RFC 4515 escapes for a filter value.
        /// </summary>
        private static string Escape(string value)
        {
            var escaped = new StringBuilder();
            foreach (var c in value)
            {
                // Each special character becomes a backslash and two hex digits: a*b becomes
                // a\2ab, and ( becomes \28.
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                    escaped.Append('\\').Append(((int)c).ToString("x2"));
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
    }
}

using System;
using System.Linq.Expressions;

namespace Prism.Runtime.Base.ObjectModel
{
    /// <summary>
    /// Names of members taken from lambda expressions, for property observers that register by name.
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary>
        /// The name of the property the expression reads, e.g. "IsLocked" for p => p.IsLocked.
        /// </summary>
        public static string NameofProperty<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            // A value-type property is boxed to object, which wraps the member access in a Convert.
            if (body is UnaryExpression)
                body = ((UnaryExpression)body).Operand;
            MemberExpression member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression does not read a property.", "property");
            return member.Member.Name;
        }
    }
}

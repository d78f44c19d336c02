#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Linq.Expressions;

using Prism.Runtime.Base.Exceptions;

#endregion USING DIRECTIVES

namespace Prism.Runtime.Base.Tools {

    /// <summary>
    /// Contains helper methods used to simplify/automate the process of extracting or 
    /// changing object's properties using reflection.
    /// </summary>
    public static class Properties {

        /// <summary>
        /// Gets the property info for a given property.
        /// </summary>
        /// <param name="target">The target.  This is an instance of the object you want the property info for.</param>
        /// <param name="property">The property.  This is the name of the property to get the info for.</param>
        /// <returns>The found <see cref="PropertyInfo"/></returns>
        /// <exception cref="PrismNullArgumentException">
        /// Occurs when target is <c>null</c>.
        /// or
        /// Occurs when property is <c>null</c>.
        /// </exception>
        public static PropertyInfo GetPropertyInfo(Object target, String property) {
            // Both arguments are checked before reflection. A property name that does not exist
            // returns null, not an exception.
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNullOrEmpty(property, "property");

            return target.GetType().GetProperty(property);
        }

        /// <summary>
        /// Gets the property info.
        /// </summary>
        /// <param name="target">The target.  This is an instance of the object you want the property info for.</param>
        /// <param name="expression">The lambda expression that specifies the property to grab.</param>
        /// <returns>The found <see cref="PropertyInfo"/></returns>
        public static PropertyInfo GetPropertyInfo(Object target, Expression<Func<Object>> expression) {
            // Resolves the name from the lambda first; if the lambda is not a property access, the
            // name is null and the check throws.
            return GetPropertyInfo(target, GetPropertyName(expression));
        }

        /// <summary>
        /// Gets the property info.
        /// </summary>
        /// <typeparam name="T">The type of the object you are grabbing the info for.</typeparam>
        /// <param name="expression">The lambda expression that specifies the property to grab.</param>
        /// <returns>The found <see cref="PropertyInfo"/></returns>
        public static PropertyInfo GetPropertyInfo<T>(Expression<Func<T, Object>> expression) {
            // Uses the static type T, not the runtime type of any instance.
            return typeof(T).GetProperty(GetPropertyName(expression));
        }

        /// <summary>
        /// Gets the property info.
        /// </summary>
        /// <typeparam name="T">The type of the object you are grabbing the info for.</typeparam>
        /// <param name="expression">The lambda expression that specifies the property to grab.</param>
        /// <returns>The found <see cref="PropertyInfo"/></returns>
        public static PropertyInfo GetPropertyInfo<T>(Expression<Func<Object>> expression) {
            return typeof(T).GetProperty(GetPropertyName(expression));
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <param name="expression">The lambda expression that specifies the property to grab.</param>
        /// <returns>The name of the property, if it can be found, otherwise <c>null</c>.</returns>
        /// <exception cref="PrismNullArgumentException">Occurs when expression is <c>null</c>.</exception>
        public static String GetPropertyName(Expression<Func<Object>> expression) {
            PrismNullArgumentException.VerifyNotNull(expression, "expression");

            LambdaExpression lambdaExpression = expression;
            MemberExpression memberExpr;

            // Lambdas that return a value type are compiled with a Convert node around the member
            // access, so the wrapper is removed first to reach the member.
            if (lambdaExpression.Body is UnaryExpression) {
                UnaryExpression unaryExpr = lambdaExpression.Body as UnaryExpression;
                memberExpr = unaryExpr.Operand as MemberExpression;
            } else {
                memberExpr = lambdaExpression.Body as MemberExpression;
            }

            if (memberExpr != null) {
                // If the member is a field rather than a property, pi is null and null is
                // returned.
                PropertyInfo pi = memberExpr.Member as PropertyInfo;
                return pi != null ? pi.Name : null;
            }

            return null;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <typeparam name="T">The type of the object you are getting the name from/</typeparam>
        /// <param name="expression">The lambda expression that specifies the property to grab.</param>
        /// <returns>The name of the property, if it can be found, otherwise <c>null</c>.</returns>
        /// <exception cref="PrismNullArgumentException">Occurs when expression is <c>null</c>.</exception>
        public static String GetPropertyName<T>(Expression<Func<T, Object>> expression) {
            // Same unwrapping as the parameterless overload, but for a lambda that takes the
            // instance as a parameter.
            PrismNullArgumentException.VerifyNotNull(expression, "expression");

            LambdaExpression lambdaExpression = expression;
            MemberExpression memberExpr;

            if (lambdaExpression.Body is UnaryExpression) {
                UnaryExpression unaryExpr = lambdaExpression.Body as UnaryExpression;
                memberExpr = unaryExpr.Operand as MemberExpression;
            } else {
                memberExpr = lambdaExpression.Body as MemberExpression;
            }

            if (memberExpr != null) {
                PropertyInfo pi = memberExpr.Member as PropertyInfo;
                return pi != null ? pi.Name : null;
            }

            return null;
        }

        /// <summary>
        /// Fast PropertyPath builder.
        /// </summary>
        /// <param name="parts">Properties that compose the VALID path for the wanted instance property.</param>
        /// <returns>A valid property path (can be null if a null/empty collection is passed on parts).</returns>
        /// <remarks>
        /// This method expects that the each property information for each "path" is given in right order, 
        /// otherwise, the target property will not be found (since the path string is build by concatenation).
        /// <br />
        /// This method avoids the verification of "correctness" of the path and could, theonetically, generate
        /// wrong property path (if the properties are not given in the right order).
        /// </remarks>
        public static PropertyPath Build(IEnumerable<String> parts) {
            // A null sequence gives an empty path, while an empty sequence gives the same result
            // through the builder.
            if (parts == null)
                return new PropertyPath(String.Empty);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (String p in parts) {
                sb.Append(p);
                sb.Append('.');
            }
            // Removes the trailing separator: parts "A","B" give "A.B.", cut to "A.B".
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return new PropertyPath(sb.ToString());
        }

        /// <summary>
        /// Fast property path initializer, this method expects a "parent property" in order
        /// to initialize a path without having to "discover" a common empty object at compilation
        /// time.
        /// </summary>
        /// <param name="propertyName">An instance property that can be hold by a desired class.</param>
        /// <returns>A valid property path instance.</returns>
        public static List<String> Init(String propertyName) {
            // Starts a one-item list that callers extend and then pass to Build.
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");
            return Collections.CreateList<String>(propertyName);
        }

        /// <summary>
        /// This method will try to resolve a given property path using reflection.
        /// </summary>
        /// <param name="root">Root object instance reference, this must be the parent object that hold the wanted property.</param>
        /// <param name="path">An instance that specifies the property path to be resolved.</param>
        /// <param name="property">Anabled instance used to receive the resolved <see cref="PropertyInfo"/> for the last step of the <see cref="PropertyPath"/>.</param>
        /// <param name="instance">Enabled instance that will receive the online instance property value, resolved along side with the property info instance.</param>
        /// <returns>
        /// True if the property path could be solve. If this method returns true, then the provided
        /// <see cref="property"/> is not null, otherwise, this null and the status of the input parameter 
        /// is no longer confident.
        /// </returns>
        public static Boolean TryResolve(Object root, PropertyPath path, out PropertyInfo property, out Object instance) {
            // Both outputs are reset first, so a false result always leaves property as null only
            // when a step fails; instance may then hold a partial result.
            property = null;
            instance = null;

            if (path == null)
                return false;
            
            // Split always returns at least one element, so the length check below never returns
            // false.
            String[] parts = path.Path.Split(new Char[] { '.' });
            if (parts.Length < 1)
                return false;

            instance = root;

            for (Int32 i = 0; i < parts.Length; i++) {
                // Uses the runtime type of each step. A null value in the middle of the path
                // returns false.
                if (instance == null) {
                    property = null;
                    return false;
                }
                property = instance.GetType().GetProperty(parts[i]);
                if (property == null)
                    return false;
                // The last step's value is not read, so instance ends as the owner of the final
                // property and the caller can get or set it.
                if (i < parts.Length - 1)
                    instance = property.GetValue(instance, null);
            }

            return true;
        }

        /// <summary>
        /// Fast method to get a property value. The user is responsible to assure the property can be mapped to T.
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <param name="o">Object Instance</param>
        /// <param name="propertyName">PropertyName</param>
        /// <returns>Default value if the property does not match T, the property value otherwise.</returns>
        public static T GetValue<T>(Object o, String propertyName) {
            if (o == null || String.IsNullOrEmpty(propertyName))
                return default(T);
            // The lookup also matches on the return type T, so a property of a different type
            // returns default(T) instead of failing the cast.
            PropertyInfo pi = o.GetType().GetProperty(propertyName, typeof(T));
            if (pi == null)
                return default(T);
            return (T)pi.GetValue(o, null);
        }

        /// <summary>
        /// Sets a property value if the property exist and is strongly typed already.
        /// </summary>
        /// <typeparam name="T">Type of property value.</typeparam>
        /// <param name="o">Object instance.</param>
        /// <param name="propertyName">Existing property name that can be typed as the given value.</param>
        /// <param name="propertyValue">Value to be set.</param>
        /// <returns></returns>
        public static Boolean SetValue<T>(Object o, String propertyName, T propertyValue) {
            if (o == null || String.IsNullOrEmpty(propertyName))
                return false;
            // If the name or type does not match, pi is null and SetValue throws instead of
            // returning false.
            PropertyInfo pi = o.GetType().GetProperty(propertyName, typeof(T));
            pi.SetValue(o, propertyValue, null);
            return true;
        }

        public static Boolean SetValue(Object o, String propertyName, Object propertyValue) {
            if (o == null || String.IsNullOrEmpty(propertyName))
                return false;
            // The lookup is by name only; a missing property makes the next line throw, and so
            // does a read-only property or a value of the wrong type.
            PropertyInfo pi = o.GetType().GetProperty(propertyName);
            pi.SetValue(o, propertyValue, null);
            return true;
        }

        /// <summary>
        /// Fast method to get a property value. The user is responsible to assure the property can be mapped to T.
        /// </summary>
        /// <typeparam name="T">Type of the property value</typeparam>
        /// <param name="o">Object Instance</param>
        /// <param name="propertyName">PropertyName</param>
        /// <returns>Default value if the property does not match T, the property value otherwise.</returns>
        public static Object GetValue(Object o, String propertyName) {
            if (o == null || String.IsNullOrEmpty(propertyName))
                return null;
            // A missing property makes the next line throw instead of returning null.
            PropertyInfo pi = o.GetType().GetProperty(propertyName);
            return pi.GetValue(o, null);
        }

        /// <summary>
        /// Returns false for a missing or read-only property and swallows any exception thrown by
        /// the setter.
        /// </summary>
        public static Boolean TrySetValue(Object o, String propertyName, Object propertyValue) {
            Boolean bReturn = false;
            if (o == null || String.IsNullOrEmpty(propertyName))
                return bReturn;
            PropertyInfo pi = o.GetType().GetProperty(propertyName);
            if (pi == null || !pi.CanWrite)
                return bReturn;
            try {
                pi.SetValue(o, propertyValue, null);
                bReturn = true;
            } catch {
            }
            return bReturn;
        }

        /// <summary>
        /// Attempt to get value from the specified property of the specified object.
        /// </summary>
        /// <param name="result">Property value returned.</param>
        /// <returns>True if it was possible to get the value, false otherwise.</returns>
        public static Boolean TryGetValue(Object o, String propertyName, out Object result) {
            result = null;
            if (o == null || String.IsNullOrEmpty(propertyName))
                return false;
            PropertyInfo pi = o.GetType().GetProperty(propertyName);
            // Unlike TrySetValue, exceptions from the getter are not caught.
            if (pi == null || !pi.CanRead)
                return false;
            result = pi.GetValue(o, null);
            return true;
        }
    }
}

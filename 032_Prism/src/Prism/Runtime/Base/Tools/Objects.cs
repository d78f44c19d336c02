using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.Tools
{
  /// <summary>
  /// Contains Extension methods for objects
  /// </summary>
  public static class Objects
  {
    /// <summary>
    /// Method to compare a Properties value with the value of another object. 
    /// </summary>
    /// <param name="property">The property.</param>
    /// <param name="a">The a.</param>
    /// <param name="b">The b.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsEqualValue(this PropertyInfo property, object a, object b)
    {
      // Both objects must expose the property's declaring type, or GetValue throws.
      object valueA = property.GetValue(a, null);
      object valueB = property.GetValue(b, null);

      if (valueA == null && valueB == null) return true;
      // Equals of the first value decides, so boxed values of different types, such as 1 and 1L,
      // are unequal.
      if (valueA != null && valueB != null) return valueA.Equals(valueB);

      return false;
    }

    /// <summary>
    /// Compares the values of the PropertyInfo's with a objects values.
    /// </summary>
    /// <param name="a">The a.</param>
    /// <param name="b">The b.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ComparePropertyValues(object a, object b)
    {
      return ComparePropertyValues(a, b, null);
    }

    /// <summary>
    /// Compares the values of the PropertyInfo's with a objects values.
    /// </summary>
    /// <param name="propertyFilter">The property filter.</param>
    /// <param name="a">The a.</param>
    /// <param name="b">The b.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ComparePropertyValues(this object a, object b, System.Predicate<PropertyInfo> propertyFilter)
    {
      PrismNullArgumentException.VerifyNotNull(a, nameof(a));
      PrismNullArgumentException.VerifyNotNull(b, nameof(b));

      // A null filter means every public property is compared.
      if (propertyFilter == null) propertyFilter = p => true;

      // Properties come from a's runtime type; those missing on b are skipped by TryGetValue and
      // do not make the result false.
      foreach (PropertyInfo p in a.GetType().GetProperties().Where(p2 => propertyFilter(p2)))
      {
        object myProp = p.GetValue(a, null);
        if (Properties.TryGetValue(b, p.Name, out object otherProp))
        {
          if (myProp == null && otherProp == null) continue;
          if (myProp == null || otherProp == null) return false;
          // Values are compared with Equals, so reference-type properties without an override must
          // be the same instance.
          if (!myProp.Equals(otherProp)) return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Copies the value of the source properties into the target object
    /// </summary>
    /// <param name="a">The a.</param>
    /// <param name="b">The b.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CopyPropertyValues(object a, object b)
    {
      CopyPropertyValues(a, b, null);
    }

    /// <summary>
    /// Copies the value of the source properties into the target object
    /// 
    /// </summary>
    /// <param name="a">The a.</param>
    /// <param name="b">The b.</param>
	  /// <param name="propertyFilter">The property filter. Leave as null to include all properties.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CopyPropertyValues(object a, object b, System.Predicate<PropertyInfo> propertyFilter)
    {
      PrismNullArgumentException.VerifyNotNull(a, nameof(a));
      PrismNullArgumentException.VerifyNotNull(b, nameof(b));

      // A null filter copies every public property.
      if (propertyFilter == null) propertyFilter = p => true;

      foreach (PropertyInfo p in a.GetType().GetProperties().Where(p2 => propertyFilter(p2)))
      {
        // Set by name on b's own type, so a and b may be unrelated types; failed sets are left to
        // TrySetValue.
        Properties.TrySetValue(b, p.Name, p.GetValue(a, null));
      }
    }

    /// <summary>
    /// Gets the method name of a Expression method.
    /// </summary>
    /// <param name="expression">The expression to get the method name from.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMethodName(Expression<System.Func<object>> expression)
    {
      MethodInfo info = GetMethodInfo(expression);
      // Null when the expression body is not a method call.
      if (info == null) return null;
      return info.Name;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static MethodInfo GetMethodInfo(Expression<System.Func<object>> expression, out object[] methodArguments)
    {
      PrismNullArgumentException.VerifyNotNull(expression, nameof(expression));
      // methodArguments is always null on return.
      methodArguments = null;

      LambdaExpression exp = expression;
      MethodCallExpression mbody;
      // A call returning a value type is wrapped in a Convert node to fit Func<object>, so its
      // operand is examined instead.
      if (exp.Body is UnaryExpression)
      {
        UnaryExpression ubody = exp.Body as UnaryExpression;
        mbody = ubody.Operand as MethodCallExpression;
      }
      else
      {
        mbody = exp.Body as MethodCallExpression;
      }

      if (mbody != null)
      {
        // Only the outermost call is inspected; for x.A().B() this is B.
        return mbody.Method;
      }
      return null;
    }

    /// <summary>
    /// Gets the method info of a Expression method.
    /// </summary>
    /// <param name="expression">The expression to get the method info from.</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static MethodInfo GetMethodInfo(Expression<System.Func<object>> expression)
    {
      PrismNullArgumentException.VerifyNotNull(expression, nameof(expression));

      LambdaExpression exp = expression;
      MethodCallExpression mbody;
      // A call returning a value type arrives boxed inside a Convert node, so its operand is the
      // call.
      if (exp.Body is UnaryExpression)
      {
        UnaryExpression ubody = exp.Body as UnaryExpression;
        mbody = ubody.Operand as MethodCallExpression;
      }
      else
      {
        mbody = exp.Body as MethodCallExpression;
      }

      if (mbody != null)
      {
        return mbody.Method;
      }
      return null;
    }
  }
}

using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace Prism.Web.AppServices.Dashboarding
{
    using System;

    /// <summary>
    /// Provides access to the model properties.
    /// </summary>
    public static class ModelProperties
    {
        /// <summary>
        /// Define the path chainging seperator for the property. Ex eureka/Rendering/ForegroundColor.
        /// </summary>
        public const char PropertyChainSeperator = '/';

        /// <summary>
        /// Converts the property chain to proper nested object for serialization. If property value is null, assigns 1
        /// as default value.
        /// </summary>
        /// <param name="propertyChain">Model property chain. Ex: "eureka/Rnedering/widgetBackColor"</param>
        /// <param name="propertyValue">The value of the property.</param>
        /// <returns>Returns a nested <see cref="obj"/> object. E.g &lt;obj "eureka"=&lt;obj "Rnedering" = &lt;obj "widgetBackColor" = #FFAAAA &gt; &gt; &gt;</returns>
        public static obj ConvertPropertyChain(string propertyChain, object propertyValue)
        {
            obj val = new obj();
            // Leading and trailing separators are trimmed first, so "/a/b/" and "a/b" give the
            // same nesting. An empty chain sets key "" to the value.
            if (propertyChain == null) return val;

            string chainTrim = propertyChain.Trim(ModelProperties.PropertyChainSeperator);
            string[] pChain = chainTrim.Split(ModelProperties.PropertyChainSeperator);

            obj nextObj = val;
            // Every segment but the last becomes a nested object; the last one holds the value,
            // e.g. "a/b/c" with 5 gives {a:{b:{c:5}}}.
            for (int i = 0; i < pChain.Length - 1; i++)
            {
                obj subObj = new obj();
                nextObj.Set(pChain[i], subObj);
                nextObj = subObj;
            }

            if (pChain.Length > 0)
            {
                if (propertyValue == null)
                    propertyValue = 1;

                nextObj.Set(pChain[pChain.Length - 1], propertyValue);
            }

            return val;
        }

        public static object GetValues(obj o, obj propertyNames)
        {
            return null;
        }

        public static object GetValue(obj o, params string[] propertyChain)
        {
            return null;
        }

        public static void SetValues(obj o, obj properties)
        {
        }

        public static void SetValue(obj o, object value, params string[] propertyChain)
        {
        }
    }
}

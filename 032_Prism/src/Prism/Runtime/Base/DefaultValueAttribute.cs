/*
 * Property attribute that holds one default value object, at most once per property and not
 * inherited. The constructor stores the value as given, null included, and the setter can replace
 * it later.
 */
using System;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Serialization;

namespace Prism.Runtime.Base
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class DefaultValueAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultValueAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        #region Properties

        public object DefaultValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        #endregion
    }
}

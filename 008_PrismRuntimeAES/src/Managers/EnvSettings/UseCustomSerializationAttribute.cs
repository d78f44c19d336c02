using System;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
    /// <summary>
    /// Using this attribute we indicate if the property is expected (serialization) to be Serialized using own routines
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class UseCustomSerializationAttribute : Attribute
    {
        /// <summary>
        /// Declaring a custom serialized property
        /// </summary>
        public UseCustomSerializationAttribute()
        {
        }
    }
}

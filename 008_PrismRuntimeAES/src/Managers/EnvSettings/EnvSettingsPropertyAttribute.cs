using System;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
    /// <summary>
    /// When declaring properties using this attribute, you're telling the serialization/deserialization engine 
    /// to serialize the property
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class EnvSettingsPropertyAttribute : Attribute
    {
        /// <summary>
        /// Declaring Env setting property
        /// </summary>
        public EnvSettingsPropertyAttribute()
        {
        }
    }
}

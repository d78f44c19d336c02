using System;
using System.Linq;

namespace Prism.Runtime.AES.Managers.EnvSettings
{
    /// <summary>
    /// Using this attribute, you can declare the default value of a property.
    /// This attribute can be set multiple times, and each attribute defines a different default
    /// value for the specified PrismEnvironmentType
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class DefaultValueAttribute : Attribute
    {
        #region private members
        /// <summary>
        /// Stored as object so any property type can be given; it must be assignable to the target
        /// property or SetValue fails in the settings constructor.
        /// </summary>
        private object _value;
        /// <summary>
        /// A flags value; a match is any shared bit with the current environment.
        /// </summary>
        private PrismEnvironmentType _envType;
        #endregion

        /// <summary>
        /// declares a default value for the given environment
        /// </summary>
        /// <param name="value">the default value</param>
        /// <param name="envType">for which environment is this value specified</param>
        public DefaultValueAttribute(object value, PrismEnvironmentType envType)
        {
            _value = value;
            _envType = envType;
        }

        /// <summary>
        /// declares a default value for all environments
        /// </summary>
        /// <param name="value">the default value</param>
        public DefaultValueAttribute(object value) : this(value, PrismEnvironmentType.All)
        {
        }

        /// <summary>
        /// gets the PrismEnvironmentType for which these values are relevant 
        /// </summary>
        public PrismEnvironmentType EnvironmentType
        {
            get { return _envType; }
        }

        /// <summary>
        /// gets the default value specified by this attribute
        /// </summary>
        public object Value
        {
            get { return _value; }
        }
    }
}

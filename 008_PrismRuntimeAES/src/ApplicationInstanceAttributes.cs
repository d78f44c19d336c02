using System;


namespace Prism.Runtime.AES {
    /// <summary>
    /// HostApplicationType attribute is required 
    /// Used to differentiate between the host applications the automation object can be being hosted in
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class ApplicationInstanceHostTypeAttribute : Attribute{
        protected HostApplicationType supportedHosts;
        public ApplicationInstanceHostTypeAttribute(HostApplicationType supportedHosts){ 
            // The constructor in ApplicationInstance requires this attribute on every subclass and
            // throws if it is missing.
            this.supportedHosts = supportedHosts;
        }
        
        public HostApplicationType SupportedHosts{
            get { return supportedHosts;}
        }
    }

    /// <summary>
    /// DefaultEnvironmentTypeAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class DefaultEnvironmentTypeAttribute : Attribute {
        protected PrismEnvironmentType _envType;

        /// <summary>
        /// DefaultEnvironmentTypeAttribute
        /// </summary>
        public DefaultEnvironmentTypeAttribute(PrismEnvironmentType envType) {
            // The environment type is stored without any check of its value.
            _envType = envType;
        }

        /// <summary>
        /// EnvironmentType
        /// </summary>
        public PrismEnvironmentType EnvironmentType { get { return _envType; } }
    }
}

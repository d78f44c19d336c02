using System;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Provides a parameter for further defining the default state of scope bindings in certain circumstances.
    /// If left as unspecified, codes will determine the binding aggressivenss based on current widget/panel configurations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DefaultScopeBindingAttribute: Attribute
    {
        public DefaultScopeBindingAttribute(ScopeBindings binding)
        {
            this.Binding = binding;
        }

        public ScopeBindings Binding
        {
            get;
            set;
        }
    }
}

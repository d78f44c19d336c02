// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the assembly attribute
// that names the bootstrapper application class Burn creates.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class BootstrapperApplicationAttribute : Attribute
    {
        public BootstrapperApplicationAttribute(Type bootstrapperApplicationType)
        {
            BootstrapperApplicationType = bootstrapperApplicationType;
        }

        public Type BootstrapperApplicationType { get; private set; }
    }
}

/*
 * Rebuilds a value from an XML element that names its own type. The Assembly attribute is resolved
 * through Assemblies.TryGet, the Type attribute is looked up in that assembly, and the Value
 * attribute is then read as that type. A missing assembly or type name raises
 * DeserializationException, while an assembly or type that cannot be resolved raises
 * InvalidOperationException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.Base.Serialization
{
    public class ObjectElementInstanciator : IXElementInstanciator
    {
// ReSharper disable MemberCanBeMadeStatic.Global
        [MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Element can be null, this is by design")]
// ReSharper restore MemberCanBeMadeStatic.Global
        public object CreateInstance(Type instanceType, XElement element)
        {
            // A null element is allowed and yields null. This method never uses instanceType.
            if (element == null)
            {
                return null;
            }
            var assemblyName = element.GetAttString("Assembly");
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new DeserializationException("Error Getting Assemlby from XML");
            }
            Assembly assembly = null;
            if ( !Assemblies.TryGet(assemblyName, out assembly))
            {
                throw new InvalidOperationException("Error Creating Assembly (" + assemblyName + ") from XML");
            }
            Type instType = null;
            var typeName = element.GetAttString("Type");
            if (string.IsNullOrEmpty(typeName))
            {
                throw new DeserializationException("Error Getting type from XML");
            }
            // If TryGet succeeds but yields a null assembly, instType stays null and the
            // type-not-found error below is thrown.
            if (assembly != null)
            {
                instType = assembly.GetType(typeName);
            }
            if (instType == null)
            {
                throw new InvalidOperationException("Error getting " + typeName + " from assembly: " + assemblyName);
            }
            return element.GetAtt("Value", instType);
        }
    }
}

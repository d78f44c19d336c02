/*
 * An XmlElement marker that also names two helper types for a property: one implementing
 * IXElementInstanciator and one implementing IXElementCreator. The constructor checks both types
 * before storing them, and the private setters keep them fixed, so a constructed attribute always
 * holds types that passed these checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel
{
    public class CustomXmlElementAttribute : XmlElementAttribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomXmlElementAttribute(Type instanciatorType, Type elementCreatorType)
        {
            PrismNullArgumentException.VerifyNotNull(instanciatorType, "instanciatorType");
            PrismNullArgumentException.VerifyNotNull(elementCreatorType, "elementCreatorType");
            // IsAssignableFrom also accepts the interface type itself and any type derived from an
            // implementing class.
            if (!typeof(IXElementInstanciator).IsAssignableFrom(instanciatorType))
            {
                throw new TypeErrorException(string.Format("type must implement {0}", typeof(IXElementInstanciator).Name));
            }
            if (!typeof(IXElementCreator).IsAssignableFrom(elementCreatorType))
            {
                throw new TypeErrorException(string.Format("type must implement {0}", typeof(IXElementCreator).Name));
            }
            // These are the only assignments, so the pair cannot change after construction.
            InstanciatorType = instanciatorType;
            ElementCreatorType = elementCreatorType;
        }
        public Type ElementCreatorType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        public Type InstanciatorType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
    }
}

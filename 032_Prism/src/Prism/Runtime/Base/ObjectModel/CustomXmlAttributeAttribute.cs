/*
 * An XmlAttribute marker that also names two helper types for a property: one implementing
 * IXAttributeInstanciator and one implementing IXAttributeCreator. The constructor checks both
 * types before storing them, and the private setters keep them fixed, so a constructed attribute
 * always holds types that passed these checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel
{
    public class CustomXmlAttributeAttribute : XmlAttributeAttribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomXmlAttributeAttribute(Type instanciatorType, Type attributeCreatorType)
        {
            // A null argument fails here, before the interface checks run.
            PrismNullArgumentException.VerifyNotNull(instanciatorType, "instanciatorType");
            PrismNullArgumentException.VerifyNotNull(attributeCreatorType, "attributeCreatorType");
            // IsAssignableFrom also accepts the interface type itself and any type derived from an
            // implementing class.
            if (!typeof(IXAttributeInstanciator).IsAssignableFrom(instanciatorType))
            {
                throw new TypeErrorException(string.Format("type must implement {0}", typeof(IXAttributeInstanciator).Name));
            }
            if (!typeof(IXAttributeCreator).IsAssignableFrom(attributeCreatorType))
            {
                throw new TypeErrorException(string.Format("type must implement {0}", typeof(IXAttributeCreator).Name));
            }
            InstanciatorType = instanciatorType;
            AttributeCreatorType = attributeCreatorType;
        }
        public Type AttributeCreatorType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        public Type InstanciatorType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
    }
}

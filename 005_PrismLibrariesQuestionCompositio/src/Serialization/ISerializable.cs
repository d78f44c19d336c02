/*
 * Contract for objects that serialize under a context and a serialization type, either returning a
 * string or writing to an XML text writer.
 */
using System;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    public interface ISerializable
    {
        String Serialize(SerializationContext context, SerializationType type);
        void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type);
    }
}

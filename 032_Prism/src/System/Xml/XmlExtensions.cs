using System;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using System.Runtime.CompilerServices;

namespace System.Xml
{
    /// <summary>
    /// Contains extension methods for Xml support
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Read the node from XmlTextReader
        /// </summary>
        /// <see cref="XNode.ReadFrom(XmlReader)"/>
        /// <param name="reader"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XElement ReadXElement(this XmlTextReader reader)
        {
            // Throws InvalidCastException if the reader is positioned on a node that is not an
            // element, such as text or a comment.
            return (XElement)XNode.ReadFrom(reader);
        }

        /// <summary>
        /// Write to the XmlTextWriter
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="element"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteFrom(this XmlTextWriter writer, XElement element)
        {
            element.WriteTo(writer);
        }

        /// <summary>
        /// Check if XElement name is the same as the given name
        /// </summary>
        /// <param name="lmnt"></param>
        /// <param name="name"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Validate(this XElement lmnt, string name)
        {
            PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");
            // Only the local name is compared, ordinally and case-sensitively, so the namespace is
            // ignored.
            if (!lmnt.Name.LocalName.Equals(name))
            {
                DeserializationException.Generate(lmnt.Name.LocalName, name);
            }
        }

        /// <summary>
        /// Validate if attribute exists
        /// </summary>
        /// <param name="lmnt"></param>
        /// <param name="attName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ValidateAtt(this XElement lmnt, string attName)
        {
            // Attribute lookup uses the plain name, so a namespaced attribute with the same local
            // name is not found.
            XAttribute att = lmnt.Attribute(attName);
            if (att == null)
            {
                throw new DeserializationException(string.Format("'{0}' is expected to have '{1}' attribute.", lmnt.Name.LocalName, attName));
            }

            // An attribute that is present but empty returns an empty string, not an exception.
            return att.Value;
        }
    }
}

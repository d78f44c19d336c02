/*
 * Helpers for reading property values that are stored as the first child element of an element
 * named after the property.
 */
using System.Xml.Linq;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.Serialization
{
    public static class XLinqExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryGetPropertyValueElement(this XElement lmnt, string propertyName, out XElement valueElement)
        {
            return (valueElement = GetPropertyValueElement(lmnt, propertyName)) != null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XElement GetPropertyValueElement(this XElement lmnt, string propertyName)
        {
            PrismNullArgumentException.VerifyNotNull(lmnt, "lmnt");
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");
            // For <Obj><Color><Brush/></Color></Obj> and "Color", this finds <Color> and returns
            // <Brush/>. A missing property element, or one with no child elements, gives null.
            var element = lmnt.Element(propertyName);
            XElement valueElement = null;
            if (element != null)
            {
                valueElement = element.Elements().FirstOrDefault();
            }
            return valueElement;
        }
    }
}

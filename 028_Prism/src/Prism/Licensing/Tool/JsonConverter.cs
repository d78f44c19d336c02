using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Prism.Licensing.Tool
{
    /// <summary>
    /// Writes the licence data (the ExpandoObject that XmlConverter.GetExpandoFromXml builds) back to text.
    /// DynamicLicensing encrypts this text and LicenseManagement.Save() stores it as the licence file,
    /// which is read again through XmlConverter.GetExpandoFromXml; so it is written in that element form:
    /// one element per key under a root element, nested objects as child elements.
    /// </summary>
    public static class JsonConverter
    {
        public static string ToJson(object data)
        {
            return new XElement("License", ToElements(data)).ToString(SaveOptions.DisableFormatting);
        }

        private static IEnumerable<XElement> ToElements(object data)
        {
            var dictionary = data as IDictionary<string, object>;
            if (dictionary == null)
                yield break;

            foreach (var pair in dictionary)
            {
                if (pair.Value is IDictionary<string, object>)
                    yield return new XElement(pair.Key, ToElements(pair.Value));
                else
                    yield return new XElement(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
        }
    }
}

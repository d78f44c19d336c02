/*
 * Turns XML into nested ExpandoObjects. Each child element becomes a property named by its local
 * name. Its value is the trimmed text, or a nested expando when the element has children. The top
 * call loads the document from the stream, and recursive calls pass a null stream with the child
 * element. Attributes are not read, and a repeated element name overwrites the earlier value.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// Converts Xml into Dynamic objects ... 
    /// </summary>
    public class XmlConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetExpandoFromXml(Stream file, XElement node = null)
        {
            try
            {
                // The node is null only on the top call; recursive calls already carry their
                // element.
                if (node == null)
                {
                    var xDocument = XDocument.Load(file);
                    node = xDocument.Root;
                }

                dynamic result = new ExpandoObject();

                foreach (var element in node.Elements())
                {
                    IDictionary<string, object> dictionary = result;
                    var content = new List<dynamic>();
                    // The list holds exactly one item, so FirstOrDefault returns that converted
                    // value.
                    content.Add(element.HasElements ? GetExpandoFromXml(null, element) : element.Value.Trim());
                    dictionary[element.Name.LocalName] = content.FirstOrDefault();
                }

                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}

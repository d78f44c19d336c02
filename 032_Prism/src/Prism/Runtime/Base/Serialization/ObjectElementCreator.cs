using System;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Serialization
{
    /// <summary>
    /// Provides a defalut element creator for instance and collections.
    /// </summary>
    public class ObjectElementCreator : IXElementCreator
    {
        /// <summary>
        /// Creates a new <see cref="XElement"/>that contains the xml serializable representation of the instance.
        /// </summary>
        /// <param name="instance">The instance whose representation to create.</param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public XElement CreateElement(object instance)
        {
            //Returns null if the object to serialize is null.
            if (instance == null)
            {
                return null;
            }
            XElement node = new XElement("Object");

            node.SetAttributeValue("Assembly", instance.GetType().Assembly.ToString());
            node.SetAttributeValue("Type", instance.GetType().ToString());
            node.SetAtt("Value", instance.GetType(), instance);

            return node;
        }
    }
}

namespace Prism.Runtime.Base.ObjectModel
{
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Exceptions;
    using Online;
    using Serialization;
    using static System.Xml.Linq.SerializationExtensions;
    

    /// <summary>
    /// Base class that has some common <see cref="XmlAble"/> functionalities.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class XmlAble : AttachmentHolder, IXmlAble
    {
        /// <summary>
        /// Backing field of <see cref="AllowNonResolvableTypes"/>.
        /// </summary>
        private static bool allowNonResolvableTypes;


        #region IXmlAble Members


        /// <summary>
        /// Serializes this object, instance level method
        /// </summary>
        /// <returns>the serialized representation</returns>
        public virtual XElement GetXml()
        {
            // The element name is the type's short name with the generic backtick replaced,
            // because a backtick is not legal in an XML name; for example List`1 becomes List_1.
            var root = GetRootElement(this.GetType());
            // The writer fills the element after the type attributes are in place, so the assembly
            // and type information always lead the serialized content.
            new XElementWriter(this).SerializeTo(root);
            return root;
        }


        /// <summary>
        /// Deserialize from Xml
        /// </summary>
        /// <param name="root"></param>
        public virtual void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, nameof(root));
            // Reading goes by the runtime type of this instance, not by the type recorded in the
            // XML, so a subclass reads its own members.
            new XElementReader(this.GetType()).DeserializeTo(root, this);
        }


        /// <summary>
        /// Create a clone of the instance of the class.
        /// Clone is initiated by GetXml/Create.  This clone does not cache and attachments associated with the instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        public virtual XmlAble Clone()
        {
            // The clone is rebuilt only from the XML, so anything the writer does not emit, such
            // as attachments, is absent from the copy. Any failure throws rather than returning
            // null.
            return (XmlAble)Create(this.GetXml(), true);
        }


        #endregion

        /// <summary>
        /// Provide explicit cast support for the Xml Serialization.
        /// </summary>
        public static explicit operator XElement(XmlAble o)
        { 
            return o.GetXml(); 
        }

        /// <summary>
        /// Provide explicit cast support for Xml Deserialization.
        /// </summary>
        public static explicit operator XmlAble(XElement xelement)
        {
            // Create throws on failure here, except when AllowNonResolvableTypes makes a missing
            // type or constructor return null instead.
            return (XmlAble)Create(xelement, true);
        }

        //If true, then generic type's which can't be converted to an object are returned as null (and not throw)
        /// <summary>
        /// If true, then generic type's which can't be converted to an object are returned as null (and not throw)
        /// </summary>
        public static bool AllowNonResolvableTypes
        {
            // This is a process-wide static switch, so changing it affects every deserialization
            // running at the same time.
            get { return allowNonResolvableTypes; }
            set { allowNonResolvableTypes = value; }
        }


        /// <summary>
        /// Deserialize directly into an instance.  Utility method for <see cref="XmlAble.LoadXml"/> directly.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        public static T LoadTo<T>(T instance, XElement root) where T : XmlAble
        {
            instance.LoadXml(root);
            return instance;
        }


        #region "Create"


        /// <summary>
        ///     Create an object based on the XmlAble.
        /// </summary>
        /// <param name="root">XML Data</param>
        /// <param name="throwExceptions">generate exceptions.</param>
        /// <returns>Object or null</returns>
        public static IXmlAble Create(XElement root, bool throwExceptions)
        {
            // An empty ssid and no constructor arguments select the parameterless constructor.
            return Create(root, string.Empty, new object[0], throwExceptions);
        }


        /// <summary>
        ///     Create an object from its XmlAble with the parameterless constructor; failures throw.
        /// </summary>
        /// <param name="root">XML Root Context</param>
        /// <param name="ssid">string ID of binary information saved in a differnet location.</param>
        /// <returns>Object or null</returns>
        public static IXmlAble Create(XElement root, string ssid)
        {
            return Create(root, ssid, new object[0], true);
        }


        /// <summary>
        ///     Create an object based on the XmlAble
        /// </summary>
        /// <param name="root">XML Context</param>
        /// <param name="constructorArgs">Constructor Arguments</param>
        /// <param name="throwExceptions">Generate exceptions</param>
        /// <returns>Object or null</returns>
        public static IXmlAble Create(XElement root, object[] constructorArgs, bool throwExceptions)
        {
            return Create(root, string.Empty, constructorArgs, throwExceptions);
        }


        /// <summary>
        ///     Create an object from its XmlAble.
        /// </summary>
        /// <param name="root">XML Root Context</param>
        /// <param name="ssid">string ID of binary information saved in a differnet location.</param>
        /// <param name="constructorArgs">constructor arguments</param>
        /// <param name="throwExceptions">if true throw exceptions</param>
        /// <returns>Object or null</returns>
        public static IXmlAble Create(XElement root, string ssid, object[] constructorArgs, bool throwExceptions)
        {
            // The type is resolved from the XML before any instance exists; if it cannot be
            // resolved it stays null, unless GetAssembly already threw.
            PrismNullArgumentException.VerifyNotNull(root, nameof(root));
            //Type lookup on Fully qualified name.

            var type = GetType(root, throwExceptions);
            if (constructorArgs == null)
            {
                // A null argument list is treated the same as an empty one, which selects the
                // parameterless constructor.
                constructorArgs = new object[0];
            }

            var types = new System.Type[constructorArgs.Length];
            for (int index = 0; index < constructorArgs.Length; index++)
            {
                // Constructor lookup matches on the exact runtime type of each argument, so a null
                // argument throws here, and an argument of a derived type may not find a
                // constructor declared with its base type.
                types[index] = constructorArgs[index].GetType();
            }

            IXmlAble xmlAble = null;
            // A type that cannot be resolved and a type without a matching constructor both end up
            // here as null.
            if (type != null && type.GetConstructor(types) != null)
            {
                xmlAble = (IXmlAble)System.Activator.CreateInstance(type, constructorArgs);
            }


            if (xmlAble == null)
            {
                // AllowNonResolvableTypes overrides throwExceptions, so with it set a missing type
                // or constructor always yields null.
                if (throwExceptions && AllowNonResolvableTypes == false)
                {
                    throw new System.InvalidOperationException("Error Creating XmlAble (" + type + ") from XML. Constructor is missing.");
                }

                return null;
            }

            
            try
            {
                // A failure inside LoadXml is always reported, even when it is then swallowed and
                // null is returned.
                xmlAble.LoadXml(root);
            }
            catch (System.Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "XmlAble.Create"));

                if (throwExceptions)
                {
                    // AllowNonResolvableTypes does not suppress this exception; only
                    // throwExceptions decides it.
                    throw new System.Exception("Error Creating Instance", ex);
                }

                return null;
            }

            return xmlAble;
        }


        #endregion

        #region Xml Helpers
        /// <summary>
        ///     Get the Root element containing type information.
        /// </summary>
        /// <param name="type">Typeof objecet being serialized.</param>
        /// <returns>The basic type information xml node.</returns>
        public static XElement GetRootElement(System.Type type)
        {
            PrismNullArgumentException.VerifyNotNull(type, nameof(type));

            // The name has to match the one GetType rebuilds when it looks for the GenericMetadata
            // child, so both sides use the same local name.
            var root = new XElement(type.Name.Replace('`', '_'));

            AddXmlAbleAttributes(root, type);
            return root;
        }


        /// <summary>
        ///     Add Xml Type Generic information in the XmlAble format.
        /// </summary>
        /// <param name="root">parent XML element that will have the serialization method.</param>
        /// <param name="type">Type being serialized to xml.</param>
        public static void AddXmlAbleAttributes(XElement root, System.Type type)
        {
            PrismNullArgumentException.VerifyNotNull(root, nameof(root));
            PrismNullArgumentException.VerifyNotNull(type, nameof(type));


            AddType(root, type);
        }


        /// <summary>
        ///     Add Xml Type Generic information in the XmlAble format.
        /// </summary>
        /// <param name="root">parent XML element that will have the serialization method.</param>
        /// <param name="o">Object that is being serialized into Xml</param>
        public static void AddXmlAbleAttributes(XElement root, IXmlAble o)
        {
            PrismNullArgumentException.VerifyNotNull(o, nameof(o));
            AddXmlAbleAttributes(root, o.GetType());
        }


        /// <summary>
        ///     Get The assembly holding the type for an Obj.
        /// </summary>
        /// <param name="root">The root xml element containing information about the type.</param>
        /// <param name="throwExceptions">Throw an exception on error</param>
        /// <returns>The Assembly that this type is contained in.</returns>
        private static Assembly GetAssembly(XElement root, bool throwExceptions)
        {
            Assembly assembly = null;


            var assemblyName = root.GetAttString("assembly");
            // A missing attribute and an empty attribute are both treated as an unresolved
            // assembly.
            if (assemblyName == null || assemblyName.Equals(string.Empty))
            {
                if (throwExceptions && AllowNonResolvableTypes == false)
                {
                    throw new DeserializationException("Error Getting XmlAble Assembly name from XElement");
                }

                return null;
            }

            // Only the short assembly name is stored, so resolution depends on Assemblies knowing
            // an assembly under that name.
            if (!Assemblies.TryGet(assemblyName, out assembly))
            {
                if (throwExceptions && AllowNonResolvableTypes == false)
                {
                    throw new System.InvalidOperationException("Error Creating Assembly (" + assemblyName + ") from XML");
                }

                return null;
            }

            return assembly;
        }


        /// <summary>
        ///     Set the XElement attribute regarding the assembly type information
        /// </summary>
        /// <param name="root">Parent xml document context.</param>
        /// <param name="assembly">Assembly that we wish to record in XML.</param>
        private static void SetAssembly(XElement root, Assembly assembly)
        {
            // The short name is written so that GetAssembly can look it up with Assemblies.TryGet.
            root.SetAttributeValue("assembly", Assemblies.GetShortName(assembly));
        }


        /// <summary>
        ///     Gets the type string from the xml context.
        /// </summary>
        /// <param name="root">Xml Context.</param>
        /// <returns>Typestring</returns>
        private static string GetTypeValue(XElement root)
        {
            return root.GetAttString("type", null);
        }


        /// <summary>
        ///     Sets the type into the XML context.
        /// </summary>
        /// <param name="root">xml context.</param>
        /// <param name="type">System.Type that we are inserting into the XML context.</param>
        private static void SetTypeValue(XElement root, System.Type type)
        {
            // Type.ToString is used for non-generic types only; generic types are described
            // through GenericMetadata instead.
            root.SetAttributeValue("type", type.ToString());
        }


        /// <summary>
        ///     Get de-serialized type.
        /// </summary>
        /// <param name="root">The xml context.</param>
        /// <param name="throwExceptions">throws exception on error</param>
        /// <returns>The XmlAble.</returns>
        public static System.Type GetType(XElement root, bool throwExceptions)
        {
            System.Type type = null;

            // A GenericMetadata child marks a generic type. Its own attributes hold the open
            // definition, and each child element holds one type argument, read recursively.
            var genericTypeInfo = root.Element(root.Name.LocalName.GetXmlPropertyName("GenericMetadata"));

            if (genericTypeInfo != null)
            {
                var baseType = GetAssembly(genericTypeInfo, throwExceptions)?.GetType(GetTypeValue(genericTypeInfo));
                var typeGenericArguments = genericTypeInfo.Elements().Select(plmnt => GetType(plmnt, throwExceptions)).ToArray();
                // If the definition or any argument fails to resolve, the whole type becomes null
                // rather than a partly closed type.
                type = baseType == null || typeGenericArguments.Contains(null) ? null : baseType.MakeGenericType(typeGenericArguments);
            }
            else
            {
                type = GetAssembly(root, throwExceptions)?.GetType(GetTypeValue(root));
            }

            return type;
        }


        /// <summary>
        ///     Set type information into the xml context.
        /// </summary>
        /// <param name="root">Root context</param>
        /// <param name="type">Type we are inserting.</param>
        public static void AddType(XElement root, System.Type type)
        {
            // For a generic type, type information goes into a child element instead of onto root,
            // so root carries no type attribute of its own.
            if (type.IsGenericType)
            {
                var metaData = new XElement(root.Name.LocalName.GetXmlPropertyName("GenericMetadata"));

                // ToString of a generic definition includes its parameter list in brackets; for
                // example Dictionary`2[TKey,TValue]. The Substring keeps only Dictionary`2 for
                // Assembly.GetType to look up.
                var name = type.GetGenericTypeDefinition().ToString();


                SetAssembly(metaData, type.Assembly);
                metaData.SetAtt("type", name.Substring(0, name.IndexOf('[')));

                foreach (var argument in type.GetGenericArguments())
                {
                    var metaDataNode = new XElement("GenericParameter");
                    // Recursion handles nested generic arguments, so List<List<int>> produces
                    // nested GenericParameter elements.
                    AddType(metaDataNode, argument);
                    metaData.Add(metaDataNode);
                }

                root.Add(metaData);
            }
            else
            {
                SetAssembly(root, type.Assembly);
                SetTypeValue(root, type);
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>Represents a collection of XmlTable elements. Also acts as a static class
    /// parsing XML specification files and returning a collection of XmlTable
    /// elements.</summary>
    public class XmlTableCollection
    {
        /// <summary>Loads a database definition file into an XmlTableCollection.
        /// </summary>
        /// <param name="tablesPath">The tables definition file location.</param>
        /// <param name="fieldsPath">The fields definition file location.</param>
        /// <returns>An XmlTableCollection instance.</returns>
        public static XmlTableCollection Load(string tablesPath, string fieldsPath)
        {
            // Both paths are required; each file is opened for reading before any parsing starts.
            if (tablesPath == null)
            {
                throw new ArgumentNullException("tablesPath");
            }
            if (fieldsPath == null)
            {
                throw new ArgumentNullException("fieldsPath");
            }
            // These streams are handed on to the stream overload, and reader.Close there is what
            // closes them.
            FileStream tablesFile = new FileStream(tablesPath, FileMode.Open);
            FileStream fieldsFile = new FileStream(fieldsPath, FileMode.Open);
            return Load(tablesFile, fieldsFile);
        }

        /// <summary>Loads a pair of fields and tables definition files into an
        /// XmlTableCollection.</summary>
        /// <param name="tablesStream">A Stream object that represents the Tables definition file.
        /// </param>
        /// <param name="fieldsStream">A Stream object that represents the Fields definition file.
        /// </param>
        /// <returns>An XmlTableCollection instance.</returns>
        public static XmlTableCollection Load(Stream tablesStream, Stream fieldsStream)
        {
            if (tablesStream == null)
            {
                throw new ArgumentNullException("tablesStream");
            }
            if (fieldsStream == null)
            {
                throw new ArgumentNullException("fieldsStream");
            }

            Dictionary<string, List<KeyValuePair<string, string>>> fieldDefinitions =
                new Dictionary<string, List<KeyValuePair<string, string>>>();
            Dictionary<string, List<string>> tableDefinitions =
                new Dictionary<string, List<string>>();
            Dictionary<string, List<KeyValuePair<string, string>>> tableProperties =
                new Dictionary<string, List<KeyValuePair<string, string>>>();

            string globalKey = null;
            // Setting XmlResolver to null keeps the reader from resolving external resources such
            // as DTDs.
            XmlTextReader reader = new XmlTextReader(fieldsStream);
            reader.XmlResolver = null;
            try
            {
                reader.MoveToContent();
                if (reader.Name != "fields")
                {
                    throw new InvalidOperationException("Unexpected xml node.");
                }
                // The global_key attribute names the field attribute that identifies each field,
                // and this same name is used to look up fields in the tables file.
                reader.MoveToAttribute("global_key");
                globalKey = reader.Value;
                // Moving onto the last attribute leaves the reader at a node whose Name is not
                // "fields", so the loop below starts scanning.
                reader.MoveToAttribute("internal_key");

                // Reads forward until the closing fields element; every field element encountered
                // is recorded.
                while (reader.Name != "fields" || reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "field")
                    {
                        List<KeyValuePair<string, string>> properties =
                            new List<KeyValuePair<string, string>>();
                        string name = null;
                        for (int n = 0; n < reader.AttributeCount; n++)
                        {
                            reader.MoveToAttribute(n);
                            string propName = reader.Name;
                            string propValue = reader.Value;
                            // A field without the global-key attribute has no name and aborts the
                            // whole load.
                            if (propName == globalKey)
                            {
                                name = propValue;
                            }
                            properties.Add(
                                new KeyValuePair<string, string>(propName, propValue));
                        }
                        if (name == null)
                        {
                            throw new InvalidOperationException("Global Key is missing from " +
                                "field definition");
                        }
                        // Field names must be unique; a duplicate name makes Dictionary.Add throw
                        // ArgumentException.
                        fieldDefinitions.Add(name, properties);
                        // Steps past the field node, and together with the Read below skips the
                        // field's contents or end tag.
                        reader.Read();
                    }
                    reader.Read();
                }                
            }
            finally
            {
                reader.Close();
            }

            reader = new XmlTextReader(tablesStream);
            reader.XmlResolver = null;
            try
            {
                reader.MoveToContent();
                if (reader.Name != "tables")
                {
                    throw new InvalidOperationException("Unexpected xml node.");
                }
                reader.Read();

                while (reader.Name != "tables" || reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "table")
                    {
                        string name = null;
                        List<KeyValuePair<string, string>> propList =
                            new List<KeyValuePair<string, string>>();
                        for (int n = 0; n < reader.AttributeCount; n++)
                        {
                            reader.MoveToAttribute(n);
                            if (reader.Name == "name")
                            {
                                name = reader.Value;
                            }
                            propList.Add(new KeyValuePair<string, string>(reader.Name,
                                reader.Value));
                        }
                        if (name == null)
                        {
                            throw new InvalidOperationException("Required property 'name' " +
                                "is missing from table definition.");
                        }
                        // Table names must be unique; a repeated name throws on Add.
                        tableProperties.Add(name, propList);
                        // Skips forward to the table's nested fields element; reaching the end of
                        // the document without finding one aborts the load.
                        while (reader.Name != "fields")
                        {
                            if (!reader.Read())
                            {
                                throw new InvalidOperationException("Required element 'fields' " +
                                    "is missing from table definition.");
                            }
                        }
                        reader.Read();

                        List<string> fieldList = new List<string>();
                        while (reader.Name != "fields" || reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.Name == "field")
                            {
                                // Each field reference is looked up through the global-key
                                // attribute taken from the fields file, so both files must use the
                                // same key attribute.
                                reader.MoveToAttribute(globalKey);
                                string fieldName = reader.Value;
                                fieldList.Add(fieldName);
                                reader.Read();
                            }
                            reader.Read();
                        }

                        reader.Read();
                        // Skips any remaining content until this table's end tag.
                        while (reader.Name != "table" || reader.NodeType != XmlNodeType.EndElement) 
                        {
                            reader.Read();
                        }
                        tableDefinitions.Add(name, fieldList);
                    }
                    reader.Read();
                }
            }
            finally
            {
                reader.Close();
            }
            XmlTableCollection retVal = new XmlTableCollection();
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> keyValuePair in
                tableProperties)
            {
                // Tables are keyed by their "name" property, which is required for every table by
                // the check above.
                XmlTable table = new XmlTable("name");
                for (int n = 0; n < keyValuePair.Value.Count; n++)
                {
                    table.Properties.Add(keyValuePair.Value[n].Key,
                        keyValuePair.Value[n].Value);
                }
                // Every table recorded in tableProperties was also added to tableDefinitions, so
                // in practice this check does not fire.
                if (!tableDefinitions.ContainsKey(keyValuePair.Key))
                {
                    throw new InvalidOperationException("Field '" + keyValuePair.Key + "' not "
                        + "found in global fields list.");
                }
                List<string> fieldNames = tableDefinitions[keyValuePair.Key];
                for (int n = 0; n < fieldNames.Count; n++)
                {
                    // A table that references a field missing from the fields file throws
                    // KeyNotFoundException.
                    List<KeyValuePair<string, string>> fieldProps =
                        fieldDefinitions[fieldNames[n]];
                    XmlField field = new XmlField("name", "type", "size");
                    for (int m = 0; m < fieldProps.Count; m++)
                    {
                        field.Properties.Add(fieldProps[m].Key, fieldProps[m].Value);
                    }
                    // Each field gets an is_alternate flag; a field attribute already named
                    // is_alternate would make this Add throw.
                    field.Properties.Add("is_alternate", "false");
                    // A field listed twice in a table is kept only once; the first occurrence
                    // wins.
                    if (!table.Fields.ContainsKey(field.Name))
                    {
                        table.Fields.Add(field);
                        // A field that has alt_name is added a second time, keyed by that
                        // alternate name and flagged as the alternate.
                        if (field.Properties.ContainsKey("alt_name"))
                        {
                            field = new XmlField("alt_name", "type", "size");
                            for (int m = 0; m < fieldProps.Count; m++)
                            {
                                field.Properties.Add(fieldProps[m].Key, fieldProps[m].Value);
                            }
                            field.Properties.Add("is_alternate", "true");
                            table.Fields.Add(field);
                        }
                    }
                }
                retVal.Add(table);
            }
            return retVal;
        }

        /// <summary>Loads a definition of a set of external data tables.</summary>
        /// <param name="tablesStream">A Stream object that represents the Tables definition file.
        /// </param>
        /// <param name="fieldsPath">The fields definition file location.</param>
        /// <returns>An XmlTableCollection instance.</returns>
        /// <exception cref="ArgumentNullException">Thrown if path is null.</exception>
        public static XmlTableCollection Load(Stream tablesStream, string fieldsPath)
        {
            if (fieldsPath == null)
            {
                throw new ArgumentNullException("fieldsPath");
            }
            // The tables stream is checked for null in the stream overload, and only after this
            // file has been opened.
            FileStream fieldsFile = new FileStream(fieldsPath, FileMode.Open);
            return Load(tablesStream, fieldsFile);
        }

        #region private

        private XmlTableCollection()
        {
            dict = new Dictionary<string, XmlTable>();
            list = new List<XmlTable>();
        }

        /// <summary>
        /// Names must be unique; dict and list are kept in step so that name lookup and index
        /// lookup return the same tables.
        /// </summary>
        private void Add(XmlTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            dict.Add(table.Name, table);
            list.Add(table);
        }

        private Dictionary<string, XmlTable> dict;
        private List<XmlTable> list;
        #endregion

        /// <summary>Gets an XmlTable at the specified index.</summary>
        /// <value>The XmlTable element.</value>
        public XmlTable this[int index]
        {
            get
            {
                return list[index];
            }
        }

        /// <summary>Gets an XmlTable with the specified name.</summary>
        /// <value>The XmlTable element.</value>
        public XmlTable this[string name]
        {
            get
            {
                return dict[name];
            }
        }

        /// <summary>Gets the number of XmlTables in this collection.</summary>
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
    }

    /// <summary>Represents a collection of XmlProperty elements.</summary>
    public class XmlPropertyCollection
    {
        /// <summary>Initializes a new instance of the XmlPropertyCollection class.</summary>
        internal XmlPropertyCollection()
        {
            dict = new Dictionary<string, XmlProperty>();
            list = new List<XmlProperty>();
        }

        /// <summary>Adds a name and a value to this collection.</summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        internal void Add(string name, string value)
        {
            XmlProperty property = new XmlProperty(name, value);
            // Property names must be unique within an entity, otherwise the Add throws.
            dict.Add(name, property);
            list.Add(property);
        }

        /// <summary>Returns whether a property with the given name exists in this
        /// collection.</summary>
        /// <param name="name">The name to be tested.</param>
        /// <returns>True if the name exists.</returns>
        public bool ContainsKey(string name)
        {
            return dict.ContainsKey(name);
        }

        /// <summary>Gets an XmlProperty with the specified name.</summary>
        /// <value>The XmlProperty element.</value>
        public XmlProperty this[string name]
        {
            get
            {
                return dict[name];
            }
        }

        /// <summary>
        /// Returns null for a missing property instead of throwing, unlike the indexer.
        /// </summary>
        public string TryGetValue(string name)
        {
            string value = null;
            XmlProperty prop;
            if (dict.TryGetValue(name, out prop))
            {
                value = prop.Value;
            }
            return value;
        }

        /// <summary>Gets the number of XmlProperties in this collection.</summary>
        public int Count
        {
            get
            {
                return list.Count;
            }
        }

        private Dictionary<string, XmlProperty> dict;
        private List<XmlProperty> list;
    }

    /// <summary>Represents an XML based entity.</summary>
    public abstract class XmlEntity
    {
        /// <summary>Gets a collection of XmlProperty insatnces of this instance.</summary>
        /// <value>A XmlPropertyCollection object.</value>
        public XmlPropertyCollection Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>Initializes a new instance of this class.</summary>
        protected XmlEntity()
        {
        }

        /// <summary>Holds a list of properties.</summary>
        protected XmlPropertyCollection properties =
            new XmlPropertyCollection();
    }

    /// <summary>Represents a Xml Table element.</summary>
    public class XmlTable : XmlEntity
    {
        public const string ATT_AccumulateBy = "accumulate_by";

        /// <summary>Initializes a new instance of the XmlTable class.</summary>
        /// <param name="keyPropertyName">The key property name.</param>
        public XmlTable(string keyPropertyName)
        {
            if (keyPropertyName == null)
            {
                throw new ArgumentNullException("keyPropertyName");
            }
            keyPropName = keyPropertyName;
            fields = new XmlFieldCollection();
        }

        /// <summary>Gets an XmlFieldCollection object that holds a collection of fields
        /// describing this table.</summary>
        public XmlFieldCollection Fields
        {
            get
            {
                return fields;
            }
        }

        /// <summary>Returns the value of the given key property.</summary>
        /// <value>A string value of the key property.</value>
        public string Name
        {
            get
            {
                return properties[keyPropName].Value;
            }
        }

        /// <summary>
        /// accumulate_by holds a field id; this resolves it to that field's name and gives null
        /// when the attribute is missing, empty or points to no field.
        /// </summary>
        public string AccumulateBy
        {
            get
            {
                string forFieldName = this.Properties.TryGetValue(ATT_AccumulateBy);
                if (string.IsNullOrEmpty(forFieldName))
                {
                    return null;
                }
                XmlField forField = this.Fields.GetByProperty("id", forFieldName);
                if (forField == null)
                {
                    return null;
                }
                return forField.Name;
            }
        }

        private string keyPropName;
        private XmlFieldCollection fields;
    }

    /// <summary>Represents a Xml Field element.</summary>
    public class XmlField : XmlEntity
    {
        /// <summary>Initializes a new instance of the XmlField class based on an XML
        /// specification file.</summary>
        /// <param name="root">An XElement that holds the field definition.</param>
        public XmlField(XElement root) : this("name", "type", "size")
        {
            
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }
            // A root that has alt_name is keyed by the alternate name instead of name.
            if (root.Attribute("alt_name") != null)
            {
                keyPropertyName = "alt_name";
            }
            Prism.Runtime.Base.Tools.Collections.ForEach(root.Attributes(),
                a =>
                {
                    properties.Add(a.Name.LocalName, a.Value);
                });            
        }

        /// <summary>Initializes a new instance of the XmlField class.</summary>
        /// <param name="keyPropertyName">The key property name.</param>
        /// <param name="typePropertyName">The type property name.</param>
        /// <param name="sizePropertyName">The size property name.</param>
        public XmlField(string keyPropertyName, string typePropertyName, string sizePropertyName)
        {
            if (keyPropertyName == null)
            {
                throw new ArgumentNullException("keyPropertyName");
            }
            if (typePropertyName == null)
            {
                throw new ArgumentNullException("typePropertyName");
            }
            this.keyPropertyName = keyPropertyName;
            this.typePropertyName = typePropertyName;
            this.sizePropertyName = sizePropertyName;
        }

        /// <summary>Gets the name of the field.</summary>
        public string Name
        {
            get
            {
                return properties[keyPropertyName].Value;
            }
        }

        /// <summary>Gets the type of the field.</summary>
        public Type Type
        {
            get
            {
                // Type.GetType returns null for a name it cannot resolve, and DBType then maps the
                // field to NVarChar.
                return Type.GetType(properties[typePropertyName].Value);
            }
        }

        public SqlDbType DBType
        {
            get
            {
                Type type = this.Type;

                if (type == typeof(DateTime))
                {
                    return SqlDbType.DateTime;
                }
                else if (type == typeof(int))
                {
                    return SqlDbType.Int;
                }
                else if (type == typeof(long))
                {
                    return SqlDbType.BigInt;
                }
                else if (type == typeof(bool))
                {
                    return SqlDbType.Bit;
                }
                else if (type == typeof(double))
                {
                    // double is mapped to Decimal, not Float, so it matches the decimal casts used
                    // in generated scripts.
                    return SqlDbType.Decimal;
                }
                else
                {
                    return SqlDbType.NVarChar;
                }
            }
        }

        /// <summary>Gets the maximum size of the field.</summary>
        public int Size
        {
            get
            {
                // -1 means no size property was configured, while 0 means the property exists but
                // is blank.
                if (sizePropertyName == null)
                {
                    return -1;
                }
                string size = properties[sizePropertyName].Value;
                if (string.IsNullOrEmpty(size.Trim()))
                {
                    return 0;
                }
                // A non-numeric size throws FormatException, and a missing size property throws
                // KeyNotFoundException from the indexer.
                return int.Parse(size);
            }
        }

        private string keyPropertyName;
        private string typePropertyName;
        private string sizePropertyName;
    }
}

/*
 * Holds an ordered, key-indexed set of IPrerequisite objects, runs them in insertion order, and
 * saves or restores them as XML. A list keeps the run order and a dictionary keyed by Key serves
 * lookups; Add, Remove and Clear change both together, so they hold the same items. Save writes a
 * Prereqs element with a count and one IPrereq element per item, naming its assembly, type, key
 * and availability, with a nested data element for the item's own Save. Load reads that shape
 * back, creating each item by reflection, and must start with the reader on the Prereqs element.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Tools.Prerequisites
{
    public class Prerequisites
    {
        public const string XML_Root = "Prereqs";
        public const string XML_IPrerequisite = "IPrereq";
        public const string XML_Available = "avl";

        private List<IPrerequisite> _list;
        private Dictionary<string, IPrerequisite> _map;

        public Prerequisites()
        {
            _list = new List<IPrerequisite>();
            _map = new Dictionary<string, IPrerequisite>();
        }

        public Prerequisites(XmlTextReader reader)
            :
            this()
        {
            Load(reader);
        }

        /// <summary>
        /// Run all non avaialbe actions
        /// </summary>
        /// <param name="env">environment</param>
        /// <param name="host">global fallback for ui win state change/owner</param>
        /// <returns>true=success or false=failed</returns>
        public bool RunNA(Prism.Runtime.AES.Host.Environment env, IPrerequisitesHost host)
        {
            for (int i = 0; i < _list.Count; ++i)
            {
                // Only items not yet available are run. The first Run that returns false stops the
                // loop, so later items are never run. An empty collection returns true.
                if (_list[i].Available == false)
                {
                    if (_list[i].Run(env, host) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Run All Actions
        /// </summary>
        /// <param name="env">environment</param>
        /// <param name="host">global fallback for ui win state change/owner</param>
        /// <returns>true=success or false=failed</returns>
        public bool RunAll(Prism.Runtime.AES.Host.Environment env, IPrerequisitesHost host)
        {
            // Unlike RunNA, availability is ignored here, but the first failure still stops the
            // loop.
            for (int i = 0; i < _list.Count; ++i)
            {
                if (_list[i].Run(env, host) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsEmpty
        {
            get { return _list.Count == 0; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IPrerequisite this[string key]
        {
            get
            {
                IPrerequisite prereq = null;
                // A missing key yields null rather than an exception.
                _map.TryGetValue(key, out prereq);
                return prereq;
            }
        }

        public IPrerequisite this[int index]
        {
            get
            {
                if (index < 0 || index >= _list.Count)
                {
                    throw Exceptions.IndexOutOfRange("index", index, _list.Count);
                }

                return _list[index];
            }
        }

        public void Add(IPrerequisite prereq)
        {
            PrismNullArgumentException.VerifyNotNull(prereq, "prereq");

            // Duplicates are rejected before either store changes, which keeps the list and the
            // map aligned.
            if (_map.ContainsKey(prereq.Key))
            {
                throw KeyAlreadyExistsException.Generate(prereq.Key);
            }

            _map.Add(prereq.Key, prereq);
            _list.Add(prereq);
        }

        public void Remove(IPrerequisite prereq)
        {
            PrismNullArgumentException.VerifyNotNull(prereq, "prereq");

            // Presence is checked by key only; the list entry is then removed by reference.
            if (_map.ContainsKey(prereq.Key) == false)
                throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(prereq.Key);

            _map.Remove(prereq.Key);
            _list.Remove(prereq);
        }

        public void Remove(string key)
        {
            PrismNullArgumentException.VerifyNotNull(key, "key");

            if (_map.ContainsKey(key) == false)
            {
                throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(key);
            }

            IPrerequisite prereq = _map[key];
            _map.Remove(key);
            _list.Remove(prereq);
        }

        public void Clear()
        {
            _map.Clear();
            _list.Clear();
        }

        private static void WritePrerequisite(XmlTextWriter writer, IPrerequisite prereq)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            PrismNullArgumentException.VerifyNotNull(prereq, "prereq");

            writer.WriteStartElement(XML_IPrerequisite);
            // CreatePrerequisite resolves the item from the assembly's simple name and the full
            // type name written here.
            AssemblyName an = prereq.GetType().Assembly.GetName();
            writer.WriteAttributeString("assembly", an.Name);
            writer.WriteAttributeString("type", prereq.GetType().ToString());
            writer.WriteAttributeString("key", prereq.Key);

            // Availability is stored as "1" or "0".
            writer.WriteAttributeString(XML_Available, (prereq.Available == true) ? "1" : "0");

            // The data element is always written. When the item's Save writes nothing, it comes
            // out empty, and CreatePrerequisite's reads are laid out for that shape.
            writer.WriteStartElement("data");
            prereq.Save(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();

        }


        private static IPrerequisite CreatePrerequisite(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            string assembly_name = reader.GetAttribute("assembly");
            PrismNullArgumentException.VerifyNotNullOrEmpty(assembly_name, "assembly_name");

            string type_name = reader.GetAttribute("type");
            PrismNullArgumentException.VerifyNotNullOrEmpty(type_name, "type_name");

            string key = reader.GetAttribute("key");
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");

            // Only the exact text "1" means available; a missing or different value gives false.
            bool avail = (reader.GetAttribute(XML_Available) == "1");

            // validated assembly name
            Assembly assembly = Assemblies.Get(assembly_name);

            if (assembly == null)
            {
                throw new InvalidOperationException("Error Creating Assembly (" + assembly_name + ") from XML");
            }

            // Assembly.GetType returns null for an unknown name, and CreateInstance then throws
            // ArgumentNullException. The type also needs a public parameterless constructor.
            IPrerequisite prereq = (IPrerequisite)Activator.CreateInstance(
                                                                                assembly.GetType(type_name)
                                                                                );

            if (prereq == null)
            {
                throw new InvalidOperationException("Error Creating Action (" + type_name + ") from XML");
            }

            // set the availability for the action.
            prereq.Available = avail;

            // This moves from IPrereq onto its data element. For an empty data element the trace
            // is: land on the data element, skip Load, then the next two reads pass the closing
            // IPrereq tag and stop on the next IPrereq or the closing Prereqs tag.
            reader.Read();

            // Load is called with the reader positioned on the data element itself.
            if ((reader.IsEmptyElement == false) || reader.HasAttributes)
            {
                prereq.Load(reader);
            }

            // move pass
            reader.Read();
            reader.Read();

            return prereq;
        }

        public void Save(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteStartElement(XML_Root);

            writer.WriteAttributeString("count", _list.Count.ToString());

            for (int i = 0; i < _list.Count; ++i)
            {
                WritePrerequisite(writer, _list[i]);
            }

            writer.WriteEndElement();
        }

        public void Load(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            // int.Parse throws when the count attribute is missing or is not a number.
            int count = int.Parse(reader.GetAttribute("count"));

            if (count > 0)
            {
                // Steps from Prereqs onto the first IPrereq element.
                reader.Read();

                for (int i = 0; i < count; ++i)
                {
                    IPrerequisite prereq = CreatePrerequisite(reader);

                    if (prereq != null)
                    {
                        // Add throws on a key that is already present, which also stops the rest
                        // of the load.
                        this.Add(prereq);
                    }
                }
            }

            // Moves past the closing Prereqs tag, or past an empty Prereqs element when count is
            // 0.
            reader.Read();
        }
    }
}

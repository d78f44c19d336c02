/*
 * Holds XmlField objects in insertion order, plus a dictionary by name and an index for finding a
 * field by one property's value. GetByProperty builds that index lazily for one property name at a
 * time. Asking for a different name rebuilds it, and Add clears it. Name lookups are exact: the
 * string indexer throws for an unknown name, while TryGetValue returns null and IndexOfKey returns
 * -1.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class XmlFieldCollection
    {
        private Dictionary<string, XmlField> dict;

        private List<XmlField> list;
        
        private string indexedProperty;

        private Dictionary<string, XmlField> properyDict;

        public XmlFieldCollection()
        {
            this.list = new List<XmlField>();
            this.dict = new Dictionary<string, XmlField>();
            this.indexedProperty = null;
            this.properyDict = new Dictionary<string, XmlField>();
        }

        internal void Add(XmlField field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            // Dictionary.Add throws on a duplicate name before the list is touched, so the two
            // stores stay in step.
            this.dict.Add(field.Name, field);
            this.list.Add(field);
            this.indexedProperty = null;
            this.properyDict.Clear();
        }

        public bool ContainsKey(string name)
        {
            return this.dict.ContainsKey(name);
        }

        public int IndexOfKey(string name)
        {
            XmlField field;
            if (!this.dict.TryGetValue(name, out field))
            {
                return -1;
            }

            return this.list.IndexOf(field);
        }

        public XmlField this[int index]
        {
            get
            {
                return this.list[index];
            }
        }

        public XmlField this[string name]
        {
            get
            {
                return this.dict[name];
            }
        }

        public XmlField TryGetValue(string fieldId)
        {
            XmlField field;
            this.dict.TryGetValue(fieldId, out field);
            
            return field;
        }

        /// <summary>
        /// Returns the first field, in insertion order, whose property has the given value, or null
        /// if there is none. Example: with A and B having p=x and C having p=y, GetByProperty(p, x)
        /// builds the index and returns A. A following GetByProperty(p, y) answers C from the index
        /// without scanning. Changes to a field's properties after the index is built are not seen
        /// until Add or a different property name resets it.
        /// </summary>
        public XmlField GetByProperty(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            XmlField field = null;

            if (this.indexedProperty == name)
            {
                if (this.properyDict.TryGetValue(value, out field))
                {
                    return field;
                }

                return null;
            }

            this.indexedProperty = name;
            this.properyDict.Clear();
            
            for (int i = 0; i < this.list.Count; i++)
            {
                XmlField item = this.list[i];
                if (item.Properties.ContainsKey(name))
                {
                    XmlProperty prop = item.Properties[name];
                    
                    // Only the first field with a given value enters the index, and the match is
                    // recorded inside this check, so the first scan and later cached lookups
                    // return the same field.
                    if (!this.properyDict.ContainsKey(prop.Value))
                    {
                        this.properyDict.Add(prop.Value, item);

                        if (prop.Value == value)
                        {
                            field = item;
                        }
                    }
                }
            }

            return field;
        }
        
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }
    }
}

/*
 * Keeps an ordered list of AvailableField objects and looks fields up by position, by exact name
 * or by type. Name lookups, replacement and removal act only on the first matching field.
 * Filtering by type returns a new collection that shares the same field objects, except for Any,
 * which returns this instance itself. DeepClone copies every field. GetSortedFields builds a
 * name-keyed sorted view that keeps one field per name.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    public class AvailableFields
    {
        //members
        private List<AvailableField> _availableFields;

        //------------------------------------------------------------------

        //Constructors
        public AvailableFields()
        {
            _availableFields = new List<AvailableField>();
        }

        //------------------------------------------------------------------

        //Properties
        public int Count
        {
            get { return _availableFields.Count; }
        }

        public AvailableField this[int index]
        {
            get { return _availableFields[index]; }
            set { _availableFields[index] = value; }
        }

        /// <summary>
        /// Names are compared case-sensitively with Equals. The getter returns the first match, or
        /// null if there is none. The setter replaces only the first match, and when no field has
        /// that name it adds nothing.
        /// </summary>
        public AvailableField this[string fieldName]
        {
            get
            {
                AvailableField found;
                foreach (AvailableField field in _availableFields)
                {
                    if (field.FieldName.Equals(fieldName))
                    {
                        found = field;
                        return found;
                    }
                }
                return null;
            }
            set
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].FieldName.Equals(fieldName))
                    {
                        this[i] = value;
                        return;
                    }
                }
            }
        }

        public AvailableFields this[AvailableTypes fieldType]
        {
            get
            {
                // Any returns this same collection rather than a copy, so any Add or Remove on the
                // result changes this collection.
                if (fieldType == AvailableTypes.Any)
                {
                    return this;
                }
                AvailableFields result = new AvailableFields();
                for (int i = 0; i < Count; i++)
                {
                    // Whether a field matches is decided by Tools.IsIn, with the requested type
                    // passed first and the field's own type second.
                    if (Tools.IsIn(fieldType, _availableFields[i].FieldType))
                    {
                        result.Add(_availableFields[i]);
                    }
                }
                return result;
            }
        }

        //------------------------------------------------------------------

        //Methods
        public void Add(AvailableField field)
        {
            _availableFields.Add(field);
        }

        /// <summary>
        /// List.AddRange throws ArgumentNullException when fields is null.
        /// </summary>
        public void Add(IEnumerable<AvailableField> fields)
        {
            _availableFields.AddRange(fields);
        }

        /// <summary>
        /// Only the first field with this name is removed. Later fields with the same name stay in
        /// the list.
        /// </summary>
        public void Remove(string fieldName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (_availableFields[i].FieldName.Equals(fieldName))
                {
                    _availableFields.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// A field is removed only when both its name and its type match. When nothing matches, the
        /// list is left unchanged.
        /// </summary>
        public void Remove(string fieldName, AvailableTypes fieldType)
        {
            for (int i = 0; i < Count; i++)
            {
                if (_availableFields[i].FieldName.Equals(fieldName) && _availableFields[i].FieldType == fieldType)
                {
                    _availableFields.RemoveAt(i);
                    return;
                }
            }
        }

        public void RemoveAt(int index)
        {
            _availableFields.RemoveAt(index);
        }

        public void Clear()
        {
            _availableFields.Clear();
        }

        /// <summary>
        /// Each field is cloned, so changes made to the copy's fields do not reach this collection.
        /// </summary>
        public AvailableFields DeepClone()
        {
            AvailableFields result = new AvailableFields();
            foreach (AvailableField field in _availableFields)
            {
                result.Add(field.Clone());
            }
            return result;
        }

        public SortedList<string, AvailableField> GetSortedFields()
        {
            SortedList<string, AvailableField> result = new SortedList<string, AvailableField>();
            for (int i = 0; i < Count; i++)
            {
                // With duplicate names, the first occurrence wins. For example, "[B]", "[A]",
                // "[B]" yields keys "[A]" and "[B]", and "[B]" maps to the first of the two.
                if (!result.Keys.Contains(this[i].FieldName))
                {
                    result.Add(this[i].FieldName, this[i]);
                }
            }
            return result;
        }
    }
}

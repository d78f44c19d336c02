/*
 * A list of AvailableField with lookups by name and by type. Name matching uses case-sensitive
 * string Equals, and each name-based removal, lookup or replacement acts only on the first match.
 * Filtering by type shares the field instances, except for AvailableTypes.Any, which returns this
 * list itself. DeepClone copies every field, and GetSortedFields returns a name-sorted view that
 * keeps only the first field for each name.
 */
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class AvailableFields : List<AvailableField>
    {                                                               
        #region Methods
        
        /// <summary>
        /// Removes only the first field with this exact name; nothing happens when there is no
        /// match.
        /// </summary>
        public void Remove(string fieldName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].FieldName.Equals(fieldName))
                {
                    RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Both the name and the type must match for a field to be removed.
        /// </summary>
        public void Remove(string fieldName, AvailableTypes fieldType)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].FieldName.Equals(fieldName) && this[i].FieldType == fieldType)
                {
                    RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Hides List.RemoveAt with the same behaviour; calls made through a
        /// List&lt;AvailableField&gt; reference reach the base method directly.
        /// </summary>
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
        }        

        /// <summary>
        /// Each field is cloned, so edits to the copy's fields leave this list's fields untouched.
        /// </summary>
        public AvailableFields DeepClone()
        {
            AvailableFields result = new AvailableFields();

            foreach (AvailableField field in this)
            {
                result.Add(field.Clone());
            }

            return result;
        }

        #endregion

        /// <summary>
        /// The getter returns the first field with this exact name, or null. The setter replaces
        /// the first match in place and adds nothing when there is no match.
        /// </summary>
        public AvailableField this[string fieldName]
        {
            get
            {
                foreach (AvailableField field in this)
                {
                    if (field.FieldName.Equals(fieldName))
                    {
                        return field;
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
                // For Any, the list itself is returned, not a copy, so changes to the result also
                // change this list.
                if (fieldType == AvailableTypes.Any)
                    return this;

                AvailableFields result = new AvailableFields();

                for (int index = 0; index < Count; index++)
                {
                    // Keeps the fields for which Tools.IsIn holds for the requested type; the
                    // result holds the same instances.
                    if (Tools.IsIn(fieldType, this[index].FieldType))
                    {
                        result.Add(this[index]);  
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Sorted by FieldName with the default string comparer. For duplicate names the field that
        /// comes first in the list is kept, so SortedList.Add never gets a duplicate key.
        /// </summary>
        public System.Collections.Generic.SortedList<string, AvailableField> GetSortedFields()
        {
            var sortedFields = new SortedList<string, AvailableField>();
            for (int i = 0; i < Count; i++)
            {
                if (!sortedFields.Keys.Contains(this[i].FieldName))
                {
                    sortedFields.Add(this[i].FieldName, this[i]);    
                }
            }

            return sortedFields;
        }
    }
}

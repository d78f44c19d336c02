using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace System.Dynamic
{
    /// <summary>
    /// A Dynamix array, which (like a JavaScript array) may include hard-coded, reflective or dynamic properties.  Implement's the same properties and methods as the .NET ArrayList class.
    /// </summary>
    public class darray : dobject, IList<object>, IList
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the dbject class that contains the passed items.
        /// </summary>
        public darray(IEnumerable<object> items) : this()
        {
            // The chained this() constructor runs first, so _arrayBehavior is already created and
            // registered before the items are added.
            this._arrayBehavior.AddRange(items);
        }

        #endregion

        internal const String ClassName = "Array";

        private ArrayBehavior _arrayBehavior;

        /// <summary>
        /// Initializes a new instance of the dbject class that is empty, has the default initial capacity and can be modified at any time.
        /// </summary>
        public darray() : base(ClassName)
        {
            // Behaviors are registered in this order, and _arrayBehavior keeps a reference to the
            // same ArrayBehavior instance that is added to Behaviors. List operations on this
            // class all delegate to that instance.
            this.Behaviors.Add(new ArrayPropAssignmentBehavior());
            this.Behaviors.Add(new DynamixPropertiesBehavior());
            this.Behaviors.Add(this._arrayBehavior = new ArrayBehavior());
            this.Behaviors.Add(new ArrayFactoryBehavior());
        }

        /// <summary>
        /// Gets a value indicating whether the dbject has a fixed size. 
        /// </summary>
        /// <returns>Always returns false.</returns>
        bool IList.IsFixedSize { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether the dbject is read-only. 
        /// </summary>
        /// <returns>Always returns false.</returns>
        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Gets or sets the System.Object at the item index.
        /// </summary>
        /// <returns>The object at the item index.</returns>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="System.ArgumentException">The instance is read-only</exception>
        public object this[int index]
        {
            get { return this._arrayBehavior[index]; }
            set { this._arrayBehavior[index] = value; }
        }

        /// <summary>
        /// Adds an item to the end of the dbject.
        /// </summary>
        /// <param name="value">The System.Object to be added to the end of the dbject.</param>
        /// <returns>The dbject index at which the value has been added.</returns>
        int IList.Add(object value)
        {
            ((IList)this._arrayBehavior).Add(value);
            // The item was just appended, so its index is the new Count minus one. For example,
            // adding to a 3-item array returns 3.
            return this._arrayBehavior.Count - 1;
        }

        /// <summary>
        /// Removes all items from the dbject. 
        /// </summary>
        public void Clear()
        {
            this._arrayBehavior.Clear();
        }

        /// <summary>
        /// Determines whether the dbject contains a specific value.
        /// </summary>
        /// <param name="value">The System.Object to locate in the dbject.</param>
        /// <returns>True if the System.Object is found in the dbject; otherwise, false.</returns>
        public Boolean Contains(object value)
        {
            return this._arrayBehavior.Contains(value);
        }

        /// <summary>
        /// Determines the index of a specific item in the dbject.
        /// </summary>
        /// <param name="value">The object to locate in the dbject.</param>
        /// <returns>The index of value in the dbject. If value is not found in the dbject, -1.</returns>
        public Int32 IndexOf(object value)
        {
            return this._arrayBehavior.IndexOf(value);
        }

        /// <summary>
        /// Inserts an item to the dbject at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The System.Object to insert into the dbject.</param>
        public void Insert(Int32 index, object value)
        {
            this._arrayBehavior.Insert(index, value);
        }

        /// <summary>
        /// Removes the first occurrence of a specific System.Object from the dbject.
        /// </summary>
        /// <param name="value">The object to remove from the dbject.</param>
        void IList.Remove(object value)
        {
            ((IList)this._arrayBehavior).Remove(value);
        }

        /// <summary>
        /// Removes the dbject item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(Int32 index)
        {
            this._arrayBehavior.RemoveAt(index);
        }

        /// <summary>
        /// See IList.Add
        /// </summary>
        /// <param name="item">See IList.Add</param>
        void ICollection<object>.Add(object item)
        {
            ((ICollection<object>)this._arrayBehavior).Add(item);
        }

        /// <summary>
        /// See IList.CopyTo
        /// </summary>
        /// <param name="array">See IList.CopyTo</param>
        /// <param name="arrayIndex">See IList.CopyTo</param>
        void ICollection<object>.CopyTo(object[] array, int arrayIndex)
        {
            ((ICollection<object>)this._arrayBehavior).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// See IList.Remove
        /// </summary>
        /// <param name="item">See IList.Remove</param>
        /// <returns>Returns True if item removed.</returns>
        bool ICollection<object>.Remove(object item)
        {
            return ((ICollection<object>)this._arrayBehavior).Remove(item);
        }

        /// <summary>
        /// Gets the number of elements actually contained in the dbject.
        /// </summary>
        /// <returns>The number of elements actually contained in the dbject.</returns>
        public Int32 Count { get { return this._arrayBehavior.Count; } }

        /// <summary>
        /// Gets a value indicating whether access to the dbject is synchronized (thread safe).
        /// </summary>
        /// <returns>True if access to the dbject is synchronized (thread safe); otherwise, false.</returns>
        public bool IsSynchronized { get { return ((ICollection)this._arrayBehavior).IsSynchronized; } }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the dbject.
        /// </summary>
        /// <returns>An object that can be used to synchronize access to the dbject.</returns>
        object ICollection.SyncRoot { get { return ((ICollection)this._arrayBehavior).SyncRoot; } }

        /// <summary>
        /// Copies the entire dbject to a compatible one-dimensional System.Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from dbject. The System.Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this._arrayBehavior).CopyTo(array, index);
        }

        /// <summary>
        /// Returns the object's name and value.
        /// </summary>
        /// <returns>A String that represents the current object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Add property name/value pairs to output.
            if (this._Properties != null)
            {
                // Named properties are written before the array items as "key":value pairs
                // separated by commas.
                foreach (KeyValuePair<object, object> property in this._Properties.Properties)
                {
                    sb.Append("\"");
                    sb.Append(property.Key.ToString());
                    sb.Append("\"");
                    sb.Append(":");
                    if (property.Value == null) sb.Append(NULL);
                    // String and char values are wrapped in double quotes. A dobject value is
                    // appended through its own ToString, so nested objects and arrays are written
                    // inline.
                    if (property.Value is string || property.Value is Char) { sb.Append("\""); sb.Append(property.Value); sb.Append("\""); }
                    else if (property.Value is dobject) sb.Append(property.Value);
                    else if (property.Value != null) sb.Append(property.Value);
                    sb.Append(",");
                }
                // Every pair writes at least the quoted key, a colon and a comma, so the length is
                // always above 2 here. This removes the comma after the last pair.
                if (sb.Length > 2) sb.Remove(sb.Length - 1, 1);
            }

            // If items found before array items, add a comma after them.
            if (sb.Length > 0) sb.Append(",");

            // Open array items and fill with JSON representation of array items.
            sb.Append("[");
            // With no items, the brackets are written empty, giving [].
            if (this._arrayBehavior.ItemsCore.Count > 0)
            {
                foreach (object item in this._arrayBehavior.Items)
                {
                    if (item == null) sb.Append(NULL);
                    // String and char items are quoted. Other items are appended with their own
                    // ToString, which nests darray and dobject output.
                    if (item is string || item is Char) { sb.Append("\"");  sb.Append(item); sb.Append("\""); }
                    else sb.Append(item);
                    sb.Append(",");
                }
                // The builder already holds "[" plus at least one item and a comma, so this always
                // drops the trailing comma. For example, items 1 and "a" end as [1,"a"].
                if (sb.Length > 2) sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("]");

            // Return properties and array items as a single string.
            return sb.ToString();
        }

        /// <summary>
        /// Returns the object's array items as a strongly-typed dobject.  All hard-coded,
        /// static, or reflective members 
        /// can be accessed in code by dynamic compiled objects, but are not
        /// returned by GetEnumerator or ToString.
        /// </summary>
        /// <returns>An object that can be used to traverse the array.</returns>
        public IEnumerable<Object> AsEnumerable()
        {
            return this._arrayBehavior.AsEnumerable<Object>();
        }

        /// <summary>
        /// Returns the object's array items as a strongly-typed IEnumerable object.  All hard-coded,
        /// static, or reflective members 
        /// can be accessed in code by dynamic compiled objects, but are not
        /// returned by GetEnumerator or ToString.
        /// </summary>
        /// <typeparam name="T">An object that can be used to traverse the array.</typeparam>
        /// <returns>An object that can be used to traverse the array.</returns>
        public IEnumerable<T> AsEnumerable<T>()
        {
            // Cast<T> is lazy. An item that is not a T throws InvalidCastException only when
            // enumeration reaches it, not when this method returns.
            return this._arrayBehavior.Cast<T>().AsEnumerable<T>();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the array items in the ItemsCore list.
        /// </summary>
        /// <returns>An object used to iterate through the exposed array items.  All hard-coded,
        /// reflective, or static members can be accessed dynamically by compiled code, but are 
        /// not returned by GetEnumerator or ToString.
        /// </returns>
        IEnumerator<Object> IEnumerable<Object>.GetEnumerator()
        {
            // Enumeration yields only the array items held by the ArrayBehavior; named properties
            // are not included.
            return ((IEnumerable<Object>)this._arrayBehavior).GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the array items in the ItemsCore list.
        /// </summary>
        /// <returns>An object used to iterate through the exposed array items.  All hard-coded,
        /// reflective, or static members can be accessed dynamically by compiled code, but are 
        /// not returned by GetEnumerator or ToString.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)this._arrayBehavior).GetEnumerator();
        }


    }

}

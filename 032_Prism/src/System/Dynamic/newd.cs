using System.Collections;
using System.Collections.Generic;

using Microsoft.CSharp.RuntimeBinder;

namespace System.Dynamic
{
    /// <summary>
    /// Built-in class that creates new dynamix or array objects in an object-oriented, and inheritable way.
    /// </summary>
    public class newd : dobject
    {

        /// <summary>
        /// Set once by the static constructor and handed out by the parameterless Activate.
        /// </summary>
        static private object _instance;

        /// <summary>
        /// Given an object literal, adds the passed items to a new dynamix.  If an array, adds items to a new array instance, and return this new array.
        /// </summary>
        /// <param name="o">If an array, creates a new array, otherwise a range with the keys/values in this object.</param>
        /// <returns>Returns a new dynamix or array that matches the passed object literal.</returns>
        

        public static dobject Activate(obj o)
        {
            object property;
            IList list; dobject dobj;

            // Make a new array if passed object is an array
            if (o is arr)
            {
                // The new darray is used as an IList here so items can be appended; it is also a
                // dobject, which allows the cast on return.
                list = (IList)newd.Array();
                foreach (object item in (IEnumerable<object>)o)
                {
                    property = item;
                    // A nested object literal is converted recursively, so an array of literals
                    // becomes a darray of new dynamix or darray objects. Recursion depth follows
                    // the nesting depth of the literal.
                    if (property is obj) property = Activate((obj)property);
                    list.Add(property);
                }
                return (dobject)list;
            }

            // Make a new dynamix based otherwise
            dobj = (dobject)(((dynamic)newd.Activate()).o());
            foreach (KeyValuePair<string, object> kvp in o)
            {
                property = kvp.Value;
                // Nested literal values are converted the same way as array items, recursively.
                if (property is obj) property = Activate((obj)property);
                // The indexer assigns rather than adds, so a key already present in the property
                // bag is replaced instead of raising an exception.
                dobj._Properties.Properties[kvp.Key] = property;
            }
            return dobj;
        }

        /// <summary>
        /// Returns the shared newd instance.
        /// </summary>
        /// <returns>Returns the shared newd instance.</returns>

        public static dynamic Activate()
        {
            return newd._instance;
        }


        /// <summary>
        /// Creates a new darray instance than contains the arguments passed in.
        /// </summary>
        /// <returns>Returns new darray.</returns>
        public static object Array(params object [] content) { return new darray(content); }

        /// <summary>
        /// Creates a new darray instance than contains the arguments passed in.
        /// </summary>
        /// <returns>Returns new darray.</returns>
        public static object Array(IEnumerable<object> content) { return new darray(content); }

        /// <summary>
        /// Creates a new empty darray.
        /// </summary>
        /// <returns>Returns new darray.</returns>
        public static darray Array() { return new darray(); }

        private newd() : base("newd", new IBehavior[] { new ObjectFactoryBehavior() }) { }

        // Initialize static instance variable to new instanced of newd.
        static newd() { _instance = new newd(); }

    }
}

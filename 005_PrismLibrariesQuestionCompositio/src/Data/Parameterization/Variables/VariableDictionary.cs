using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    // summary:	Variable dictionary.
    public class VariableDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        // summary:	Default constructor.
        public VariableDictionary()
        {
            // The base class keeps an ordered list for index access and a hashtable for lookup by
            // key; both must exist before any B* call.
            list = new ArrayList();
            hashtable = new Hashtable();
        }

        public VariableDictionary(VariableDictionary vars)
        {
            list = new ArrayList();
            hashtable = new Hashtable();

            // A null source yields an empty dictionary. Entries are copied by reference in index
            // order.
            if (vars != null)
            {
                for (int i = 0; i < vars.Count; i++)
                {
                    // Add goes through BAdd, so any key handling the base applies also applies
                    // during copying.
                    Add(vars[i]);
                }
            }
        }

        // summary:	Removes the given variable.
        // param name="variable">	The variable to remove.
        public void Remove(IVariable variable)
        {
            // Removal is by UniqueID, so a null variable throws before reaching the base.
            BRemoveKey(variable.UniqueID);
        }

        // summary:	Removes the given uniqueID.
        // param name="uniqueID">	variable UniqueID.
        public void Remove(string uniqueID)
        {
            BRemoveKey(uniqueID);
        }

        // summary:	Adds a variable to the Dictionary.
        // param name="variable">	variable to add.
        public void Add(IVariable variable)
        {
            BAdd(variable);
        }

        // summary:	Clears this object to its blank/initial state.
        internal void Clear()
        {
            BClear();
        }

        // summary:	Gets the zero-based index of the given variable in the Dictionary.
        // param name="variable">	The variable.
        // returns:	Returns the -1 in case variabe was not found, zero-based index of the given variable.
        public int IndexOf(IVariable variable)
        {
            return BIndexOf(variable);
        }

        // summary:	Determines whether this VariableDictionary contains the given uniqueID.
        // param name="uniqueId">	variable UniqueID.
        // returns:	Returns true if this VariableDictionary contains the given uniqueID, false
        //          if not.
        public bool Contains(string uniqueId)
        {
            return BContainsKey(uniqueId);
        }

        // summary:	Determines whether this VariableDictionary contains the given variable.
        // param name="variable">	The variable.
        // returns:	true if the given variable is contained, false if not.
        public bool Contains(IVariable variable)
        {
            return BContains(variable);
        }

        // summary:	Gets the indexed item.
        // param name="index">	Zero-based index of the.
        // returns:	The indexed item.
        public IVariable this[int index]
        {
            // CA1065 is suppressed because this getter may throw, for example on an out-of-range
            // index.
            [SuppressMessage("Microsoft.Design", "CA1065")]
            get
            {
                // The as-cast yields null, rather than throwing, if the stored element is not an
                // IVariable.
                return BGetElementAt(index) as IVariable;
            }
        }

        // summary:	Gets the indexed item.
        // param name="uniqueId">	variable UniqueID.
        // returns:	The indexed item.
        public IVariable this[string uniqueId]
        {
            get
            {
                return BGetElementByKey(uniqueId) as IVariable;
            }
        }
    }
}

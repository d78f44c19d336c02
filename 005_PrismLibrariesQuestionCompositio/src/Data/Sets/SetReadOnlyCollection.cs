using System.Collections.Generic;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    /// <summary>
    /// A read only collection of sets. Read only set collections are basically 
    /// special pre-initialized answer sets. It's used for generating a read only collection of
    /// sets that remains read only from user definitions. One of it's main purposes is to be
    /// recycled as a predefined answer set that can be applyed to any question.
    /// </summary>  
    public class SetReadOnlyCollection : CollectionBase
    {
        /// <summary>
        /// Only this assembly can build or fill the collection, which is what keeps it read only
        /// for everyone else.
        /// </summary>
        internal SetReadOnlyCollection()
        {
            list = new System.Collections.ArrayList();
        }

        internal void Add(ISet set)
        {
            BAdd(set);
        }

        /// <summary>
        /// Determines if the specific set promt is on the list.
        /// </summary>
        /// <param name="set">A set promt</param>
        /// <returns><b>true</b> if found otherwise <b>false</b>.</returns>
        public bool Contains(ISet set)
        {
            return BContains(set);
        }

        /// <summary>
        /// Determines the index of the specific set prompt in the list. The index
        /// is the one assingned by the list when added.
        /// </summary>
        /// <param name="set">A set prompt</param>
        /// <returns>The index of the set prompt.</returns>
        public int IndexOf(ISet set)
        {
            return BIndexOf(set);
        }

        /// <summary>
        /// Gets the set at the specified index.
        /// </summary>
        public new ISet this[int index]
        {
            // An element that is not an ISet comes back as null.
            get { return BGetElementAt(index) as ISet; }
        }
    }
}

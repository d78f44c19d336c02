using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// A typed list of edits, kept in the order they were added, with a removal placed before its
    /// matching insertion.
    /// </summary>
    public class FormulaStringModificationCollection : CollectionBase
    {
        public FormulaStringModificationCollection()
        {
            // The base class's list field is set here; the B-prefixed base methods need it to be
            // set first.
            list = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Adding is internal, so only this assembly can record edits; other code can only read
        /// them.
        /// </summary>
        internal void Add(FormulaStringModification modification)
        {
            BAdd(modification);
        }

        internal void Clear()
        {
            BClear();
        }

        internal void InsertRange(int index, FormulaStringModificationCollection modifications)
        {
            // Inserts the other collection's underlying list as it stands, keeping its order.
            BInsertRange(index, modifications.list);
        }

        /// <summary>
        /// Locates the index of the given item in a collection.
        /// </summary>
        /// <param name="modification">The modification to locate.</param>
        /// <returns>
        /// The index of the given item in a collection.
        /// </returns>
        public int IndexOf(FormulaStringModification modification)
        {
            return BIndexOf(modification);
        }

        /// <summary>
        /// Tests to see if the given item is included within this collection.
        /// </summary>
        /// <param name="modification">The modification to test.</param>
        /// <returns>
        /// <b>true</b> if the given item is included in this collection; otherwise,
        /// <b>false</b> is returned.
        /// </returns>
        public bool Contains(FormulaStringModification modification)
        {
            return BContains(modification);
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        public FormulaStringModification this[int index]
        {
            get
            {
                // Returns null if the item stored at the index is not a FormulaStringModification.
                return BGetElementAt(index) as FormulaStringModification;
            }
        }
    }
}

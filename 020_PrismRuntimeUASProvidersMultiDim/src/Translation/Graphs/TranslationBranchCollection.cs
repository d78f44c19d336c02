/*
 * A typed list of TranslationBranch objects that passes each call to the matching helper of the
 * shared CollectionBase.
 */
using System.Collections;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.Graphs
{
	/// <summary>
	/// Summary description for TranslationBranchCollection.
	/// </summary>
    internal sealed class TranslationBranchCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        public TranslationBranchCollection() : base()
        {
            // Every instance starts with its own empty ArrayList.
            this.list = new ArrayList();
        }

        public void Add(TranslationBranch branch)
        {
            base.BAdd(branch);
        }

        public void Insert(int index, TranslationBranch branch)
        {
            base.BInsert(index, branch);
        }

        public void Remove(TranslationBranch branch)
        {
            base.BRemove(branch);
        }

        public void Clear()
        {
            base.BClear();
        }

        public int IndexOf(TranslationBranch branch)
        {
            return base.BIndexOf(branch);
        }

        public bool Contains(TranslationBranch branch)
        {
            return base.BContains(branch);
        }

        /// <summary>
        /// The as cast yields null rather than throwing when the stored element is not a
        /// TranslationBranch; new hides the base indexer.
        /// </summary>
        public new TranslationBranch this[int index]
        {
           get { return base.BGetElementAt(index) as TranslationBranch; }
        }

    }
}

/*
 * Typed list-and-hashtable collection of SlicerTranslationInput entries, as held by
 * SlicerTranslationResult. Entries can be added, inserted at a position, removed, and found either
 * by object or by a string passed to the key lookups.
 */
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed class SlicerTranslationInputCollection: DictionaryBase
	{
		public SlicerTranslationInputCollection() 
		{
			this.list = new System.Collections.ArrayList(); 
			this.hashtable = new System.Collections.Hashtable();
		}

		public void Add(SlicerTranslationInput sti)
		{ 
			this.BAdd(sti); 
		}

		public void Insert(int index, SlicerTranslationInput sti)
		{ 
			this.BInsert(index, sti); 
		}

		public void Remove(SlicerTranslationInput sti)
		{ 
			this.BRemove(sti); 
		}

		public void Clear()
		{
			this.BClear(); 
		}

		public int IndexOf(SlicerTranslationInput sti) 
		{ 
			return this.BIndexOf(sti); 
		}

		public bool Contains(SlicerTranslationInput sti)
		{
			return this.BContains(sti);
		}

		public bool Contains(string inputSlicerName)
		{
			// The string goes to the base key lookup, so it must equal the key the input takes
			// from its slicer.
			return this.BContainsKey(inputSlicerName);
		}

		public SlicerTranslationInput this [int index] 
		{
			get { return this.BGetElementAt(index) as SlicerTranslationInput; }
		}

		public SlicerTranslationInput this [string inputSlicerName]
		{
			get { return this.BGetElementByKey(inputSlicerName) as SlicerTranslationInput; }
		}

	} // SlicerTranslationInputCollection

} // namespace

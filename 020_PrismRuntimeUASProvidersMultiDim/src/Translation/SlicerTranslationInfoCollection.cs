/*
 * Holds SlicerTranslationInfo entries in the list-and-hashtable base class, with membership tests
 * either by entry or by slicer unique ID; unlike its sibling collections it offers no indexer of
 * its own.
 */
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal class SlicerTranslationInfoCollection: DictionaryBase
	{
		public SlicerTranslationInfoCollection() 
		{
			this.list = new System.Collections.ArrayList(); 
			this.hashtable = new System.Collections.Hashtable();
		}

		public void Add(SlicerTranslationInfo sti)
		{ 
			this.BAdd(sti); 
		}

		public void InsertRange(int index, SlicerTranslationInfoCollection stiCol)
		{
			// Reads the other collection's internal list directly, which the shared base class
			// allows, and hands it to the base range insert at index.
			this.BInsertRange(index, stiCol.list);
		}

		public void Clear()
		{
			this.BClear(); 
		}

		public int IndexOf(SlicerTranslationInfo sti) 
		{ 
			return this.BIndexOf(sti); 
		}

		public bool Contains(string slicerUniqueId)
		{
			return this.BContainsKey(slicerUniqueId); 
		}

		public bool Contains(SlicerTranslationInfo sti)
		{
			return this.BContains(sti);
		}

	} // SlicerTranslationInfoCollection

} // namespace

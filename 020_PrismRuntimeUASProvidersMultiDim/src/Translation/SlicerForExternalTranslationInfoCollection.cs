/*
 * Ordered, list-only collection of SlicerForExternalTranslationInfo entries; with no hashtable and
 * no key, entries can only be appended and read back by position.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal class SlicerForExternalTranslationInfoCollection: CollectionBase
	{
		public SlicerForExternalTranslationInfoCollection() 
		{
			this.list = new System.Collections.ArrayList(); 
		}

		public void Add(SlicerForExternalTranslationInfo o)
		{ 
			this.BAdd(o); 
		}

		/// <summary>
		/// Yields null instead of throwing when the element at index is of another type.
		/// </summary>
		public SlicerForExternalTranslationInfo this [int index] 
		{
			get { return this.BGetElementAt(index) as SlicerForExternalTranslationInfo; }
		}

	} // SlicerForExternalTranslationInfoCollection

} // namespace

/*
 * Pairs a slicer with the element it was translated into, keyed by the slicer's UniqueID so that a
 * collection holds one translation entry per slicer key.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	///		Stores dimension and value slicers translations.
	/// </summary>
	internal class SlicerTranslationInfo: IDictionaryElement
	{
		#region FIELDS
		private ISlicer slicer;
		private IElement translationElement;
		#endregion // FIELDS



		#region CTORS
		public SlicerTranslationInfo(ISlicer slicer, IElement translationElement)
		{
			this.slicer = slicer;
			this.translationElement = translationElement;
		}
		#endregion // CTORS



		#region PROPERTIES
		public ISlicer Slicer
		{
			get { return this.slicer; }
		}

		public IElement TranslationElement
		{
			get { return this.translationElement; }
		}

		object IDictionaryElement.Key
		{
			// Slicer must be non-null and implement IAssignable, otherwise reading the key throws.
			// The key depends on the slicer alone, so two translations of the same slicer share
			// one key.
			get { return ((IAssignable)Slicer).UniqueID; }
		}
		#endregion  // PROPERTIES

	} // SlicerTranslationInfo

} // namespace

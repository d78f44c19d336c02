/*
 * Records, for one dimension, a slicer and the element it was translated into, and keys the record
 * by the dimension's unique ID so that a collection can find the scope entry for a dimension.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Collections;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	///		Stores scope dimension and value slicers translations.
	/// </summary>
	internal class ScopeInfo: IDictionaryElement
	{
		#region FIELDS
		private IDimension dimension;
		private ISlicer slicer;
		private IElement translationElement;
		#endregion // FIELDS



		#region CTORS
		public ScopeInfo(IDimension dimension, ISlicer slicer, IElement translationElement)
		{
			this.dimension = dimension;
			this.slicer = slicer;
			this.translationElement = translationElement;
		}
		#endregion // CTORS



		#region PROPERTIES

		public IDimension Dimension
		{
			get { return this.dimension; }
		}

		public ISlicer Slicer
		{
			get { return this.slicer; }
		}

		public IElement TranslationElement
		{
			get { return this.translationElement; }
		}

		/// <summary>
		/// Implemented explicitly, so callers reach the key only through IDictionaryElement.
		/// </summary>
		object IDictionaryElement.Key
		{
			// Dimension must be non-null and implement IAssignable, or reading the key throws a
			// NullReferenceException or InvalidCastException.
			get { return ((IAssignable)Dimension).UniqueID; }
		}
		#endregion  // PROPERTIES

	} // ScopeInfo

} // namespace

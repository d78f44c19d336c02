using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	/// Pairs a translated query section with the dimensions it depends on.
	/// </summary>
	internal class QuerySectionTranslationResult
	{
		private DimensionDictionary dimensionDependencies;
		private IElement translationElement;

		public QuerySectionTranslationResult (IElement translationElement)
		{
			this.translationElement = translationElement;
			// Starts empty and is never null, so callers add dependencies straight away.
			this.dimensionDependencies = new DimensionDictionary();
		}

		/// <summary>
		///		Returns a query section translation result.
		/// </summary>
		public IElement TranslationElement
		{
			get { return this.translationElement; }
		}

		/// <summary>
		///		Returns the dimensions that must be unified.
		/// </summary>
		public DimensionDictionary DimensionDependencies
		{
			get { return this.dimensionDependencies; }
		}
	} // QuerySectionTranslationResult

} // namespace

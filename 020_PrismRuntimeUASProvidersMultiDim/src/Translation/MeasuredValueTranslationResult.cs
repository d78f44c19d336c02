using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	/// Pairs a translated element with the dimensions whose default and current members were set
	/// explicitly while translating it.
	/// </summary>
	internal class MeasuredValueTranslationResult
	{
		private IElement translationElement;
		private DimensionDictionary defaults;
		private DimensionDictionary currents;

		public MeasuredValueTranslationResult (IElement translationElement)
		{
			this.translationElement = translationElement;
			// Both dictionaries start empty and are never null, so callers can add to them without
			// checking.
			this.defaults = new DimensionDictionary();
			this.currents = new DimensionDictionary();
		}

		/// <summary>
		///		Returns a measured value translation result.
		/// </summary>
		public IElement TranslationElement
		{
			get { return this.translationElement; }
		}

		/// <summary>
		///		Returns the default members. Elements of Value are slicer translations.
		/// </summary>
		public DimensionDictionary ExplicitDefaults
		{
			get { return this.defaults; }
		}

		/// <summary>
		///		Returns the current members. Elements of Value are slicer translations.
		/// </summary>
		public DimensionDictionary ExplicitCurrents
		{
			get { return this.currents; }
		}

	} // MeasuredValueTranslationResult

} // namespace

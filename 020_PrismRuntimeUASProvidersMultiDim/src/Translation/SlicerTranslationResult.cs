/*
 * Carries the result of translating a slicer: the produced element, a collection of slicer inputs,
 * and a flag read back through DontCreateNamedSet. The two shorter constructors chain to the full
 * one, defaulting to a null element and a false flag.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed class SlicerTranslationResult
	{
		private IElement translationElement;
		private SlicerTranslationInputCollection slicerInputCollection;
		private bool dontCreateNamedSet;

		public SlicerTranslationResult(IElement translationElement, bool dontCreateNamedSet)
		{
			this.translationElement = translationElement;
			this.slicerInputCollection = new SlicerTranslationInputCollection();
			this.dontCreateNamedSet = dontCreateNamedSet;
		}

		public SlicerTranslationResult(IElement translationElement): this(translationElement, false)
		{
		}

		public SlicerTranslationResult(): this(null, false)
		{
		}



		#region PROPERTIES

		public IElement TranslationElement
		{
			get { return this.translationElement; }
			// Settable so that a result built with the parameterless constructor can receive its
			// element later.
			set { this.translationElement = value; }
		}

		public SlicerTranslationInputCollection SlicerInputInfo
		{
			get { return this.slicerInputCollection; }
		}

		public bool DontCreateNamedSet
		{
			get { return this.dontCreateNamedSet; }
		}
		#endregion  // PROPERTIES

	} // SlicerTranslationResult

} // namespace

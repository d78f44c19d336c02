/*
 * Links an input slicer with the parameters its translation should be written to, and reuses the
 * slicer's own dictionary key as its key.
 */
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.AbstractLanguage.Tools;
using ParameterCollection = Prism.Runtime.UAS.AbstractLanguage.Tools.ParameterCollection;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed class SlicerTranslationInput: IDictionaryElement
	{
		#region FIELDS
		private ISlicer inputSlicer;
		private ParameterCollection targetParameters;
		#endregion // FIELDS

		public SlicerTranslationInput(ISlicer inputSlicer)
		{
			this.inputSlicer = inputSlicer;
			// Every input starts with its own empty parameter collection, which callers fill
			// through TargetParameters.
			this.targetParameters = new ParameterCollection();
		}


		#region PROPERTIES
		public ISlicer InputSlicer
		{
			get { return this.inputSlicer; }
		}

		public ParameterCollection TargetParameters
		{
			get { return this.targetParameters; }
		}

		object IDictionaryElement.Key
		{
			// The slicer must implement IDictionaryElement, otherwise the cast throws.
			get { return ((IDictionaryElement)InputSlicer).Key; }
		}
		#endregion  // PROPERTIES

	} // SlicerTranslationInput

} // namespace

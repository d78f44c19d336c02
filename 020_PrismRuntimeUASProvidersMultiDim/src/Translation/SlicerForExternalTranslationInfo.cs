/*
 * Bundles a slicer that is to be translated elsewhere with the dimension that gives it context and
 * the Parameter that the resulting translation should be assigned to. All three values are fixed
 * at construction and exposed read-only; the class does no translation itself.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal class SlicerForExternalTranslationInfo
	{
		#region FIELDS
		private ISlicer slicerToTranslate;
		private IDimension dimensionContext;
		/// <summary>
		/// Target for the slicer's translation; this class only hands it out and never writes to
		/// it.
		/// </summary>
		private Parameter parameterToAssignSlicerTranslationTo;
		#endregion // FIELDS



		#region CTORS
		public SlicerForExternalTranslationInfo(ISlicer slicerToTranslate, 
			IDimension dimensionContext, 
			Parameter parameterToAssignSlicerTranslationTo)
		{
			this.slicerToTranslate = slicerToTranslate;
			this.dimensionContext = dimensionContext;
			this.parameterToAssignSlicerTranslationTo = parameterToAssignSlicerTranslationTo;
		}


		#endregion // CTORS



		#region PROPERTIES
		public ISlicer SlicerToTranslate
		{
			get { return this.slicerToTranslate; }
		}
		
		public IDimension DimensionContext
		{
			get { return this.dimensionContext; }
		}

		public Parameter ParameterToAssignSlicerTranslationTo
		{
			get { return this.parameterToAssignSlicerTranslationTo; }
		}
		#endregion  // PROPERTIES

	} // SlicerForExternalTranslationInfo

} // namespace

/*
 * Holds the ordered slicers of one branch; TranslationBranchBuilder puts the root slicer first,
 * then each slicer down to a leaf.
 */
using Slicer = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerBase;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.Graphs
{
	/// <summary>
	/// Summary description for TranslationBranch.
	/// </summary>
	internal sealed class TranslationBranch
	{
		SlicerCollection slicers;

		public TranslationBranch()
		{
			slicers = new SlicerCollection();
		}
		public SlicerCollection Slicers
		{
			get { return slicers; }
		}
	}
}

/*
 * An abstract class with an empty constants region and no members.
 */
namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal abstract class MdxTranslationConstants
	{
		#region CONSTANTS

		#endregion
	}

}

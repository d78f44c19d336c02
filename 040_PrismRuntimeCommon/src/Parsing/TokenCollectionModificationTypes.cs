/*
 * Internal kinds of token collection change: tokens inserted or tokens removed.
 */
namespace Prism.Runtime.Common.Parsing
{
	internal enum TokenCollectionModificationTypes
	{
		TokensInserted,
		TokensRemoved
	}
}

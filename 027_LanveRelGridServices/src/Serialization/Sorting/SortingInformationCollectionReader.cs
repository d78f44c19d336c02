/*
 * Reads a sorting information collection through SortingInformationReader, passing the given tag
 * to the base reader.
 */
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices.Serialization.Sorting
{
		public class SortingInformationCollectionReader : CollectionReader
		{
			public SortingInformationCollectionReader(
				SortingInformationTag sortingInfoTag)
			: base(typeof(SortingInformationReader), sortingInfoTag) {}
		}

}

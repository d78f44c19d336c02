/*
 * Pairs a qualified unique name with its list of name segments; the constructor sets both fields
 * once.
 */
using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data
{
	internal struct UniqueNameStruct
	{
		public readonly string qualifiedUniqueName;
		public readonly StringCollection uniqueNameSegments;

		internal UniqueNameStruct(string qun, StringCollection uns)
		{
			qualifiedUniqueName = qun;
			uniqueNameSegments = uns;
		}
	}
}

/*
 * Holds a start index, an end index and a modification type describing a change to a token
 * collection, stored exactly as passed in.
 */
namespace Prism.Runtime.Common.Parsing
{
	/// <summary>
	/// Summary description for TokenCollectionModificationInfo.
	/// </summary>
	internal sealed class TokenCollectionModificationInfo
	{
		private int modificationStartIndex;
		private int modificationEndIndex;
		private TokenCollectionModificationTypes modificationType;

		/// <summary>
		/// No checks are made on the values, so nothing here ensures that start does not exceed
		/// end.
		/// </summary>
		public TokenCollectionModificationInfo(int startIndex, int endIndex, TokenCollectionModificationTypes type)
		{
			this.modificationStartIndex = startIndex;
			this.modificationEndIndex = endIndex;
			this.modificationType = type;
		}

		public int ModificationStartIndex
		{
			get
			{
				return this.modificationStartIndex;
			}
		}

		public int ModificationEndIndex
		{
			get
			{
				return this.modificationEndIndex;
			}
		}

		public TokenCollectionModificationTypes ModificationType
		{
			get
			{
				return this.modificationType;
			}
		}
	}
}

using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// Collection of the document which reffers to environment. Those are not active/inactive and read-only.
	/// </summary>
	public class EnvironmentDocuments
	{
		/// <summary>
		/// Number of documents contained.
		/// </summary>
		public int Count
		{
			get
			{
				// Nothing is stored; Count and the indexer always return 0.
				return 0;
			}
		}

		/// <summary>
		/// Get document at specified index.
		/// </summary>
		public int this[int index]
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Add a new document.
		/// </summary>
		/// <param name="document">The document to add.</param>
		protected void Add(EnvironmentDocument document)
		{
		}

		/// <summary>
		/// Remove document.
		/// </summary>
		/// <param name="document">The document to remove</param>
		protected void Remove(EnvironmentDocument document)
		{
		}

		/// <summary>
		/// Remove document at specified index
		/// </summary>
		/// <param name="index">Index of the document to remove.</param>
		protected void Remove(int index)
		{
		}
	}
}

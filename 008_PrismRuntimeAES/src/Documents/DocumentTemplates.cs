using System;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// Collection of the document templates.
	/// </summary>
	public class DocumentTemplates
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public DocumentTemplates()
		{
		}

		/// <summary>
		/// Add a new <see cref="DocumentTemplate"/>
		/// </summary>
		/// <param name="docTemplate">Document template to add.</param>
		public void Add(DocumentTemplate docTemplate)
		{
		}

		/// <summary>
		/// Get the number of <see cref="DocumentTemplate"/> instances contained in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				// Add and Remove store nothing, so Count is always 0 and the indexer always
				// returns 0.
				return 0;
			}
		}

		/// <summary>
		/// Remove DocumentTemplate from collection.
		/// </summary>
		/// <param name="docTemplate">Template to remove</param>
		public void Remove(DocumentTemplate docTemplate)
		{
		}


		/// <summary>
		/// Remove DocumentTemplate from collection.
		/// </summary>
		/// <param name="index">Index of template to remove</param>
		public void Remove(int index)
		{
		}

		/// <summary>
		/// Gets the document template at 'index'
		/// </summary>
		public int this[int index]
		{
			get { return 0; }
		}
	}
}

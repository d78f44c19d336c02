namespace Prism.Runtime.Common.Parsing
{
	#region Namespaces.
	using System.Collections;
	using Prism.Runtime.Common.Collections;
	#endregion

	/// <summary>
	/// Summary description for SemanticParserStateCollection.
	/// </summary>
	public class SemanticParserStateCollection : Prism.Runtime.Common.Collections.CollectionBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SemanticParserStateCollection()
		{
			this.list = new ArrayList();
		}

		/// <summary>
		/// Adds a element to the collection.
		/// </summary>
		/// <param name="state"></param>
		public void Add(SemanticParserState state)
		{
			this.BAdd(state);
		}

		/// <summary>
		/// The parser calls this to decide whether parsing may stop in the given state.
		/// </summary>
		public bool Contains(SemanticParserState state)
		{
			return this.BContains(state);
		}

		/// <summary>
		/// Indexer.
		/// </summary>
		public SemanticParserState this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as SemanticParserState;
			}
		}
	}
}

/*
 * Holds the changers leaving one state, in insertion order, and answers lookups by token key
 * through a lazily built index.
 */
namespace Prism.Runtime.Common.Parsing
{
	#region Namespaces.
	using System.Collections;
	using Prism.Runtime.Common.Collections;
	#endregion

	/// <summary>
	/// Summary description for SemanticParserStateChangerCollection.
	/// </summary>
	public class SemanticParserStateChangerCollection : Prism.Runtime.Common.Collections.CollectionBase
	{
		/// <summary>
		/// Maps each token key to a sub-collection of its changers; null means the index is stale
		/// and is rebuilt on the next lookup.
		/// </summary>
		private Hashtable indexedByTokenName;

		public SemanticParserStateChangerCollection()
		{
			this.list = new ArrayList();
			this.indexedByTokenName = null;
		}

		/// <summary>
		/// Builds the index on the first lookup after any Add and keeps insertion order within each
		/// key, so changers for keys x, y, x give x two entries in that order. An unknown key
		/// returns a new empty collection rather than null.
		/// </summary>
		internal SemanticParserStateChangerCollection GetByTokenName(string tokenName)
		{
			// Indexing by token name if needed.
			if (this.indexedByTokenName == null)
			{
				this.indexedByTokenName = new Hashtable();

				for (int i = 0; i < this.Count; i++)
				{
					SemanticParserStateChangerCollection collection;
					if (this.indexedByTokenName.ContainsKey(this[i].TokenKey))
					{
						collection = (SemanticParserStateChangerCollection) this.indexedByTokenName[this[i].TokenKey];
					}
					else
					{
						collection = new SemanticParserStateChangerCollection();
						this.indexedByTokenName.Add(this[i].TokenKey, collection);
					}

					collection.Add(this[i]);
				}
			}

			if (this.indexedByTokenName.ContainsKey(tokenName))
				return (SemanticParserStateChangerCollection) this.indexedByTokenName[tokenName];

			return new SemanticParserStateChangerCollection();
		}

		// Methods.
		/// <summary>
		/// Adds a element to the collection.
		/// </summary>
		/// <param name="stateChanger"></param>
		public void Add(SemanticParserStateChanger stateChanger)
		{
			this.BAdd(stateChanger);
			// Clears the index so the next lookup includes the new changer.
			this.indexedByTokenName = null;
		}

		// Properties.
		/// <summary>
		/// Indexer.
		/// </summary>
		public SemanticParserStateChanger this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as SemanticParserStateChanger;
			}
		}
	}
}

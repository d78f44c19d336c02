namespace Prism.Libraries.QuestionComposition.Databases
{
	using System;
	using System.Collections;
	using Prism.Runtime.Common.Collections;
	using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

	/// <summary>
	/// A dictionary that stores table relations.
	/// </summary>
	public class TableRelationDictionary : DictionaryBase, ITableRelationDictionary
	{
		/// <summary>
		/// c'tor.
		/// </summary>
		public TableRelationDictionary()
		{
			this.list = new ArrayList ();
			this.hashtable = new Hashtable ();
		}
		#region DictionaryBaseImp

		/// <summary>
		/// Adds a Relation
		/// </summary>
		/// <param name="relation">the relation to be added</param>
		public void Add (TableRelation relation)
		{
			// The key comes from IDictionaryElement.Key, which is the relation's child table.
			base.BAdd (relation);
		}
		/// <summary>
		/// Checks if a relation exists based on its child table.
		/// </summary>
		/// <param name="childTable">The name of the child table</param>
		/// <returns>True if exists, false otherwise.</returns>
		public bool Contains (string childTable)
		{
			return (base.BContainsKey (childTable));
        }   

		/// <summary>
		/// Provides access by an index to the relations.
		/// </summary>
		public TableRelation this [int index] 
		{
			get
			{
				return (base.BGetElementAt(index) as TableRelation);
			}
		}

		/// <summary>
		/// Provides access by key (child table) to the relations.
		/// </summary>
		public TableRelation this [string childTable] 
		{
			get
			{
				// Uses an as cast, so the indexer returns null when the stored element is not a
				// TableRelation.
				return (base.BGetElementByKey (childTable) as TableRelation);
			}
		}
		/// <summary>
		/// Gets the count of relations that were stored.
		/// </summary>
        int ITableRelationDictionary.Count
		{
			get
			{
				return (base.Count);
			}
		}
		#endregion
	}
}

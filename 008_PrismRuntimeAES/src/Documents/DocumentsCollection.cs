using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Documents
{
	/// <summary>
	/// Implements a list of documents.
	/// </summary>
	public class DocumentsCollection : AbstractDocumentsCollection, IEnumerable
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="owner">Owner of the document</param>
		public DocumentsCollection(BindableObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="owner">Owner of the collection</param>
		/// <param name="documents">A list of documents to copy into this collection.</param>
		public DocumentsCollection(BindableObject owner, ICollection documents)
			: base(owner, documents)
		{
		}

		/// <summary>
		/// Get array of document DID's
		/// </summary>
		public string[] DIDArray
		{
			get
			{
				// Each slot lines up with the document at the same index in _list, so the array
				// follows list order, not key order.
				string[] array = new string[_list.Count];

				for (int i = 0; i < array.Length; ++i)
				{
					array[i] = _list[i].DID;
				}

				return array;
			}
		}

		/// <summary>
		/// Dump all the child nodes, and their children, recursively.
		/// </summary>
		/// <param name="map">Collection to store the documents in.</param>
		private void AddAllDescendats_Internal(Dictionary<string, IDocument> map)
		{
			// Iterate through all the nodes.
			IDocument doc;
			for (int i = 0; i < _list.Count; ++i)
			{
				doc = _list[i];

				// Dictionary.Add throws if the same DID turns up twice anywhere in the tree,
				// including a child that shares its parent's DID.
				map.Add(doc.DID, doc);

				// Recurses into every child collection, so the map holds the whole subtree below
				// this collection, not just direct members.
				doc.Children.AddAllDescendats_Internal(map);
			}
		}

		/// <summary>
		/// Get all the descendat nodes list
		/// </summary>
		public Dictionary<string, IDocument> GetAllDescendats()
		{
			Dictionary<string, IDocument> map = new Dictionary<string, IDocument>();

			AddAllDescendats_Internal(map);

			return map;
		}

		/// <summary>
		/// Return a collection of all documents contained, of a specified type.
		/// </summary>
		public List<T> GetDocumentsCollection<T>() where T : IDocument
		{
			List<T> list = new List<T>();

			for (int i = 0; i < _list.Count; ++i)
				if (_list[i] is T)
					list.Add((T)_list[i]);

			return list;
		}

		/// <summary>
		/// Count documents of type T
		/// </summary>
		/// <typeparam name="T">Document type</typeparam>
		/// <returns>The number of documents of that type</returns>
		public int CountDocuments<T>()
		{
			int count = 0;

			for (int i = 0; i < _list.Count; ++i)
			{
				if (_list[i] is T)
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Return a collection of all documents contained, of a specified type.
		/// </summary>
		public List<T> GetDocuments<T>()
		{
			List<T> list = new List<T>();

			for (int i = 0; i < _list.Count; ++i)
				if (_list[i] is T)
					list.Add((T)_list[i]);

			return list;
		}

		/// <summary>
		/// Change current key to a new key.
		/// </summary>
		/// <param name="currKey"></param>
		/// <param name="newKey"></param>
		public void ChangeKey(string currKey, string newKey)
		{
			// Renaming to the same key returns early; otherwise Remove then Add would be needless
			// work on the table.
			if (currKey.Equals(newKey))
				return;

			// Throws KeyNotFoundException when currKey is absent. Only the table is re-keyed; the
			// document's own DID is left as it was.
			IDocument doc = _table[currKey];

			_table.Remove(currKey);
			// Throws if newKey is already used by another document, and by then currKey has
			// already been removed from the table.
			_table.Add(newKey, doc);
		}

		/// <summary>
		/// Add a document to the collection.
		/// </summary>
		/// <param name="document">The document to add</param>
		public void Add(IDocument document)
		{
			// A document with a DID already present replaces the old entry: the old one leaves the
			// list and the new one goes to the end, so list and table keep one entry per DID.
			if (_table.ContainsKey(document.DID))
			{
				_list.Remove(_table[document.DID]);
			}

			_list.Add(document);

			// Override if necessary
			_table[document.DID] = document;

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Add a list of documents
		/// </summary>
		/// <param name="documents"></param>
		public void Add(IEnumerable<IDocument> documents)
		{
			foreach (IDocument document in documents)
				Add(document);
		}

		/// <summary>
		/// Add another collection.
		/// </summary>
		public void Add(DocumentsCollection docs)
		{
			for (int i = 0; i < docs.Count; ++i)
				Add(docs[i]);
		}

		/// <summary>
		/// Remove a document from the collection.
		/// </summary>
		/// <param name="document">The document to remove.</param>
		public void Remove(IDocument document)
		{
			// List.Remove and Dictionary.Remove both return false on a missing entry rather than
			// throwing, so removing an absent document only raises the change event.
			_list.Remove(document);
			_table.Remove(document.DID);

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Remove a document with a specific key
		/// </summary>
		/// <param name="key">Document key</param>
		public void Remove(string key)
		{
			// Unlike Remove(IDocument), this indexer throws when the key is absent.
			IDocument doc = _table[key];

			_list.Remove(doc);
			_table.Remove(key);

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Clear all documents contained.
		/// </summary>
		public void Clear()
		{
			_list.Clear();
			_table.Clear();

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Remove item at index 'index'.
		/// </summary>
		public void RemoveAt(int index)
		{
			IDocument doc = _list[index];

			_table.Remove(doc.DID);
			_list.RemoveAt(index);

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Replace old item with new one
		/// </summary>
		/// <param name="oldDoc">Old doc</param>
		/// <param name="newDoc">New doc</param>
		public void Replace(IDocument oldDoc, IDocument newDoc)
		{
			_table.Remove(oldDoc.DID);

			// The index is taken before removal so newDoc lands where oldDoc was, for example at 2
			// when oldDoc sat at 2.
			int oldDocIndex = _list.IndexOf(oldDoc);
			_list.Remove(oldDoc);
			_list.Insert(oldDocIndex, newDoc);

			// Throws if newDoc's DID is already held by a document other than oldDoc.
			_table.Add(newDoc.DID, newDoc);

			RaisePropertyChanged("Count");
		}

		/// <summary>
		/// Move an item from index1 to index2.
		/// </summary>
		public void Move(int index1, int index2)
		{
			// nothing to be done.
			if (index1 == index2)
				return;

			IDocument doc = _list[index1];
			_list.RemoveAt(index1);

			// After the removal, later indices shift down by one. A move from 1 to 4 inserts at 3;
			// a move from 1 to 2 keeps 2, so the item lands after the one that was at 2.
			if (index1 < index2 && (index2 - index1) > 1)
				index2--;

			// This clamps only the upper end, since Count is now one smaller after the removal.
			if (index2 > Count) index2 = Count;

			_list.Insert(index2, doc);

			RaisePropertyChanged("Count");
		}


		/// <summary>
		/// Insert item at index.
		/// </summary>
		public void Insert(int index, IDocument document)
		{
			// Unlike Add, Insert does not replace an existing DID: Dictionary.Add throws before
			// the list is touched.
			_table.Add(document.DID, document);
			_list.Insert(index, document);

			RaisePropertyChanged("Count");
		}
	}
}

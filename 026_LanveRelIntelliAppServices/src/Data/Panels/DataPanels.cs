/*
 * Keeps the ordered data panels of one widget and exposes them both as a list and as a dictionary
 * keyed by panel ID. Each change goes through a list, which fixes order, and a map from lowercased
 * ID to panel, so lookups ignore case while indexing, enumeration and serialization follow
 * insertion order. Aggregate queries walk the panels in that order and either take the first match
 * or let each panel add to a shared collection. Serialization writes a count attribute and then
 * each panel, and deserialization reads that count back to rebuild the panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using static Prism.Runtime.Base.Tools.Collections;
using Prism.Runtime.Common.Resources;
using System.Xml;

namespace LanveRel.IntelliAppServices.Data.Panels
{
	public class DataPanels : IDictionary<String, DataPanel>, IList<DataPanel>, Iobject
	{
		/// <summary>
		/// Owning widget; the constructor rejects null, and Deserialize passes it to each panel it
		/// creates.
		/// </summary>
		WidgetData _host;
		/// <summary>
		/// Holds panel order; every positional member reads or writes this list.
		/// </summary>
		List<DataPanel> _list;
		/// <summary>
		/// Same panels keyed by ID.ToLower(); Add, Insert, RemoveAt and Remove update it together
		/// with _list.
		/// </summary>
		Dictionary<string, DataPanel> _map;

		public DataPanels(WidgetData host)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			_host = host;
			_list = new List<DataPanel>();
			_map = new Dictionary<string, DataPanel>();
		}

		//Properties
		#region Properties
		public bool IsEmpty
		{
			get { return _list.Count == 0; }
		}

		public WidgetData Host
		{
			get { return _host; }
		}

		public IntelliAppManagerDocument IntelliApp
		{
			get { return _host.IntelliApp; }
		}
		/// <summary>
		/// Returns the first non-empty DatasourceId in list order. With panel ids "", null and "A"
		/// the result is "A"; with none set it is String.Empty, never null.
		/// </summary>
		public string DatasourceId
		{
			get
			{
				string newId;

				for (int i = 0; i < _list.Count; i++)
				{
					newId = _list[i].DatasourceId;
					if (false == String.IsNullOrEmpty(newId))
					{
						return newId;
					}
				}
				return String.Empty;
			}
		}
		/// <summary>
		/// Same first-match walk as DatasourceId, but returns null when no panel has a data source.
		/// </summary>
		public DataSourceDocument Datasource
		{
			get
			{
				DataSourceDocument newDs;
				for (int i = 0; i < _list.Count; i++)
				{
					newDs = _list[i].Datasource;
					if (newDs != null)
					{
						return newDs;
					}
				}
				return null;
			}
		}
		#endregion Properties
		//PublicMethod
		#region PubicMethod
		public IAssignableEnumerator GetAssignables()
		{
			AssignableCollection assignables;

			assignables = new AssignableCollection();

			for (int i = 0; i < _list.Count; i++)
			{
				_list[i].CopyAssignables(assignables);
			}
			return assignables;
		}
		public void CopyAssignables(IAssignableCollection collection)
		{
			PrismNullArgumentException.VerifyNotNull(collection, "collection");
			for (int i = 0; i < _list.Count; i++)
			{
				_list[i].CopyAssignables(collection);
			}
		}
		/// <summary>
		/// Only panels whose DatasourceId equals datasourceid under ordinal, case-sensitive string
		/// comparison contribute; with no match the collection is empty.
		/// </summary>
		public IAssignableEnumerator GetAssignables(string datasourceid)
		{
			AssignableCollection assignables;

			assignables = new AssignableCollection();

			for (var i = 0; i < _list.Count; i++)
			{
				if (_list[i].DatasourceId == datasourceid)
				{
					_list[i].CopyAssignables(assignables);
				}
			}
			return assignables;
		}
		public IDimensionEnumerator GetDimensions()
		{
			var dimensions = new DimensionDictionary();
			CopyDimensions(dimensions);
			return dimensions;
		}
		public void CopyDimensions(DimensionDictionary collection)
		{
			PrismNullArgumentException.VerifyNotNull(collection, "collection");
			((IEnumerable<DataPanel>)this).ForEach(panel => panel.CopyDimensions(collection));
		}
		public void UpdateAssignable(IAssignable assignable, bool updateCaption)
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].UpdateAssignable(assignable, updateCaption);
			}
		}
		/// <summary>
		/// The result has Count slots, one per panel at the same index.
		/// </summary>
		public WidgetPanel[] oToOldPanels()
		{
			WidgetPanel[] list;
			list = new WidgetPanel[Count];

			for (int i = 0; i < Count; i++)
			{
				list[i] = this[i].oGetOldPanelInstace();
			}
			return list;
		}
		public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
			int count;
			Object[] args;
			// The count attribute written by GetAttributes decides how many panels are read; a
			// missing key throws KeyNotFoundException and a non-numeric value throws
			// FormatException. Each panel is created from the reader with the host in args and
			// appended through Add, so it lands in both the list and the map.
			count = int.Parse(attributes["count"]);
			args = new object[] { _host };
			for (int i = 0; i < count; i++)
			{
				Add((DataPanel)IobjectTools.Create(reader, ssid, args));
			}
		}
		public virtual void GetAttributes(Dictionary<string, string> attributes)
		{
			attributes.Add("count", _list.Count.ToString());
		}
		/// <summary>
		/// Writes panels in list order, which Deserialize restores by appending them one by one.
		/// </summary>
		public virtual void Serialize(XmlTextWriter writer, string ssid)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				IobjectTools.Save(_list[i], writer, ssid);
			}
		}
		/// <summary>
		/// Flattens each panel's Enumerate output into one lazy sequence in panel order.
		/// </summary>
		public IEnumerable<DataPanelItem> EnumerateAll()
		{
			return _list.SelectMany(p => p.Enumerate());
		}
		#endregion PubicMethod
		#region IList Members

		/// <summary>
		/// The key is lowercased to match the map; a null key reaches Dictionary.TryGetValue, which
		/// throws ArgumentNullException, and an unknown key gives -1.
		/// </summary>
		public int IndexOf(string key)
		{
			if (key != null) { key = key.ToLower(); }
			DataPanel item;
			if (_map.TryGetValue(key, out item) == false)
			{
				return -1;
			}
			return IndexOf(item);
		}

		public int IndexOf(DataPanel item)
		{
			return _list.IndexOf(item);
		}

		public void Insert(int index, DataPanel item)
		{
			// Index may equal Count, which appends; anything outside 0..Count throws.
			if (index < 0 || index > _list.Count)
			{
				throw Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, _list.Count);
			}
			_list.Insert(index, item);
			// The lowercased ID must not already be in the map, or Dictionary.Add throws.
			_map.Add(item.ID.ToLower(), item);
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= _list.Count)
			{
				throw Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, _list.Count);
			}
			// The map entry goes first, while the index still points at the panel being dropped.
			_map.Remove(_list[index].ID.ToLower());
			_list.RemoveAt(index);

		}

		public DataPanel this[int index]
		{
			get
			{
				return _list[index];
			}
			set
			{
				// Assigning null only removes, so later panels move down one slot; otherwise the
				// new panel takes the same index.
				RemoveAt(index);
				if (value != null)
				{
					Insert(index, value);
				}
			}
		}

		#endregion

		#region ICollection Members

		public void Add(DataPanel item)
		{
			_list.Add(item);
			_map.Add(item.ID.ToLower(), item);
		}

		public T Get<T>()
			where T : DataPanel
		{
			// First panel in list order that is a T, or null if there is none.
			return this.OfType<T>().FirstOrDefault();
		}

		public T Get<T>(string name)
			where T : DataPanel
		{
			if (name == null)
				return default(T);

			name = name.ToLower();
			if (ContainsKey(name) == false)
				return default(T);
			// The key is known to exist; if that panel is not a T the cast throws
			// InvalidCastException.
			return (T)this[name];
		}

		public void Clear()
		{
			_list.Clear();
			// A new dictionary replaces the map instead of clearing the old one.
			_map = new Dictionary<string, DataPanel>();
		}

		public bool Contains(DataPanel item)
		{
			// Membership is by case-insensitive ID, so a different instance with the same ID
			// counts as contained.
			return _map.ContainsKey(item.ID.ToLower());
		}

		public void CopyTo(DataPanel[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(DataPanel item)
		{
			// Presence is checked by lowercased ID; List.Remove then finds the item by Equals.
			if (_map.ContainsKey(item.ID.ToLower()) == false) { return false; }
			_map.Remove(item.ID.ToLower());
			_list.Remove(item);
			return true;
		}

		public IEnumerable<DataPanel> EnumerateNonBackground()
		{

			// Leaves out BgPanel instances, subclasses included, keeping list order.
			return _list.Where(p => (p is BgPanel) == false);
		}

		public IEnumerable<DataPanelItem> EnumerateNonBackgroundItems()
		{
			return this.EnumerateNonBackgroundItems<DataPanelItem>();
		}

		public IEnumerable<TDPI> EnumerateNonBackgroundItems<TDPI>()
			where TDPI : DataPanelItem
		{
			// Expands every item of each non-background panel with Enumerate and keeps only TDPI
			// entries; nothing runs until the result is enumerated.
			return EnumerateNonBackground().SelectMany(p => p.Items).SelectMany(item => item.Enumerate().OfType<TDPI>());
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator<DataPanel> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		# endregion

		#region Dictionary Members
		/// <summary>
		/// A null id passes through to the map, which throws ArgumentNullException.
		/// </summary>
		public bool ContainsKey(string id)
		{
			if (id != null) { id = id.ToLower(); }
			return _map.ContainsKey(id);
		}

		public bool Remove(string id)
		{
			DataPanel item = null;
			if (id != null) { id = id.ToLower(); }
			if (_map.TryGetValue(id, out item) == false)
			{
				return false;
			}
			return Remove(item);
		}

		/// <summary>
		/// Returns null for a null or unknown key instead of throwing.
		/// </summary>
		public DataPanel TryGetValue(string key)
		{
			if (key == null)
			{ return null; }
			DataPanel value = null;
			_map.TryGetValue(key.ToLower(), out value);
			return value;
		}
		public bool TryGetValue(string key, out DataPanel value)
		{
			value = null;
			if (key == null)
			{ return false; }
			return _map.TryGetValue(key.ToLower(), out value);
		}
		public DataPanel this[string key]
		{
			get
			{
				// Null, empty and unknown keys all give null.
				if (String.IsNullOrEmpty(key)) { return null; }
				DataPanel item;
				_map.TryGetValue(key.ToLower(), out item);
				return item;
			}
			set
			{
				PrismNullArgumentException.VerifyNotNull(key, "key");
				key = key.ToLower();
				DataPanel item;
				// A known key keeps its list slot and map key, with value stored in both; an
				// unknown key appends value through Add under value's own ID.
				if (_map.TryGetValue(key, out item))
				{
					_list[_list.IndexOf(item)] = value;
					_map[key] = value;
				}
				else
				{
					Add(value);
				}
			}
		}
		void IDictionary<string, DataPanel>.Add(string key, DataPanel value)
		{
			if (key != null) { key = key.ToLower(); }
			Add(value);
		}

		ICollection<string> IDictionary<string, DataPanel>.Keys
		{
			get { return _map.Keys; }
		}

		ICollection<DataPanel> IDictionary<string, DataPanel>.Values
		{
			get { return _map.Values; }
		}

		void ICollection<KeyValuePair<string, DataPanel>>.Add(KeyValuePair<string, DataPanel> item)
		{
			((ICollection<KeyValuePair<string, DataPanel>>)_map).Add(item);
		}

		bool ICollection<KeyValuePair<string, DataPanel>>.Contains(KeyValuePair<string, DataPanel> item)
		{
			return ((ICollection<KeyValuePair<string, DataPanel>>)_map).Contains(item);
		}

		void ICollection<KeyValuePair<string, DataPanel>>.CopyTo(KeyValuePair<string, DataPanel>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, DataPanel>>)_map).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<string, DataPanel>>.Remove(KeyValuePair<string, DataPanel> item)
		{
			return ((ICollection<KeyValuePair<string, DataPanel>>)_map).Remove(item);
		}

		IEnumerator<KeyValuePair<string, DataPanel>> IEnumerable<KeyValuePair<string, DataPanel>>.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<string, DataPanel>>)_map).GetEnumerator();
		}
		# endregion
	}
}

/*
 * Holds data sources that only this assembly can add, remove or clear, while outside code can
 * search and read them. Every indexer read raises OnDataSourceRequestedEvent with the element
 * found before returning it. Subscribers are therefore notified on each access, not once per item.
 */
using System.Collections;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class DataSourceReadOnlyCollection : DictionaryBase
	{
		/// <summary>
		/// Unlike DataSourceCollection, caseSensitive is not set here, so the base default applies.
		/// </summary>
		internal DataSourceReadOnlyCollection() : base()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
		}
		
		internal void Add(DataSource source) { BAdd(source); }
		internal void Remove(DataSource source) { BRemove(source); }
		internal void Clear() { BClear(); }
		
		public int IndexOf(DataSource dataSource) { return BIndexOf(dataSource); }
		public int IndexOf(string name) { return BIndexOfKey(name); }
		
		public bool Contains(DataSource dataSource) { return BContains(dataSource); }
		public bool Contains(string name) { return BContainsKey(name); }
		
		public DataSource this[int index] 
		{ 
			get 
			{ 
				// The event below is raised even when the lookup yields null, so handlers must
				// accept a null data source.
				DataSource dataSource = BGetElementAt(index) as DataSource;
				OnDataSourceRequestedEventEvent.Raise(this, dataSource);
				return dataSource;
			} 
		}
		public DataSource this[string name]
		{
			get 
			{ 
				DataSource dataSource = BGetElementByKey(name) as DataSource;
				OnDataSourceRequestedEventEvent.Raise(this, dataSource);
				return dataSource;
			}
		}
		
		#region Events
		/// <summary>
		/// This backs the public event's add and remove accessors and is raised by both indexers.
		/// </summary>
		private WeakEvent<DataSource> OnDataSourceRequestedEventEvent = new WeakEvent<DataSource>("OnDataSourceRequestedEvent");

		/// <summary>
		/// This event is raised when the data source is requested.
		/// </summary>
		public event OnDataSourceRequestedEventHandler OnDataSourceRequestedEvent
		{
			add { OnDataSourceRequestedEventEvent.Add(value); }
			remove { OnDataSourceRequestedEventEvent.Remove(value); }
		}
		#endregion
	}
}

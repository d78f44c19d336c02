/*
 * Gives typed access to DataSourceInfo elements held in the base dictionary, forwarding each call
 * to a B-prefixed base method. Because elements are keyed by Name, the string overloads look up,
 * test or remove by data-source name.
 */
using System.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DataSourceInfoCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		#region Constructors
		/// <summary>
		/// Creates this instance's own ArrayList and Hashtable for the base and sets its
		/// caseSensitive flag to false.
		/// </summary>
		public DataSourceInfoCollection()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}
		#endregion

		#region Methods
		public void Add(DataSourceInfo dataSourceInfo)
		{
			BAdd(dataSourceInfo);
		}

		public void Remove(DataSourceInfo dataSourceInfo)
		{
			BRemove(dataSourceInfo);
		}

		public void Remove(string dataSourceName)
		{
			BRemoveKey(dataSourceName);
		}

		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}
		#endregion

		#region Operational Methods
		public int IndexOf(DataSourceInfo dataSourceInfo)
		{
			return BIndexOf(dataSourceInfo);
		}

		public int IndexOf(string dataSourceName)
		{
			return BIndexOfKey(dataSourceName);
		}

		public bool Contains(DataSourceInfo dataSourceInfo)
		{
			return BContains(dataSourceInfo);
		}

		public bool Contains(string dataSourceName)
		{
			return BContainsKey(dataSourceName);
		}
		#endregion

		#region Properties
		public DataSourceInfo this[int index]
		{
			get
			{
				return BGetElementAt(index) as DataSourceInfo;
			}
		}

		public DataSourceInfo this[string dataSourceName]
		{
			get
			{
				return BGetElementByKey(dataSourceName) as DataSourceInfo;
			}
		}
		#endregion
	}
}

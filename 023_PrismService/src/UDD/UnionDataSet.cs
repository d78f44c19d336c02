/*
 * Presents several datasets as one: each lookup asks the member datasets in constructor order and
 * returns the first non-null result, or null when none has one.
 */
using System.Collections.Generic;


namespace Prism.Service.UDD
{
	/// <summary>
	/// class used to union multiple datasets and provide a single dataset abstraction
	/// </summary>
	public class UnionDataSet : IUserDefinedDataSet
	{
		List<IUserDefinedDataSet> _datasets;

		public UnionDataSet(IEnumerable<IUserDefinedDataSet> datasets)
		{
			// Copying into a new list keeps the lookup order fixed even if the caller's sequence
			// changes later.
			_datasets = new List<IUserDefinedDataSet>(datasets);
		}


		public object GetValue(string[] keys)
		{
			object value;
			foreach (var dataset in _datasets)
			{
				if ((value=dataset.GetValue(keys))!=null)
				{
					return value;
				}
			}
			return null;
		}

		public object GetValue(string key, string column)
		{
			object value;
			foreach (var dataset in _datasets)
			{
				if ((value = dataset.GetValue(key, column)) != null)
				{
					return value;
				}
			}
			return null;
		}

		public object GetValue(string key)
		{
			object value;
			foreach (var dataset in _datasets)
			{
				if ((value=dataset.GetValue(key))!=null)
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Nothing is loaded here and IsLoaded always reports true, so the members must already be
		/// loaded.
		/// </summary>
		public void Load()
		{
		}

		public bool IsLoaded { get { return true; }}

		public IUserDefinedHeader Header { get { return null; } }
	}
}

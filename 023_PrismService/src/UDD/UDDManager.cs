using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Exceptions;


namespace Prism.Service.UDD
{
	/// <summary>
	/// implements is a helper class that provides interface to UDD datasets
	/// </summary>
	public static class UDDManager
	{
		/// <summary>
		/// the registered datasets
		/// </summary>
		private static List<IUserDefinedDataSet> _datasets = new List<IUserDefinedDataSet>();

		private static void Load(IUserDefinedDataSet dataset)
		{
			try
			{
				dataset.Load();
			}
			catch (System.Exception exc)
			{
				// A failed load is logged and then swallowed, so the dataset stays unloaded and
				// will be tried again on the next Get.
				Prism.Runtime.Base.Tools.Logger.Instance.AppendException(exc, "UDDManager.Load." + dataset.Header.Name);
			}
		}

		public static IUserDefinedDataSet Get(string panel, string dimension)
		{
			List<IUserDefinedDataSet> datasets = new List<IUserDefinedDataSet>();

			foreach (var dataset in _datasets)
			{
				//header can have both definitions defined for panel & dimension, in this case they're ANDED
				if (dataset.Header.Panels!=null && dataset.Header.Panels.Length>0 && dataset.Header.Dimensions!=null && dataset.Header.Dimensions.Length>0)
				{
					if (panel!=null && dataset.Header.Panels.Any(p=>p.Equals(panel, System.StringComparison.OrdinalIgnoreCase)) && dimension!=null && dataset.Header.Dimensions.Any(p=>p.Equals(dimension, System.StringComparison.OrdinalIgnoreCase)))
					{
						datasets.Add(dataset);
					}
					continue;
				}
				//if panel is valid, and the header defines panels only
				else if (!string.IsNullOrEmpty(panel) && dataset.Header.Panels!=null && dataset.Header.Panels.Any(p=>p.Equals(panel, System.StringComparison.OrdinalIgnoreCase)))
				{
					datasets.Add(dataset);
					continue;
				}

				//if dimension is valid, and the header defines dimension
				if (!string.IsNullOrEmpty(dimension) && dataset.Header.Dimensions != null && dataset.Header.Dimensions.Any(p => p.Equals(dimension, System.StringComparison.OrdinalIgnoreCase)))
				{
					datasets.Add(dataset);
					continue;
				}
			}

			//load all unloaded
			foreach (var dataset in datasets)
			{
				if (!dataset.IsLoaded)
				{
					Load(dataset);
				}
			}

			if (datasets.Count == 0)
			{
				return null;
			}
			if (datasets.Count == 1)
			{
				return datasets[0];
			}

			//will combine UDDs
			return new UnionDataSet(datasets);
		}

		/// <summary>
		/// removes all datasets with the given name
		/// </summary>
		/// <param name="name">the name of the dataset to remove</param>
		public static void Remove(string name)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
			// Removal compares names with case, unlike the panel and dimension matching in Get.
			_datasets.RemoveAll(d=>d.Header.Name.Equals(name));
		}

		public static void AddOrUpdate(IUserDefinedDataSet dataset)
		{
			PrismNullArgumentException.VerifyNotNull(dataset, "dataset");

			// Replacing by Name moves the dataset to the end of the list, so it now loses priority
			// to the others in a union.
			Remove(dataset.Header.Name);
			_datasets.Add(dataset);
		} 
	}
}

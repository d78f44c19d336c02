/*
 * Static state for counters: a path to counter.xml in the resources folder, built on first access,
 * and an in-memory map from string keys to integer counts.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Runtime;
using Prism.Runtime.Base;

namespace Prism.Dravovex
{
	public static class CounterService
	{
		private static string _filename = null;
		private static string Filename
		{
			get
			{
				if (_filename == null)
				{
					_filename = Path.Combine(AppStatics.ResourcesFolder, "counter.xml");
				}
				return _filename;
			}
		}

		private static Dictionary<string, int> _data = new Dictionary<string, int>();		
	}
}

/*
 * Collects ODBC data source names from the registry and maps each name to the hive it came from.
 * For LocalMachine or CurrentUser it reads value names under Software\ODBC\ODBC.INI\ODBC Data
 * Sources and under the same path below Software\Wow6432Node. All merges both hives, and None
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	public class RegistryUtils
	{
		public static SortedList<string, HKEY> GetDSNs(HKEY hKey)
		{
			var DSNs = new SortedList<string, HKEY>();
			if (hKey == HKEY.None)
				return DSNs;
			// A name found in both hives has both values combined with |=, so its entry records
			// both hives.
			if (hKey == HKEY.All)
			{
				foreach (var kvp in GetDSNs(HKEY.LocalMachine))
				{
					DSNs.Add(kvp.Key, kvp.Value);
				}
				foreach (var kvp in GetDSNs(HKEY.CurrentUser))
				{
					if (DSNs.ContainsKey(kvp.Key))
						DSNs[kvp.Key] |= kvp.Value;
					else
						DSNs.Add(kvp.Key, kvp.Value);
				}

				return DSNs;
			}

			// rkey is reused while walking down the path, so ra must be opened from Software
			// before rkey moves on.
			RegistryKey rkey = null;
			RegistryKey ra = null;
			switch (hKey)
			{
				case HKEY.CurrentUser:
					rkey = Registry.CurrentUser.OpenSubKey(@"Software");
					break;
				case HKEY.LocalMachine:
					rkey = Registry.LocalMachine.OpenSubKey(@"Software");
					break;
			}
			// OpenSubKey gives null when there is no Wow6432Node key.
			if (rkey != null)
				ra = rkey.OpenSubKey(@"Wow6432Node");

			if (rkey != null)
			{
				rkey = rkey.OpenSubKey(@"ODBC");
				if (rkey != null)
				{
					rkey = rkey.OpenSubKey(@"ODBC.INI");
					if (rkey != null)
					{
						rkey = rkey.OpenSubKey(@"ODBC Data Sources");
						if (rkey != null)
						{
							foreach (var curr in rkey.GetValueNames())
							{
								// A name that also appears under the Wow6432Node path is kept
								// once.
								DSNs.Add(curr, hKey);
							}
						}
						try
						{
							rkey.Close();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			if (ra != null)
			{
				ra = ra.OpenSubKey(@"ODBC");
				if (ra != null)
				{
					ra = ra.OpenSubKey(@"ODBC.INI");
					if (ra != null)
					{
						ra = ra.OpenSubKey(@"ODBC Data Sources");
						if (ra != null)
						{
							foreach (var curr in ra.GetValueNames())
							{
								// Indexer assignment instead of Add, so names already read from
								// the first path don't throw.
								DSNs[curr] = hKey;
							}
						}
						try
						{
							ra.Close();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			return DSNs;
		}
	}
}

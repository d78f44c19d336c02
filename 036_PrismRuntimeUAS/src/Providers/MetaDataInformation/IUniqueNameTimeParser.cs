/*
 * Parses time values from a unique name starting at a given index, with the caption supplied as
 * well. Each method returns a bool for success and yields its results through out parameters. Day
 * and month parsing also take a flag for whether a quarter level exists.
 */
using System;

namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
	/// <summary>
	/// Summary description for IUniqueNameTimeParser.
	/// </summary>
	public interface IUniqueNameTimeParser
	{
		bool ParseDay(string uniqueName, int startIndex, string caption, bool hasQuarterLevel, out DateTime dateTime);

		bool ParseMonth(string uniqueName, int startIndex, string caption, bool hasQuarterLevel, out int year, out int month);		
	
		bool ParseYear(string uniqueName, int startIndex, string caption, out int year);
		
		bool ParseQuarter(string uniqueName, int startIndex, string caption, out int year, out int quarter);
	}
}

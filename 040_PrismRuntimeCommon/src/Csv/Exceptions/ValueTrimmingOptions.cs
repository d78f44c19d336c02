/*
 * Trimming choices for unquoted values, quoted values, or both: All (3) is UnquotedOnly |
 * QuotedOnly.
 */
using System;
namespace Prism.Runtime.Common.Csv.Exceptions
{
	[Flags]
	public enum ValueTrimmingOptions
	{
		None = 0,
		UnquotedOnly = 1,
		QuotedOnly = 2,
		All = 3
	}
}

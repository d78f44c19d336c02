/*
 * Exposes version and assembly identity strings as constants, plus a fixed build timestamp.
 */
using System;

namespace Prism
{
	public static class PrismVersion
	{
		public const String Current = "4.5.1039";
		public const String AssemblyTitle = "Fenbeno Prism";
		public const String CompanyName = "Fenbeno";
		/// <summary>
		/// Built from a raw tick count, not read from the runtime clock.
		/// </summary>
		public static readonly DateTime CurrentBuildDate = new DateTime(635078467902877734);
		public const String AssemblyCopyright = "Fenbeno LTD.";
		public const String AssemblyProduct = "Prism";
	}
}

using System;

using System.Reflection;

using Prism.Runtime.Base;
using Prism.Runtime.Common;

namespace Prism.Runtime.UAS.Providers
{
	#region Class ProviderInfo
	/// <summary>
	/// Summary description for ProviderInfo.
	/// </summary>
	public sealed class ProviderInfo
	{
		/// <summary>
		/// Assembly and class names must stay in step with the back-end assemblies; a mismatch only
		/// shows up at run time.
		/// </summary>
		private const string MSOLAP2000_PROVIDER_ASSEMBLY		= "Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2";

		private const string MSSQL2000_PROVIDER_ASSEMBLY		= "Prism.Runtime.UAS.Providers.Relational.Sql";


		private const string MSOLAP2000_PROVIDER_CLASS			= "Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.DotNetProvider";

		private const string MSSQL2000_PROVIDER_CLASS			= "Prism.Runtime.UAS.Providers.Relational.Sql.Provider";


		/// <summary>
		/// Internal constructor: callers use the static GetProvider instead of creating instances.
		/// </summary>
		internal ProviderInfo()
		{
		}

		#region Public Static Methods
		/// <summary>
		/// Maps a case-insensitive provider name to a back-end class loaded from its assembly. A
		/// null name throws on ToLower; an unknown name returns null rather than throwing.
		/// </summary>
		public static IProvider GetProvider(string providerName)
		{
			// The user specifies the provider name. We need to map the selected
			// provider to an assembly....
			
			providerName = providerName.ToLower();

			string providerAssembly = null;
			string providerClass    = null;

			// "sql", "sqlite" and "oraclesql" all resolve to the same relational provider class;
			// only "mdx.ms" loads the multidimensional one.
			switch (providerName)
			{
				case "mdx.ms":
					providerAssembly = MSOLAP2000_PROVIDER_ASSEMBLY;
					providerClass    = MSOLAP2000_PROVIDER_CLASS;
					break;

				case "sql":
					providerAssembly = MSSQL2000_PROVIDER_ASSEMBLY;
					providerClass    = MSSQL2000_PROVIDER_CLASS;
					break;

				case "sqlite":
					providerAssembly = MSSQL2000_PROVIDER_ASSEMBLY;
					providerClass = MSSQL2000_PROVIDER_CLASS;
					break;

				case "oraclesql":
					providerAssembly = MSSQL2000_PROVIDER_ASSEMBLY;
					providerClass    = MSSQL2000_PROVIDER_CLASS;
					break;

				default:
					return null;
			}
			
			// Get the assembly from the containing class.
			//
			Assembly myAssembly = Assemblies.Get(providerAssembly);

			// We just need to get the appropriate class...
			//
			object classInstance = myAssembly.CreateInstance(providerClass);
			// CreateInstance returns null if the class is absent, and the cast throws if the class
			// does not implement IProvider.
			return (IProvider)classInstance;
		}
		#endregion
	}
	#endregion Class ProviderInfo
}

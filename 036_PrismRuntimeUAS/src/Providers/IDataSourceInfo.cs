/*
 * Read-only view of a data source, giving its logical name and physical name.
 */
using Prism.Runtime.UAS.Providers.MetaDataDefinition;

namespace Prism.Runtime.UAS.Providers
{
	public interface IDataSourceInfo
	{
		string Name
		{
			get;
		}

		string PhysicalName
		{
			get;
		}

	}
}

/*
 * Callback that receives each reported data source, either as a name with an opaque tag or with
 * its physical name, caption and embedding details.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
	#region Interface IDataSourceConsumer
	public interface IDataSourceConsumer
	{
		void OnNewDataSource(string sourceName, object tag);

        void OnNewDataSource(string sourceName, string sourcePhysicalName, string sourceCaption, bool isEmbedded, string embeddedAlias); 
	}
	#endregion Interface IDataSourceConsumer
}

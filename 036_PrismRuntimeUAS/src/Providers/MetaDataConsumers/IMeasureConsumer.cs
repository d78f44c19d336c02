/*
 * Callback that receives a reported measure's names and caption, whether it has children, its OLE
 * DB type code, numeric precision and scale.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
	#region Interface IMeasureConsumer
	public interface IMeasureConsumer
	{
		void OnNewMeasure(string memberName, string memberUniqueName, string memberCaption, bool memberHasChildren, int oleDbDataType, int numericPrecision, int numericScale, object tag);
	}
	#endregion Interface IMeasureConsumer
}

/*
 * Callback that receives a reported member attribute's names, caption and value, an OLE DB data
 * type code and an opaque tag. IProvider's attribute queries all report through it.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataConsumers
{
	#region Interface IMemberAttributeConsumer
	/// <summary>
	/// Summary description for IMemberAttributeConsumer.
	/// </summary>
	public interface IMemberAttributeConsumer
	{
		void OnNewMemberAttribute(string memberAttributeName, string memberAttributeUniqueName, string memberAttributeCaption, object memberAttributeValue, int oleDbDataType, object tag);
	}
	#endregion Interface IMemberAttributeConsumer
}

/*
 * Byte-backed contact status, with values 0 to 3 in declaration order.
 */
namespace Prism.Runtime.Base.Online.Contacts
{
	public enum UserState : byte
	{
		PrismUser,
		NotPrismUser,
		Pending,
		Offline
	}
}

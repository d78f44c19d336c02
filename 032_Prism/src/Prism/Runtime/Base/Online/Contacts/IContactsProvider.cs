/*
 * Named contacts source that returns contacts for a given username and password.
 */
namespace Prism.Runtime.Base.Online.Contacts
{
	public interface IContactsProvider
	{
		string Name
		{
			get;
		}

		Prism.Runtime.Base.Online.Contacts.Contacts getContacts(string username, string password);
	}
}

/*
 * Read-only handle that identifies a member attribute only by its unique name.
 */
namespace Prism.Runtime.UAS.Providers
{
	public interface IMemberAttributeInfo
	{		
		string UniqueName
		{
			get;
		}
	}
}

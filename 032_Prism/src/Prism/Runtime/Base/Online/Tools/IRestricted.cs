/*
 * Exposes the license restriction that applies to an object.
 */
namespace Prism.Runtime.Base.Online.Tools
{
	public interface IRestricted
	{
		LicenseRestriction Restriction
		{
			get;
		}
	}
}

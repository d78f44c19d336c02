/*
 * Declares, through attributes only, a primary package named LanveRel.RepositoryServices for all
 * host types. It registers RepositoryDocument as its document type and three message types; the
 * class itself adds no behavior.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Packages;

namespace LanveRel.RepositoryServices
{
	[PrimaryPackage(),			VersionAttribute("1.0.0"),
	NameAttribute("LanveRel.RepositoryServices"),
    SupportedHostType(HostApplicationType.All),
    ApplicationDocumentTypeAttribute(typeof(RepositoryDocument)),
    MessageTypeAttribute(typeof(ReadWrappedSystemObjectMessage)),
    MessageTypeAttribute(typeof(ReadSystemObjectMessage)),
    MessageTypeAttribute(typeof(WriteToRepositoryMessage))]
	public class RepositoryServicesPackage : Package
	{	
		public RepositoryServicesPackage()
    {
    }
	}
}

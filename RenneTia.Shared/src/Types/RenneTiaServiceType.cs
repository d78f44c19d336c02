using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// How the RenneTia service is installed: a stand-alone server edition, or the local service that
    /// comes with the desktop product.
    /// </summary>
    [DataContract]
    public enum RenneTiaServiceType
    {
        [EnumMember] StandAlone,
        [EnumMember] Local
    }
}

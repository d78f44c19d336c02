using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Bitness the RenneTia server process runs with: forced to 32 bit (x86) or any CPU (64 bit on a
    /// 64-bit system).
    /// </summary>
    [DataContract]
    public enum ProcessorPlatform
    {
        [EnumMember] ForcedX86,
        [EnumMember] AnyCpu
    }
}

/*
 * Each member is its own bit, so one cube can carry several states at once: Running | Processing
 * is 2 + 32 = 34, and (34 & Processing) == Processing holds.
 */
using System;
using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// State flags of a cube on the server; clients test them with (Status &amp; flag) == flag.
    /// </summary>
    [Flags, DataContract]
    public enum RenneTiaStatus
    {
        /// <summary>
        /// The pattern (Status &amp; flag) == flag is always true for Empty, since every value
        /// ANDed with 0 gives 0, so a cube with no flags has to be found with Status == Empty.
        /// </summary>
        [EnumMember] Empty = 0,
        [EnumMember] Stopped = 1,
        [EnumMember] Running = 2,
        [EnumMember] Starting = 4,
        [EnumMember] Stopping = 8,
        [EnumMember] Restarting = 16,
        [EnumMember] Processing = 32,
        [EnumMember] Loaded = 64,
        [EnumMember] Locked = 128,
        [EnumMember] Deleting = 256,
        [EnumMember] Faulted = 512,
        [EnumMember] Orphan = 1024,
        [EnumMember] EngineStarting = 2048,
        [EnumMember] EngineStopping = 4096,
        [EnumMember] CubeVersionError = 8192,
        [EnumMember] WrongVersion = 16384,
        [EnumMember] BigDateOnNormalDate = 32768,
        [EnumMember] NormalDateOnBigDate = 65536,
        [EnumMember] Bit32OnX64 = 131072,
        [EnumMember] Bit64OnX32 = 262144
    }
}

using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Settings of a RenneTia server (GetPreferences/SetPreferences); ports are where its
    /// management and query services listen.
    /// </summary>
    /// <summary>
    /// Marks a server setting whose change takes effect only after the server's services restart
    /// (the ports they listen on).
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class RequiredRestartAttribute : System.Attribute
    {
    }

    [DataContract]
    public class ServerPreferences
    {
        [DataMember, RequiredRestart] public int ManagementServiceTcpPort { get; set; } = 810;
        [DataMember, RequiredRestart] public int QueryServiceTcpPort { get; set; } = 811;
        [DataMember, RequiredRestart] public int ManagementServiceHttpPort { get; set; } = 8810;
        [DataMember, RequiredRestart] public int QueryServiceHttpPort { get; set; } = 8811;
        [DataMember] public int EcubeFirstPort { get; set; }
        [DataMember] public int SimultaneousManagementCalls { get; set; }
        [DataMember] public int SimultaneousQueriesCount { get; set; }
        [DataMember] public bool CompressOnBuild { get; set; }
        [DataMember] public bool RecycleQueries { get; set; }
        [DataMember] public int NumberOfMonetThreads { get; set; }
        [DataMember] public int MonetMemConsumption { get; set; }
        [DataMember] public bool BackupCubeBeforeBuild { get; set; }
        [DataMember] public string DefaultDataDirectory { get; set; }
        [DataMember] public int QueryTimeoutSeconds { get; set; }
        [DataMember] public long CopyIntoChunkSize { get; set; }
        [DataMember] public int QueryRetries { get; set; }
        [DataMember] public int QueryWaitForEcubeTimeoutSeconds { get; set; }
        [DataMember] public bool RemoveNonPrintableCharacters { get; set; }
        [DataMember] public int SmartRestartWait { get; set; }
        [DataMember] public int FreeMemoryPercentTreshold { get; set; }
        [DataMember] public int ProcessPercentTreshold { get; set; }
        [DataMember] public bool IgnoreConnectionErrors { get; set; }

        /// <summary>A copy of every setting (the values are plain, so a shallow copy).</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}

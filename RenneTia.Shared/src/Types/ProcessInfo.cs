using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Kind of cube build a client asks for.
    /// </summary>
    [DataContract]
    public enum ProcessType
    {
        [EnumMember] Full,
        [EnumMember] Build,
        [EnumMember] BuildChanges,
        [EnumMember] DataUpdate,
        [EnumMember] DataRestart,
        [EnumMember] MetaDataUpdate,
        [EnumMember] Restart,
        [EnumMember] Accumulative,
        [EnumMember] Delta,
        [EnumMember] FullUpdateExisting,
        [EnumMember] PartialLast,
        [EnumMember] Custom,
        [EnumMember] CustomProcess
    }

    /// <summary>
    /// How a build runs: its type, log detail, row limit (0 = all rows) and dummy mode.
    /// </summary>
    [DataContract]
    public class ProcessInfo
    {
        public ProcessInfo() { }

        public ProcessInfo(ProcessType processType) { ProcessType = processType; }

        public ProcessInfo(ProcessType processType, int traceLevel) : this(processType) { TraceLevel = traceLevel; }

        [DataMember] public ProcessType ProcessType { get; set; }
        [DataMember] public int TraceLevel { get; set; }
        [DataMember] public long NumberOfRows { get; set; }
        [DataMember] public bool DummyMode { get; set; }
        [DataMember] public string CloudID { get; set; }
        [DataMember] public string CloudName { get; set; }
    }
}

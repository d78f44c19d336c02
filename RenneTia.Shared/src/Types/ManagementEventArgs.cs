using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Long data operations of the server on a cube, reported through the management events.
    /// </summary>
    [DataContract]
    public enum CubeDataOperation
    {
        [EnumMember] Attach,
        [EnumMember] Detach,
        [EnumMember] Export,
        [EnumMember] Import
    }

    /// <summary>
    /// One progress report of a cube data operation: percent done, completion, or an error with details.
    /// </summary>
    [DataContract]
    public class RemoteCubeOperationArgs
    {
        [DataMember] public CubeDataOperation Operation { get; set; }
        [DataMember] public string CubeID { get; set; }
        [DataMember] public int Progress { get; set; }
        [DataMember] public bool IsCompleted { get; set; }
        [DataMember] public bool IsError { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public string Details { get; set; }
    }

    /// <summary>The server's full cube list after a change.</summary>
    public class RemoteCubesArgs
    {
        public RemoteCubesArgs(IEnumerable<ECube> cubes) { Cubes = cubes ?? new ECube[0]; }
        public IEnumerable<ECube> Cubes { get; private set; }
    }

    /// <summary>One cube whose status changed on the server.</summary>
    public class RemoteCubeArgs
    {
        public RemoteCubeArgs(ECube cube) { Cube = cube; }
        public ECube Cube { get; private set; }
    }
}

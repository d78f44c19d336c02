using System;
using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// What IRenneTiaService.GetInfo reports about the server.
    /// </summary>
    [DataContract]
    public class ServerInfo
    {
        [DataMember]
        public Version ServiceVersion { get; set; }

        [DataMember]
        public string DataLocation { get; set; }
    }
}

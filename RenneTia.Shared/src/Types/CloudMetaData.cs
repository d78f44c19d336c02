using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// A cube as GetAllClouds lists it: its id, database and name, with its state.
    /// </summary>
    [DataContract]
    public class CloudMetaData : CloudInfo
    {
        public CloudMetaData() { }

        public CloudMetaData(string cloudID, string database, string cloudName) : base(cloudID, database, cloudName) { }

        [DataMember] public RenneTiaStatus Status { get; set; }
    }
}

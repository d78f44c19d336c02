using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Identifies a cube (cloud) for the pre-3.0.1 calls: id, database and name.
    /// </summary>
    [DataContract]
    public class CloudInfo
    {
        public CloudInfo() { }

        public CloudInfo(string cloudID, string database, string cloudName)
        {
            CloudID = cloudID;
            Database = database;
            CloudName = cloudName;
        }

        [DataMember]
        public string CloudID { get; set; }

        [DataMember]
        public string Database { get; set; }

        [DataMember]
        public string CloudName { get; set; }
    }
}

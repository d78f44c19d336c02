using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// Identifies a cube on the server by its id, with its display title.
    /// </summary>
    [DataContract]
    public class ECube
    {
        public ECube() { }

        public ECube(string id) { ID = id; }

        public ECube(string id, string title) : this(id) { Title = title; }

        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public RenneTiaStatus Status { get; set; }

        public bool IsProcessing { get { return (Status & RenneTiaStatus.Processing) == RenneTiaStatus.Processing; } }
    }
}

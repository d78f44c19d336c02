using System.Runtime.Serialization;

namespace RenneTia.Shared.Types
{
    /// <summary>
    /// A table of a cube with its definition XML.
    /// </summary>
    [DataContract]
    public class TableInfo
    {
        [DataMember] public string TableXML { get; set; }
    }

    /// <summary>
    /// Column of a cube table, as edited cells are sent back to the server.
    /// </summary>
    [DataContract]
    public class TableColumn
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public System.Data.SqlDbType DataType { get; set; }
    }
}

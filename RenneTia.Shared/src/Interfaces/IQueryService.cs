using System.IO;
using System.ServiceModel;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Query service of a RenneTia server (server 2.0 and later).
    /// </summary>
    [ServiceContract]
    public interface IQueryService
    {
        [OperationContract]
        bool Ping();

        /// <summary>
        /// Rows offset..offset+numberOfRows of the query, as an AbacusDataReader text stream.
        /// </summary>
        [OperationContract]
        Stream GetQueryPreview(string cloudID, string commandText, long offset, long numberOfRows);

        [OperationContract]
        long GetQueryNumberOfRows(string database, string cloudID, string commandText);
    }
}

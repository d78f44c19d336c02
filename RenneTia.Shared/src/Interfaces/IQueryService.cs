using System.IO;
using System.ServiceModel;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Query service of a RenneTia server (server 2.0 and later).
    /// </summary>
    [ServiceContract]
    public interface IQueryService : IService
    {
        /// <summary>
        /// Rows start..start+numberOfRows of a cube table, as an AbacusDataReader text stream.
        /// </summary>
        [OperationContract, FaultContract(typeof(AbacusDBNotFoundFault)), FaultContract(typeof(AbacusQueryServiceFault)), FaultContract(typeof(AbacusDirectTimeoutCommandFault)), FaultContract(typeof(LicensingFault))]
        Stream GetTablePreview(string cloudID, string tableName, int start, int numberOfRows);

        /// <summary>
        /// Rows offset..offset+numberOfRows of the query, as an AbacusDataReader text stream.
        /// </summary>
        [OperationContract, FaultContract(typeof(AbacusDBNotFoundFault)), FaultContract(typeof(AbacusQueryServiceFault)), FaultContract(typeof(AbacusDirectTimeoutCommandFault)), FaultContract(typeof(LicensingFault))]
        Stream GetQueryPreview(string cloudID, string commandText, long offset, long numberOfRows);

        [OperationContract, FaultContract(typeof(AbacusDBNotFoundFault)), FaultContract(typeof(AbacusQueryServiceFault)), FaultContract(typeof(AbacusDirectTimeoutCommandFault)), FaultContract(typeof(LicensingFault))]
        long GetQueryNumberOfRows(string database, string cloudID, string commandText);
    }
}

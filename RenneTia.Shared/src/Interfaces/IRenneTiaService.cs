using System.IO;
using System.ServiceModel;
using RenneTia.Shared.Types;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Cube management service of a RenneTia server. Calls ending in V301 are the 3.0.1 forms
    /// that name the cube by ECube.
    /// </summary>
    [ServiceContract]
    public interface IRenneTiaService
    {
        [OperationContract]
        bool TestService();

        [OperationContract]
        ServerInfo GetInfo();

        /// <summary>
        /// Rows offset..offset+numberOfRows of the query, as an AbacusDataReader text stream.
        /// </summary>
        [OperationContract]
        Stream GetQueryPreview(string cloudID, string commandText, int offset, int numberOfRows);

        [OperationContract]
        long GetQueryNumberOfRows(string database, string cloudID, string commandText);

        /// <summary>
        /// One XML document with the log entries of a process from nextLogIdToFetch on.
        /// </summary>
        [OperationContract]
        Stream GetLastLogXMLsV301(ECube ecube, int processID, int nextLogIdToFetch);

        /// <summary>
        /// One XML string per log entry of a process from nextLogIdToFetch on.
        /// </summary>
        [OperationContract]
        string[] GetLastLogXMLs(int processID, int nextLogIdToFetch);

        [OperationContract]
        int[] GetProcessIDsV301(ECube ecube);

        [OperationContract]
        int[] GetProcessIDs(CloudInfo cloudInfo);

        [OperationContract]
        bool IsProcessSucceededV301(ECube ecube, int processID);

        [OperationContract]
        bool IsProcessSucceeded(int processID);

        [OperationContract]
        int GetLastLogEntryID(ECube ecube, int processID);

        [OperationContract]
        int[] GetLastLogEntryIDs_byLogID(int processID, int fromLogID);
    }
}

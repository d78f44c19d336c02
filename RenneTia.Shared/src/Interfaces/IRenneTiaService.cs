/*
 * Declares the WCF contract for managing cubes on a RenneTia server: status and info, cube listing
 * and metadata, scheduling, data contexts, start and stop, the two-step build with its process
 * logs, and import, export, attach and detach. It extends IService, so Ping, GetVersion and
 * Restart are part of this contract too, and ServiceKnownType registers CloudMetaData with the
 * contract's serializer. Cubes are named by a cloudID string, a CloudInfo or an ECube, each
 * operation taking the form it declares. In the build flow, step 1 returns a key that the delta
 * check, abort and step 2 take, and step 2 returns the process id that the status and log
 * operations take.
 */
using System;
using System.IO;
using RenneTia.Shared.DataContext;
using System.ServiceModel;
using RenneTia.Shared.Types;
using RenneTia.Shared;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Cube management service of a RenneTia server. Calls ending in V301 are the 3.0.1 forms
    /// that name the cube by ECube.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(CloudMetaData))]
    public interface IRenneTiaService : IService
    {
        /// <summary>
        /// Every operation here declares the same five fault details: RenneTiaNotFoundFault,
        /// LicensingFault, AbacusCatalogManagementFault, AbacusBuildAlreadyRunningFault and
        /// AbacusDBfarmNotUpFault. Only these reach a client as typed FaultException; the query
        /// faults that IQueryService declares are not listed on this contract.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        bool TestService();

        /// <summary>
        /// ServerInfo is a data type from RenneTia.Shared.Types, returned whole in one call with no
        /// arguments.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        ServerInfo GetInfo();

        /// <summary>
        /// Rows offset..offset+numberOfRows of the query, as an AbacusDataReader text stream.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        Stream GetQueryPreview(string cloudID, string commandText, int offset, int numberOfRows);

        /// <summary>
        /// Takes a database name besides the cloudID and counts as long, while the preview above
        /// pages with int offset and row count, so rows past Int32.MaxValue cannot be reached by
        /// that preview; IQueryService's preview takes long values.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        long GetQueryNumberOfRows(string database, string cloudID, string commandText);

        /// <summary>
        /// One XML document with the log entries of a process from nextLogIdToFetch on.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        Stream GetLastLogXMLsV301(ECube ecube, int processID, int nextLogIdToFetch);

        /// <summary>
        /// One XML string per log entry of a process from nextLogIdToFetch on.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        string[] GetLastLogXMLs(int processID, int nextLogIdToFetch);

        /// <summary>
        /// The V301 forms name the cube by ECube, their counterparts use CloudInfo or no cube at
        /// all. WCF needs distinct operation names in a contract, so the pairs differ by suffix
        /// rather than by overloading, and renaming either changes the default SOAP action that
        /// existing clients call.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        int[] GetProcessIDsV301(ECube ecube);

        /// <summary>
        /// The ids returned here are values for the processID parameters of the status and log
        /// operations.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        int[] GetProcessIDs(CloudInfo cloudInfo);

        /// <summary>
        /// The V301 form passes the cube along with the process id; IsProcessSucceeded below takes
        /// the process id alone.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        bool IsProcessSucceededV301(ECube ecube, int processID);

        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        bool IsProcessSucceeded(int processID);

        /// <summary>
        /// Returns one entry id for a cube and process, unlike GetLastLogEntryIDs_byLogID below,
        /// which returns an array of ids from fromLogID on and takes no cube.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        int GetLastLogEntryID(ECube ecube, int processID);

        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))]
        int[] GetLastLogEntryIDs_byLogID(int processID, int fromLogID);
    
        /// <summary>
        /// Takes no cube or other argument.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] bool IsHeadquartersInitialized();
        /// <summary>
        /// Server time comes back as a string, not a DateTime as in GetCloudLastUpdateTime, so a
        /// caller must parse it; this contract fixes no format.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] string GetServerUniversalTime();
        /// <summary>
        /// Preferences travel both ways as one ServerPreferences object; no operation reads or
        /// writes a single setting.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] ServerPreferences GetPreferences();
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void SetPreferences(ServerPreferences preferences);

        /// <summary>
        /// GetAllClouds returns CloudMetaData, the type registered by ServiceKnownType, while
        /// GetCubes returns ECube objects and GetCubeMetadataOnly returns one ECube for a cloudID.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] CloudMetaData[] GetAllClouds();
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] ECube[] GetCubes();
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] ECube GetCubeMetadataOnly(string cloudID);
        /// <summary>
        /// HasCloud checks by cloudID, while RemoveCloud and the XML reads take a CloudInfo.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] bool HasCloud(string cloudID);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void RemoveCloud(CloudInfo cloudInfo);
        /// <summary>
        /// Uncompressed counterpart of GetCloudXmlCompressed; a client reading the compressed
        /// stream needs a gzip decoder such as GZipStream.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] Stream GetCloudXML(CloudInfo cloudInfo);
        /// <summary>
        /// The cube XML, gzip-compressed.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] Stream GetCloudXmlCompressed(CloudInfo cloudInfo);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] DateTime GetCloudLastUpdateTime(CloudInfo cloudInfo);
        /// <summary>
        /// Scheduling XML is read by cloudID but written with a CloudInfo; both directions carry it
        /// as a string.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] string GetSchedulingXML(string cloudID);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void UpdateSchedulingXML(CloudInfo cloudInfo, string schedulingXml);
        /// <summary>
        /// Tables are named by cloudID plus table name; GetNumberOfRows counts as long.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] TableInfo GetTableInfo(string cloudID, string tableName);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] bool TableExists(string cloudID, string tableName);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] long GetNumberOfRows(string cloudID, string tableName);
        /// <summary>
        /// GetDataContext returns one user's visible members as a UserContext, while SetDataContext
        /// takes the data context as one string per cube with no user name; this contract fixes no
        /// format for that string.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] UserContext GetDataContext(string cloudID, string userName);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void SetDataContext(string cloudID, string dataContext);

        /// <summary>
        /// Start, stop and restart name the cube by ECube; only RestartRenneTia takes a
        /// waitForStart flag.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void StartRenneTia(ECube ecube);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void StopRenneTia(ECube ecube);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void RestartRenneTia(ECube ecube, bool waitForStart);

        /// <summary>
        /// Step 1 of a build: uploads the cube definition and returns the key of the upload.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] string CreateCloudFullStep1(Stream cloudXml);
        /// <summary>
        /// Alternative to CreateCloudFullStep1 for a zipped stream; it also returns a string key.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] string CreateCloudFullStep1Zipped(Stream zippedCloudXml);
        /// <summary>
        /// IsDeltaDetected, AbortCloudFullStep1 and both step 2 operations take the key returned by
        /// step 1, the delta check and step 2 also the cloudID.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] bool IsDeltaDetected(string key, string cloudID);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void AbortCloudFullStep1(string key);
        /// <summary>
        /// Step 2 of a build: builds the uploaded cube and returns the process id.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] int CreateCloudFullStep2(string key, string cloudID, ProcessInfo processInfo);
        /// <summary>
        /// Same arguments and int result as CreateCloudFullStep2; the two differ only by operation
        /// name at the contract level.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] int CreateCloudFullStep2Synchronous(string key, string cloudID, ProcessInfo processInfo);
        /// <summary>
        /// BuildCube takes the ECube and ProcessInfo directly, with no step 1 key, plus an isAsync
        /// flag; like step 2 it returns an int.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] int BuildCube(ECube ecube, ProcessInfo processInfo, bool isAsync);
        /// <summary>
        /// StopBuildCube takes a waitForStop flag, parallel to waitForStart on RestartRenneTia.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void StopBuildCube(ECube ecube, bool waitForStop);
        /// <summary>
        /// Status comes back as a string for a process id alone, with no cube.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] string GetProcessStatus(int processID);
        /// <summary>
        /// Pages with fromLogID like GetLastLogEntryIDs_byLogID, whereas the V301 log call above
        /// uses nextLogIdToFetch; the result is a stream rather than strings.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] Stream GetLogXML(ECube ecube, int processID, int fromLogID);

        /// <summary>
        /// Import and Attach identify their input only by a file name or folder string; Export and
        /// Detach take the ECube, Export also a target file name.
        /// </summary>
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void Import(string fileName);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void Export(ECube ecube, string fileName);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void Attach(string folder);
        [OperationContract, FaultContract(typeof(RenneTiaNotFoundFault)), FaultContract(typeof(LicensingFault)), FaultContract(typeof(AbacusCatalogManagementFault)), FaultContract(typeof(AbacusBuildAlreadyRunningFault)), FaultContract(typeof(AbacusDBfarmNotUpFault))] void Detach(ECube ecube);
    }
}

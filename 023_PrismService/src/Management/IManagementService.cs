using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Prism.Runtime.Base;



namespace Prism.Service.Management
{
    #region Management Service

    /// <summary>
    /// IManagementService definition
    /// </summary>
    [ServiceContract(Name = "IManagementService", ConfigurationName = "IManagementService")]
    public interface IManagementService : RenneTia.Shared.Interfaces.IService
    {
        /// <summary>
        /// Validates a credential and returns the user instance.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        [OperationContract]
        PrismUser Validate(string user, string pass);

        /// <summary>
        /// Retreives all the folders for the specified user.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(InvalidRightsFault))]
        [FaultContract(typeof(InvalidCredentialFault))]
        Folder[] GetFolders(string user, string pass);

        /// <summary>
        /// Retreives all the dashboards for the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pass">The password.</param>
        /// <param name="folder">The folder.</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(InvalidRightsFault))]
        [FaultContract(typeof(InvalidCredentialFault))]
        [FaultContract(typeof(InvalidFolderFault))]
        Dashboard[] GetDashboards(string user, string pass, string folder);


        /// <summary>
        /// retrieves a timestamp that represents the last time a datasource was updated.
        /// </summary>
        /// <param name="dsdid"></param>
        /// <returns></returns>
        [OperationContract]
        long GetDatasourceLastUpdate(string dsdid);
    }
    #endregion

    #region Interface
    /// <summary>
    /// Management Service V2 Definition.
    /// </summary>
    [ServiceContract]
    public interface IManagementServiceV2
    {
        /// <summary>
        /// Retrieves the version of the server.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "/version", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        String GetVersion();

        /// <summary>
        /// Returns a simple true value.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "/ping", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        bool Ping();

        /// <summary>
        /// Validates a credential and returns the user instance.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "/validate?u={user}&p={pass}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        PrismUser Validate(string user, string pass);

        /// <summary>
        /// Retreives all the folders for the specified user.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(InvalidCredentialFault))]
        [FaultContract(typeof(InvalidRightsFault))]
        [WebGet(UriTemplate = "/folders?u={user}&p={pass}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        Folder[] GetFolders(string user, String pass);

        /// <summary>
        /// Retreives all the dashboards for the specified user.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(InvalidCredentialFault))]
        [FaultContract(typeof(InvalidFolderFault))]
        [WebGet(UriTemplate = "/dashboards?u={user}&p={pass}&f={folder}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(InvalidRightsFault))]
        Dashboard[] GetDashboards(string user, string pass, string folder);

        /// <summary>
        /// retrieves a timestamp that represents the last time a datasource was updated.
        /// </summary>
        /// <param name="dsdid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "/dslastupdate?ds={dsdid}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        long GetDatasourceLastUpdate(string dsdid);
    }

    #endregion
}

using System.ServiceModel;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Cube testing service of a RenneTia server.
    /// </summary>
    [ServiceContract]
    public interface ICloudTestingService
    {
        [OperationContract]
        bool TestService();
    }
}

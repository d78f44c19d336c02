using System.ServiceModel;

namespace RenneTia.Shared.Interfaces
{
    /// <summary>
    /// Operations every RenneTia/Prism service answers: alive check, version and a restart that
    /// only a caller knowing the service's key may ask for.
    /// </summary>
    [ServiceContract]
    public interface IService
    {
        [OperationContract]
        bool Ping();

        [OperationContract]
        string GetVersion();

        [OperationContract]
        void Restart(string key);
    }
}

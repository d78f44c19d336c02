// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the event arguments the callers read and answer.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>Arguments whose Result the application sets to answer the engine.</summary>
    public abstract class ResultEventArgs : EventArgs
    {
        public Result Result { get; set; }
    }

    /// <summary>Arguments of a step that ends with an HRESULT status.</summary>
    public abstract class StatusEventArgs : EventArgs
    {
        protected StatusEventArgs(int status) { Status = status; }

        public int Status { get; private set; }
    }

    public class DetectBeginEventArgs : ResultEventArgs
    {
        public DetectBeginEventArgs(bool installed, int packageCount) { Installed = installed; PackageCount = packageCount; }

        public bool Installed { get; private set; }

        public int PackageCount { get; private set; }
    }

    public class DetectRelatedBundleEventArgs : ResultEventArgs
    {
        /// <summary>
        /// The real constructor also takes the relation type, bundle tag and per-machine flag, and
        /// exposes them as properties; this stub has none of them.
        /// </summary>
        public DetectRelatedBundleEventArgs(string productCode, Version version, RelatedOperation operation)
        {
            ProductCode = productCode; Version = version; Operation = operation;
        }

        public string ProductCode { get; private set; }

        public Version Version { get; private set; }

        public RelatedOperation Operation { get; private set; }
    }

    public class DetectPackageCompleteEventArgs : StatusEventArgs
    {
        public DetectPackageCompleteEventArgs(string packageId, int status, PackageState state) : base(status)
        {
            PackageId = packageId; State = state;
        }

        public string PackageId { get; private set; }

        public PackageState State { get; private set; }
    }

    public class DetectCompleteEventArgs : StatusEventArgs
    {
        public DetectCompleteEventArgs(int status) : base(status) { }
    }

    public class PlanPackageBeginEventArgs : ResultEventArgs
    {
        public PlanPackageBeginEventArgs(string packageId, RequestState state) { PackageId = packageId; State = state; }

        public string PackageId { get; private set; }

        /// <summary>The requested state; the application may change it.</summary>
        public RequestState State { get; set; }
    }

    public class PlanMsiFeatureEventArgs : ResultEventArgs
    {
        public PlanMsiFeatureEventArgs(string packageId, string featureId, FeatureState state)
        {
            PackageId = packageId; FeatureId = featureId; State = state;
        }

        public string PackageId { get; private set; }

        public string FeatureId { get; private set; }

        /// <summary>The requested feature state; the application may change it.</summary>
        public FeatureState State { get; set; }
    }

    public class PlanPackageCompleteEventArgs : StatusEventArgs
    {
        public PlanPackageCompleteEventArgs(string packageId, int status, PackageState state, RequestState requested) : base(status)
        {
            PackageId = packageId; State = state; Requested = requested;
        }

        public string PackageId { get; private set; }

        public PackageState State { get; private set; }

        public RequestState Requested { get; private set; }
    }

    public class PlanCompleteEventArgs : StatusEventArgs
    {
        public PlanCompleteEventArgs(int status) : base(status) { }
    }

    public class ApplyBeginEventArgs : ResultEventArgs
    {
    }

    public class CacheAcquireProgressEventArgs : ResultEventArgs
    {
        public CacheAcquireProgressEventArgs(string packageOrContainerId, long progress, long total, int overallPercentage)
        {
            PackageOrContainerId = packageOrContainerId; Progress = progress; Total = total; OverallPercentage = overallPercentage;
        }

        public string PackageOrContainerId { get; private set; }

        public long Progress { get; private set; }

        public long Total { get; private set; }

        public int OverallPercentage { get; private set; }
    }

    public class CacheAcquireCompleteEventArgs : StatusEventArgs
    {
        public CacheAcquireCompleteEventArgs(string packageOrContainerId, int status) : base(status)
        {
            PackageOrContainerId = packageOrContainerId;
        }

        public string PackageOrContainerId { get; private set; }
    }

    public class ResolveSourceEventArgs : ResultEventArgs
    {
        public ResolveSourceEventArgs(string packageOrContainerId, string localSource, string downloadSource)
        {
            PackageOrContainerId = packageOrContainerId; LocalSource = localSource; DownloadSource = downloadSource;
        }

        public string PackageOrContainerId { get; private set; }

        public string LocalSource { get; private set; }

        public string DownloadSource { get; private set; }
    }

    public class ProgressEventArgs : ResultEventArgs
    {
        public ProgressEventArgs(int progressPercentage, int overallPercentage)
        {
            ProgressPercentage = progressPercentage; OverallPercentage = overallPercentage;
        }

        public int ProgressPercentage { get; private set; }

        public int OverallPercentage { get; private set; }
    }

    public class ExecuteProgressEventArgs : ResultEventArgs
    {
        public ExecuteProgressEventArgs(string packageId, int progressPercentage, int overallPercentage)
        {
            PackageId = packageId; ProgressPercentage = progressPercentage; OverallPercentage = overallPercentage;
        }

        public string PackageId { get; private set; }

        public int ProgressPercentage { get; private set; }

        public int OverallPercentage { get; private set; }
    }

    public class ExecuteMsiMessageEventArgs : ResultEventArgs
    {
        /// <summary>
        /// The real class also carries the MSI message type, a UI hint and the message data; this
        /// stub keeps only the package and the text.
        /// </summary>
        public ExecuteMsiMessageEventArgs(string packageId, string message) { PackageId = packageId; Message = message; }

        public string PackageId { get; private set; }

        public string Message { get; private set; }
    }

    public class ErrorEventArgs : ResultEventArgs
    {
        /// <summary>
        /// The real class also has a UI hint and a data array; this stub omits both.
        /// </summary>
        public ErrorEventArgs(ErrorType errorType, string packageId, int errorCode, string errorMessage)
        {
            ErrorType = errorType; PackageId = packageId; ErrorCode = errorCode; ErrorMessage = errorMessage;
        }

        public ErrorType ErrorType { get; private set; }

        public string PackageId { get; private set; }

        public int ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    public class ApplyCompleteEventArgs : StatusEventArgs
    {
        public ApplyCompleteEventArgs(int status) : base(status) { }
    }
}

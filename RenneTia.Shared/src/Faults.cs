/*
 * Data contracts sent as fault details by the RenneTia service contracts, which list them in
 * FaultContract attributes so a client can catch FaultException of each type. All derive from
 * RenneTiaFault and share its serialized Message. LicensingFault alone adds a field; the rest
 * differ only by type, and the type is what tells the client which error occurred.
 */
using System.Runtime.Serialization;
using Prism.Runtime.Base.Oxygen;

namespace RenneTia.Shared
{
    /// <summary>
    /// Detail of the faults a RenneTia service sends (FaultException&lt;TFault&gt;).
    /// </summary>
    [DataContract]
    public abstract class RenneTiaFault
    {
        /// <summary>
        /// Abstract with protected constructors, so only the concrete subclasses can be created and
        /// sent.
        /// </summary>
        protected RenneTiaFault() { }

        protected RenneTiaFault(string message) { Message = message; }

        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// The operation needs a valid licence; LicenseState tells why the licence is not valid.
    /// </summary>
    [DataContract]
    public class LicensingFault : RenneTiaFault
    {
        public LicensingFault() { }

        /// <summary>
        /// LicenseState is serialized alongside Message, so a client reads the licence state
        /// straight from the fault detail without another call.
        /// </summary>
        public LicensingFault(OxygenLicensing.State licenseState, string message) : base(message) { LicenseState = licenseState; }

        [DataMember] public OxygenLicensing.State LicenseState { get; set; }
    }

    /// <summary>
    /// Each one-line fault has a parameterless and a message constructor and no members of its own.
    /// </summary>
    [DataContract] public class RenneTiaNotFoundFault : RenneTiaFault { public RenneTiaNotFoundFault() { } public RenneTiaNotFoundFault(string message) : base(message) { } }
    [DataContract] public class AbacusCatalogManagementFault : RenneTiaFault { public AbacusCatalogManagementFault() { } public AbacusCatalogManagementFault(string message) : base(message) { } }
    [DataContract] public class AbacusBuildAlreadyRunningFault : RenneTiaFault { public AbacusBuildAlreadyRunningFault() { } public AbacusBuildAlreadyRunningFault(string message) : base(message) { } }
    [DataContract] public class AbacusDBNotFoundFault : RenneTiaFault { public AbacusDBNotFoundFault() { } public AbacusDBNotFoundFault(string message) : base(message) { } }
    [DataContract] public class AbacusDBLockedForProcessingFault : RenneTiaFault { public AbacusDBLockedForProcessingFault() { } public AbacusDBLockedForProcessingFault(string message) : base(message) { } }
    [DataContract] public class AbacusDBfarmNotUpFault : RenneTiaFault { public AbacusDBfarmNotUpFault() { } public AbacusDBfarmNotUpFault(string message) : base(message) { } }
    [DataContract] public class AbacusQueryServiceFault : RenneTiaFault { public AbacusQueryServiceFault() { } public AbacusQueryServiceFault(string message) : base(message) { } }
    [DataContract] public class AbacusDirectTimeoutCommandFault : RenneTiaFault { public AbacusDirectTimeoutCommandFault() { } public AbacusDirectTimeoutCommandFault(string message) : base(message) { } }
}

/*
 * Holds string constants used as the data-contract namespace and service names, plus a fixed
 * Version value.
 */
using System;

namespace Prism.Service.Management
{
    public class ManagementConstants
    {
        public const string ServiceNamespace = "Prism";
        public const string ManagementServiceName = "IManagementService";
        public const string ManagementServiceNameV2 = "studioservice";

        public static readonly Version ServiceVersion_SupportGetVersion = new Version(2, 9, 4019);
    }
}

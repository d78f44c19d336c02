/*
 * Declares two plain data classes for license exchanges: LicenseDataContract carries a key, an
 * email and a name, and LicenseServiceResult reports the outcome as status flags, dates, user
 * counts, a message and a user key. Neither class has logic; every member is an auto-property.
 */
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Prism.Runtime.Base;
using LanveRel.IntelliAppServices;
using static Prism.Web.AppServices.AppControllers;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using System.Dynamic;
using Prism.Runtime.AES.Documents;

namespace Maestro.Server.Services.Contracts
{
    public class LicenseDataContract
    {
        public string key { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Outcomes are separate boolean flags rather than one status value, so several can be set at
    /// once and nothing here keeps them consistent.
    /// </summary>
    public class LicenseServiceResult
    {
        public bool EmailSent { get; set; }
        public bool IsValid { get; set; }
        public bool IsLoggedIn { get; set; }
        public bool IsError { get; set; }
        public bool IsExpired { get; set; }
        public bool IsUsersExceed { get; set; }
        public bool IsMachinTimeError { get; set; }
        public bool IsInvalidKeyError { get; set; }

        public bool IsAdmin { get; set; }

        public long ExpirationDate { get; set; }
        public long IssueDate { get; set; }
        public bool IsTrial { get; set; }

        public int NumberOfDaysLeft { get; set; }

        public int TotalUserLimit { get; set; }
        public int TotalUsersInSystem { get; set; }

        public string Message { get; set; }
        public string UserKey { get; set; }
    }
}

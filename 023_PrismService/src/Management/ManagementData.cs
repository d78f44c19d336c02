/*
 * Defines the WCF data contracts of the management service. The three fault payloads format their
 * Message from resource strings using a folder or user name. Folder, Dashboard and PrismUser are
 * simple records, and UploadResult is empty. The named contracts use
 * ManagementConstants.ServiceNamespace, while the three fault classes keep default contract names.
 * PrismUser.TrowErrors turns its two flags into typed FaultExceptions, checking validity before
 * rights.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Prism.Service.Management.Resources;

namespace Prism.Service.Management
{
    [DataContract]
    public class InvalidFolderFault
    {
        public InvalidFolderFault(string folder)
        {
            // The folder text fills the Error_UnknownFolder resource format; a null folder is
            // formatted as empty text.
            Message = String.Format(EventStrings.Error_UnknownFolder, folder);
        }

        [DataMember]
        public string Message { get; set; }
    }

    [DataContract(Name = "Folder", Namespace = ManagementConstants.ServiceNamespace)]
    public class Folder
    {
        /// <summary>
        /// Leaves Path null until it is set or deserialized.
        /// </summary>
        public Folder()
        {
        }

        public Folder(string path)
        {
            Path = path;
        }

        [DataMember]
        public string Path { get; set; }
    }

    [DataContract(Name = "Dashboard", Namespace = ManagementConstants.ServiceNamespace)]
    public class Dashboard
    {
        public Dashboard()
        {
        }

        public Dashboard(string title)
        {
            Title = title;
        }

        [DataMember]
        public string Title { get; set; }
    }

    [DataContract]
    public class InvalidRightsFault
    {
        public InvalidRightsFault(string user)
        {
            Message = String.Format(EventStrings.Error_InvalidRights, user);
        }

        [DataMember]
        public string Message { get; set; }
    }

    [DataContract]
    public class InvalidCredentialFault
    {
        public InvalidCredentialFault(string user)
        {
            Message = String.Format(EventStrings.Error_InvalidCredentials, user);
        }

        [DataMember]
        public string Message { get; set; }
    }

    /// <summary>
    /// Has no data members, so its serialized form carries no values.
    /// </summary>
    [DataContract(Name = "UploadResult", Namespace = ManagementConstants.ServiceNamespace)]
    public class UploadResult
    {
        public UploadResult()
        {
        }
    }

    [DataContract(Name = "PrismUser", Namespace = ManagementConstants.ServiceNamespace)]
    public class PrismUser
    {
        /// <summary>
        /// Both flags default to false, so calling TrowErrors on an instance built this way throws
        /// the credential fault.
        /// </summary>
        public PrismUser()
        {
        }

        public PrismUser(bool isValid, bool canUpload)
        {
            IsValid = isValid;
            CanUpload = canUpload;
        }

        [DataMember]
        public bool CanUpload { get; set; }

        [DataMember]
        public bool IsValid { get; set; }

        /// <summary>
        /// Returns normally only when IsValid and CanUpload are both true. A user that is both
        /// invalid and without rights gets only the InvalidCredentialFault, because validity is
        /// checked first.
        /// </summary>
        public void TrowErrors(string user)
        {
            if (!IsValid)
            {
                throw new FaultException<InvalidCredentialFault>(new InvalidCredentialFault(user));
            }
            if (!CanUpload)
            {
                throw new FaultException<InvalidRightsFault>(new InvalidRightsFault(user));
            }
        }
    }
}

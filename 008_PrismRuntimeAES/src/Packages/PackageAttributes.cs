/*
 * Defines the exceptions package registration throws and the attributes a package class carries to
 * declare its name, version, supported hosts and the types it contributes. Package reads these
 * from its concrete class: Name and Version are required, and host flags are OR'ed together. Each
 * type-declaring attribute's Type is checked against the base type for its kind before going into
 * the manifest. AllowMultiple lets one package declare any number of types of each kind.
 */
using System;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES.Windows;

namespace Prism.Runtime.AES.Packages
{

    public class IllegalTypeAttachmentException : AESException
    {
        /// <summary>
        /// Uses the type's ToString(), its full name, as the message text.
        /// </summary>
        public IllegalTypeAttachmentException(Type type)
            : this(type.ToString())
        {
        }

        /// <summary>
        /// Appends " Could not be found" to the given text.
        /// </summary>
        public IllegalTypeAttachmentException(String type)
            : base(type + " Could not be found")
        {

        }
    }

    /// <summary>
    /// Thrown by the Package constructor when NameAttribute or VersionAttribute is missing.
    /// </summary>
    public class PackageRegistrationException : AESException
    {
        public PackageRegistrationException(String message)
            : base(message)
        {

        }
    }

    /// <summary>
    /// Package requires the Type to implement IDocument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DocumentTypeAttribute : PackageTypesAttributes
    {
        /// <summary>
        /// False by default; it can also be set as a named argument where the attribute is applied.
        /// Package auto-creates ToolDocument types regardless of it.
        /// </summary>
        private bool _autoCreateInstance;
        public DocumentTypeAttribute(Type docType)
            : base(docType)
        {
        }

        public DocumentTypeAttribute(Type docType, bool autoCreateInstance)
            : base(docType)
        {
            _autoCreateInstance = autoCreateInstance;
        }

        public bool AutoCreateInstance
        {
            get
            {
                return _autoCreateInstance;
            }
            set
            {
                _autoCreateInstance = value;
            }
        }
    }

    /// <summary>
    /// Type must derive from EnvCommand; these are not host-filtered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EnvironmentCommandAttribute : PackageTypesAttributes
    {
        public EnvironmentCommandAttribute(Type type)
            : base(type)
        { }
    }

    /// <summary>
    /// Type must implement IEnvironmentWindow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EnvironmentWindowTypeAttribute : PackageTypesAttributes
    {
        public EnvironmentWindowTypeAttribute(Type windowType)
            : base(windowType)
        {

        }
    }

    /// <summary>
    /// Type must implement IDocumentTemplate.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DocumentTemplateTypeAttribute : PackageTypesAttributes
    {
        public DocumentTemplateTypeAttribute(Type docTemplateType)
            : base(docTemplateType)
        {

        }
    }

    /// <summary>
    /// Base for declarations that also carry host flags; Package keeps such a type only when these
    /// flags share a bit with the hosts passed to GetManifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class TypeWithHostAttribute : PackageTypesAttributes
    {
        protected HostApplicationType supportedHosts;

        public TypeWithHostAttribute(Type type)
            : base(type)
        {
            // Without explicit hosts the part applies to every host.
            supportedHosts = HostApplicationType.All;
        }

        public TypeWithHostAttribute(Type type, HostApplicationType supportedHosts)
            : base(type)
        {
            this.supportedHosts = supportedHosts;
        }

        public HostApplicationType SupportedHosts
        {
            get { return supportedHosts; }
        }
    }

    /// <summary>
    /// Type must implement ITaskPaneView.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TaskpaneViewTypeAttribute : TypeWithHostAttribute
    {
        public TaskpaneViewTypeAttribute(Type viewType)
            : base(viewType, HostApplicationType.All)
        {

        }

        public TaskpaneViewTypeAttribute(Type viewType, HostApplicationType supportedHosts)
            : base(viewType, supportedHosts)
        {

        }
    }

    /// <summary>
    /// Type must implement IFloatingView.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FloatingViewTypeAttribute : TypeWithHostAttribute
    {
        public FloatingViewTypeAttribute(Type viewType)
            : base(viewType, HostApplicationType.All)
        {

        }

        public FloatingViewTypeAttribute(Type viewType, HostApplicationType supportedHosts)
            : base(viewType, supportedHosts)
        {

        }
    }

    /// <summary>
    /// Type must derive from Message and have a parameterless constructor, since Manifest creates
    /// an instance on registration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MessageTypeAttribute : PackageTypesAttributes
    {
        public MessageTypeAttribute(Type msgType)
            : base(msgType)
        {

        }
    }

    /// <summary>
    /// Type must derive from ApplicationDocument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ApplicationDocumentTypeAttribute : PackageTypesAttributes
    {
        public ApplicationDocumentTypeAttribute(Type docType)
            : base(docType)
        {

        }
    }

    /// <summary>
    /// Package ORs the flags of every instance found; with none it treats the package as supporting
    /// all hosts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SupportedHostType : Attribute
    {
        protected HostApplicationType supportedHosts;

        public SupportedHostType(HostApplicationType supportedHosts)
        {
            this.supportedHosts = supportedHosts;
        }
        public HostApplicationType SupportedHosts
        {
            get { return supportedHosts; }
        }
    }


    /// <summary>
    /// Carries no data, so only its presence on a class can matter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class PrimaryPackageAttribute : Attribute
    {
        public PrimaryPackageAttribute()
        {

        }
    }

    /// <summary>
    /// Multiple instances are allowed, but Package reads only the first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class VersionAttribute : Attribute
    {
        private String _version;

        public VersionAttribute(String version)
        {
            _version = version;
        }

        public String Version
        {
            get { return _version; }
        }
    }

    /// <summary>
    /// As with VersionAttribute, Package reads only the first instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NameAttribute : Attribute
    {
        private String _name;

        public NameAttribute(String name)
        {
            _name = name;
        }

        public String Name
        {
            get { return _name; }
        }
    }
}

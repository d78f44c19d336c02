/*
 * Base class for packages. The constructor reads the concrete class's name, version and
 * supported-host attributes, and GetManifest reads its type-declaration attributes into a
 * Manifest. For each kind, the declared types pass the virtual IsSupportedPart filter, and views
 * also pass a host check. Each type is then checked against the base type it must derive from or
 * implement before it is registered on the manifest. The manifest is built on the first
 * GetManifest call and cached for the object's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;

namespace Prism.Runtime.AES.Packages
{
    public class Package : IPackage
    {
        protected String _version;
        protected String _name;
        private Manifest _manifest;
        /// <summary>
        /// Stays All unless at least one SupportedHostType attribute is present.
        /// </summary>
        private HostApplicationType _supportedHosts = HostApplicationType.All;

        public Package()
        {
            HostApplicationType types = HostApplicationType.None;
            // Passing true for inherit means attributes on base classes also count.
            SupportedHostType[] attributes = (SupportedHostType[])GetType().GetCustomAttributes(typeof(SupportedHostType), true);

            for (int i = 0; i < attributes.Length; i++)
            {
                // Flags from several attributes are combined, e.g. two attributes with flags A and
                // B give A | B.
                types |= attributes[i].SupportedHosts;
            }

            if (types != HostApplicationType.None)
            {
                _supportedHosts = types;
            }

            NameAttribute[] names = (NameAttribute[])GetType().GetCustomAttributes(typeof(NameAttribute), true);
            if (names.Length == 0)
            {
                // Name and Version are required; a package class lacking either cannot be
                // constructed.
                throw new PackageRegistrationException(GetType().ToString() + " Is not defined with NameAttribute");
            }

            // With several NameAttribute entries only the first in the returned array is used; the
            // same holds for VersionAttribute below.
            _name = names[0].Name;

            VersionAttribute[] versions = (VersionAttribute[])GetType().GetCustomAttributes(typeof(VersionAttribute), true);
            if (versions.Length == 0)
            {
                throw new PackageRegistrationException(GetType().ToString() + " Is not defined with VersionAttribute");
            }

            _version = versions[0].Version;

        }

        /// <summary>
        /// Hook for subclasses to drop declared parts for the given application; the default keeps
        /// all. Document declarations do not pass through it.
        /// </summary>
        protected virtual bool IsSupportedPart(ApplicationInstance application, PackageTypesAttributes att, Type baseType)
        {
            return true;
        }


        private List<Type> ExtractPackageTypes(Assembly assembly, PackageTypesAttributes[] atts, Type baseType)
        {
            List<Type> types = new List<Type>();
            for (int i = 0; i < atts.Length; i++)
            {
                if (IsSupportedPart(ApplicationInstance.Instance, atts[i], baseType))
                {
                    // A declared type that neither derives from nor implements baseType stops the
                    // whole manifest build with an exception.
                    if (!baseType.IsAssignableFrom(atts[i].Type))
                        throw new IllegalTypeAttachmentException(atts[i].Type);
                    types.Add(atts[i].Type);
                }
            }

            return types;
        }

        private void ExtractPackageDocumentTypes(Assembly assembly, DocumentTypeAttribute[] atts, List<Type> docs, List<Type> docsToCreate)
        {
            Type type = typeof(IDocument);
            Type toolType = typeof(ToolDocument);

            for (int i = 0; i < atts.Length; i++)
            {
                if (!type.IsAssignableFrom(atts[i].Type))
                    throw new IllegalTypeAttachmentException(atts[i].Type);

                docs.Add(atts[i].Type);

                // Every document type goes to docs; those flagged AutoCreateInstance or deriving
                // from ToolDocument also go to docsToCreate, so a ToolDocument is auto-created
                // even with the flag false.
                if (atts[i].AutoCreateInstance || (toolType.IsAssignableFrom(atts[i].Type)))
                    docsToCreate.Add(atts[i].Type);
            }
        } 

        private List<Type> ExtractPackageTypes(Assembly assembly, TypeWithHostAttribute[] atts, Type baseType, HostApplicationType supportedHosts)
        {
            List<Type> types = new List<Type>();
            for (int i = 0; i < atts.Length; i++)
            {
                // A part is kept only if its host flags share a bit with the requested hosts:
                // hosts A checked against A | B passes, while against B alone it is skipped.
                if (IsSupportedPart(ApplicationInstance.Instance, atts[i], baseType) && ((atts[i].SupportedHosts & supportedHosts) != 0))
                {
                    if (!baseType.IsAssignableFrom(atts[i].Type))
                        throw new IllegalTypeAttachmentException(atts[i].Type);
                    types.Add(atts[i].Type);
                }
            }

            return types;
        }

        public virtual Manifest GetManifest(HostApplicationType supportedHosts)
        {
            // Later calls return the cached manifest whatever supportedHosts they pass, so only
            // the first call's hosts take effect.
            if (_manifest != null)
                return _manifest;

            // Declared types are resolved from the assembly that defines the concrete package
            // class.
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            _manifest = new Manifest(this, assembly, Name, Version);

            Type[] docTypes = assembly.GetTypes();

            Type appDocType = typeof(ApplicationDocument);
            var appDocAtts = (ApplicationDocumentTypeAttribute[])GetType().GetCustomAttributes(typeof(ApplicationDocumentTypeAttribute), true);
            _manifest.RegisterTypes(ExtractPackageTypes(assembly, appDocAtts, appDocType).ToArray(), ManifestDeclarationType.ApplicationDocument);

            // Type.GetType with a namespace-qualified name and no assembly name looks only in the
            // calling assembly and the core library.
            Type docTemplateType = System.Type.GetType("Prism.Runtime.AES.Documents.IDocumentTemplate");
            var docTemplateAtts = (DocumentTemplateTypeAttribute[])GetType().GetCustomAttributes(typeof(DocumentTemplateTypeAttribute), true);
            _manifest.RegisterTypes(ExtractPackageTypes(assembly, docTemplateAtts, docTemplateType).ToArray(), ManifestDeclarationType.DocumentTemplate);

            var documentAtts = (DocumentTypeAttribute[])GetType().GetCustomAttributes(typeof(DocumentTypeAttribute), true);
            List<Type> docs = new List<Type>(); 
            List<Type> docsToCreate = new List<Type>();
            ExtractPackageDocumentTypes(assembly, documentAtts, docs, docsToCreate);

            // Document is registered before AutoCreatedDocument because Manifest only records the
            // kind array for the latter, the same types having been fully registered here.
            _manifest.RegisterTypes(docs.ToArray(), ManifestDeclarationType.Document);
            _manifest.RegisterTypes(docsToCreate.ToArray(), ManifestDeclarationType.AutoCreatedDocument);

            Type msgType = typeof(Message);
            var messageAtts = (MessageTypeAttribute[])GetType().GetCustomAttributes(typeof(MessageTypeAttribute), true);
            
            List<Type> msgs = ExtractPackageTypes(assembly, messageAtts, msgType);
            // Registering messages makes Manifest create one instance of each.
            _manifest.RegisterTypes(msgs.ToArray(), ManifestDeclarationType.Message);

            Type taskpaneType = System.Type.GetType("Prism.Runtime.AES.Views.ITaskPaneView");
            var taskpaneAtts = (TaskpaneViewTypeAttribute[])GetType().GetCustomAttributes(typeof(TaskpaneViewTypeAttribute), true);
            // Task pane and floating views are filtered by host; environment windows, settings and
            // commands below are not.
            List<Type> types = ExtractPackageTypes(assembly, taskpaneAtts, taskpaneType, supportedHosts);
            _manifest.RegisterTypes(types.ToArray(), ManifestDeclarationType.TaskpaneView);

            var floatingTaskpaneAtts = (FloatingViewTypeAttribute[])GetType().GetCustomAttributes(typeof(FloatingViewTypeAttribute), true);
            List<Type> flTypes = ExtractPackageTypes(assembly, floatingTaskpaneAtts, typeof(IFloatingView), supportedHosts);
            _manifest.RegisterTypes(flTypes.ToArray(), ManifestDeclarationType.FloatingView);

            var envWindowAtts = (EnvironmentWindowTypeAttribute[])GetType().GetCustomAttributes(typeof(EnvironmentWindowTypeAttribute), true);
            List<Type> evwTypes = ExtractPackageTypes(assembly, envWindowAtts, typeof(IEnvironmentWindow));
            _manifest.RegisterTypes(evwTypes.ToArray(), ManifestDeclarationType.EnvironmentWindow);

            var ssAtts = (DeclareEnvSettingsAttribute[])GetType().GetCustomAttributes(typeof(DeclareEnvSettingsAttribute), true);
            // Settings are loaded from all declared settings attributes before IsSupportedPart
            // filters them for the manifest.
            ApplicationInstance.Instance.SettingsManager.LoadSettings(assembly, ssAtts);
            List<Type> ssTypes = ExtractPackageTypes(assembly, ssAtts, typeof(EnvSettingsBase));
            _manifest.RegisterTypes(ssTypes.ToArray(), ManifestDeclarationType.EnvironmentSettings);

            var evCmdAtts = (EnvironmentCommandAttribute[])GetType().GetCustomAttributes(typeof(EnvironmentCommandAttribute), true);
            List<Type> evCmdTypes = ExtractPackageTypes(assembly, evCmdAtts, typeof(EnvCommand));
            _manifest.RegisterTypes(evCmdTypes.ToArray(), ManifestDeclarationType.EnvironmentCommand);

            return _manifest;
        }

        public HostApplicationType SupportedHosts
        {
            get { return _supportedHosts; }
        }

        public String Name
        {
            get { return _name; }
        }

        public String Version
        {
            get { return _version; }
        }
    }
}

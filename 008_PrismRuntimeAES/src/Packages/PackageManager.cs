using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Packages
{
    /// <summary>
    /// Collects the packages of the application: every non abstract IPackage type marked
    /// [PrimaryPackage] in a registered assembly whose host types meet the application's gets its
    /// manifest built once; environments load these manifests in registration order.
    /// </summary>
    public class PackageManager
    {
        private readonly HostApplicationType _supportedHosts;
        private readonly List<IPackage> _packages = new List<IPackage>();
        private readonly List<Manifest> _manifests = new List<Manifest>();
        private readonly HashSet<Assembly> _assemblies = new HashSet<Assembly>();

        public PackageManager(HostApplicationType supportedHosts)
        {
            _supportedHosts = supportedHosts;
        }

        /// <summary>
        /// Raised after a package has been registered and its application documents created.
        /// </summary>
        public event PackageEventHandler PackageRegistered;

        public HostApplicationType SupportedHosts
        {
            get { return _supportedHosts; }
        }

        public IPackage[] Packages
        {
            get { return _packages.ToArray(); }
        }

        public Manifest[] Manifests
        {
            get { return _manifests.ToArray(); }
        }

        /// <summary>
        /// Registers the primary packages declared in the assembly; an assembly is looked at once.
        /// </summary>
        public void RegisterPackageFromAssembly(Assembly assembly)
        {
            PrismNullArgumentException.VerifyNotNull(assembly, "assembly");
            if (!_assemblies.Add(assembly))
                return;

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }

            foreach (Type type in types)
            {
                try
                {
                    if (type.IsAbstract || !typeof(IPackage).IsAssignableFrom(type))
                        continue;
                }
                catch (TypeLoadException)
                {
                    // a type whose base cannot load here (e.g. a WPF view under Mono) is no package
                    continue;
                }
                if (type.GetCustomAttributes(typeof(PrimaryPackageAttribute), false).Length == 0)
                    continue;
                RegisterPackage((IPackage)Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// Registers one package: packages whose hosts do not meet the application's are skipped.
        /// </summary>
        public void RegisterPackage(IPackage package)
        {
            PrismNullArgumentException.VerifyNotNull(package, "package");
            if ((package.SupportedHosts & _supportedHosts) == 0)
                return;

            Manifest manifest = package.GetManifest(_supportedHosts);
            _packages.Add(package);
            _manifests.Add(manifest);

            ApplicationInstance.Instance.CreateApplicationDocuments(manifest.GetTypes(ManifestDeclarationType.ApplicationDocument));

            if (PackageRegistered != null)
                PackageRegistered(ApplicationInstance.Instance, new PackageEventArgs(package));
        }

        /// <summary>
        /// Finds a declared type by its full name in the registered manifests, then among the
        /// registered types and assemblies; null when none knows it.
        /// </summary>
        public Type FindType(string type)
        {
            if (type == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("type");

            foreach (Manifest manifest in _manifests)
            {
                Type t = manifest.FindType(type);
                if (t != null)
                    return t;
            }
            Type found = Prism.Runtime.Base.Types.GetType(type);
            if (found != null)
                return found;
            foreach (Manifest manifest in _manifests)
            {
                Type t = manifest.FindTypeFromAssembly(type);
                if (t != null)
                    return t;
            }
            // framework types (commands attached by this assembly's own documents) and types of
            // the registered assemblies
            found = typeof(PackageManager).Assembly.GetType(type);
            if (found != null)
                return found;
            foreach (Assembly assembly in Prism.Runtime.Base.Assemblies.GetEnumerable())
            {
                found = assembly.GetType(type);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

/*
 * Locates a resource by assembly short name and slash-separated path. In release builds it reads
 * the assembly's embedded manifest resource, while in debug builds it first confirms that the
 * embedded resource exists and then opens the matching file on disk beside the web application's
 * root. FullName is computed lazily and cached, and the cache is reset whenever Name or Assembly
 * changes.
 */
using System;
using System.IO;
using System.Web;
using Prism.Runtime.Base;
using Assemblies = Prism.Runtime.Base.Assemblies;
using Path = System.IO.Path;
using System.Reflection;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Prism.Web
{
    public class EmbeddedSource : Source
    {
        public EmbeddedSource() { }

        public EmbeddedSource(string assembly, string name)
        {
            this.Assembly = assembly;
            this.Name = name;
        }


        public EmbeddedSource(Assembly assembly, string name)
        {
            this.Assembly = Assemblies.GetShortName(assembly);
            this.Name = name;
        }

        /// <summary>
        /// tokens[0] becomes the assembly and tokens[1] the name; extra tokens are ignored, and
        /// fewer than two throws IndexOutOfRangeException.
        /// </summary>
        public EmbeddedSource(string[] tokens) : this(tokens[0], tokens[1]) { }


        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Clearing the cached full name makes FullName rebuild itself from the new value
                // on its next read.
                _fullname = null;
            }
        }
        private string _name;

        [XmlAttribute]
        public string Assembly
        {
            get { return _assemblyName; }
            set
            {
                _assemblyName = value;
                _fullname = null;
            }
        }
        private string _assemblyName;


        public string FullName
        {
            get
            {
                // Computed once per Name/Assembly pair, and the debug-or-release choice is made at
                // that first read.
                if (_fullname == null)
                {
                    if (CommonConstants.IsDebug)
                    {
                        _fullname = this.GetDebugPath();
                    }
                    else
                    {
                        _fullname = this.GetReleasePath();
                    }
                }
                
                return _fullname;

            }
        }
        private string _fullname;

        private string GetReleasePath()
        {
            // Example: Assembly "Prism.Web" and Name "/scripts/app.js" give the manifest resource
            // name "Prism.Web.scripts.app.js".
            return Assembly + '.' + Name.TrimStart('/').Replace('/', '.');
        }

        private string GetDebugPath()
        {
            var path = HttpRuntime.AppDomainAppPath;
            string root;

            // Only these four assembly names map to folders under the parent of the application
            // root; any other name throws NotImplementedException.
            if (Assembly == "Prism.Web")
            {
                root = Path.Combine(new DirectoryInfo(path).Parent.FullName, "Prism.Web");
            }
            else if (Assembly == "Maestro.Web.Resources")
            {
                root = Path.Combine(new DirectoryInfo(path).Parent.FullName, @"Common\Maestro.Web.Resources");
            }
            else if (Assembly == "Prism.Web.Manifests")
            {
                root = Path.Combine(new DirectoryInfo(path).Parent.FullName, @"Prism.Web.Manifests");
            }
            else if(Assembly == "Prism.Web.Pages")
            {
                root = Path.Combine(new DirectoryInfo(path).Parent.FullName, @"Prism.Web.Pages");
            }
            else
            {
                throw new NotImplementedException(string.Format("debug assembly isn't supported ('{0}').", Assembly));
            }

            root = root.TrimEnd('\\');
            // Example: Name "/scripts/app.js" becomes root + "\scripts\app.js", with any trailing
            // backslash on root removed first so it is not doubled.
            return root + '\\' + Name.TrimStart('/').Replace('/', '\\');
        }

        private Stream GetEmbeddedResourceStream()
        {
            var fullName = FullName;
            if (CommonConstants.IsDebug)
            {
                // In debug, FullName holds a disk path, so the resource name is rebuilt in release
                // form before the manifest lookup.
                fullName = GetReleasePath();
            }

            var assembly = Assemblies.Get(Assembly);
            if (assembly == null)
            {
                Trace.WriteLine(@"The assembly, '{0}', was not found", Assembly);
                throw new AssemblyNotFoundException(String.Format(@"The assembly, '{0}', was not found", Assembly));
            }

            // GetManifestResourceStream returns null when no resource has this name, so callers
            // must check for null.
            return assembly.GetManifestResourceStream(fullName);
        }

        protected override Stream OpenReadCore()
        {
            if (CommonConstants.IsDebug)
            {
                // The embedded stream serves only as an existence check and is disposed at once;
                // the data returned comes from the disk file at FullName.
                using (var stream = GetEmbeddedResourceStream())
                {
                    if (stream == null)
                    {
                        Trace.WriteLine(String.Format("Failed to load source: {0}", this.ToString()));
                        throw new Exception(String.Format("Failed to load source: {0}", this.ToString()));
                    }
                }

                return new FileStream(this.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            else
            {
                return GetEmbeddedResourceStream();
            }
        }

        /// <summary>
        /// Returns just Name, which is what the failure messages above show.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}

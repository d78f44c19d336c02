// Stand-in for WPF's application resource streams (PresentationFramework, System.Windows and
// System.Windows.Resources): a "/Assembly;component/path" URI names an entry of that assembly's
// compiled resources (Assembly.g.resources, lower-case paths), read here as WPF reads them.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo()
        {
        }

        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public string ContentType { get; private set; }
        public Stream Stream { get; private set; }
    }
}

namespace System.Windows
{
    using System.Windows.Resources;

    public partial class Application
    {
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            if (uriResource == null)
                throw new ArgumentNullException("uriResource");
            string path = Uri.UnescapeDataString(uriResource.OriginalString);
            const string packApplication = "pack://application:,,,";
            if (path.StartsWith(packApplication, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(packApplication.Length);
            path = path.TrimStart('/');
            int component = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (component < 0)
                throw new IOException("Cannot locate resource '" + path + "'.");
            string assemblyName = path.Substring(0, component).Split(';')[0];
            string name = path.Substring(component + ";component/".Length).ToLowerInvariant();

            Assembly assembly = Assembly.Load(assemblyName);
            Stream resources = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources");
            if (resources != null)
            {
                using (var reader = new ResourceReader(resources))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        if ((string)entry.Key == name)
                            return new StreamResourceInfo((Stream)entry.Value, null);
                    }
                }
            }
            throw new IOException("Cannot locate resource '" + name + "'.");
        }
    }
}

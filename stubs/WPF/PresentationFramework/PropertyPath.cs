// Stand-in for WPF's PropertyPath (PresentationFramework, System.Windows): the path text of a
// property and the parameters its indexers refer to.
using System.Collections.ObjectModel;

namespace System.Windows
{
    public sealed class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters)
        {
            Path = path;
            PathParameters = new Collection<object>(pathParameters ?? new object[0]);
        }

        public string Path { get; set; }
        public Collection<object> PathParameters { get; private set; }
    }
}

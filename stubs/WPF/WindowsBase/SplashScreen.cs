// Stand-in for WPF's SplashScreen (WindowsBase, System.Windows). Nothing is drawn; Show reads the image
// from the assembly's resources as WPF does, so a splash whose image is missing fails to show.
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace System.Windows
{
    public class SplashScreen
    {
        readonly Assembly _assembly;
        readonly string _resourceName;

        public SplashScreen(Assembly resourceAssembly, string resourceName)
        {
            _assembly = resourceAssembly;
            _resourceName = resourceName.ToLowerInvariant();
        }

        public void Show(bool autoClose)
        {
            var resources = new ResourceManager(_assembly.GetName().Name + ".g", _assembly);
            using (var image = resources.GetStream(_resourceName, CultureInfo.InvariantCulture))
            {
                if (image == null)
                    throw new IO.IOException("Cannot locate resource '" + _resourceName + "'.");
            }
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Prism.Runtime.Common
{
    /// <summary>
    /// Caption given to a class by attribute (wizard header texts, action captions).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CaptionAttribute : Attribute
    {
        public CaptionAttribute(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }
    }

    /// <summary>
    /// Image given to a class by attribute: a manifest resource of the named assembly, loaded on
    /// first use of Image.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ImageFromResourceAttribute : Attribute
    {
        private Image _image;

        /// <summary>When false, callers skip reading the images (e.g. without a UI).</summary>
        public static bool IsEnabled = true;

        public ImageFromResourceAttribute(string assemblyName, string name)
        {
            AssemblyName = assemblyName;
            Name = name;
        }

        public string AssemblyName { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The image read from the resource whose name equals Name or ends with "." + Name; null
        /// when the assembly or the resource is not found.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_image == null)
                {
                    Assembly assembly = null;
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (a.GetName().Name == AssemblyName)
                        {
                            assembly = a;
                            break;
                        }
                    }
                    if (assembly == null)
                    {
                        try { assembly = Assembly.Load(AssemblyName); }
                        catch (IOException) { return null; }
                    }
                    foreach (string resource in assembly.GetManifestResourceNames())
                    {
                        if (resource == Name || resource.EndsWith("." + Name, StringComparison.Ordinal))
                        {
                            using (Stream s = assembly.GetManifestResourceStream(resource))
                            {
                                _image = new Bitmap(Image.FromStream(s));
                            }
                            break;
                        }
                    }
                }
                return _image;
            }
        }
    }
}

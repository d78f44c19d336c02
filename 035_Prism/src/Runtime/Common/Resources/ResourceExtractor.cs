/*
 * Loads images, icons, animated GIFs and localized strings from embedded assembly resources and
 * WPF pack URIs, keeping each loaded object in a static cache keyed by its resource name or URI so
 * that repeated requests return the same instance. Most loaders are marked Synchronized, so they
 * serialize against each other on the type's lock and share the caches. Dispose releases only the
 * GDI+ image and icon caches. The rest round-trips WinForms control layout: a DEBUG-only writer
 * stores each control's position, size and text under keys of the form name$^$Property, and a
 * RELEASE-only reader applies those entries back onto a control collection.
 */
namespace Prism.Runtime.Common.Resources
{
    #region using directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Media.Imaging;
    using System.Xml;

    #endregion using directives

    public class ResourceExtractor
    {
        /// <summary>
        /// Frozen WPF bitmaps keyed by their pack URI string; GetBitmapImage is not synchronized,
        /// and Dispose leaves this cache alone.
        /// </summary>
        private static Dictionary<string, BitmapImage> _cachedImages = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Animated GIFs keyed by the full manifest resource name, including the assembly-name
        /// prefix.
        /// </summary>
        private static Dictionary<string, AnimatedGif> _animatedgifs = new Dictionary<string, AnimatedGif>();
        /// <summary>
        /// Shared by both GetImage lookup overloads, so keys are either full manifest resource
        /// names or URI strings; Dispose disposes every entry.
        /// </summary>
        private static Hashtable _images = new Hashtable();
        /// <summary>
        /// Icons keyed by the exact name used for the lookup; the two GetIcon overloads build that
        /// name differently.
        /// </summary>
        private static Hashtable _icons = new Hashtable();
        private const string CAPTION = "Caption";
        private const string TOP = "Top";
        private const string LEFT = "Left";
        private const string WIDTH = "Width";
        private const string HEIGHT = "Height";
        /// <summary>
        /// Joins a control name and a property name in resource keys; writeAllControls writes the
        /// same literal, and the two split helpers parse it.
        /// </summary>
        private const string SEPERATOR = "$^$";
        /// <summary>
        /// Absolute folder that CreateControlsResourceFile writes into, followed by the namespace
        /// subfolder and the class name.
        /// </summary>
        public const string RESOURCE_LOCATION = @"T:\Prism\Runtime\Common\Resources\UI\";

        #region AnimatedGif

        /// <summary>
        /// Synchronized on a static method locks the ResourceExtractor type, so this waits on every
        /// other synchronized loader here.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static AnimatedGif GetAnimatedGif(String name)
        {
            // Looks in this class's own assembly, under the Images folder prefix.
            return GetAnimatedGif(typeof(ResourceExtractor).Assembly, "Images." + name);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static AnimatedGif GetAnimatedGif(Assembly assembly, String name)
        {
            if (assembly == null)
            {
                return null;
            }

            AnimatedGif gif = null;

            try
            {
                // The key is the manifest name: for assembly MyAssembly and name "Images.spin.gif"
                // it becomes "MyAssembly.Images.spin.gif".
                name = assembly.GetName().Name + '.' + name;

                // A cache hit returns the same AnimatedGif instance that earlier callers received.
                if (_animatedgifs.ContainsKey(name))
                {
                    return _animatedgifs[name];
                }

                using (Stream s = assembly.GetManifestResourceStream(name))
                {
                    gif = new AnimatedGif();
                    gif.Read(s);
                    // Add sits after Read, so a GIF whose read throws is never cached.
                    _animatedgifs.Add(name, gif);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                MessageBox.Show(ex.StackTrace.ToString());

                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message.ToString());
                    MessageBox.Show(ex.InnerException.StackTrace.ToString());
                }

                // Any failure is first shown to the user in message boxes and then rethrown as a
                // plain Exception that carries only the resource name.
                throw new Exception("Cannot extract " + name);
            }

            return gif;
        }
        #endregion AnimatedGif

        /// <summary>
        /// Gets the bitmap image from the cache, loading and freezing it first if it is not cached yet.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly holding the image.</param>
        /// <param name="localName">Name of the image within the assembly.</param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string assemblyName, string localName)
        {
            // A null or empty argument makes GetResourceUri return null, and the ToString call on
            // the next line then throws.
            Uri imageUri = GetResourceUri(assemblyName, localName);
            string uriAsKey = imageUri.ToString();
            BitmapImage img;

            if (!_cachedImages.TryGetValue(uriAsKey, out img))
            {
                img = new BitmapImage();
                img.BeginInit();
                img.UriSource = imageUri;
                img.EndInit();
                // Freezing makes the bitmap read-only, which lets one cached instance be shared
                // across threads and UI elements.
                img.Freeze();
                _cachedImages[uriAsKey] = img;
            }

            return img;
        }

        /// <summary>
        /// Returns a resource uri for a given resource local name and assembly name.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.  For example, Prism.RunTime.Common.Resources.</param>
        /// <param name="localName">Name of the resource we are accessing within the assembly.</param>
        /// <returns>A formatted resource URI</returns>
        public static System.Uri GetResourceUri(string assemblyName, string localName)
        {
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(localName))
            {
                return null;
            }

            string imageResource = string.Format("pack://application:,,,/{0};component/{1}", assemblyName, localName);
            return new Uri(imageResource, UriKind.Absolute);
        }

        /// <summary>
        /// Returns a resource URI for a given resource local name using the executing assembly
        /// </summary>
        /// <param name="localName">Name of the resource we are accessing within the assembly.</param>
        /// <returns>A formatted resource URI</returns>
        public static System.Uri GetResourceUri(string localName)
        {
            // Uses the simple name of the assembly that contains ResourceExtractor, not the
            // caller's assembly.
            string assemblyName = typeof(ResourceExtractor).Assembly.GetName().Name;
            return GetResourceUri(assemblyName, localName);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Image GetImage(String name)
        {
            // Adds the Images folder prefix and searches this class's assembly; the overload below
            // prepends the assembly name.
            return GetImage(typeof(ResourceExtractor).Assembly, "Images." + name);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Image GetImage(Assembly assembly, String name)
        {
            if (assembly == null)
            {
                return null;
            }

            Image image = null;

            try
            {
                name = assembly.GetName().Name + '.' + name;

                if (_images.ContainsKey(name))
                {
                    return _images[name] as Image;
                }

                using (Stream s = assembly.GetManifestResourceStream(name))
                {
                    // Clone gives an image that no longer depends on the stream, which the using
                    // block disposes right afterwards.
                    image = Image.FromStream(s, true, true).Clone() as Image;
                    _images.Add(name, image);
                }
            }
            catch (Exception)
            {
                // The 1x1 placeholder is not cached, so every later call for the same name tries
                // to load it again.
                image = new Bitmap(1, 1);
            }

            return image;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Icon GetIcon(Assembly assembly, String name)
        {
            if (assembly == null)
            {
                return null;
            }

            Icon icon = null;

            try
            {
                // Unlike GetIcon(string), the name is used unchanged as both cache key and
                // manifest name, so the caller must pass the full manifest name.
                if (_icons.ContainsKey(name))
                {
                    return _icons[name] as Icon;
                }

                using (Stream s = assembly.GetManifestResourceStream(name))
                {
                    // Cloning detaches the icon from the stream, which is closed at the end of the
                    // using block.
                    icon = new Icon(s).Clone() as Icon;
                    _icons.Add(name, icon);
                }
            }
            catch (Exception)
            {
            }

            // Any failure is swallowed, so a null return means either no assembly or a failed
            // load.
            return icon;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Image GetImage(System.Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            Image image = null;

            try
            {
                // The key is the full URI text, so the same file reached through differently
                // written URIs is cached twice.
                string key = uri.ToString();

                if (_images.ContainsKey(key))
                {
                    return _images[key] as Image;
                }

                // A missing resource fails on the line below, and the catch then returns a 1x1
                // placeholder.
                using (Stream s = System.Windows.Application.GetResourceStream(uri).Stream)
                {
                    image = Image.FromStream(s, true, true).Clone() as Image;
                    _images.Add(key, image);
                }
            }
            catch (Exception)
            {
                image = new Bitmap(1, 1);
            }

            return image;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Icon GetIcon(String name)
        {
            Icon icon = null;

            try
            {
                // Icon names are always resolved under this fixed Images namespace prefix in this
                // class's assembly.
                name = "Prism.Runtime.Common.Resources.Images." + name;

                if (_icons.ContainsKey(name))
                {
                    return _icons[name] as Icon;
                }

                Assembly assembly = Assembly.GetAssembly(typeof(ResourceExtractor));

                using (Stream s = assembly.GetManifestResourceStream(name))
                {
                    icon = new Icon(s).Clone() as Icon;
                    _icons.Add(name, icon);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                MessageBox.Show(ex.StackTrace.ToString());

                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message.ToString());
                    MessageBox.Show(ex.InnerException.StackTrace.ToString());
                }

                // As in GetAnimatedGif, message boxes appear before the exception is rethrown.
                throw new Exception("Cannot extract " + name);
            }

            return icon;
        }

        #region Resource Writing

        /// <summary>
        /// For example, ("okButton", "Top") gives "okButton$^$Top", the key format that
        /// writeAllControls writes and FillControlsData reads.
        /// </summary>
        public static string GetResourceKey(string controlName, string propertyName)
        {
            return controlName + SEPERATOR + propertyName;
        }

        /// <summary>
        /// Creates one ResourceManager per base name on first use and keeps it in resourceManagers
        /// for later calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static string GetString(string resource, string key)
        {
            // A Hashtable indexer returns null for a missing key, and that null is what triggers
            // creation below.
            Object resourceManager = resourceManagers[resource];

            if (resourceManager == null)
            {
                try
                {
                    // Resources are looked up in the executing assembly, which here is the
                    // assembly that contains this code.
                    resourceManager = new ResourceManager(resource, Assembly.GetExecutingAssembly());
                }
                catch (Exception)
                {
                }

                resourceManagers.Add(resource, resourceManager);
            }

            ResourceManager rm = (ResourceManager)resourceManager;

            try
            {
                // Uses the culture captured when the type was initialized, not the thread's
                // current culture at the time of the call.
                return rm.GetString(key, cultureInfo);
            }
            catch (Exception)
            {
                // A lookup that throws yields an empty string; a key that is not found returns
                // whatever ResourceManager.GetString gives for it.
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Image GetImage(string resource, string key)
        {
            // Shares the resourceManagers cache with GetString, so string and image lookups on the
            // same base name reuse one manager.
            Object resourceManager = resourceManagers[resource];

            if (resourceManager == null)
            {
                try
                {
                    resourceManager = new ResourceManager(resource, Assembly.GetExecutingAssembly());
                }
                catch (Exception)
                {
                }

                resourceManagers.Add(resource, resourceManager);
            }

            try
            {
                // Returns null when the stored object is not an Image or when the lookup throws.
                return ((ResourceManager)resourceManager).GetObject(key, cultureInfo) as Image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Calls to this method are compiled only where the RELEASE symbol is defined; in other
        /// builds they are removed.
        /// </summary>
        [Conditional("RELEASE")]
        public static void FillControlsData(string resourcePath, Control.ControlCollection collection)
        {
            ResourceManager rm = new ResourceManager(resourcePath, Assembly.GetExecutingAssembly());

            // Any exception, such as a missing resource set or a failed cast, silently ends the
            // whole fill.
            try
            {
                // With createIfNotExists and tryParents both true, the set is loaded if needed and
                // falls back to parent cultures.
                IDictionaryEnumerator oDict = rm.GetResourceSet(cultureInfo, true, true).GetEnumerator();

                while (oDict.MoveNext())
                {
                    // Each resource entry is compared with every control in the collection; only
                    // direct children are matched, not nested controls.
                    foreach (Control oControl in collection)
                    {
                        if (oControl.Name.Equals(GetStringWithoutSeperator(oDict.Key.ToString())))
                        {
                            string oKeyPart = GetStringAfterSeperator(oDict.Key.ToString());

                            // An empty property part means the key has nothing after the
                            // separator, so the entry is skipped.
                            if (oKeyPart != "")
                            {
                                if (oKeyPart.Equals(TOP))
                                {
                                    // The unboxing cast expects the Int32 values that
                                    // writeAllControls stored.
                                    oControl.Top = (int)oDict.Value;
                                }
                                else if (oKeyPart.Equals(LEFT))
                                {
                                    oControl.Left = (int)oDict.Value;
                                }
                                else if (oKeyPart.Equals(WIDTH))
                                {
                                    oControl.Width = (int)oDict.Value;
                                }
                                else if (oKeyPart.Equals(HEIGHT))
                                {
                                    oControl.Height = (int)oDict.Value;
                                }
                                else if (oKeyPart.Equals(CAPTION))
                                {
                                    oControl.Text = oDict.Value.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public static void AddData(string resourcePath)
        {
            ResourceManager rm = new ResourceManager(resourcePath, Assembly.GetExecutingAssembly());

            ResourceReader rr = new ResourceReader(resourcePath);
            XmlDocument x = new XmlDocument();
            x.Load(rm.GetStream(""));
            XmlElement root = x.GetElementById("Data");

            if (root == null)
            {
                root = x.CreateElement("data");
            }
        }

        /// <summary>
        /// For "okButton$^$Top", IndexOf is 8 and Length is 14, so 6 characters are removed from
        /// index 8, leaving "okButton"; for a key without the separator IndexOf returns -1 and
        /// Remove throws.
        /// </summary>
        private static string GetStringWithoutSeperator(string str)
        {
            if ((str.Length - str.IndexOf(SEPERATOR)) > 0)
                return str.Remove(str.IndexOf(SEPERATOR), str.Length - str.IndexOf(SEPERATOR));
            return "";
        }

        /// <summary>
        /// For "okButton$^$Top", 8 + 3 = 11 and 14 - 11 = 3 &gt; 0, so the first 11 characters are
        /// removed, leaving "Top"; a key that ends with the separator gives "".
        /// </summary>
        private static string GetStringAfterSeperator(string str)
        {
            if (((str.Length - (str.IndexOf(SEPERATOR) + SEPERATOR.Length))) > 0)
                return str.Remove(0, str.IndexOf(SEPERATOR) + SEPERATOR.Length);
            return "";
        }

        /// <summary>
        /// Calls compile only in DEBUG builds; the method overwrites an existing .resources file at
        /// RESOURCE_LOCATION\namespaceName\className.resources.
        /// </summary>
        [Conditional("DEBUG")]
        public static void CreateControlsResourceFile(Control.ControlCollection oControlCollection, string namespaceName, string className)
        {
            ResourceWriter oResourceWriter = null;
            //Make sure the Resource file exists and isn't read only!
            if (!File.Exists(RESOURCE_LOCATION + namespaceName + @"\" + className + ".resources"))
            {
                Console.WriteLine("can't find file: " + RESOURCE_LOCATION + namespaceName + @"\" + className + ".resources");
                return;
            }
            else if ((File.GetAttributes(RESOURCE_LOCATION + namespaceName + @"\" + className + ".resources") & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                Console.WriteLine("Cant write resource file " + RESOURCE_LOCATION + namespaceName + @"\" + className + ".resources!!! its in read only state!");
                return;
            }
            else
            {
                // ResourceWriter replaces the existing file's contents instead of merging with
                // them.
                oResourceWriter = new ResourceWriter(RESOURCE_LOCATION + namespaceName + @"\" + className + ".resources");
                writeAllControls(oControlCollection, oResourceWriter);
                // Close generates the resource data and writes it to the file; the added entries
                // are not saved until this runs.
                if (oResourceWriter != null)
                    oResourceWriter.Close();
            }
        }

        /// <summary>
        /// Writes five entries per direct child control: Top, Left, Width and Height as int, and
        /// Caption as the control's Text.
        /// </summary>
        private static void writeAllControls(Control.ControlCollection oControlCollection, ResourceWriter oResourceWriter)
        {
            foreach (Control oControl in oControlCollection)
            {
                // The literal "$^$" has to stay equal to SEPERATOR, or FillControlsData will not
                // match these keys.
                oResourceWriter.AddResource(oControl.Name + "$^$" + TOP, oControl.Top);
                oResourceWriter.AddResource(oControl.Name + "$^$" + LEFT, oControl.Left);
                oResourceWriter.AddResource(oControl.Name + "$^$" + WIDTH, oControl.Width);
                oResourceWriter.AddResource(oControl.Name + "$^$" + HEIGHT, oControl.Height);
                oResourceWriter.AddResource(oControl.Name + "$^$" + CAPTION, oControl.Text);
            }
        }

        #endregion Resource Writing

        /// <summary>
        /// Disposes every cached GDI+ Image and Icon and sets both tables to null; later lookups
        /// that touch them then end in their catch blocks.
        /// </summary>
        public static void Dispose()
        {
            if (_images != null)
            {
                foreach (DictionaryEntry entry in _images)
                {
                    (entry.Value as Image).Dispose();
                }

                _images.Clear();
                _images = null;
            }

            if (_icons != null)
            {
                foreach (DictionaryEntry entry in _icons)
                {
                    (entry.Value as Icon).Dispose();
                }

                _icons.Clear();
                _icons = null;
            }
        }
        
        /// <summary>
        /// ResourceManagers created by GetString and GetImage(string, string), keyed by resource
        /// base name.
        /// </summary>
        private static Hashtable resourceManagers = new Hashtable();
        /// <summary>
        /// Captured once during type initialization from whichever thread first uses the class;
        /// later changes to thread cultures do not affect lookups.
        /// </summary>
        private static System.Globalization.CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
    }
}

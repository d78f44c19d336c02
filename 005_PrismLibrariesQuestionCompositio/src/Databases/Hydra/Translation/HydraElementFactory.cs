/*
 * Creates translation elements by name from a single process-wide instance. Four names map
 * straight to built-in element types; any other name is read from an XML resource embedded in this
 * assembly, and a clone of what was read is stored in a cache that is checked first on later
 * requests. getHydraElementFactory guards creation of the instance with a static mutex, and
 * CreateElement locks the instance so cache checks and loads do not interleave.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public class HydraElementFactory : ISqlElementFactory
    {
        /// <summary>
        /// Set under factoryLock together with the instance, so any later caller sees that the
        /// instance already exists.
        /// </summary>
        private static bool flag = false;
        private static HydraElementFactory sqlServerElementFactory = null;
        private static readonly System.Threading.Mutex factoryLock = new System.Threading.Mutex();
        public ElementsFileCaching cache;

        private HydraElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        public static HydraElementFactory getHydraElementFactory()
        {
            // Held across the check and the creation so concurrent first calls build only one
            // instance; the finally block releases it even if the constructor throws.
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new HydraElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
            return sqlServerElementFactory;
        }

        public IElement CreateElement(String name)
        {
            lock (this)
            {
                // ToLower makes matching case-insensitive: "Select" and "SELECT" both give a new
                // Select.
                switch (name.ToLower())
                {
                    case "select":
                        return new Select("Select");
                    case "staticstringelement":
                        return new StaticStringElement("", "StaticStringElement");
                    case "staticnumericelement":
                        return new StaticNumericElement(0, "StaticNumericElement");
                    case "calculatedcolumn":
                        return new CalculatedColumn(null, "CalculatedColumn");
                    default:

                        // Example: the name "Where" looks up the cache entry "Where" and, on a
                        // miss, the resource ending in "Resources.Where.xml".
                        var fileName = (name + ".xml");
                        //check cache first
                        IElement element = cache[name];

                        if (element == null)
                        {
                            System.Reflection.Assembly thisExe;
                            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                            System.IO.Stream file = thisExe.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Hydra.Translation.Resources." + fileName);
                            var reader = new ElementReader(file);
                            element = reader.creatElement();
                            // The cache stores a clone, not the element that is returned to the
                            // caller.
                            cache.Store((IElement)((ICloneable)element).Clone());
                            file.Close();
                        }
                        return element;
                }
            }
        }
    }
}

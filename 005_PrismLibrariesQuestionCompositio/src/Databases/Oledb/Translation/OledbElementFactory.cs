/*
 * Process-wide factory for SQL translation elements. Select, static string, static numeric and
 * calculated column elements are built in code. Any other name is loaded once from an embedded XML
 * resource, parsed by ElementReader and cached by name. A mutex guards the creation of the single
 * instance, and a lock on that instance serialises element creation and cache access.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
    public class OledbElementFactory : ISqlElementFactory
    {
        #region Fileds

        public ElementsFileCaching cache;

        #endregion

        private OledbElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        /// <summary>
        /// Set together with the instance inside the mutex, so only the first caller constructs the
        /// factory.
        /// </summary>
        private static bool flag = false;

        private static OledbElementFactory sqlServerElementFactory = null;

        private static Mutex factoryLock = new Mutex();

        public static OledbElementFactory getSqlServerElementFactory()
        {
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new OledbElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
            return sqlServerElementFactory;
        }

        #region ISqlElementFactory Members

        /// <summary>
        /// Built-in names are matched case-insensitively, so "SELECT" and "Select" both produce a
        /// Select. The resource path and the cache key use the name exactly as passed.
        /// </summary>
        public IElement CreateElement(string name)
        {
            lock (this)
            {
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

                        // For example, "Count" maps to the resource
                        // "...Access2007.Translation.Resources.Count.xml".
                        string resourcesFileName = name + ".xml";

                        IElement resultElement = cache[name];
                        if (resultElement == null)
                        {
                            Assembly currentAssembly = Assembly.GetExecutingAssembly();
                            Stream stream = currentAssembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Access2007.Translation.Resources." + resourcesFileName);

                            ElementReader reader = new ElementReader(stream);
                            resultElement = reader.creatElement();

                            // A clone is stored, not the returned element, so the caller's changes
                            // to the first result do not alter the cached template.
                            cache.Store((IElement) ((ICloneable) resultElement).Clone());

                            stream.Close();
                        }
                        return resultElement;
                }
            }
        }

        #endregion
    }
}

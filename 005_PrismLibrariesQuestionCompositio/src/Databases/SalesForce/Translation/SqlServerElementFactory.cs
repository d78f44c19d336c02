/*
 * Supplies the elements used by SQL Server translation from a single shared factory.
 * getSqlServerElementFactory creates that instance on its first call while holding a static mutex,
 * then returns the same instance on every later call. CreateElement builds four element kinds
 * directly. Any other name is loaded from an embedded XML resource, and a clone of the loaded
 * element is kept in the instance's cache, so later requests for that name are read from the cache
 * instead.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Reflection;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.Common.Graphs;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
    public class SqlServerElementFactory : ISqlElementFactory
    {
        /// <summary>
        /// Holds clones of elements loaded from resources. CreateElement checks it by name before
        /// reading any resource.
        /// </summary>
        public ElementsFileCaching cache;

        private static bool flag = false;

        private static SqlServerElementFactory sqlServerElementFactory = null;
        private static System.Threading.Mutex factoryLock = new System.Threading.Mutex();


        private SqlServerElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        public static SqlServerElementFactory getSqlServerElementFactory()
        {
            factoryLock.WaitOne();
            try
            {
                // The flag, rather than a null check, records that the instance exists. The mutex
                // makes the check and the creation happen as one step across threads.
                if (flag == false)
                {
                    flag = true;
                    sqlServerElementFactory = new SqlServerElementFactory();
                }
                return sqlServerElementFactory;
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
        }


        public IElement CreateElement(string name)
        {
            // Locks the instance so cache lookup and cache store run as one step for concurrent
            // callers.
            lock (this)
            {
                IElement retVal;
                // Matching is case-insensitive because of ToLower. The resource lookup below uses
                // the name as given, so its case must match the embedded file name.
                switch (name.ToLower())
                {
                    case "select":
                        retVal = new Select("Select");
                        break;
                    case "staticstringelement":
                        retVal = new StaticStringElement("", "StaticStringElement");
                        break;
                    case "staticnumericelement":
                        retVal = new StaticNumericElement(0, "StaticNumericElement");
                        break;
                    case "calculatedcolumn":
                        retVal = new CalculatedColumn(null, "CalculatedColumn");
                        break;
                    default:
                        string resourceName = name + ".xml";

                        retVal = cache[name];
                        if (retVal == null)
                        {
                            Assembly assembly = Assembly.GetExecutingAssembly();
                            Stream stream = assembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation.Resources." + resourceName);

                            ElementReader elementReader = new ElementReader(stream);
                            retVal = elementReader.creatElement();
                            // A clone is stored, so the element returned to this first caller is
                            // separate from the cached one.
                            cache.Store((IElement)((ICloneable) retVal).Clone());
                            stream.Close();
                        }
                        break;
                }
                return retVal;
            }
        }
    }
}

/*
 * Builds SQL syntax elements for the MySQL translators and is shared process-wide through
 * getSqlServerElementFactory, which creates the single instance under a mutex on first use.
 * CreateElement constructs four element kinds directly, matching the name case-insensitively. Any
 * other name is loaded from an embedded XML resource, parsed by ElementReader and kept in the
 * cache. Calls are serialised by locking the factory instance, so the cache lookup and store never
 * interleave.
 */
using System;
using System.Threading;
using System.Reflection;
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
    public class MySQLElementFactory : ISqlElementFactory
    {
        public ElementsFileCaching cache;

        static bool flag = false;
        static MySQLElementFactory sqlServerElementFactory = null;
        static Mutex factoryLock = new Mutex();

        private MySQLElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        public static MySQLElementFactory getSqlServerElementFactory()
        {
            // The flag check and creation run under the mutex so that concurrent first calls build
            // one instance; the mutex is released in finally even if construction throws.
            factoryLock.WaitOne();

            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new MySQLElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
            return sqlServerElementFactory;
        }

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
                        // The resource name keeps the caller's casing, since only the switch uses
                        // the lowered name; e.g. 'TableColumn' loads the resource ending in
                        // Resources.TableColumn.xml.
                        string fileName = name + ".xml";

                        IElement cachedElement = cache[name];

                        if (cachedElement == null)
                        {
                            Assembly executingAssembly = Assembly.GetExecutingAssembly();
                            Stream reader = executingAssembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.MySQL.Translation.Resources." + fileName);

                            ElementReader sqlServerReader = new ElementReader(reader);
                            cachedElement = sqlServerReader.creatElement();

                            // On a miss, the freshly parsed element goes to the caller and a clone
                            // goes to the cache, so changes the caller makes do not alter the
                            // stored copy.
                            cache.Store((IElement)((ICloneable)cachedElement).Clone());
                            reader.Close();
                        }

                        return cachedElement;
                }
            }
        }
    }
}

/*
 * Hands out query elements by name from one shared factory instance. getSqlServerElementFactory
 * builds that instance on its first call, under a static Mutex. CreateElement builds four element
 * kinds directly and loads any other name from an XML resource embedded in this assembly, keeping
 * a clone of each parsed element in the cache for later requests.
 */
using System;
using System.Threading;
using System.Reflection;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    public class SqlServerElementFactory : ISqlElementFactory
    {
        /// <summary>
        /// Records whether the shared instance exists; it is read and set only while factoryLock is
        /// held.
        /// </summary>
        private static Boolean flag = false;
        private static SqlServerElementFactory sqlServerElementFactory = null;
        static Mutex factoryLock = new Mutex();

        public ElementsFileCaching cache;
        private String tblElmentName = "table";

        private SqlServerElementFactory()
        {
            this.cache = new ElementsFileCaching();
        }

        public static SqlServerElementFactory getSqlServerElementFactory()
        {
            // The mutex stops two first callers from both seeing flag false and building two
            // instances. ReleaseMutex sits in finally so an exception in the constructor does not
            // leave the mutex held.
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new SqlServerElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
            return sqlServerElementFactory;
        }

        #region ISqlElementFactory Members

        public IElement CreateElement(string name)
        {
            // The lock serializes cache lookups and stores for concurrent callers.
            lock (this)
            {
                IElement returnValue = null;
                // Only the four built-in names are matched case-insensitively. The default branch
                // uses the name as given for both the cache key and the resource name, so
                // "InnerJoinNew" loads "...Translation.Resources.InnerJoinNew.xml".
                switch (name.ToLower())
                {
                    case "select":
                        returnValue = new Select("Select");
                        break;

                    case "staticstringelement":
                        returnValue = new StaticStringElement("", "StaticStringElement");
                        break;

                    case "staticnumericelement":
                        returnValue = new StaticNumericElement(0, "StaticNumericElement");
                        break;

                    case "calculatedcolumn":
                        returnValue = new CalculatedColumn(null, "CalculatedColumn");
                        break;

                    default:
                        String file = name + ".xml";

                        IElement cloneElement = cache[name];

                        if (cloneElement == null)
                        {
                            Assembly _assembly;
                            Stream _imageStream;
                            _assembly = Assembly.GetExecutingAssembly();
                            _imageStream = _assembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation.Resources." + file);
                            ElementReader elementReader = new ElementReader(_imageStream);
                            cloneElement = elementReader.creatElement();
                            // A clone goes into the cache while the freshly parsed element is
                            // returned, so changes the caller makes to its result do not reach the
                            // cached copy.
                            cache.Store((IElement)cloneElement.Clone());
                            _imageStream.Close();
                        }
                        
                        returnValue = cloneElement;
                        break;
                }
                return returnValue;
            }
        }
        #endregion
    }
}

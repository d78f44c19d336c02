/*
 * Provides one process-wide factory that turns element names into IElement instances. Four names,
 * matched case-insensitively, produce new built-in objects directly. Any other name loads an XML
 * definition embedded in this assembly and keeps a clone in the cache. A Mutex guards creation of
 * the shared instance, and CreateElement locks the instance so cache reads and fills run one at a
 * time.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
	using System;
	using System.Reflection;
	using System.IO;
	using System.Threading;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
    using Prism.Runtime.UAS.AbstractLanguage;

    public class OracleElementFactory : ISqlElementFactory
    {
        /// <summary>
        /// Private, so the only instance comes from getSqlServerElementFactory.
        /// </summary>
        private OracleElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        /// <summary>
        /// Records whether the shared instance exists; it is read and written only while
        /// factoryLock is held.
        /// </summary>
        private static bool flag = false;
        private static OracleElementFactory sqlServerElementFactory = null;
        private static Mutex factoryLock = new Mutex(); // ensures that only 1 thread can access the singleton
        public ElementsFileCaching cache;

        /// <summary>
        /// ensures that only 1 instance of the element factory is loaded into memory
        /// </summary>
        public static OracleElementFactory getSqlServerElementFactory()
        {
            factoryLock.WaitOne(); // entering single access state

            try
            {
                if (flag == false)
                {
                    flag = true;
                    sqlServerElementFactory = new OracleElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex(); // exiting single access state
            }

            return sqlServerElementFactory;
        }

        public IElement CreateElement(string name)
        {
            lock (this)
            {
                // Lowercasing lets "SELECT" and "Select" both match, and name must be non-null.
                // The CalculatedColumn made here starts with a null Value.
                switch (name.ToLower())
                {
                    case "select":
                        return new Select("Select");
                    case ("staticstringelement"):
                        return new StaticStringElement("", "StaticStringElement");
                    case ("staticnumericelement"):
						return new StaticNumericElement(0, "StaticNumericElement");
                    case ("calculatedcolumn"):
						return new CalculatedColumn(null, "CalculatedColumn");
                }

                // The resource name keeps the caller's casing of name, and manifest resource
                // lookup is case-sensitive.
                string fileName = name + ".xml";


                // On a miss, the caller receives the freshly read element and the cache stores a
                // clone of it, so the caller's later edits do not reach the cached copy.
                IElement element = cache[name];

                if (element == null)
                {
                    Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                     System.IO.Stream stream = assembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Oracle.Translation.Resources." + fileName);
                    ElementReader eReader = new ElementReader(stream);

                    element = eReader.creatElement();

                    cache.Store((IElement)element.Clone());

                    stream.Close();
                }
                return element;
            }
        }
    }
}

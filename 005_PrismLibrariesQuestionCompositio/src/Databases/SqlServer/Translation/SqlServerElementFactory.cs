/*
 * Provides one shared factory that turns element names into element instances for SQL Server
 * translation. getSqlServerElementFactory creates the instance on its first call under a Mutex and
 * returns that same instance afterwards. CreateElement builds four known element kinds directly.
 * Any other name is loaded from an embedded XML resource, and a clone of the loaded element is
 * stored in the cache so later requests for that name are served from it.
 */
using System;

using Prism.Runtime.UAS.AbstractLanguage;
using System.Reflection;

using System.Threading;

using System.IO;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    public class SqlServerElementFactory : Prism.Libraries.QuestionComposition.Databases.Translation.Common.ISqlElementFactory
    {
        /// <summary>
        /// Set once the single instance exists; it is read and written only while factoryLock is
        /// held.
        /// </summary>
        private static  bool flag = false;
        private static SqlServerElementFactory sqlServerElementFactory = null;
        private static Mutex factoryLock = new Mutex();

        public ElementsFileCaching cache;

        private SqlServerElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        public static SqlServerElementFactory getSqlServerElementFactory()
        {
            // The mutex makes the check-then-create step atomic, so concurrent first callers
            // cannot each create an instance.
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

        public Prism.Runtime.UAS.AbstractLanguage.IElement CreateElement(string name)
        {
            Prism.Runtime.UAS.AbstractLanguage.IElement element = null;

            lock (this)
            {
                // Names are matched case-insensitively here. Each of these four returns a new
                // instance holding a default value and never touches the cache.
                switch (name.ToLower())
                {
                    case "select": element = new Select("Select"); return element;
                    case "staticstringelement": element = new StaticStringElement("", "StaticStringElement"); return element;
                    case "staticnumericelement": element = new StaticNumericElement(0, "StaticNumericElement"); return element;
                    case "calculatedcolumn": element = new CalculatedColumn(null, "CalculatedColumn"); return element;
                }

                // Any other name is looked up in the cache by the name as given, keeping its case.
                // On a miss it is read from the embedded resource <name>.xml under the
                // Translation.Resources namespace.
                string elementFileName = name + ".xml";
                element = (Runtime.UAS.AbstractLanguage.IElement)cache[name];

                if (element == null)
                {
                    Assembly assemblyHandler = Assembly.GetExecutingAssembly();

                    Stream stream = assemblyHandler.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation." + "Resources." + elementFileName);

                    Prism.Runtime.UAS.AbstractLanguage.ElementReader reader = new Prism.Runtime.UAS.AbstractLanguage.ElementReader(stream);

                    element = reader.creatElement();

                    // A clone goes into the cache while the freshly read element is returned, so
                    // the caller's object and the cached one are separate.
                    cache.Store((Prism.Runtime.UAS.AbstractLanguage.IElement)((ICloneable)element).Clone());

                    stream.Close();
                }
            }

            return element;
        }
    }
}

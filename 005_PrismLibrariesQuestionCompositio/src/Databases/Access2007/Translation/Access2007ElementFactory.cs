/*
 * Produces SQL translation elements for Access 2007 by name. One process-wide factory is created
 * lazily under a Mutex and returned by getSqlServerElementFactory. CreateElement builds Select,
 * StaticStringElement, StaticNumericElement and CalculatedColumn directly. Any other name is
 * looked up in an ElementsFileCaching cache and, on a miss, read from an embedded XML resource,
 * with a clone stored in the cache. CalculatedColumn obtains every copy it makes through this
 * factory.
 */
using System;
using System.IO;
using System.Threading;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using System.Reflection;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007.Translation
{
    public class Access2007ElementFactory : Prism.Libraries.QuestionComposition.Databases.Translation.Common.ISqlElementFactory
    {
        private Access2007ElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        /// <summary>
        /// The Mutex makes the check of flag and the creation atomic across threads, so only one
        /// instance is built. The release sits in finally, so an exception in the constructor
        /// cannot leave the Mutex held.
        /// </summary>
        public static Access2007ElementFactory getSqlServerElementFactory()
        {
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new Access2007ElementFactory();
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
                // Matching is case-insensitive for the built-in names, but the resource lookup
                // below uses name exactly as given. A null name throws NullReferenceException
                // here.
                switch (name.ToLower())
                {
                    case "select":
                        {
                            return new Select("Select");
                        }
                    case "staticstringelement":
                        {
                            return new StaticStringElement("", "StaticStringElement");
                        }
                    case "staticnumericelement":
                        {
                            return new StaticNumericElement(0, "StaticNumericElement");
                        }
                    case "calculatedcolumn":
                        {
                            return new CalculatedColumn(null, "CalculatedColumn");
                        }
                    default:
                        {
                            // For example, name "X" loads the resource
                            // Prism.Libraries.QuestionComposition.Databases.Access2007.Translation.Resources.X.xml.
                            string fileName = name + ".xml";
                            IElement element = cache[name];
                            if (element == null)
                            {
                                Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
                                Stream xmlFileStream = assem.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Access2007.Translation.Resources." + fileName);
                                ElementReader reader = new ElementReader(xmlFileStream);
                                element = reader.creatElement();
                                // On a miss the caller gets the freshly read element and the cache
                                // keeps a separate clone, so later changes by the caller do not
                                // alter the cached copy.
                                cache.Store((IElement)element.Clone());
                                xmlFileStream.Close();
                            }
                            return element;
                        }
                }
            }
        }

        public ElementsFileCaching cache;

        /// <summary>
        /// Set under factoryLock together with the instance, so the singleton is created once.
        /// </summary>
        private static bool flag = false;

        private static Access2007ElementFactory sqlServerElementFactory = null;

        private static Mutex factoryLock = new Mutex();
    }
}

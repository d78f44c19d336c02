/*
 * Supplies a single shared factory that builds SQL elements by name for the ODBC script generator
 * and CalculatedColumn. Four names are constructed in code. Any other name is loaded from an XML
 * manifest resource and the parsed element is kept in a cache. First access to the factory is
 * guarded by a mutex, and element creation is serialized on the factory instance.
 */
using System;
using System.Reflection;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using System.Threading;


namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
    /// <summary>
	/// Creates the SQL elements used by the ODBC script generator.
	/// </summary>
	public class OdbcElementFactory : ISqlElementFactory
	{
		private OdbcElementFactory()
		{
            cache = new ElementsFileCaching();
		}

        /// <summary>
        /// Creation is marked by this flag rather than a null test; the flag is read and set only
        /// while factoryLock is held.
        /// </summary>
        private static bool flag = false;
        private static OdbcElementFactory sqlServerElementFactory = null;
        private static Mutex factoryLock = new Mutex();

        public static OdbcElementFactory getSqlServerElementFactory()
        {
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    sqlServerElementFactory = new OdbcElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }

            return sqlServerElementFactory;
        }
		#region ISqlElementFactory Members

        public ElementsFileCaching cache;
        public IElement CreateElement(string name)
		{
			lock (this)
			{

				// The built-in names match case-insensitively. The resource and cache lookups
				// below use name exactly as given, so "Count" and "count" look up different
				// resources.
				switch (name.ToLower())
				{
					case "select":

						return (Select)new Select("Select");
					case "staticstringelement":

						return (StaticStringElement)new StaticStringElement("", "StaticStringElement");
					case "staticnumericelement":

						return (StaticNumericElement)new StaticNumericElement(0, "StaticNumericElement");
					case "calculatedcolumn":

						// Created with a null Value; callers must assign Value before rendering
						// it.
						return (CalculatedColumn)new CalculatedColumn(null, "CalculatedColumn");

					default:

						// Example: CreateElement("NullIffZero") reads the manifest resource whose
						// name ends in "NullIffZero.xml".
						string fileName = name + ".xml";

						// A cache hit returns a clone of the cached object, so callers never share
						// that instance; a miss stores a clone and returns the freshly read element.
						IElement element = cache[name];

						if (element == null)
						{
							Assembly currentAssembly = Assembly.GetExecutingAssembly();

							Stream stream = currentAssembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Access2007.Translation.Resources." + fileName);

							ElementReader elementReader = new ElementReader(stream);

							element = elementReader.creatElement();

							cache.Store((IElement)element.Clone());

							stream.Close();
						}

						return element;
				}
			}
		}
        #endregion
    }
}

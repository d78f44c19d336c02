using System;
using System.IO;
using System.Data.SqlClient;
using System.Threading;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation.Common;


namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
    /// <summary>
    /// SQLite Element Factory Class. 
    /// <seealso cref="IElementFactory"/>
    /// </summary>
    public class SQLiteElementFactory : ISqlElementFactory
    {
        public ElementsFileCaching cache;

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the SQLiteElementFactory.
        /// </summary>
        private SQLiteElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the object is already created.
        /// </summary>
        private static bool flag = false;

        /// <summary>
        /// SQLite Element Factory object. This is a singleton.
        /// </summary>
        private static SQLiteElementFactory sqliteElementFactory = null;

        /// <summary>
        /// A static mutex for the multi threading operations.
        /// </summary>
        private static Mutex factoryLock = new Mutex();

        /// <summary>
        /// SQLite design time Factory Class. <seealso cref="IElementFactory"/> 
        /// This shoud be a singleton for the whole system.
        /// </summary>
        /// <returns>
        /// SQLite design time Factory Class
        /// </returns>
        public static SQLiteElementFactory getSqliteServerElementFactory()
        {
            // The mutex guards the first creation, so concurrent callers all receive the same
            // instance. The flag keeps the object from being built twice.
            factoryLock.WaitOne();

            try
            {
                if (!flag)
                {
                    flag = true;

                    sqliteElementFactory = new SQLiteElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }

            return sqliteElementFactory;
        }
        #endregion

        /// <summary>
        /// Create SQLite Element By the Element Name.
        /// </summary>
        /// <param name="name">
        /// The Element Name.
        /// </param>
        /// <returns>
        /// IElement object.
        /// </returns>
        public IElement CreateElement(string name)
        {
            // The lock serialises element creation and access to the shared template cache across
            // threads.
            lock (this)
            {
                // These names are matched case-insensitively and always give a new instance. Any
                // other name is loaded from an embedded XML resource.
                switch (name.ToLower())
                {
                    case "select":
                        {
                            Select select = new Select("Select");
                            return select;
                        }

                    case "staticstringelement":
                        {
                            StaticStringElement stringElement = new StaticStringElement(string.Empty, "StaticStringElement");
                            return stringElement;
                        }

                    case "staticnumericelement":
                        {
                            StaticNumericElement numericElement = new StaticNumericElement(0, "StaticNumericElement");
                            return numericElement;
                        }
                    case "calculatedcolumn":
                        {
                            CalculatedColumn calculated = new CalculatedColumn(null, "CalculatedColumn");
                            return calculated;
                        }
                }

                String elementFileName = name + ".xml";
                // The cache lookup uses the name exactly as passed, unlike the lower-cased switch.
                // Names that differ only in case are therefore cached and looked up separately.
                IElement templateElement = (IElement)cache[name];
                if (templateElement == null)
                {
                    System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                    // The resource name is built from the raw name plus ".xml". An unknown name
                    // yields a null stream, and ElementReader then receives null.
                    Stream stream = asm.GetManifestResourceStream(
                        "Prism.Libraries.QuestionComposition.Databases.SQLite.Translation.Resources." + elementFileName);

                    ElementReader eReader = new ElementReader(stream);
                    templateElement = eReader.creatElement();


                    // The cache stores a clone, while the caller gets the freshly read template.
                    // Later hits return the cached instance itself rather than a copy, so changes
                    // made to it persist across calls.
                    cache.Store((IElement)((ICloneable)templateElement).Clone());
                    stream.Close();
                }

                return templateElement;
            }
        }

     
    }
}

/*
 * Builds SQL element objects for the Abacus translator through one shared factory instance. Four
 * element names are built directly in code. Any other name is read from an embedded XML resource
 * by ElementReader, and a clone of the result is stored in the cache so later requests for that
 * name can be served from it.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using System;
using System.Threading;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
{
     
    public class AbacusElementFactory : ISqlElementFactory
    {
        public ElementsFileCaching cache;

        private static bool flag = false;
        private static AbacusElementFactory monetrElementFactory = null;

        /// <summary>
        /// Guards creation of the shared instance across threads, together with flag.
        /// </summary>
        private static Mutex factoryLock = new Mutex();
   
        private AbacusElementFactory()
        {
            cache = new ElementsFileCaching();
        }

        /// <summary>
        /// Returns the same instance on every call. The first caller to take the mutex creates it,
        /// and the finally block releases the mutex even if the constructor throws.
        /// </summary>
        public static AbacusElementFactory getMonetElementFactory()
        {
            factoryLock.WaitOne();
            try
            {
                if (!flag)
                {
                    flag = true;
                    monetrElementFactory = new AbacusElementFactory();
                }
            }
            finally
            {
                factoryLock.ReleaseMutex();
            }
            return monetrElementFactory;

        }


        /// <summary>
        /// This method checks if a definition for a elements exists, and in case it does, delegates the creating of the object to the ElementReader
        /// </summary>
        /// <param name="name">the name of the object to build</param>
        /// <returns>an object of this type</returns>
        public IElement CreateElement(string name)
        {
           
            // Matching is case-insensitive, so "SELECT" also gives a Select. These four types,
            // including the CalculatedColumn that its own clone methods request, never touch the
            // resources or the cache.
            switch(name.ToLower())
            {
               
                case "select":
                    return new Select("Select");
                case "staticstringelement":
                    return new StaticStringElement("", "StaticStringElement");
                case "staticnumericelement":
                    return new StaticNumericElement(0, "StaticNumericElement");
                case "calculatedcolumn":
                    return new CalculatedColumn(null, "CalculatedColumn");
           }           

            // The resource name keeps the caller's casing: a name "Foo" looks for
            // "...Translation.Resources.Foo.xml".
            string fileName = name + ".xml";
            IElement element = cache[name];
            if (element == null)
            {
                lock (this)
                {
                    // Checked again inside the lock so that two threads that both missed read the
                    // resource only once.
                    element = cache[name];
                    if (element != null)
                        return element;

                    Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream stream = assembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.Abacus.Translation.Resources."+ fileName);
                    using (stream)
                    {
                        ElementReader creator = new ElementReader(stream);
                        element = creator.creatElement();
                        // The cache keeps a clone, while the caller receives the element just
                        // read.
                        cache.Store((IElement)element.Clone());
                    }
                }
            }
            return element;
        }
      
    }
}

using System;
using System.Reflection;
using System.IO;
using System.Threading;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.UAS;



namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
  public class SqlServerElementFactory : ISqlElementFactory
  {
    /// <summary>
    /// The flag and the instance are only touched while the mutex is held, so only one factory is
    /// ever created.
    /// </summary>
    private static bool flag = false;
    private static SqlServerElementFactory sqlServerElementFactory = null;
    //defines the lock that prevents from executing operation while the factory is being constructed or being used.
    private static Mutex factoryLock = new Mutex();
    public ElementsFileCaching cache;

    private SqlServerElementFactory()
    {
      this.cache = new ElementsFileCaching();
    }

    public static SqlServerElementFactory getSqlServerElementFactory()
    {
      // The mutex only guards creation; the instance is returned after the mutex is released.
      factoryLock.WaitOne();
      try
      {
        if (flag == false)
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

    public IElement CreateElement(string name)
    {
      // Locking the instance keeps the cache lookup and the cache store together while several
      // generators share this factory.
      lock (this)
      {
        // Names are matched without regard to case. These four types are built in code; every
        // other name is loaded from an embedded XML template.
        switch (name.ToLower())
        {
          case "select":
            IElement select = new Select("Select");
            return select;

          case "staticstringelement":
            IElement staticStr = new StaticStringElement("", "StaticStringElement");
            return staticStr;

          case "staticnumericelement":
            IElement staticNum = new StaticNumericElement(0, "StaticNumericElement");
            return staticNum;

          case "calculatedcolumn":
            IElement calcColumn = new CalculatedColumn(null, "CalculatedColumn");
            return calcColumn;

          default:
            string fileName = name + ".xml";
            IElement element = cache[name];
            if (element == null)
            {
              Assembly assembly = Assembly.GetExecutingAssembly();
              Stream fileStream = assembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation.Resources." + fileName);
              ElementReader reader = new ElementReader(fileStream);
              element = reader.creatElement();
              // The cache stores a copy, so changes made to the returned element do not reach the
              // cached template. Elements that come from the cache are copies made by the cache,
              // so callers never share the cached template.
              cache.Store((IElement)element.Clone());
              fileStream.Close();
            }
            return element;
        }
      }
    }
  }
}
